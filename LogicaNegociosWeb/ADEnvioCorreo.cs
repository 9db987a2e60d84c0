/*
 * Builds and sends HTML notification mails over SMTP for initial-inventory requests. The
 * prepararenviarcorreo entry point gathers users, administrators, cost centre, request data and
 * stored attachments through ADMInvInicial and ADMGeneral. It then picks recipients by the tipo
 * action, renders one of four HTML bodies and hands them to the first EnviarCorreo overload, using
 * the host given to the constructor. The two other overloads send directly from byte arrays with a
 * host argument. Every send path reports success as the string OK and failure as an exception
 * message instead of throwing; prepararenviarcorreo wraps failures as ERROR|text.
 */
using System;
using System.Data;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using System.Net.Mail;
using LogicaDatosWeb;

namespace LogicaNegociosWeb
{
    public class ADEnvioCorreo
    {
        /// <summary>
        /// SMTP host used for every send from prepararenviarcorreo; an empty value makes that
        /// method stop with an ERROR result before any query runs.
        /// </summary>
        string dircorreo = "";
        public ADEnvioCorreo(string dircorreo)
        {
            this.dircorreo = dircorreo;
        }
        #region "Envio correo"
        /// <summary>
        /// Sends one HTML message whose subject is Saludo and whose body is Mensaje. dtarchivos
        /// must have archivo and nombrearchivo columns, and CC must not be null. Otherwise the
        /// outer catch returns the exception message, as it does for any failure while building the
        /// message, such as a malformed address or unreadable attachment data.
        /// </summary>
        public string EnviarCorreo(string correoDE, string correoPARA, string CC, string Saludo, string Mensaje, DataTable dtarchivos, string servermail, string pdf)
        {
            try
            {
                MailMessage correo;
                // The From address is fixed, so correoDE is not the sender; it is added below as a
                // recipient. Example: correoPARA "A;B;" puts A here, and the later loop adds B and
                // skips the trailing empty entry.
                correo = new MailMessage("notificaciones@empresa.example", correoPARA.Split(';')[0], Saludo, Mensaje);
                correo.IsBodyHtml = true;
                // An empty table adds no attachments; each row adds exactly one.
                foreach (DataRow dr in dtarchivos.Rows)
                {
                    // Each archivo value is the XML text of a serialized byte array; the byte[]
                    // XmlSerializer reads it back into the raw file bytes, which become the
                    // attachment content under the nombrearchivo name.
                    StringReader strin = new StringReader(dr["archivo"].ToString());// Recibe el string  
                    XmlSerializer mySerializer = new XmlSerializer(typeof(byte[]));
                    byte[] datos = (byte[])mySerializer.Deserialize(strin);
                    //Aqui sacar de la cadena 
                    Stream stream = new MemoryStream(datos);
                    //crea el adjunto
                    Attachment data = new Attachment(stream, dr["nombrearchivo"].ToString());
                    //lo agrega
                    correo.Attachments.Add(data);
                }
                //pdf
                if (pdf!= "")
                {

                    // A non-empty pdf is treated as a file path and attached with a generic binary
                    // media type; a path that cannot be read ends in one of the catches as a
                    // returned message.
                    Attachment data = new Attachment(pdf, "application/octet-stream");
                    //lo agrega
                    correo.Attachments.Add(data);
                }
                // correoDE joins the To list, so the address passed as sender also receives the
                // message.
                correo.To.Add(correoDE);
                string[] corparas = correoPARA.Split(';');
                // Starts at index 1 because index 0 already went to the constructor; empty entries
                // from doubled or trailing semicolons are skipped.
                for (int i = 1; i < corparas.Length; i++)
                {
                    if (!corparas[i].Equals("")) correo.To.Add(corparas[i]);
                }
                // CC uses the same split and empty-entry rule, but every entry, the first
                // included, is added here.
                if (!CC.Equals(""))
                    foreach (string corcc in CC.Split(';'))
                    {
                        if (!corcc.Equals("")) correo.CC.Add(corcc);
                    }

                // The host is the servermail argument; port 587 and TLS are fixed here
                // and in the two overloads below.
                SmtpClient smtp = new SmtpClient(servermail);
                // Authenticates with a fixed account, the same one used as the From address above.
                smtp.Credentials = new NetworkCredential("notificaciones@empresa.example", "<SMTP_PASSWORD>");
                smtp.Port = 587;
                smtp.EnableSsl = true;
                // Send failures return the exception message instead of throwing. Callers compare
                // against "OK" to detect success. Either way the message and its attachments are
                // released, so the pdf file is not left open.
                try
                {
                    smtp.Send(correo);
                    return "OK";
                }
                catch (SmtpFailedRecipientsException ex)
                {
                    return ex.Message;
                }
                catch (Exception ex)
                {
                    return ex.Message;
                }
                finally
                {
                    correo.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Catches failures while building the message and returns the raw exception text,
                // without any ERROR prefix.
                return ex.Message;
            }
        }
        /// <summary>
        /// Sends with a caller-chosen From address and at most one attachment made from the adjunto
        /// bytes. Recipients follow the same rules as the first overload: the first entry of para
        /// goes to the constructor, the others are appended, and de is also added to To.
        /// </summary>
        public string EnviarCorreo(string de, string para, string cc, byte[] adjunto, string nombreadjunto, string asunto, string contenido, string servermail)
        {
            try
            {
                MailMessage correo;
                // para and cc must be non-null, and the first entry of para must be a valid
                // address, or the exception is returned as text by the outer catch.
                correo = new MailMessage(de, para.Split(';')[0], asunto, contenido);
                correo.IsBodyHtml = true;
                // A null adjunto sends without an attachment, and nombreadjunto is then ignored.
                if (adjunto != null)
                {
                    Stream stream = new MemoryStream(adjunto);
                    //crea el adjunto
                    Attachment data = new Attachment(stream, nombreadjunto);
                    //lo agrega
                    correo.Attachments.Add(data);
                }
                // de ends up both as the From address and as a To recipient.
                correo.To.Add(de);
                string[] corparas = para.Split(';');
                for (int i = 1; i < corparas.Length; i++)
                {
                    if (!corparas[i].Equals("")) correo.To.Add(corparas[i]);
                }
                if (!cc.Equals(""))
                    foreach (string corcc in cc.Split(';'))
                    {
                        if (!corcc.Equals("")) correo.CC.Add(corcc);
                    }

                // The host comes from servermail, while the login is the fixed notification
                // account even when de names a different sender.
                SmtpClient smtp = new SmtpClient(servermail);
                smtp.Credentials = new NetworkCredential("notificaciones@empresa.example", "<SMTP_PASSWORD>");
                smtp.Port = 587;
                smtp.EnableSsl = true;
                // Both catch clauses return only the message text, so the result string does not
                // tell a rejected recipient apart from other send failures.
                try
                {
                    smtp.Send(correo);
                    return "OK";
                }
                catch (SmtpFailedRecipientsException ex)
                {
                    return ex.Message;
                }
                catch (Exception ex)
                {
                    return ex.Message;
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// Same as the single-attachment overload but with parallel lists: attachment i takes its
        /// bytes from adjunto[i] and its name from nombreadjunto[i].
        /// </summary>
        public string EnviarCorreo(string de, string para, string cc, List<byte[]> adjunto, List<string> nombreadjunto, string asunto, string contenido, string servermail)
        {
            try
            {
                MailMessage correo;
                correo = new MailMessage(de, para.Split(';')[0], asunto, contenido);
                correo.IsBodyHtml = true;
                if (adjunto != null)
                {
                    // The name list sets the count, so adjunto needs at least as many entries; a
                    // shorter byte list makes the indexer throw, and the outer catch returns that
                    // message. Example: three names and three byte arrays give three attachments.
                    for (int i = 0; i < nombreadjunto.Count; i++)
                    {
                        Stream stream = new MemoryStream(adjunto[i]);
                        //crea el adjunto
                        Attachment data = new Attachment(stream, nombreadjunto[i]);
                        //lo agrega
                        correo.Attachments.Add(data);
                    }
                }
                correo.To.Add(de);
                string[] corparas = para.Split(';');
                for (int i = 1; i < corparas.Length; i++)
                {
                    if (!corparas[i].Equals("")) correo.To.Add(corparas[i]);
                }
                if (!cc.Equals(""))
                    foreach (string corcc in cc.Split(';'))
                    {
                        if (!corcc.Equals("")) correo.CC.Add(corcc);
                    }

                SmtpClient smtp = new SmtpClient(servermail);
                smtp.Credentials = new NetworkCredential("notificaciones@empresa.example", "<SMTP_PASSWORD>");
                smtp.Port = 587;
                smtp.EnableSsl = true;
                try
                {
                    smtp.Send(correo);
                    return "OK";
                }
                catch (SmtpFailedRecipientsException ex)
                {
                    return ex.Message;
                }
                catch (Exception ex)
                {
                    return ex.Message;
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. ab'c
        /// becomes ab''c; null becomes an empty string.
        /// </summary>
        static string EscaparSql(string valor)
        {
            return valor == null ? "" : valor.Replace("'", "''");
        }
        /// <summary>
        /// Turns any value, null or DBNull included, into text and HTML-encodes it, so characters
        /// such as &lt; and &amp; in database text show literally in the mail body.
        /// </summary>
        private static string Html(object valor)
        {
            return WebUtility.HtmlEncode(Convert.ToString(valor));
        }
        /// <summary>
        /// Encodes first and inserts &lt;br&gt; afterwards; in the reverse order the inserted tags
        /// would be escaped and shown as text.
        /// </summary>
        private static string HtmlMultilinea(object valor)
        {
            return Html(valor).Replace("\n", "<br>");
        }
        /// <summary>
        /// Sends the notification for action tipo (Enviar, Aprobar, Devolver or Anular) on request
        /// sol. With usuadm empty, every Administrador user is addressed and usu is copied; with
        /// usuadm set, usu is addressed and usuadm is copied. Returns OK, ERROR|reason, or
        /// ERROR|Error al Enviar el Correo|smtp text when sending fails; a tipo matching no case
        /// sends nothing and returns OK.
        /// </summary>
        public string prepararenviarcorreo(string tipo, long sol, string usu, string usuadm, string pdf)
        {
            try
            {
                if (dircorreo.Equals("")) return ("ERROR|No existe la dirección del Servidor de Correos\nComuniquese con el Administrador del Sistema");
                ADMInvInicial logInvIni = new ADMInvInicial();
                ADMGeneral logGen = new ADMGeneral();
                DataTable dt = null;
                // Empty usuadm fetches every administrator plus usu; otherwise only usu and
                // usuadm. The join to the mail table gives one row per address, so a user with
                // several addresses yields several rows.
                if (usuadm.Equals(""))
                {
                    dt = logInvIni.EjecutarSQL("SELECT DISTINCT usu_usuario usuario,usu_nombre_usuario nombre,usu_tipo tipo,usu_cedula cedula,usc_correo correo FROM dbo.II_USUARIOS u WITH(NOLOCK) INNER JOIN dbo.II_USUARIOS_CORREOS uc WITH(NOLOCK)  ON u.usu_usuario = uc.usc_usuario WHERE u.usu_tipo='Administrador' OR u.usu_usuario='" + EscaparSql(usu) + "'", "II_USUARIOS");
                }
                else
                {
                    dt = logInvIni.EjecutarSQL("SELECT DISTINCT usu_usuario usuario,usu_nombre_usuario nombre,usu_tipo tipo,usu_cedula cedula,usc_correo correo FROM dbo.II_USUARIOS u WITH(NOLOCK) INNER JOIN dbo.II_USUARIOS_CORREOS uc WITH(NOLOCK)  ON u.usu_usuario = uc.usc_usuario WHERE u.usu_usuario in('" + EscaparSql(usu) + "','" + EscaparSql(usuadm) + "') ", "II_USUARIOS");
                }
                // A null result ends with an error; an empty table passes here and is stopped by
                // the row checks that follow.
                if (dt == null)
                {
                    return ("ERROR|Error al sacar Informacion de los usuarios");
                }
                // Selects the To group: administrator rows when usuadm is empty, otherwise usu's
                // rows. Example: usu U and usuadm A put U's rows here and A's rows in the creator
                // group below, so U is addressed and A is copied.
                DataRow[] drsadmins = dt.Select(usuadm.Equals("") ? "tipo='Administrador'" : "usuario='" + EscaparSql(usu) + "'");
                if (drsadmins == null || drsadmins.Length == 0)
                {
                    return ("ERROR|No existe Información del " + (usuadm.Equals("") ? "Administrador" : "Usuario: " + usu));
                }
                // The creator group's first row supplies the cédula for the cost-centre lookup,
                // the names used in the bodies and the address checked further down.
                DataRow[] drcreadors = dt.Select(usuadm.Equals("") ? "usuario='" + EscaparSql(usu) + "'" : "usuario='" + EscaparSql(usuadm) + "'");
                if (drcreadors == null || drcreadors.Length == 0)
                {
                    return ("ERROR|No existe Información del usuario: " + (usuadm.Equals("") ? usu : usuadm));
                }
                DataTable dtCentroCosto = null;
                // The cost-centre lookup runs only when usuadm is empty, and only the Enviar body
                // reads its first row's DESCRIPCION.
                if (usuadm.Equals(""))
                {
                    // Matches employees in the bdgeneral database by the creator's cédula through
                    // ADMGeneral; a description and a full name are returned, but only DESCRIPCION
                    // is read.
                    dtCentroCosto = logGen.EjecutarSQL("SELECT DISTINCT cc.DESCRIPCION,e.NOMBRES+' '+e.APELLIDOS nombre FROM bdgeneral.dbo.EMPLEADOS e WITH(NOLOCK)  INNER JOIN bdgeneral.dbo.CENTROS_COSTOS cc WITH(NOLOCK)ON e.CODIGO_CENTRO_COSTO = cc.CODIGO_CENTRO_COSTO  WHERE e.CEDULA='" + EscaparSql(drcreadors[0]["cedula"].ToString()) + "'", "EMPLEADOS");
                    if (dtCentroCosto == null)
                    {
                        return ("ERROR|Error al sacar Informacion del centro de costo");
                    }
                    if (dtCentroCosto.Rows.Count == 0)
                    {
                        return ("ERROR|No existe Informacion del centro de costo del usuario: " + usu + " cédula: " + drcreadors[0]["cedula"]);
                    }
                }
                string correopara = "";
                string cccorreos = "";
                string correodesde = "";
                // Used only for the empty check further down; the sender is replaced by a fixed
                // address before any send.
                correodesde = drcreadors[0]["correo"].ToString();
                // Joins the To-group addresses with semicolons, skipping any address already
                // contained in the joined text, so repeated rows for the same address collapse to
                // one entry.
                foreach (DataRow dr in drsadmins)
                {
                    if (!correopara.Contains(dr["correo"].ToString()))
                    {
                        if (correopara.Equals("")) correopara = dr["correo"].ToString();
                        else correopara = correopara + ";" + dr["correo"].ToString();
                    }
                }
                // Builds the CC list from the creator group, leaving out any address already in
                // the To list and repeats within CC. Example: To "X" with creator addresses X and
                // Y gives CC "Y".
                foreach (DataRow dr in drcreadors)
                {
                    if (!correopara.Contains(dr["correo"].ToString()))
                    {
                        if (!cccorreos.Contains(dr["correo"].ToString()))
                        {
                            if (cccorreos.Equals("")) cccorreos = dr["correo"].ToString();
                            else cccorreos = cccorreos + ";" + dr["correo"].ToString();
                        }
                    }
                }

                // Checked only after both lists are built; the creator just needs a non-empty
                // address here, even though it is not used as sender.
                if (correodesde.Equals("")) return ("ERROR|No existe Correo del Usuario: " + usu);
                if (correopara.Equals("")) return ("ERROR|No existe Correo del Usuario Administrador");
                //buscar adjuntos
                DataTable dtarchivos = logInvIni.EjecutarSQL("SELECT sar_ubicacion archivo,sar_nombre_archivo nombrearchivo FROM dbo.II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO WITH(NOLOCK) WHERE sar_codigo_solicitud=" + sol, ("II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO"));
                // Stored files for request sol; sol is a long, so it goes into the SQL text
                // unquoted. An empty table sends the mail without stored attachments.
                if (dtarchivos == null) return ("ERROR|Error al Sacar los archivos de la solicitud Nro:" + sol);
                //buscar datos de la solicitud
                DataTable dtsol = logInvIni.EjecutarSQL("SELECT sii_codigo,sii_nombre_anterior,sii_nombre_nuevo FROM dbo.II_SOLICITUD_INVENTARIO_INICIAL WITH(NOLOCK) WHERE sii_codigo=" + sol, ("II_SOLICITUD_INVENTARIO_INICIAL"));
                if (dtsol == null) return ("ERROR|Error al Sacar los datos de la solicitud Nro:" + sol);
                // The subject combines the request's old and new names; a request with no row
                // throws here, and the outer catch returns ERROR|message.
                string Saludo = "Correo enviado por el Sistema de Inventarios Iniciales de (" + dtsol.Rows[0]["sii_nombre_anterior"] + " X " + dtsol.Rows[0]["sii_nombre_nuevo"] + ")";
                DataTable dtanexosol = null;
                // Every action's mail goes out from this fixed address, whatever the creator's own
                // address is.
                correodesde = "inventarioinicial@empresa.example";
                switch (tipo)
                {
                    case "Enviar":
                        // The Enviar body greets administrators with fixed text and is signed by
                        // the creator. This case breaks out and reaches the final OK return
                        // instead of returning inside the switch.
                        string anexo1 = anexo1envio(drcreadors[0], dtCentroCosto.Rows[0]["DESCRIPCION"].ToString(), sol, drsadmins[0]);
                        string res1 = EnviarCorreo(correodesde, correopara, cccorreos, Saludo, anexo1, dtarchivos, dircorreo, "");
                        // The send result is the raw exception text, appended as a third
                        // pipe-separated field.
                        if (!res1.Equals("OK")) return ("ERROR|Error al Enviar el Correo|" + res1);
                        break;
                    case "Aprobar":
                        // Fetches the scheduled start date, which SQL Server style 111 renders as
                        // yyyy/mm/dd text, along with the observation and the assigned coordinator
                        // with that user's name.
                        dtanexosol = logInvIni.EjecutarSQL("SELECT convert(nvarchar,i.sii_fecha_inventario_inicia,111) fecha_inicia,u.usu_nombre_usuario nombre,i.sii_observacion_solicitud observacion,i.sii_coordinador_asignado coordinador FROM dbo.II_SOLICITUD_INVENTARIO_INICIAL i WITH(NOLOCK)  INNER JOIN dbo.II_USUARIOS u WITH(NOLOCK) ON i.sii_coordinador_asignado=u.usu_usuario WHERE i.sii_codigo=" + sol, "");
                        if (dtanexosol == null) return ("ERROR|Error al sacar información de la solicitud Nro: " + sol);
                        if (dtanexosol.Rows.Count == 0) return ("ERROR|No existe información de la solicitud Nro: " + sol);
                        // Reuses dt for the coordinator's rows; their addresses join the To list
                        // with the same contained-text check used above.
                        dt = logInvIni.EjecutarSQL("SELECT DISTINCT usu_usuario usuario,usu_nombre_usuario nombre,usu_tipo tipo,usu_cedula cedula,usc_correo correo FROM dbo.II_USUARIOS u WITH(NOLOCK) INNER JOIN dbo.II_USUARIOS_CORREOS uc WITH(NOLOCK)  ON u.usu_usuario = uc.usc_usuario WHERE u.usu_usuario='" + EscaparSql(dtanexosol.Rows[0]["coordinador"].ToString()) + "' ", "II_USUARIOS");
                        if (dt == null) return ("ERROR|Error al sacar Informacion del Coordinador: " + dtanexosol.Rows[0]["coordinador"]);
                        if (dt.Rows.Count == 0) return ("ERROR|No existe Informacion del Coordinador: " + dtanexosol.Rows[0]["coordinador"]);
                        foreach (DataRow dr in dt.Rows)
                        {
                            if (!correopara.Contains(dr["correo"].ToString()))
                            {
                                if (correopara.Equals("")) correopara = dr["correo"].ToString();
                                else correopara = correopara + ";" + dr["correo"].ToString();
                            }
                        }
                        // Greets the first To-group row and signs with the first creator row; this
                        // is the only case that passes pdf, so only approval mails carry that
                        // file.
                        string anexo2 = anexo2aprobado(drsadmins[0], dtanexosol.Rows[0], sol, drcreadors[0]);
                        string res2 = EnviarCorreo(correodesde, correopara, cccorreos, Saludo, anexo2, dtarchivos, dircorreo, pdf);
                        if (!res2.Equals("OK")) return ("ERROR|Error al Enviar el Correo|" + res2);
                        return ("OK");
                    case "Devolver":
                        // Devolver reads the last modification date and observation; unlike
                        // Aprobar and Anular, it adds no coordinator to the recipients.
                        dtanexosol = logInvIni.EjecutarSQL("SELECT convert(nvarchar,sii_fecha_modificacion,111) fecha,sii_observacion_solicitud observacion FROM dbo.II_SOLICITUD_INVENTARIO_INICIAL WITH(NOLOCK) WHERE sii_codigo=" + sol, "");
                        if (dtanexosol == null) return ("ERROR|Error al sacar información de la solicitud Nro: " + sol);
                        if (dtanexosol.Rows.Count == 0) return ("ERROR|No existe información de la solicitud Nro: " + sol);
                        string anexo3 = anexo3devuelto(drsadmins[0], dtanexosol.Rows[0], sol, drcreadors[0]);
                        string res3 = EnviarCorreo(correodesde, correopara, cccorreos, Saludo, anexo3, dtarchivos, dircorreo, "");
                        if (!res3.Equals("OK")) return ("ERROR|Error al Enviar el Correo|" + res3);
                        return ("OK");
                     case "Anular":
                        // Anular repeats the Aprobar recipient step, adding the coordinator named
                        // on the request, but it reads the modification date instead of the start
                        // date.
                        dtanexosol = logInvIni.EjecutarSQL("SELECT convert(nvarchar,sii_fecha_modificacion,111) fecha,sii_observacion_solicitud observacion,sii_coordinador_asignado coordinador FROM dbo.II_SOLICITUD_INVENTARIO_INICIAL WITH(NOLOCK) WHERE sii_codigo=" + sol, "");
                        if (dtanexosol == null) return ("ERROR|Error al sacar información de la solicitud Nro: " + sol);
                        if (dtanexosol.Rows.Count == 0) return ("ERROR|No existe información de la solicitud Nro: " + sol);

                        dt = logInvIni.EjecutarSQL("SELECT DISTINCT usu_usuario usuario,usu_nombre_usuario nombre,usu_tipo tipo,usu_cedula cedula,usc_correo correo FROM dbo.II_USUARIOS u WITH(NOLOCK) INNER JOIN dbo.II_USUARIOS_CORREOS uc WITH(NOLOCK)  ON u.usu_usuario = uc.usc_usuario WHERE u.usu_usuario='" + EscaparSql(dtanexosol.Rows[0]["coordinador"].ToString()) + "' ", "II_USUARIOS");
                        if (dt == null) return ("ERROR|Error al sacar Informacion del Coordinador: " + dtanexosol.Rows[0]["coordinador"]);
                        if (dt.Rows.Count == 0) return ("ERROR|No existe Informacion del Coordinador: " + dtanexosol.Rows[0]["coordinador"]);
                        foreach (DataRow dr in dt.Rows)
                        {
                            if (!correopara.Contains(dr["correo"].ToString()))
                            {
                                if (correopara.Equals("")) correopara = dr["correo"].ToString();
                                else correopara = correopara + ";" + dr["correo"].ToString();
                            }
                        }
                        string anexo4 = anexo4anulado(drsadmins[0], dtanexosol.Rows[0], sol, drcreadors[0]);
                        string res4 = EnviarCorreo(correodesde, correopara, cccorreos, Saludo, anexo4, dtarchivos, dircorreo, "");
                        if (!res4.Equals("OK")) return ("ERROR|Error al Enviar el Correo|" + res4);
                        return ("OK");
                }
                // Reached after Enviar and for any tipo that matches no case.
                return ("OK");
            }
            catch (Exception ex)
            {
                // Unexpected exceptions, such as an expected row that is not there, are returned
                // as ERROR|message instead of being thrown.
                return ("ERROR|" + ex.Message);
            }
        }
        /// <summary>
        /// Body for a new request: a bordered one-cell table with logo, today's date, the creator's
        /// name and cost centre, the request number and a link to the site, signed with the
        /// creator's name and type. Database text goes through Html so it displays literally.
        /// </summary>
        string anexo1envio(DataRow usuario, string ctcosto, long sol, DataRow adm)
        {
            string anexo1 = "";
            anexo1 += "<table border=\"1\" cellspacing=0 cellpadding=2> ";
            anexo1 += "<tr> ";
            anexo1 += "<td> ";
            anexo1 += "<br> ";
            anexo1 += "<br> ";
            anexo1 += "<div align=\"right\"> ";
            anexo1 += "<IMG SRC=\"http://www.empresa.example/images/stories/logo_empresa.png\"> ";
            anexo1 += "</div> ";
            anexo1 += "<br> ";
            // The slash in the custom format is the current culture's date separator, so under a
            // culture that uses dashes the date shows dashes.
            anexo1 += "<p>Fecha: <font color=\"blue\">" + DateTime.Now.ToString("yyyy/MM/dd") + "</font></p> ";
            anexo1 += "<p>Estimado(a) ";
            anexo1 += "<br>Usuario Administrador ";
            anexo1 += "</p> ";
            anexo1 += "<p>Presente.- </p> ";
            anexo1 += "<p>Por medio de la presente se le informa que el usuario  ";
            anexo1 += "<font color=\"blue\">" + Html(usuario["nombre"]) + "</font> del centro de costo ";
            anexo1 += "<font color=\"blue\">" + Html(ctcosto) + "</font> ha generado en el sistema la Solicitud de Inventario No.  ";
            // sol is a number, so it is inserted without encoding.
            anexo1 += "<font color=\"blue\">" + sol + "</font> para su revisión y ";
            anexo1 += "aprobación, por favor si desea ingresar al sitio para autorizar la solicitud de un click ";
            anexo1 += "<a href=\"http://appsilverlight.empresa.example/InventarioInicial.Web\">AQUI</a></p> ";
            anexo1 += "<p>Saludos Cordiales</p> ";
            anexo1 += "<br> ";
            anexo1 += "<p>Atentamente</p> ";
            anexo1 += "<p> ";
            anexo1 += "<font color=\"blue\">" + Html(usuario["nombre"]) + "</font> ";
            anexo1 += "<br>Usuario " + Html(usuario["tipo"]) + " ";
            anexo1 += "</p> ";
            anexo1 += "<br> ";
            anexo1 += "<br> ";
            anexo1 += "</td> ";
            anexo1 += "</tr> ";
            anexo1 += "</table>";
            return anexo1;
        }
        /// <summary>
        /// Approval body: greets usuario, states that request sol was approved, and lists start
        /// date, coordinator name and observations in an inner two-column table, signed with adm's
        /// name and type. solicitud must carry fecha_inicia, nombre and observacion columns, as the
        /// Aprobar query selects them.
        /// </summary>
        string anexo2aprobado(DataRow usuario, DataRow solicitud, long sol, DataRow adm)
        {
            string anexo1 = "";
            anexo1 += "<table border=\"1\" cellspacing=0 cellpadding=2> ";
            anexo1 += "<tr> ";
            anexo1 += "<td> ";
            anexo1 += "<br> ";
            anexo1 += "<br> ";
            anexo1 += "<div align=\"right\"> ";
            anexo1 += "<IMG SRC=\"http://www.empresa.example/images/stories/logo_empresa.png\"> ";
            anexo1 += "</div> ";
            anexo1 += "<br> ";
            anexo1 += "<p>Fecha: <font color=\"blue\">" + DateTime.Now.ToString("yyyy/MM/dd") + "</font></p> ";
            anexo1 += "<p>Estimado(a) ";
            anexo1 += "<br><font color=\"blue\">" + Html(usuario["nombre"]) + "</font> ";
            anexo1 += "</p> ";
            anexo1 += "<p>Presente.- </p> ";
            anexo1 += "<p>Por medio de la presente se le informa que la solicitud de Inventario Inicial No.  ";
            anexo1 += "<font color=\"blue\">" + sol + "</font> ha sido Aprobada,  ";
            anexo1 += "por favor si desea ingresar al sitio para revisar la solicitud de un click ";
            anexo1 += "<a href=\"http://appsilverlight.empresa.example/InventarioInicial.Web\">AQUI</a></p> ";
            anexo1 += "<p> ";
            anexo1 += "<div align=\"center\"> ";
            anexo1 += "<table border=\"1\" cellspacing=0 cellpadding=2> ";
            anexo1 += "<tr> ";
            anexo1 += "<td WIDTH=\"230\"> ";
            anexo1 += "Fecha de Inventario asignada ";
            anexo1 += "</td> ";
            anexo1 += "<td WIDTH=\"400\"> ";
            anexo1 += "<font color=\"blue\">" + Html(solicitud["fecha_inicia"]) + "</font> ";
            anexo1 += "</td> ";
            anexo1 += "</tr> ";
            anexo1 += "<tr> ";
            anexo1 += "<td WIDTH=\"230\" VALIGN=\"top\"> ";
            anexo1 += "Usuario Coordinador Asignado ";
            anexo1 += "</td> ";
            anexo1 += "<td WIDTH=\"400\"> ";
            anexo1 += "<font color=\"blue\">" + Html(solicitud["nombre"]) + "</font> ";
            anexo1 += "</td> ";
            anexo1 += "</tr> ";
            anexo1 += "<tr> ";
            anexo1 += "<td WIDTH=\"230\" VALIGN=\"top\"> ";
            anexo1 += "Observaciones ";
            anexo1 += "</td> ";
            anexo1 += "<td WIDTH=\"400\"> ";
            // HtmlMultilinea keeps the observation's typed line breaks as <br> tags after
            // encoding.
            anexo1 += "<font color=\"blue\">" + HtmlMultilinea(solicitud["observacion"]) + "</font> ";
            anexo1 += "</td> ";
            anexo1 += "</tr> ";
            anexo1 += "</table> ";
            anexo1 += "</div> ";
            anexo1 += "</p> ";
            anexo1 += "<p>Saludos Cordiales</p> ";
            anexo1 += "<br> ";
            anexo1 += "<p>Atentamente</p> ";
            anexo1 += "<p> ";
            anexo1 += "<font color=\"blue\">" + Html(adm["nombre"]) + "</font> ";
            anexo1 += "<br>Usuario " + Html(adm["tipo"]) + " ";
            anexo1 += "</p> ";
            anexo1 += "<br> ";
            anexo1 += "<br> ";
            anexo1 += "</td> ";
            anexo1 += "</tr> ";
            anexo1 += "</table> ";
            return anexo1;
        }
        /// <summary>
        /// Return body with the same layout as the approval mail; its inner table shows the review
        /// date and the return reason, read from solicitud's fecha and observacion columns.
        /// </summary>
        string anexo3devuelto(DataRow usuario, DataRow solicitud, long sol, DataRow adm)
        {
            string anexo1 = "";
            anexo1 += "<table border=\"1\" cellspacing=0 cellpadding=2> ";
            anexo1 += "<tr> ";
            anexo1 += "<td> ";
            anexo1 += "<br> ";
            anexo1 += "<br> ";
            anexo1 += "<div align=\"right\"> ";
            anexo1 += "<IMG SRC=\"http://www.empresa.example/images/stories/logo_empresa.png\"> ";
            anexo1 += "</div> ";
            anexo1 += "<br> ";
            anexo1 += "<p>Fecha: <font color=\"blue\">" + DateTime.Now.ToString("yyyy/MM/dd") + "</font></p> ";
            anexo1 += "<p>Estimado(a) ";
            anexo1 += "<br><font color=\"blue\">" + Html(usuario["nombre"]) + "</font> ";
            anexo1 += "</p> ";
            anexo1 += "<p>Presente.- </p> ";
            anexo1 += "<p>Por medio de la presente se le informa que la solicitud de Inventario Inicial No.  ";
            anexo1 += "<font color=\"blue\">" + sol + "</font> ha sido Rechazada,  ";
            anexo1 += "por favor si desea ingresar al sitio para revisar la solicitud de un click ";
            anexo1 += "<a href=\"http://appsilverlight.empresa.example/InventarioInicial.Web\">AQUI</a></p> ";
            anexo1 += "<p> ";
            anexo1 += "<div align=\"center\"> ";
            anexo1 += "<table border=\"1\" cellspacing=0 cellpadding=2> ";
            anexo1 += "<tr> ";
            anexo1 += "<td WIDTH=\"210\"> ";
            anexo1 += "Fecha de Revisión ";
            anexo1 += "</td> ";
            anexo1 += "<td WIDTH=\"400\"> ";
            anexo1 += "<font color=\"blue\">" + Html(solicitud["fecha"]) + "</font> ";
            anexo1 += "</td> ";
            anexo1 += "</tr> ";
            anexo1 += "<tr> ";
            anexo1 += "<td WIDTH=\"210\" VALIGN=\"top\"> ";
            anexo1 += "Motivo de Devolución ";
            anexo1 += "</td> ";
            anexo1 += "<td WIDTH=\"400\"> ";
            anexo1 += "<font color=\"blue\">" + HtmlMultilinea(solicitud["observacion"]) + "</font> ";
            anexo1 += "</td> ";
            anexo1 += "</tr> ";
            anexo1 += "</table> ";
            anexo1 += "</div> ";
            anexo1 += "</p> ";
            anexo1 += "<p>Saludos Cordiales</p> ";
            anexo1 += "<br> ";
            anexo1 += "<p>Atentamente</p> ";
            anexo1 += "<p> ";
            anexo1 += "<font color=\"blue\">" + Html(adm["nombre"]) + "</font> ";
            anexo1 += "<br>Usuario " + Html(adm["tipo"]) + " ";
            anexo1 += "</p> ";
            anexo1 += "<br> ";
            anexo1 += "<br> ";
            anexo1 += "</td> ";
            anexo1 += "</tr> ";
            anexo1 += "</table> ";
            return anexo1;
        }
         /// <summary>
         /// Cancellation body with the same layout; its inner table shows the cancellation date and
         /// reasons, so solicitud must carry fecha and observacion columns, as the Anular query
         /// selects them.
         /// </summary>
         string anexo4anulado(DataRow usuario, DataRow solicitud, long sol, DataRow adm)
        {
            string anexo1 = "";
            anexo1 += "<table border=\"1\" cellspacing=0 cellpadding=2> ";
            anexo1 += "<tr> ";
            anexo1 += "<td> ";
            anexo1 += "<br> ";
            anexo1 += "<br> ";
            anexo1 += "<div align=\"right\"> ";
            anexo1 += "<IMG SRC=\"http://www.empresa.example/images/stories/logo_empresa.png\"> ";
            anexo1 += "</div> ";
            anexo1 += "<br> ";
            anexo1 += "<p>Fecha: <font color=\"blue\">" + DateTime.Now.ToString("yyyy/MM/dd") + "</font></p> ";
            anexo1 += "<p>Estimado(a) ";
            anexo1 += "<br><font color=\"blue\">" + Html(usuario["nombre"]) + "</font> ";
            anexo1 += "</p> ";
            anexo1 += "<p>Presente.- </p> ";
            anexo1 += "<p>Por medio de la presente se le informa que la solicitud de Inventario Inicial No.  ";
            anexo1 += "<font color=\"blue\">" + sol + "</font> ha sido Anulada por el Usuario Administrador,  ";
            anexo1 += "por favor si desea ingresar al sitio para revisar la solicitud de un click ";
            anexo1 += "<a href=\"http://appsilverlight.empresa.example/InventarioInicial.Web\">AQUI</a></p> ";
            anexo1 += "<p> ";
            anexo1 += "<div align=\"center\"> ";
            anexo1 += "<table border=\"1\" cellspacing=0 cellpadding=2> ";
            anexo1 += "<tr> ";
            anexo1 += "<td WIDTH=\"210\"> ";
            anexo1 += "Fecha de Anulación ";
            anexo1 += "</td> ";
            anexo1 += "<td WIDTH=\"400\"> ";
            anexo1 += "<font color=\"blue\">" + Html(solicitud["fecha"]) + "</font> ";
            anexo1 += "</td> ";
            anexo1 += "</tr> ";
            anexo1 += "<tr> ";
            anexo1 += "<td WIDTH=\"210\" VALIGN=\"top\"> ";
            anexo1 += "Motivos ";
            anexo1 += "</td> ";
            anexo1 += "<td WIDTH=\"400\"> ";
            anexo1 += "<font color=\"blue\">" + HtmlMultilinea(solicitud["observacion"]) + "</font> ";
            anexo1 += "</td> ";
            anexo1 += "</tr> ";
            anexo1 += "</table> ";
            anexo1 += "</div> ";
            anexo1 += "</p> ";
            anexo1 += "<p>Saludos Cordiales</p> ";
            anexo1 += "<br> ";
            anexo1 += "<p>Atentamente</p> ";
            anexo1 += "<p> ";
            anexo1 += "<font color=\"blue\">" + Html(adm["nombre"]) + "</font> ";
            anexo1 += "<br>Usuario " + Html(adm["tipo"]) + " ";
            anexo1 += "</p> ";
            anexo1 += "<br> ";
            anexo1 += "<br> ";
            anexo1 += "</td> ";
            anexo1 += "</tr> ";
            anexo1 += "</table> ";
            return anexo1;
        }
        #endregion
    }
}
