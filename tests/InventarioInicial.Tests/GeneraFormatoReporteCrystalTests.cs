/*
 * Tests the report generator against an empty .rpt file made in a folder from Carpetas.Nueva. The
 * first test sets a data set and a parameter, calls GeneraReporte, exports to Word, plain PDF and
 * encrypted PDF, and reads each output back. The second test checks the required call order: Datos
 * and Parametros are set before GeneraReporte, Reporte and GrabarEnFormato work only after it, and
 * GeneraReporte runs once.
 */
using System;
using System.Data;
using System.IO;
using EasyGeneradorFormatoNegocio;
using Xunit;

namespace InventarioInicial.Tests
{
    public class GeneraFormatoReporteCrystalTests
    {
        /// <summary>
        /// Writes an empty Solicitud.rpt so the constructor gets a path to an existing file.
        /// </summary>
        private static GeneraFormatoReporteCrystal Generador(string carpeta)
        {
            string reporte = Path.Combine(carpeta, "Solicitud.rpt");
            File.WriteAllText(reporte, "");
            return new GeneraFormatoReporteCrystal(reporte);
        }

        [Fact]
        public void GrabaElReporteComoWordPdfYPdfEncriptado()
        {
            string carpeta = Carpetas.Nueva();
            GeneraFormatoReporteCrystal generador = Generador(carpeta);
            DataSet datos = new DataSet();
            datos.Tables.Add("Detalle").Columns.Add("producto");
            datos.Tables[0].Rows.Add("Tornillo 3mm");
            generador.Datos = datos;
            // The key is added lowercase but read back below as "Solicitud" and printed as
            // "SOLICITUD: 42", so the assertions require Parametros lookups to ignore case.
            generador.Parametros.Add("solicitud", 42);
            generador.GeneraReporte();

            generador.GrabarEnFormato(GeneraFormatoReporteCrystal.FormatoGrabar.Word, Path.Combine(carpeta, "s.doc"));
            generador.GrabarEnFormato(GeneraFormatoReporteCrystal.FormatoGrabar.PDF, Path.Combine(carpeta, "s.pdf"));
            generador.GrabarEnFormato(GeneraFormatoReporteCrystal.FormatoGrabar.PDFEncriptado, Path.Combine(carpeta, "e.pdf"));

            string word = File.ReadAllText(Path.Combine(carpeta, "s.doc"));
            Assert.Contains("Solicitud.rpt", word);
            Assert.Contains("SOLICITUD: 42", word);
            Assert.Contains("Tornillo 3mm", word);
            Assert.Equal(42, generador.Parametros["Solicitud"]);
            iTextSharp.text.pdf.PdfReader pdf = new iTextSharp.text.pdf.PdfReader(Path.Combine(carpeta, "s.pdf"));
            Assert.False(pdf.IsEncrypted());
            Assert.Contains("Tornillo 3mm", System.Text.Encoding.ASCII.GetString(pdf.GetPageContent(1)));
            iTextSharp.text.pdf.PdfReader encriptado = new iTextSharp.text.pdf.PdfReader(Path.Combine(carpeta, "e.pdf"));
            Assert.True(encriptado.IsEncrypted());
            // Masking with one flag isolates that permission bit: printing must be granted and
            // copying denied in the encrypted file.
            Assert.Equal(iTextSharp.text.pdf.PdfWriter.ALLOW_PRINTING, encriptado.Permissions & iTextSharp.text.pdf.PdfWriter.ALLOW_PRINTING);
            Assert.Equal(0, encriptado.Permissions & iTextSharp.text.pdf.PdfWriter.ALLOW_COPY);
        }

        [Fact]
        public void ImponeElOrdenDeUso()
        {
            GeneraFormatoReporteCrystal generador = Generador(Carpetas.Nueva());
            // Assert.Throws needs the exact type, so these calls must throw a plain Exception and
            // not a subclass.
            Assert.Throws<Exception>(() => generador.Reporte);
            Assert.Throws<Exception>(() => generador.GrabarEnFormato(GeneraFormatoReporteCrystal.FormatoGrabar.PDF, "x.pdf"));
            generador.GeneraReporte();
            // Once the report is generated, its inputs are frozen: replacing Datos, adding
            // parameters or generating again must all throw.
            Assert.Throws<Exception>(() => generador.Datos = new DataSet());
            Assert.Throws<Exception>(() => generador.Parametros.Add("solicitud", 1));
            Assert.Throws<Exception>(() => generador.GeneraReporte());
            // The constructor accepts a missing file; the check happens only in GeneraReporte.
            Assert.Throws<FileNotFoundException>(() => new GeneraFormatoReporteCrystal("no-existe.rpt").GeneraReporte());
        }
    }
}
