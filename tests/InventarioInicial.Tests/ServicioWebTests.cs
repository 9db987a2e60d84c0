using System.Data;
using System.IO;
using System.Net;
using System.Text;
using Npgsql;
using ws_invinicial;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InventarioInicial.Tests
{
    public class ServicioWebTests
    {
        private readonly Servicio servicio = new Servicio();

        [Fact]
        public void EjecutarSQLXMLCajasConsultaLaBaseDeCajas()
        {
            using (NpgsqlConnection conexion = new NpgsqlConnection(Bases.ConPosgrest()))
            {
                conexion.Open();
                new NpgsqlCommand("DROP TABLE IF EXISTS cajas_prueba; CREATE TABLE cajas_prueba (caja int, nombre text); INSERT INTO cajas_prueba VALUES (1, 'Caja uno'), (2, 'Caja dos')", conexion).ExecuteNonQuery();
            }

            DataSet datos = new DataSet();
            datos.ReadXml(new StringReader(servicio.EjecutarSQLXMLCajas("SELECT caja, nombre FROM cajas_prueba ORDER BY caja", "cajas")));

            Assert.Equal("ArrayOfcajas", datos.DataSetName);
            Assert.Equal("Caja dos", datos.Tables["cajas"].Rows[1]["nombre"]);
            Assert.Equal("ERROR|", servicio.EjecutarSQLXMLCajas("SELECT * FROM no_existe", "cajas"));
        }

        [Fact]
        public void ConvierteBytesYTextoYDevuelveLosBytes()
        {
            estructura bytes = servicio.convertStringToByteArray(new estructura { str = "Solicitud Nº 5" });
            Assert.Equal(Encoding.UTF8.GetBytes("Solicitud Nº 5"), bytes.array);
            Assert.Equal("Solicitud Nº 5", servicio.convertByteArrayToString(bytes).str);
            Assert.Equal(new byte[] { 0, 1, 255 }, servicio.prueba(new byte[] { 0, 1, 255 }));
        }

        [Fact]
        public void BajararchivoExportaElReporteEnXls()
        {
            string ruta = servicio.bajararchivo("77", "SolicitudInventario.rpt");

            Assert.EndsWith("XLS\\77.xls", ruta);
            Assert.Contains("solicitud: 77", File.ReadAllText(ruta));
            Assert.Equal("", servicio.bajararchivo("78", "NoExiste.rpt"));
        }

        [Fact]
        public void ReporteSolMuestraCadaReporteOLaAlerta()
        {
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
                Assert.Contains("alert('", cliente.DownloadString(pagina + "?reporte=1"));
                Assert.Contains("alert('Load report failed", cliente.DownloadString(pagina + "?solicitud=5&reporte=9"));
            }
        }
    }
}
