using System;
using System.Data;
using ValdaLor.LogicaDatos;
 
namespace LogicaDatosWeb
{
 
	/// <summary>
	/// Clase para acceso a datos de inventario inicial
	/// </summary>
	public class ADInvInicial : ADGenerico
	{
		/// <summary>
		/// Constructor de la clase
		/// </summary>
		/// <param name="aplicacion">Aplicacion</param>
		/// <param name="basedatos">Nombre de la base datos</param>
		public ADInvInicial(string aplicacion,string basedatos) : base(aplicacion,basedatos)
		{
		}

		/// <summary>
		/// Ejecuta setencias sql y llena datatable sql
		/// </summary>
		/// <param name="sentence">Sentencia sql</param>
		/// <param name="tabla">Nombre de la tabla</param>
		/// <returns>retonar el datatable sql de la entidad o null si hay error</returns>
		public DataTable EjecutarSQL(string sentence,string tabla)
		{
			DataTable sql=new DataTable(tabla);
			try
			{
				ComandoSelect= CrearComando(sentence,CommandType.Text);
				Recuperar(sql);
				return sql;
			}
			catch(Exception)
			{
				// On any error the caller gets null instead of an exception, as with an empty
				// result table.
				return null;
			}
		}
		/// <summary>
		/// Metodo para grabar DataSet
		/// </summary>
		/// <param name="obj">Objeto de la entidad</param>
		/// <returns>retorna OK o el mensaje de error</returns>
		public string grabar(DataSet obj)
		{
			IDbTransaction transaction=CrearTransaccion();
			IDbConnection conexion=transaction.Connection;
			try
			{
				// Tables are saved in DataSet order inside one transaction; an empty DataSet
				// commits nothing and still returns "OK".
				for (int i=0;i<obj.Tables.Count;i++)
					Grabar(obj.Tables[i]);
				transaction.Commit();
				return "OK";
			}
			catch (Exception ex)
			{
				if (transaction!=null)transaction.Rollback();
				// Callers tell success from failure by the "OK" result versus the "ERROR|" prefix
				// followed by the exception message.
				return "ERROR|"+ex.Message;
			}
			finally
			{
				// Runs after either commit or rollback, so the connection is closed on both paths;
				// it is kept aside because the transaction drops it on commit or rollback.
				conexion.Close();
			}
		}

		/// <summary>
		/// Metodo para grabar DataSet con transacciones
		/// </summary>
		/// <param name="obj">Objeto de la entidad</param>
		/// <param name="trsgestion">Objeto de la transaccion de gestion</param>
		/// <param name="trstrans">Objeto de la transaccion de translado</param>
		/// <returns>retorna OK o el mensaje de error</returns>
		public string grabar(DataSet obj,IDbTransaction trsgestion,IDbTransaction trstrans)
		{
			IDbConnection conexionGestion=trsgestion!=null?trsgestion.Connection:null;
			IDbConnection conexionTraslado=trstrans!=null?trstrans.Connection:null;

			IDbTransaction transaction=CrearTransaccion();
			IDbConnection conexion=transaction.Connection;
			try
			{
				for (int i=0;i<obj.Tables.Count;i++)
					Grabar(obj.Tables[i]);

				if (trsgestion!=null)trsgestion.Commit();
				if (trstrans!=null)trstrans.Commit();
				// The caller's gestion and traslado transactions are committed first and this
				// method's own transaction last, so all three are finished only when every table
				// was saved.
				transaction.Commit();
				return "OK";
			}
			catch (Exception ex)
			{
				// Any failure rolls back this transaction and both caller transactions; a null
				// caller transaction is skipped, and one already committed can't be rolled back, so
				// its error is dropped and the original error is returned.
				try{if (transaction!=null)transaction.Rollback();}catch{}
				try{if (trsgestion!=null)trsgestion.Rollback();}catch{}
				try{if (trstrans!=null)trstrans.Rollback();}catch{}
				return "ERROR|"+ex.Message;
			}
			finally
			{
				conexion.Close();
				// Closing the caller transactions' connections here means they cannot be reused
				// after this call.
				if (conexionGestion!=null)conexionGestion.Close();
				if (conexionTraslado!=null)conexionTraslado.Close();
			}
		}

		/// <summary>
		/// Metodo para obtener una transaccion 
		/// </summary>
		/// <param name="obj">Objeto de la entidad</param>
		/// <returns>retorna la transaccion o null si hay error</returns>
		public IDbTransaction grabarTransaccion(DataSet obj)
		{
			IDbTransaction transaction=CrearTransaccion();
			IDbConnection conexion=transaction.Connection;
			try
			{
				for (int i=0;i<obj.Tables.Count;i++)
					Grabar(obj.Tables[i]);
				// The transaction is returned still open, so the caller must commit or roll it
				// back and close its connection, for example by passing it to the three-argument
				// grabar.
				return transaction;
			}
			catch(Exception)
			{
				// The failed transaction is rolled back and its connection closed, so it holds no locks.
				try{transaction.Rollback();}catch{}
				conexion.Close();
				return null;
			} 
		}
	}
}
