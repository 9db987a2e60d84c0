/*
 * ASMX web service that passes SQL text, XML strings and DataSets through to the business classes
 * ADMInvInicial, ADMGestionEmp, ADMTransporte and ADMCajas, and sends mail through ADEnvioCorreo.
 * Each web method creates a new business object per call, so no state is held between calls.
 * grabarSolicitud and sacararchivossol convert attachment bytes to and from the XML text kept in
 * sar_ubicacion; these two methods are the inverse of each other. crearpdf and crearxls export the
 * Crystal report for a request into the PDFS and XLS folders and return the file path, or "" on
 * failure. Both write to the "INVINICIAL" event log source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Xml.Serialization;
using LogicaNegociosWeb;
using EasyGeneradorFormatoNegocio;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace ws_invinicial
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class Service1 : System.Web.Services.WebService
    {
        [WebMethod]
        public string EjecutarSQLXML(string sentence, string tabla)
        {
            // The caller's SQL text and table name go to the business object unchanged, and its
            // XML string comes back as is.
            ADMInvInicial objeto = new ADMInvInicial();
            return objeto.EjecutarSQLXML(sentence, tabla);
        }

        [WebMethod]
        public string grabarXML(string[] xml)
        {
            ADMInvInicial objeto = new ADMInvInicial();
            return objeto.grabarXML(xml);
        }

        [WebMethod]
        public string EjecutarSQLXMLGestion(string sentence, string tabla)
        {
            ADMGestionEmp objeto = new ADMGestionEmp();
            return objeto.EjecutarSQLXML(sentence, tabla);
        }

        [WebMethod]
        public string grabarXMLGestion(string[] xml)
        {
            ADMGestionEmp objeto = new ADMGestionEmp();
            return objeto.grabarXML(xml);
        }

        [WebMethod]
        public string EjecutarSQLXMLCajas(string sentence, string tabla)
        {
            // Unlike the other business classes, ADMCajas is built with the ConPosgrest connection
            // setting.
            ADMCajas objeto = new ADMCajas(ws_invinicial.Properties.Settings.Default.ConPosgrest);
            return objeto.EjecutarSQLXMLCajas(sentence, tabla);
        }

        [WebMethod]
        public estructura convertByteArrayToString(estructura est)
        {
            // Encoding.Default is the server's ANSI code page on .NET Framework, so the result
            // depends on the server. Only str is set on the returned object; array stays null.
            string des = System.Text.Encoding.Default.GetString(est.array);
            estructura auxest = new estructura();
            auxest.str = des;
            return auxest;
        }

        [WebMethod]
        public estructura convertStringToByteArray(estructura est)
        {
            // Inverse of convertByteArrayToString using the same server code page; characters
            // outside that page cannot round-trip.
            byte[] cod = System.Text.Encoding.Default.GetBytes(est.str);
            estructura auxest = new estructura();
            auxest.array = cod;
            return auxest;
        }

        [WebMethod]
        public List<II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO> sacararchivossol(string sentence, string tabla)
        {
            try
            {
                ADMInvInicial objeto = new ADMInvInicial();
                string ResultadoDatos = objeto.EjecutarSQLXML(sentence, tabla);
                StringReader leerxml = new StringReader(ResultadoDatos);
                // The XML must be a serialized List of this type, whose root element XmlSerializer
                // names ArrayOfII_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO.
                XmlSerializer mseriador = new XmlSerializer(typeof(List<II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO>));
                List<II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO> listdet = (List<II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO>)mseriador.Deserialize(leerxml);
                foreach (II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO p in listdet)
                {
                    // sar_ubicacion holds the byte-array XML that grabarSolicitud wrote. It is
                    // deserialized into file and then emptied, so the content is not sent to the
                    // client twice.
                    leerxml = new StringReader(p.sar_ubicacion);
                    mseriador = new XmlSerializer(typeof(byte[]));
                    p.file = (byte[])mseriador.Deserialize(leerxml);
                    p.sar_ubicacion = "";
                }

                return listdet;
            }
            catch (Exception)
            {
                // Any failure, including a null sar_ubicacion that makes StringReader throw,
                // returns null rather than a SOAP fault.
                return null;
            }
        }

        [WebMethod]
        public string grabarSolicitud(string[] xml, List<II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO> listarch)
        {
            string errortable = "";
            try
            {
                ADMInvInicial objeto = new ADMInvInicial();
                // TOP 0 returns no rows, only the table's column schema plus two empty string
                // columns. This gives the attachment rows the same estado_fila and primary_key
                // convention as the other tables.
                DataTable dtsolxml = objeto.EjecutarSQL("SELECT TOP 0 *,'' estado_fila,'' primary_key FROM dbo.II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO WITH(NOLOCK)",
                    "II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO");
                if (listarch != null)
                {
                    DataRow drsol = null;
                    int tam = 0;
                    foreach (II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO p in listarch)
                    {
                        drsol = dtsolxml.NewRow();
                        // errortable records progress for the error message. For example, a
                        // failure on the third item's first column reports "12" ("1" plus index
                        // 2), and any later failure in that item reports "2".
                        errortable = "1" + tam;
                        drsol["sar_codigo_solicitud"] = p.sar_codigo_solicitud;
                        errortable = "2";
                        drsol["sar_secuencia"] = p.sar_secuencia;
                        drsol["sar_nombre_archivo"] = p.sar_nombre_archivo;
                        drsol["sar_extencion"] = p.sar_extencion;
                        // The bytes are stored as XmlSerializer's byte-array document, which is
                        // base64 text inside one element; sacararchivossol reverses this.
                        StringWriter escribirxml = new StringWriter();
                        XmlSerializer serializador = new XmlSerializer(typeof(byte[]));
                        serializador.Serialize(escribirxml, p.file);
                        drsol["sar_ubicacion"] = escribirxml.ToString();
                        drsol["estado_fila"] = p.estado_fila;
                        drsol["primary_key"] = p.primary_key;
                        dtsolxml.Rows.Add(drsol);
                        tam = tam + 1;
                    }
                }
                errortable = "3";
                DataSet dsini = new DataSet();
                // Each string is read into its own DataSet and its tables are copied, because a
                // DataTable can belong to only one DataSet. Two tables with the same name across
                // the strings make Tables.Add throw, which is reported through the catch.
                foreach (string xmlstr in xml)
                {
                    DataSet ds = new DataSet();
                    ds.ReadXml(new StringReader(xmlstr));
                    foreach (DataTable dt in ds.Tables)
                    {
                        dsini.Tables.Add(dt.Copy());
                    }
                }
                // The attachment table is added only when listarch supplied rows, so a null or
                // empty list adds nothing.
                if (dtsolxml != null && dtsolxml.Rows.Count > 0)
                    dsini.Tables.Add(dtsolxml.Copy());

                foreach (DataTable dt in dsini.Tables)
                {
                    errortable = dt.TableName;
                    // Every row is first set to Unchanged because SetAdded and SetModified throw
                    // InvalidOperationException on rows in any other state.
                    dt.AcceptChanges();

                    String[] paso = new String[0];

                    foreach (DataRow dr in dt.Rows)
                    {
                        // paso is overwritten on every row, so the key comes from the last row's
                        // primary_key. A table with no rows gets an empty key.
                        paso = dr["primary_key"].ToString().Split('|');
                        switch (dr["estado_fila"].ToString())
                        {
                            case "insert": dr.SetAdded(); break;
                            case "update": dr.SetModified(); break;
                            // Delete on an Unchanged row only marks it Deleted and leaves it in
                            // Rows, so the enumeration can go on.
                            case "delete": dr.Delete(); break;
                        }
                    }
                    DataColumn[] dc = new DataColumn[paso.Length];
                    for (int i = 0; i < paso.Length; i++)
                        dc[i] = dt.Columns[paso[i]];
                    dt.PrimaryKey = dc;

                    // The helper columns are dropped after use, so grabar receives only the
                    // table's own columns together with the row states and keys.
                    dt.Columns.Remove("estado_fila");
                    dt.Columns.Remove("primary_key");
                }
                // All tables are saved in one call. An exception anywhere returns "ERROR|"
                // followed by message, source and the last errortable value.
                return objeto.grabar(dsini.Copy());
            }
            catch (Exception er)
            {
                return "ERROR|" + er.Message + "--" + er.Source + " table: " + errortable;
            }
        }

        [WebMethod]
        public byte[] prueba(byte[] array)
        {
            // Returns the received bytes unchanged.
            return array;
        }

        [WebMethod]
        public string EnviarCorreo(string tipo, long sol, string usuario, string usuarioadm)
        {
            ADEnvioCorreo enviocorreo = new ADEnvioCorreo(ws_invinicial.Properties.Settings.Default.IpCorreo);
            string nomimagen = "";
            // Only the exact, case-sensitive "Aprobar" builds the request PDF. Other types, or a
            // failed export, pass "" as the attachment name.
            if (tipo == "Aprobar")
                nomimagen = crearpdf(sol.ToString());

            return enviocorreo.prepararenviarcorreo(tipo, sol, usuario, usuarioadm, nomimagen);
        }

        [WebMethod]
        public string EnviarCorreoII(string de, string para, string cc, byte[] adjunto, string nombreadjunto, string asunto, string contenido)
        {
            ADEnvioCorreo enviocorreo = new ADEnvioCorreo(ws_invinicial.Properties.Settings.Default.IpCorreo);
            return enviocorreo.EnviarCorreo(de, para, cc, adjunto, nombreadjunto, asunto, contenido, ws_invinicial.Properties.Settings.Default.IpCorreo);
        }
        //realiza consultas indistintas
        [WebMethod]
        public DataTable EjecutarSql(string sql, string tabla)
        {
            ADMInvInicial obj = new ADMInvInicial();
            return obj.EjecutarSQL(sql, tabla);
        }

        [WebMethod]
        public DataTable EjecutarSqlGestion(string sql, string tabla)
        {
            ADMGestionEmp objeto = new ADMGestionEmp();
            return objeto.EjecutarSQL(sql, tabla);
        }

        [WebMethod]
        public DataTable EjecutarSqlTransporte(string sql, string tabla)
        {
            ADMTransporte objeto = new ADMTransporte();
            return objeto.EjecutarSQL(sql, tabla);
        }

        [WebMethod]
        public string grabarinfoInv(DataSet ds, int sol)
        {
            ADMInvInicial obj = new ADMInvInicial();
            // The business object receives a copy of the deserialized DataSet rather than the
            // instance itself.
            return obj.grabarInfInv(ds.Copy(), sol);
        }

        [WebMethod]
        public string grabar(DataSet ds)
        {
            ADMInvInicial obj = new ADMInvInicial();
            return obj.grabar(ds.Copy());
        }
        
        [WebMethod]
        public string grabarTrans(DataSet dsInv, DataSet dsEasy, DataSet dsTrans)
        {
            ADMInvInicial obj = new ADMInvInicial();
            return obj.grabar(dsInv.Copy(), dsEasy.Copy(), dsTrans.Copy());
        }

        [WebMethod]
        public string grabarinfoInvbyte(byte[] ds, int sol, string nombrearch, List<byte[]> adjuntos, List<string> nombres, string de, string para, string contenido, string asunto)
        {
            ADMInvInicial obj = new ADMInvInicial();
            // The ZIP folder path gets a trailing backslash so the business object can append file
            // names to it.
            string ruta = Server.MapPath("ZIP");
            string valobj=obj.grabarinfoInvbyte(ruta + @"\", ds, sol, nombrearch);

            ADEnvioCorreo enviocorreo = new ADEnvioCorreo(ws_invinicial.Properties.Settings.Default.IpCorreo);
            // The mail is sent whatever the database result was; the two outcomes are combined
            // below.
            string valcorreo=enviocorreo.EnviarCorreo(de, para, "", adjuntos, nombres, asunto, contenido, ws_invinicial.Properties.Settings.Default.IpCorreo);
            // Trace of the four outcomes: both "OK" gives "OK"; a database failure with mail sent
            // gives the first message; database saved but mail failed gives the second; both
            // failing falls through to the combined message with both errors.
            if (valobj == "OK" && valcorreo == "OK")
                return "OK";
            else
            {
                if (valobj != "OK")
                {
                    if (valcorreo == "OK")
                        return "No se Grabo en la Base de datos intente nuevamente, pero se envió el email correctamente\nError: "+valobj;
               }
                else
                {
                    return "Se Grabo la Información, pero no se envió el email\nError: " + valcorreo;
                }
                return "No se Grabo en la Base de datos intente nuevamente, pero no se envió el email\nError1: " + valobj + "\nError2: " + valcorreo;
               
            }
        }

        [WebMethod]
        public string bajararchivo(string solicitud, string nombrereporte)
        {
            // Returns the path of the generated .xls, or "" when either path check or the export
            // fails.
            return crearxls(solicitud, nombrereporte);
        }

        #region metodos de uso de webservices
        

        private string crearpdf(string solicitud)
        {
            // paso counts completed stages from 1 to 5 and is logged on error. For example, a
            // failure inside ExportToDisk logs 4. ruta starts as "PDFS" so the log still shows
            // something if MapPath itself fails.
            int paso = 1;
            string ruta = "PDFS";
            try
            {
                EventLog eventLog;
                eventLog = new EventLog();
                if (!EventLog.SourceExists("INVINICIAL"))
                    EventLog.CreateEventSource("INVINICIAL", "Application");
                eventLog.Source = "INVINICIAL";
                eventLog.WriteEntry("Ingreso PDF", EventLogEntryType.Warning);
                ruta = Server.MapPath("PDFS");
                paso = paso + 1;
                // The old file is removed first, so a failed export does not leave an earlier PDF
                // under the same name.
                if (File.Exists(ruta + "\\" + solicitud + ".pdf"))
                    File.Delete(ruta + "\\" + solicitud + ".pdf");
                paso = paso + 1;
                string reports = Server.MapPath("reporte\\SolicitudInventario.rpt");
                GeneraFormatoReporteCrystal generador = new GeneraFormatoReporteCrystal(reports);
                generador.GeneraReporte();
                paso = paso + 1;
                generador.Reporte.SetParameterValue("solicitud", solicitud);
                generador.Reporte.SetDatabaseLogon(ws_invinicial.Properties.Settings.Default.UsuarioBD, ws_invinicial.Properties.Settings.Default.ClaveBD);
                ReportDocument report = generador.Reporte;
                report.ExportToDisk(ExportFormatType.PortableDocFormat, ruta + "\\" + solicitud + ".pdf");
                report.Dispose();
                report.Close();
                paso = paso + 1;
                eventLog = new EventLog();
                if (!EventLog.SourceExists("INVINICIAL"))
                    EventLog.CreateEventSource("INVINICIAL", "Application");
                eventLog.Source = "INVINICIAL";
                eventLog.WriteEntry("Salir PDF: " + ruta + "\\" + solicitud + ".pdf", EventLogEntryType.Warning);
                // The full disk path is returned, and EnviarCorreo passes it to the mailer as the
                // attachment name.
                return ruta + "\\" + solicitud + ".pdf";
            }
            catch (Exception e)
            {
                EventLog eventLog;
                eventLog = new EventLog();
                if (!EventLog.SourceExists("INVINICIAL"))
                    EventLog.CreateEventSource("INVINICIAL", "Application");
                eventLog.Source = "INVINICIAL";
                eventLog.WriteEntry("Error PDF: " + e.Message + "--" + e.Source + "---" + ruta + "---" + paso, EventLogEntryType.Warning);
                return "";
            }
        }

        private string crearxls(string solicitud, string nombrereporte)
        {
            string ruta = "XLS";
            try
            {
                ruta = Server.MapPath("XLS");
                // solicitud becomes part of the file name. Path.GetFullPath resolves segments such
                // as ".." first, so the check runs against the final location, and "" is returned
                // when Compresor.RutaDentroDeCarpeta rejects it.
                if (!Compresor.RutaDentroDeCarpeta(ruta, Path.GetFullPath(ruta + "\\" + solicitud + ".xls")))
                    return "";
                if (File.Exists(ruta + "\\" + solicitud + ".xls"))
                    File.Delete(ruta + "\\" + solicitud + ".xls");

                string reports = Server.MapPath("reporte\\" + nombrereporte);
                // The caller picks the report file by name, so its resolved path is checked
                // against the reporte folder in the same way.
                if (!Compresor.RutaDentroDeCarpeta(Server.MapPath("reporte"), Path.GetFullPath(reports)))
                    return "";
                GeneraFormatoReporteCrystal generador = new GeneraFormatoReporteCrystal(reports);
                generador.GeneraReporte();
                generador.Reporte.SetParameterValue("solicitud", solicitud);
                generador.Reporte.SetDatabaseLogon(ws_invinicial.Properties.Settings.Default.UsuarioBD, ws_invinicial.Properties.Settings.Default.ClaveBD);
                ReportDocument report = generador.Reporte;
                // The report is written in Crystal's ExcelRecord format under the request number,
                // replacing any file deleted above.
                report.ExportToDisk(ExportFormatType.ExcelRecord, ruta + "\\" + solicitud + ".xls");
                report.Dispose();
                report.Close();
                return ruta + "\\" + solicitud + ".xls";
            }
            catch (Exception e)
            {
                EventLog eventLog = new EventLog();
                if (!EventLog.SourceExists("INVINICIAL"))
                    EventLog.CreateEventSource("INVINICIAL", "Application");
                eventLog.Source = "INVINICIAL";
                eventLog.WriteEntry("Error XLS: " + e.Message, EventLogEntryType.Warning);
                return "";
            }
        }
        #endregion
    }

    /// <summary>
    /// Carries either a string or a byte array for convertByteArrayToString and
    /// convertStringToByteArray; each returned instance fills only the member that method produces.
    /// </summary>
    public class estructura
    {

        string str_;
        byte[] array_;

        public string str
        {
            get
            {
                return str_;
            }
            set
            {
                str_ = value;
            }
        }

        public byte[] array
        {
            get
            {
                return array_;
            }
            set
            {
                array_ = value;
            }
        }
    }
}
