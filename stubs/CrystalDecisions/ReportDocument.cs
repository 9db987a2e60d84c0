// Stand-in for the Crystal Reports engine, which is not served. It keeps the report file, the
// parameters and the data it is given, and exports them: PDF through iTextSharp, the other
// formats as plain text. It renders no report layout.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using CrystalDecisions.Shared;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace CrystalDecisions.Shared
{
    public enum ExportFormatType
    {
        WordForWindows,
        PortableDocFormat,
        ExcelRecord
    }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        private string archivo;
        private DataSet datos;
        private string usuario;
        private string clave;
        private readonly Dictionary<string, object> parametros = new Dictionary<string, object>();

        public void Load(string archivo)
        {
            if (!File.Exists(archivo))
                throw new FileNotFoundException("Load report failed: " + archivo, archivo);
            this.archivo = archivo;
        }

        public void SetDataSource(DataSet datos)
        {
            this.datos = datos;
        }

        public void SetParameterValue(string nombre, object valor)
        {
            parametros[nombre] = valor;
        }

        public void SetDatabaseLogon(string usuario, string clave)
        {
            // This stub only stores the logon, and nothing reads it; the Crystal engine uses it to
            // log on to the report's database tables.
            this.usuario = usuario;
            this.clave = clave;
        }

        internal IEnumerable<string> Lineas()
        {
            yield return "Reporte: " + Path.GetFileName(archivo);
            foreach (KeyValuePair<string, object> parametro in parametros)
                yield return parametro.Key + ": " + parametro.Value;
            if (datos == null) yield break;
            foreach (DataTable tabla in datos.Tables)
                foreach (DataRow fila in tabla.Rows)
                    yield return tabla.TableName + ": " + string.Join(" | ", fila.ItemArray);
        }

        public Stream ExportToStream(ExportFormatType formato)
        {
            MemoryStream salida = new MemoryStream();
            if (formato == ExportFormatType.PortableDocFormat)
            {
                Document documento = new Document();
                PdfWriter.GetInstance(documento, salida).CloseStream = false;
                documento.Open();
                foreach (string linea in Lineas())
                    documento.Add(new Paragraph(linea));
                documento.Close();
            }
            else
            {
                byte[] texto = Encoding.UTF8.GetBytes(string.Join(Environment.NewLine, Lineas()));
                salida.Write(texto, 0, texto.Length);
            }
            salida.Position = 0;
            return salida;
        }

        public void ExportToDisk(ExportFormatType formato, string documentoSalida)
        {
            using (Stream contenido = ExportToStream(formato))
            using (FileStream archivoSalida = File.Create(documentoSalida))
                contenido.CopyTo(archivoSalida);
        }

        /// <summary>
        /// Close and Dispose do nothing in this stub; in Crystal Reports they unload the report and
        /// free the engine's resources.
        /// </summary>
        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }
}
