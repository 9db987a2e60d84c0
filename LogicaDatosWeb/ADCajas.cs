/*
 * Runs an SQL string on PostgreSQL through one shared connection, opened and closed on each call,
 * and returns the rows in a DataTable with the caller's name.
 */
using System;
using System.Data;
using ValdaLor.LogicaDatos;
using Npgsql;
 
namespace LogicaDatosWeb
{ 
	public class ADCajas
	{
		public NpgsqlConnection conexion;
		
		public ADCajas (string cadenaconeccion)
		{
			conexion= new NpgsqlConnection (cadenaconeccion);
	
		}
		public DataTable EjecutarSql(string sql,string tabla)
		{
			
			DataTable tbDatos=new DataTable(tabla);
			try
			{
				conexion.Open();
				
				NpgsqlDataAdapter da=new NpgsqlDataAdapter(sql,conexion);
				
				da.Fill(tbDatos);
				
                conexion.Close();
				
				return tbDatos;
				
			}
			catch(Exception)
			{
				conexion.Close();
				// Any failure gives null instead of an exception, so callers must check for it.
				return null;
				
			}
		
		}

		 
	}
}
