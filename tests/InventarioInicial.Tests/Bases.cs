using System.Linq;
using System.Xml.Linq;
using Mono.Data.Sqlite;

namespace InventarioInicial.Tests
{
    /// <summary>
    /// Acceso directo de las pruebas a las bases que el servicio usa: las tablas y datos que son
    /// del cliente o de otros sistemas se preparan aqui.
    /// </summary>
    static class Bases
    {
        public static string ConPosgrest()
        {
            return XDocument.Load(Carpetas.Servicio("Web.config")).Descendants("setting")
                .Single(s => (string)s.Attribute("name") == "ConPosgrest").Element("value").Value;
        }

        /// <summary>
        /// Tabla del cliente en la que graban grabarinfoInv, grabar y grabarTrans.
        /// </summary>
        public static void CrearMovimientoPrueba(string bas)
        {
            Sqlite(bas, "CREATE TABLE IF NOT EXISTS MOVIMIENTO_PRUEBA (sir_solicitud int, producto nvarchar(50), cantidad int)");
        }

        public static object Sqlite(string bas, string sql)
        {
            using (SqliteConnection conexion = new SqliteConnection("Data Source=" + Carpetas.Servicio("App_Data/" + bas + ".db")))
            {
                conexion.Open();
                using (SqliteCommand comando = new SqliteCommand(sql, conexion))
                    return comando.ExecuteScalar();
            }
        }
    }
}
