using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace ValdaLor.LogicaDatos
{
	/// <summary>
	/// Clase base de acceso a datos. La cadena de conexion y el proveedor salen de la entrada de
	/// connectionStrings que lleva el nombre de la base de datos, asi la configuracion elige el
	/// proveedor.
	/// </summary>
	public class ADGenerico
	{
		private string cadenaConexion;
		private DbProviderFactory fabrica;
		private IDbTransaction transaccion;

		/// <summary>
		/// Comando que ejecuta Recuperar
		/// </summary>
		protected IDbCommand ComandoSelect;

		/// <summary>
		/// Constructor de la clase
		/// </summary>
		/// <param name="aplicacion">Aplicacion</param>
		/// <param name="basedatos">Nombre de la conexion en connectionStrings</param>
		public ADGenerico(string aplicacion,string basedatos)
		{
			ConnectionStringSettings conexion=ConfigurationManager.ConnectionStrings[basedatos];
			cadenaConexion=conexion.ConnectionString;
			fabrica=DbProviderFactories.GetFactory(conexion.ProviderName);
		}

		/// <summary>
		/// Crea un comando del proveedor sobre una conexion nueva
		/// </summary>
		protected IDbCommand CrearComando(string sentencia,CommandType tipo)
		{
			IDbCommand comando=fabrica.CreateCommand();
			comando.Connection=fabrica.CreateConnection();
			comando.Connection.ConnectionString=cadenaConexion;
			comando.CommandText=sentencia;
			comando.CommandType=tipo;
			return comando;
		}

		/// <summary>
		/// Ejecuta ComandoSelect y llena la tabla; el adaptador abre y cierra la conexion
		/// </summary>
		protected void Recuperar(DataTable tabla)
		{
			DbDataAdapter adaptador=fabrica.CreateDataAdapter();
			adaptador.SelectCommand=(DbCommand)ComandoSelect;
			adaptador.Fill(tabla);
		}

		/// <summary>
		/// Abre una conexion e inicia la transaccion en la que escriben las llamadas a Grabar
		/// </summary>
		protected IDbTransaction CrearTransaccion()
		{
			IDbConnection conexion=fabrica.CreateConnection();
			conexion.ConnectionString=cadenaConexion;
			conexion.Open();
			transaccion=conexion.BeginTransaction();
			return transaccion;
		}

		/// <summary>
		/// Escribe las filas nuevas, modificadas y borradas de la tabla en la tabla de la base que
		/// lleva su TableName, dentro de la transaccion; las filas se buscan por la PrimaryKey con
		/// sus valores originales. Lanza la excepcion si falla.
		/// </summary>
		protected void Grabar(DataTable tabla)
		{
			foreach (DataRow fila in tabla.Rows)
			{
				IDbCommand comando=fabrica.CreateCommand();
				comando.Connection=transaccion.Connection;
				comando.Transaction=transaccion;
				List<string> nombres=new List<string>();
				List<string> valores=new List<string>();
				switch (fila.RowState)
				{
					case DataRowState.Added:
						foreach (DataColumn columna in tabla.Columns)
						{
							nombres.Add(Identificador(columna.ColumnName));
							valores.Add(Parametro(comando,fila[columna]));
						}
						comando.CommandText="INSERT INTO "+Identificador(tabla.TableName)+" ("+string.Join(",",nombres)+") VALUES ("+string.Join(",",valores)+")";
						break;
					case DataRowState.Modified:
						foreach (DataColumn columna in tabla.Columns)
							valores.Add(Identificador(columna.ColumnName)+"="+Parametro(comando,fila[columna]));
						comando.CommandText="UPDATE "+Identificador(tabla.TableName)+" SET "+string.Join(",",valores)+Condicion(comando,tabla,fila);
						break;
					case DataRowState.Deleted:
						comando.CommandText="DELETE FROM "+Identificador(tabla.TableName)+Condicion(comando,tabla,fila);
						break;
					default:
						continue;
				}
				comando.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Clausula WHERE que busca la fila por la PrimaryKey de la tabla con sus valores originales
		/// </summary>
		private static string Condicion(IDbCommand comando,DataTable tabla,DataRow fila)
		{
			if (tabla.PrimaryKey.Length==0)
				throw new InvalidOperationException("La tabla "+tabla.TableName+" no tiene clave primaria");
			List<string> condiciones=new List<string>();
			foreach (DataColumn clave in tabla.PrimaryKey)
				condiciones.Add(Identificador(clave.ColumnName)+"="+Parametro(comando,fila[clave,DataRowVersion.Original]));
			return " WHERE "+string.Join(" AND ",condiciones);
		}

		/// <summary>
		/// Nombre de tabla o columna entre corchetes, con el ] interior doblado, para que un nombre
		/// que viene en los datos no se lea como SQL
		/// </summary>
		public static string Identificador(string nombre)
		{
			return "["+nombre.Replace("]","]]")+"]";
		}

		private static string Parametro(IDbCommand comando,object valor)
		{
			IDbDataParameter parametro=comando.CreateParameter();
			parametro.ParameterName="@p"+comando.Parameters.Count;
			parametro.Value=valor;
			comando.Parameters.Add(parametro);
			return parametro.ParameterName;
		}
	}
}
