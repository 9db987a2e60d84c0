/*
 * SOAP client for the inventory web service, used by the tests over HTTP. Each method passes its
 * arguments, in declaration order, to SoapHttpClientProtocol.Invoke under the operation name in
 * its attribute. It then casts the first element of the returned array to the declared type. The
 * constructor sets the endpoint from Raiz, which the web tests also use to build page URLs. The
 * estructura and II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO types come from ws_invinicial, so both
 * sides serialize the same classes.
 */
using System.Collections.Generic;
using System.Data;
using System.Web.Services;
using System.Web.Services.Protocols;
using ws_invinicial;

namespace InventarioInicial.Tests
{
    /// <summary>
    /// Cliente SOAP de Service1.asmx tal como lo usa un cliente del servicio, contra el servidor
    /// que arranca iniciar.sh.
    /// </summary>
    [WebServiceBinding(Name = "Service1Soap", Namespace = "http://tempuri.org/")]
    public class Servicio : SoapHttpClientProtocol
    {
        /// <summary>
        /// Shared root for the service URL and for the ASPX page URLs built in ServicioWebTests;
        /// changing host or port here moves every test.
        /// </summary>
        public const string Raiz = "http://127.0.0.1:8080/";

        public Servicio()
        {
            Url = Raiz + "ws_invinicial/Service1.asmx";
            // 300000 ms is five minutes; a call that runs longer fails with a WebException.
            Timeout = 300000;
        }

        /// <summary>
        /// Invoke finds this method's metadata by reflection from the name passed in, so that name,
        /// the SoapAction and the parameter names must match the server; parameter names become the
        /// XML element names in the request.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/EjecutarSQLXML")]
        public string EjecutarSQLXML(string sentence, string tabla) { return (string)Invoke("EjecutarSQLXML", new object[] { sentence, tabla })[0]; }

        /// <summary>
        /// The returned DataTable is rebuilt from the response XML; the cast throws
        /// InvalidCastException if the response maps to another type.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/EjecutarSql")]
        public DataTable EjecutarSql(string sql, string tabla) { return (DataTable)Invoke("EjecutarSql", new object[] { sql, tabla })[0]; }

        /// <summary>
        /// The string array is sent as a sequence of child elements inside the xml element.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/grabarXML")]
        public string grabarXML(string[] xml) { return (string)Invoke("grabarXML", new object[] { xml })[0]; }

        /// <summary>
        /// The Gestion, Transporte and Cajas methods reuse the shapes of the plain ones but are
        /// separate server operations.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/EjecutarSQLXMLGestion")]
        public string EjecutarSQLXMLGestion(string sentence, string tabla) { return (string)Invoke("EjecutarSQLXMLGestion", new object[] { sentence, tabla })[0]; }

        [SoapDocumentMethod("http://tempuri.org/EjecutarSqlGestion")]
        public DataTable EjecutarSqlGestion(string sql, string tabla) { return (DataTable)Invoke("EjecutarSqlGestion", new object[] { sql, tabla })[0]; }

        [SoapDocumentMethod("http://tempuri.org/grabarXMLGestion")]
        public string grabarXMLGestion(string[] xml) { return (string)Invoke("grabarXMLGestion", new object[] { xml })[0]; }

        [SoapDocumentMethod("http://tempuri.org/EjecutarSqlTransporte")]
        public DataTable EjecutarSqlTransporte(string sql, string tabla) { return (DataTable)Invoke("EjecutarSqlTransporte", new object[] { sql, tabla })[0]; }

        /// <summary>
        /// The tests run this one against the cajas PostgreSQL base; it answers "ERROR|" instead of
        /// a SOAP fault when the query fails.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/EjecutarSQLXMLCajas")]
        public string EjecutarSQLXMLCajas(string sentence, string tabla) { return (string)Invoke("EjecutarSQLXMLCajas", new object[] { sentence, tabla })[0]; }

        /// <summary>
        /// estructura carries both str and array; this pair converts between them, and the tests
        /// check a UTF-8 round trip.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/convertByteArrayToString")]
        public estructura convertByteArrayToString(estructura est) { return (estructura)Invoke("convertByteArrayToString", new object[] { est })[0]; }

        [SoapDocumentMethod("http://tempuri.org/convertStringToByteArray")]
        public estructura convertStringToByteArray(estructura est) { return (estructura)Invoke("convertStringToByteArray", new object[] { est })[0]; }

        /// <summary>
        /// byte[] travels as base64 text, so any byte value, 0 and 255 included, comes back
        /// unchanged.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/prueba")]
        public byte[] prueba(byte[] array) { return (byte[])Invoke("prueba", new object[] { array })[0]; }

        /// <summary>
        /// The List parameter is serialized as an array of elements, in the same position as the
        /// server signature.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/grabarSolicitud")]
        public string grabarSolicitud(string[] xml, List<II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO> listarch) { return (string)Invoke("grabarSolicitud", new object[] { xml, listarch })[0]; }

        [SoapDocumentMethod("http://tempuri.org/sacararchivossol")]
        public List<II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO> sacararchivossol(string sentence, string tabla) { return (List<II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO>)Invoke("sacararchivossol", new object[] { sentence, tabla })[0]; }

        /// <summary>
        /// DataSet arguments are sent with their schema, so the server receives table and column
        /// definitions along with the rows.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/grabarinfoInv")]
        public string grabarinfoInv(DataSet ds, int sol) { return (string)Invoke("grabarinfoInv", new object[] { ds, sol })[0]; }

        [SoapDocumentMethod("http://tempuri.org/grabar")]
        public string grabar(DataSet ds) { return (string)Invoke("grabar", new object[] { ds })[0]; }

        [SoapDocumentMethod("http://tempuri.org/grabarTrans")]
        public string grabarTrans(DataSet dsInv, DataSet dsEasy, DataSet dsTrans) { return (string)Invoke("grabarTrans", new object[] { dsInv, dsEasy, dsTrans })[0]; }

        /// <summary>
        /// Invoke pairs the object array with the parameters by position, so these nine values must
        /// stay in signature order.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/grabarinfoInvbyte")]
        public string grabarinfoInvbyte(byte[] ds, int sol, string nombrearch, List<byte[]> adjuntos, List<string> nombres, string de, string para, string contenido, string asunto) { return (string)Invoke("grabarinfoInvbyte", new object[] { ds, sol, nombrearch, adjuntos, nombres, de, para, contenido, asunto })[0]; }

        [SoapDocumentMethod("http://tempuri.org/EnviarCorreo")]
        public string EnviarCorreo(string tipo, long sol, string usuario, string usuarioadm) { return (string)Invoke("EnviarCorreo", new object[] { tipo, sol, usuario, usuarioadm })[0]; }

        [SoapDocumentMethod("http://tempuri.org/EnviarCorreoII")]
        public string EnviarCorreoII(string de, string para, string cc, byte[] adjunto, string nombreadjunto, string asunto, string contenido) { return (string)Invoke("EnviarCorreoII", new object[] { de, para, cc, adjunto, nombreadjunto, asunto, contenido })[0]; }

        /// <summary>
        /// Returns the path of the exported file, or an empty string when the report cannot be
        /// loaded, as BajararchivoExportaElReporteEnXls checks.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/bajararchivo")]
        public string bajararchivo(string solicitud, string nombrereporte) { return (string)Invoke("bajararchivo", new object[] { solicitud, nombrereporte })[0]; }
    }
}
