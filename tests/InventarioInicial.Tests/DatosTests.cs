/*
 * Exercises the service's query and write calls against the INVINICIAL, GESTION and TRANSPORTE
 * SQLite files in App_Data. Rows to write travel as XML: each row names its own action in
 * estado_fila and its key columns, joined by '|', in primary_key. The tests read the tables back,
 * directly or through EjecutarSql, to check inserts, updates, deletes and rollback on failure.
 * They also check that grabarTrans writes to all three bases or to none. Each test uses its own
 * request number, so rows left in the shared files don't disturb the other tests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ws_invinicial;
using Xunit;

namespace InventarioInicial.Tests
{
    /// <summary>
    /// Trabajos de datos del servicio sobre las bases INVINICIAL, GESTION y TRANSPORTE. Las
    /// tablas MOVIMIENTO_PRUEBA son del cliente: las crea la prueba.
    /// </summary>
    public class DatosTests
    {
        private readonly Servicio servicio = new Servicio();

        /// <summary>
        /// Runs once for the class; CREATE TABLE IF NOT EXISTS lets it run again on files that
        /// already hold the table.
        /// </summary>
        static DatosTests()
        {
            foreach (string bas in new[] { "INVINICIAL", "GESTION", "TRANSPORTE" })
                Bases.CrearMovimientoPrueba(bas);
        }

        /// <summary>
        /// Builds one file row as XML; clave defaults to the table's two-column key, and a test
        /// passes a column name that does not exist to make the write fail.
        /// </summary>
        private static string Archivo(int sol, int secuencia, string nombre, string estado, string clave = "sar_codigo_solicitud|sar_secuencia")
        {
            return "<II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO><sar_codigo_solicitud>" + sol + "</sar_codigo_solicitud><sar_secuencia>" + secuencia
                + "</sar_secuencia><sar_nombre_archivo>" + nombre + "</sar_nombre_archivo><estado_fila>" + estado
                + "</estado_fila><primary_key>" + clave + "</primary_key></II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO>";
        }

        /// <summary>
        /// Una tabla sin filas, con su esquema, como la manda un cliente que no tiene nada que grabar en ella.
        /// </summary>
        private static string TablaVacia()
        {
            DataSet datos = new DataSet();
            DataTable tabla = datos.Tables.Add("SIN_FILAS");
            tabla.Columns.Add("estado_fila");
            tabla.Columns.Add("primary_key");
            StringWriter xml = new StringWriter();
            // WriteSchema puts the column definitions into the XML, so the table still arrives
            // when it has no rows; the tests send it alongside real data to show that such a table
            // is accepted.
            datos.WriteXml(xml, XmlWriteMode.WriteSchema);
            return xml.ToString();
        }

        private static string Nombres(int sol)
        {
            // Returns the file names of one request in sequence order, joined with commas, e.g.
            // a.txt,b.txt; a request with no files gives an empty string. The query is written in
            // SQL Server form, with dbo. and WITH(NOLOCK).
            return string.Join(",", (object[])new Servicio().EjecutarSql("SELECT sar_nombre_archivo FROM dbo.II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO WITH(NOLOCK) WHERE sar_codigo_solicitud=" + sol + " ORDER BY sar_secuencia", "a")
                .Rows.Cast<DataRow>().Select(f => f[0]).ToArray());
        }

        /// <summary>
        /// Gives one MOVIMIENTO_PRUEBA row per product, each with the request number and quantity
        /// 3; e.g. Movimientos(30, "uno", "dos") gives two rows for request 30, both still in the
        /// Added state.
        /// </summary>
        private static DataSet Movimientos(int sol, params string[] productos)
        {
            DataSet datos = new DataSet();
            DataTable tabla = datos.Tables.Add("MOVIMIENTO_PRUEBA");
            tabla.Columns.Add("sir_solicitud", typeof(int));
            tabla.Columns.Add("producto");
            tabla.Columns.Add("cantidad", typeof(int));
            foreach (string producto in productos)
                tabla.Rows.Add(sol, producto, 3);
            return datos;
        }

        private static long Contar(string bas, int sol)
        {
            // SQLite's COUNT comes back as a boxed long, hence the cast and the 1L and 2L values
            // the tests expect.
            return (long)Bases.Sqlite(bas, "SELECT COUNT(*) FROM MOVIMIENTO_PRUEBA WHERE sir_solicitud=" + sol);
        }

        [Fact]
        public void ConsultaLasBasesInvinicialGestionYTransporte()
        {
            // Only three columns are given, so the other columns of II_USUARIOS must accept being
            // left out.
            Bases.Sqlite("INVINICIAL", "INSERT INTO II_USUARIOS (usu_usuario, usu_nombre_usuario, usu_tipo) VALUES ('consulta', 'Ana Consulta', 'Usuario')");
            Bases.Sqlite("GESTION", "INSERT INTO MOVIMIENTO_PRUEBA VALUES (501, 'gestion', 1)");
            Bases.Sqlite("TRANSPORTE", "INSERT INTO MOVIMIENTO_PRUEBA VALUES (502, 'transporte', 1)");

            DataSet xml = new DataSet();
            // The query uses TOP, dbo., WITH(NOLOCK) and + between strings, yet must yield Ana
            // Consulta (Usuario), read back from the XML under the table name usuarios.
            xml.ReadXml(new StringReader(servicio.EjecutarSQLXML("SELECT TOP 1 usu_nombre_usuario+' ('+usu_tipo+')' nombre FROM dbo.II_USUARIOS WITH(NOLOCK) WHERE usu_usuario='consulta'", "usuarios")));
            Assert.Equal("Ana Consulta (Usuario)", xml.Tables["usuarios"].Rows[0]["nombre"]);
            Assert.Equal("Ana Consulta", servicio.EjecutarSql("SELECT usu_nombre_usuario FROM II_USUARIOS WHERE usu_usuario='consulta'", "u").Rows[0][0]);
            Assert.Contains("<producto>gestion</producto>", servicio.EjecutarSQLXMLGestion("SELECT * FROM MOVIMIENTO_PRUEBA WHERE sir_solicitud=501", "m"));
            Assert.Equal("gestion", servicio.EjecutarSqlGestion("SELECT producto FROM MOVIMIENTO_PRUEBA WHERE sir_solicitud=501", "m").Rows[0][0]);
            Assert.Equal("transporte", servicio.EjecutarSqlTransporte("SELECT producto FROM dbo.MOVIMIENTO_PRUEBA WITH(NOLOCK) WHERE sir_solicitud=502", "m").Rows[0][0]);

            // A failing query answers in two ways: the XML calls return text starting with ERROR|,
            // while the DataTable calls return null.
            Assert.StartsWith("ERROR|", servicio.EjecutarSQLXML("SELECT * FROM NO_EXISTE", "x"));
            Assert.StartsWith("ERROR|", servicio.EjecutarSQLXMLGestion("SELECT * FROM NO_EXISTE", "x"));
            Assert.Null(servicio.EjecutarSql("SELECT * FROM NO_EXISTE", "x"));
            Assert.Null(servicio.EjecutarSqlTransporte("SELECT * FROM NO_EXISTE", "x"));
        }

        [Fact]
        public void GrabarXMLInsertaActualizaYBorraPorUnaClaveDeDosColumnas()
        {
            // Three inserts for two requests, plus the empty table; afterwards request 10 holds
            // a.txt and b.txt in sequence order.
            Assert.Equal("OK", servicio.grabarXML(new[] { "<NewDataSet>" + Archivo(10, 1, "a.txt", "insert") + Archivo(10, 2, "b.txt", "insert") + Archivo(11, 1, "c.txt", "insert") + "</NewDataSet>", TablaVacia() }));
            Assert.Equal("a.txt,b.txt", Nombres(10));

            // The key sar_codigo_solicitud|sar_secuencia picks each row: (10,1) is renamed, (10,2)
            // is removed, and request 11 stays as it was.
            Assert.Equal("OK", servicio.grabarXML(new[] { "<NewDataSet>" + Archivo(10, 1, "a2.txt", "update") + Archivo(10, 2, "b.txt", "delete") + "</NewDataSet>" }));
            Assert.Equal("a2.txt", Nombres(10));
            Assert.Equal("c.txt", Nombres(11));
        }

        [Fact]
        public void GrabarXMLQueFallaNoGrabaNada()
        {
            // The second row names a key column that doesn't exist, so the call fails and the
            // first row's insert is undone too: request 12 ends with no files.
            Assert.StartsWith("ERROR|", servicio.grabarXML(new[] { "<NewDataSet>" + Archivo(12, 1, "a.txt", "insert") + Archivo(12, 2, "b.txt", "update", "no_existe") + "</NewDataSet>" }));
            Assert.Equal("", Nombres(12));

            Assert.Equal("OK", servicio.grabarXML(new[] { "<NewDataSet>" + Archivo(13, 1, "a.txt", "insert") + "</NewDataSet>" }));
            // Here the second row repeats the existing key (13,1); the whole call is rolled back,
            // so (13,2) is not kept either and only a.txt remains.
            Assert.StartsWith("ERROR|", servicio.grabarXML(new[] { "<NewDataSet>" + Archivo(13, 2, "b.txt", "insert") + Archivo(13, 1, "otra vez.txt", "insert") + "</NewDataSet>" }));
            Assert.Equal("a.txt", Nombres(13));
        }

        [Fact]
        public void GrabarXMLGestionGrabaEnGestion()
        {
            // The same row format as grabarXML, written to GESTION.
            Assert.Equal("OK", servicio.grabarXMLGestion(new[] { "<NewDataSet><MOVIMIENTO_PRUEBA><sir_solicitud>503</sir_solicitud><producto>nuevo</producto><estado_fila>insert</estado_fila><primary_key>sir_solicitud</primary_key></MOVIMIENTO_PRUEBA></NewDataSet>", TablaVacia() }));
            Assert.Equal(1L, Contar("GESTION", 503));
        }

        [Fact]
        public void GrabarSolicitudYSacararchivossolDevuelvenLosMismosBytes()
        {
            List<II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO> archivos = new List<II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO>();
            for (int i = 1; i <= 2; i++)
                archivos.Add(new II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO { sar_codigo_solicitud = 20, sar_secuencia = i, sar_nombre_archivo = "anexo" + i + ".bin", sar_extencion = "bin", file = new byte[] { 0, (byte)i, 200 }, estado_fila = "insert", primary_key = "sar_codigo_solicitud|sar_secuencia" });
            string solicitud = "<NewDataSet><II_SOLICITUD_INVENTARIO_INICIAL><sii_codigo>20</sii_codigo><sii_nombre_anterior>Local A</sii_nombre_anterior><estado_fila>insert</estado_fila><primary_key>sii_codigo</primary_key></II_SOLICITUD_INVENTARIO_INICIAL></NewDataSet>";

            // The request row travels as XML, while its files go as objects with their bytes.
            // Reading request 20 back in sequence order must give the same names, and 0, 2, 200 as
            // the bytes of the second file.
            Assert.Equal("OK", servicio.grabarSolicitud(new[] { solicitud, TablaVacia() }, archivos));

            List<II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO> leidos = servicio.sacararchivossol("SELECT * FROM dbo.II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO WITH(NOLOCK) WHERE sar_codigo_solicitud=20 ORDER BY sar_secuencia", "II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO");
            Assert.Equal(new[] { "anexo1.bin", "anexo2.bin" }, leidos.Select(a => a.sar_nombre_archivo));
            Assert.Equal(new byte[] { 0, 2, 200 }, leidos[1].file);
            Assert.Equal("Local A", servicio.EjecutarSql("SELECT sii_nombre_anterior FROM II_SOLICITUD_INVENTARIO_INICIAL WHERE sii_codigo=20", "s").Rows[0][0]);
        }

        [Fact]
        public void GrabarinfoInvGrabaUnaSolaVezPorSolicitud()
        {
            // A second call for request 30 is refused with a message and writes nothing, and an
            // empty DataSet gets a message of its own; the count stays at 2 throughout.
            Assert.Equal("OK", servicio.grabarinfoInv(Movimientos(30, "uno", "dos"), 30));
            Assert.Equal(2L, Contar("INVINICIAL", 30));
            Assert.Equal("Ya se encuentra ingresada la información en Matriz", servicio.grabarinfoInv(Movimientos(30, "tres"), 30));
            Assert.Equal("No existe informacion a Grabar en Matriz", servicio.grabarinfoInv(new DataSet(), 31));
            Assert.Equal(2L, Contar("INVINICIAL", 30));
        }

        [Fact]
        public void GrabarGrabaUnDataSet()
        {
            // The rows carry no estado_fila or primary_key; they are written as the Added rows of
            // a plain DataTable.
            Assert.Equal("OK", servicio.grabar(Movimientos(40, "uno", "dos")));
            Assert.Equal(2L, Contar("INVINICIAL", 40));
        }

        [Fact]
        public void GrabarTransGrabaEnLasTresBasesOEnNinguna()
        {
            // Each DataSet goes to its own base, in this order: INVINICIAL, GESTION and
            // TRANSPORTE, one row each for request 50.
            Assert.Equal("OK", servicio.grabarTrans(Movimientos(50, "inv"), Movimientos(50, "easy"), Movimientos(50, "trans")));
            Assert.Equal(new[] { 1L, 1L, 1L }, new[] { Contar("INVINICIAL", 50), Contar("GESTION", 50), Contar("TRANSPORTE", 50) });

            // Renaming the table makes the TRANSPORTE write fail, since that base has no table
            // NO_EXISTE; the INVINICIAL and GESTION rows for request 51 must then be gone as well.
            DataSet fallida = Movimientos(51, "trans");
            fallida.Tables[0].TableName = "NO_EXISTE";
            Assert.Equal("Error al Grabar en la Base de Transporte, Intente Nuevamente", servicio.grabarTrans(Movimientos(51, "inv"), Movimientos(51, "easy"), fallida));
            Assert.Equal(new[] { 0L, 0L }, new[] { Contar("INVINICIAL", 51), Contar("GESTION", 51) });

            // La parte que fallo se deshizo y no deja TRANSPORTE bloqueada
            Assert.Equal("OK", servicio.grabarTrans(Movimientos(52, "inv"), Movimientos(52, "easy"), Movimientos(52, "trans")));
            Assert.Equal(1L, Contar("TRANSPORTE", 52));
        }
    }
}
