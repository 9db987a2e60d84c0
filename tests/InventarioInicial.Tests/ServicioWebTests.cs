/*
 * Integration tests that call the running web service and its report page over HTTP. SOAP calls go
 * through Servicio; pages are fetched with WebClient or with Pedir, which keeps cookies and can
 * post a form. One test first writes a table straight into PostgreSQL with Npgsql and then reads
 * it back through the service. The assembly attribute turns off parallel runs, so tests in
 * different classes never use the shared server, database or files at the same time.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using ws_invinicial;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InventarioInicial.Tests
{
    public class ServicioWebTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own client.
        /// </summary>
        private readonly Servicio servicio = new Servicio();

        [Fact]
        public void EjecutarSQLXMLCajasConsultaLaBaseDeCajas()
        {
            using (NpgsqlConnection conexion = new NpgsqlConnection(Bases.ConPosgrest()))
            {
                conexion.Open();
                // Dropping and recreating the table leaves exactly two rows, so Rows[1] is "Caja
                // dos" once the query orders by caja.
                new NpgsqlCommand("DROP TABLE IF EXISTS cajas_prueba; CREATE TABLE cajas_prueba (caja int, nombre text); INSERT INTO cajas_prueba VALUES (1, 'Caja uno'), (2, 'Caja dos')", conexion).ExecuteNonQuery();
            }

            DataSet datos = new DataSet();
            // The answer is XML text; the assertions expect a root named "ArrayOf" plus the tabla
            // argument and a table named after tabla.
            datos.ReadXml(new StringReader(servicio.EjecutarSQLXMLCajas("SELECT caja, nombre FROM cajas_prueba ORDER BY caja", "cajas")));

            Assert.Equal("ArrayOfcajas", datos.DataSetName);
            Assert.Equal("Caja dos", datos.Tables["cajas"].Rows[1]["nombre"]);
            Assert.Equal("ERROR|", servicio.EjecutarSQLXMLCajas("SELECT * FROM no_existe", "cajas"));
        }

        [Fact]
        public void ConvierteBytesYTextoYDevuelveLosBytes()
        {
            estructura bytes = servicio.convertStringToByteArray(new estructura { str = "Solicitud Nº 5" });
            // º takes two bytes in UTF-8, so this also checks that the service encodes with UTF-8
            // and not ASCII.
            Assert.Equal(Encoding.UTF8.GetBytes("Solicitud Nº 5"), bytes.array);
            Assert.Equal("Solicitud Nº 5", servicio.convertByteArrayToString(bytes).str);
            Assert.Equal(new byte[] { 0, 1, 255 }, servicio.prueba(new byte[] { 0, 1, 255 }));
        }

        [Fact]
        public void BajararchivoExportaElReporteEnXls()
        {
            string ruta = servicio.bajararchivo("77", "SolicitudInventario.rpt");

            // The returned path uses backslashes and ends in an XLS folder, then the solicitud
            // number with .xls.
            Assert.EndsWith("XLS\\77.xls", ruta);
            Assert.Contains("solicitud: 77", File.ReadAllText(ruta));
            Assert.Equal("", servicio.bajararchivo("78", "NoExiste.rpt"));
        }

        [Fact]
        public void ReporteSolMuestraCadaReporteOLaAlerta()
        {
            // The page numbers reports from 1, so index i is requested as i + 1 and the names must
            // stay in this order.
            string[] reportes = { "SolicitudInventario", "ProductosNoComercializados", "ProductividadAuditor", "CargaInicialInv", "DiferenciasInventario", "InvValoradoFAR", "InvValoradoBOD", "DiferenciasxProductividad" };
            using (WebClient cliente = new WebClient())
            {
                string pagina = Servicio.Raiz + "InventarioInicial.Web/reporte/ReporteSol.aspx";
                for (int i = 0; i < reportes.Length; i++)
                {
                    string html = cliente.DownloadString(pagina + "?solicitud=5&reporte=" + (i + 1));
                    Assert.Contains("<p>Reporte: " + reportes[i] + ".rpt</p><p>solicitud: 5</p>", html);
                    Assert.DoesNotContain("alert(", html);
                }
                // Without solicitud the page answers with a script alert instead of a report.
                Assert.Contains("alert('", cliente.DownloadString(pagina + "?reporte=1"));
                // reporte=9 is one past the eight known reports and gives the load-failure alert.
                Assert.Contains("alert('Load report failed", cliente.DownloadString(pagina + "?solicitud=5&reporte=9"));
            }
        }

        /// <summary>
        /// Sends a GET, or a form-urlencoded POST when formulario is given. Cookies go through
        /// sesion, so calls with the same container share one ASP.NET session. The writer is
        /// disposed before GetResponse, so the body is flushed and closed first.
        /// </summary>
        private static string Pedir(CookieContainer sesion, string url, string formulario = null)
        {
            HttpWebRequest pedido = (HttpWebRequest)WebRequest.Create(url);
            pedido.CookieContainer = sesion;
            if (formulario != null)
            {
                pedido.Method = "POST";
                pedido.ContentType = "application/x-www-form-urlencoded";
                using (StreamWriter cuerpo = new StreamWriter(pedido.GetRequestStream()))
                    cuerpo.Write(formulario);
            }
            using (WebResponse respuesta = pedido.GetResponse())
            using (StreamReader lector = new StreamReader(respuesta.GetResponseStream()))
                return lector.ReadToEnd();
        }

        [Fact]
        public void ReporteSolAlVolverAPublicarMuestraElReporteDeSuUsuario()
        {
            string pagina = Servicio.Raiz + "InventarioInicial.Web/reporte/ReporteSol.aspx?solicitud=5&reporte=1";
            CookieContainer uno = new CookieContainer();
            string html = Pedir(uno, pagina);
            // A second session requests another solicitud and report in between; the postback
            // below must still show session one's report, not this one.
            Pedir(new CookieContainer(), Servicio.Raiz + "InventarioInicial.Web/reporte/ReporteSol.aspx?solicitud=6&reporte=2");

            // Copies the hidden __VIEWSTATE field so the POST is handled as a postback of the page
            // fetched in session one.
            string estado = Regex.Match(html, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
            html = Pedir(uno, pagina, "__VIEWSTATE=" + Uri.EscapeDataString(estado));
            Assert.Contains("<p>Reporte: SolicitudInventario.rpt</p><p>solicitud: 5</p>", html);
        }
    }
}
