/*
 * Drives the service's mail jobs end to end and reads back what the mail server stored. The static
 * constructor seeds users, their addresses, an employee with a cost centre, and request 60 with
 * two attachments. The tests send the Enviar, Aprobar, Devolver and Anular letters for that
 * request, check the error cases that send nothing, and check EnviarCorreoII's recipients. They
 * also check grabarinfoInvbyte, which unzips rows, stores them and mails an attachment.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using LogicaNegociosWeb;
using ws_invinicial;
using Xunit;

namespace InventarioInicial.Tests
{
    /// <summary>
    /// Trabajos de correo del servicio, leidos en el servidor de correo sustituto.
    /// </summary>
    public class CorreoTests
    {
        private readonly Servicio servicio = new Servicio();

        /// <summary>
        /// Runs once before the first test of the class, so every test shares request 60 and these
        /// users; if grabarSolicitud fails, the type initializer throws and every test in the class
        /// fails with it.
        /// </summary>
        static CorreoTests()
        {
            Bases.CrearMovimientoPrueba("INVINICIAL");
            // The user creador has two addresses, and the Enviar letter must put both on Cc;
            // creador's code 0901 ties it to the employee in cost centre CC1, whose name Bodega
            // Central the Enviar body must show.
            Bases.Sqlite("INVINICIAL", "INSERT INTO II_USUARIOS VALUES ('admin1', 'Alberto Admin', 'Administrador', '0900'), ('creador', 'Carla Creadora', 'Usuario', '0901'), ('coord', 'Cesar Coordinador', 'Coordinador', '0902');"
                + "INSERT INTO II_USUARIOS_CORREOS VALUES ('admin1', 'admin1@empresa.example'), ('creador', 'creador@empresa.example'), ('creador', 'creador.casa@empresa.example'), ('coord', 'coord@empresa.example')");
            Bases.Sqlite("GENERAL", "INSERT INTO CENTROS_COSTOS VALUES ('CC1', 'Bodega Central'); INSERT INTO EMPLEADOS VALUES ('0901', 'Carla', 'Creadora', 'CC1')");
            List<II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO> archivos = new List<II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO>();
            for (int i = 1; i <= 2; i++)
                archivos.Add(new II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO { sar_codigo_solicitud = 60, sar_secuencia = i, sar_nombre_archivo = "anexo" + i + ".txt", sar_extencion = "txt", file = Encoding.ASCII.GetBytes("anexo " + i), estado_fila = "insert", primary_key = "sar_codigo_solicitud|sar_secuencia" });
            string solicitud = "<NewDataSet><II_SOLICITUD_INVENTARIO_INICIAL><sii_codigo>60</sii_codigo><sii_nombre_anterior>Farmacia Vieja</sii_nombre_anterior><sii_nombre_nuevo>Farmacia Nueva</sii_nombre_nuevo>"
                + "<sii_fecha_inventario_inicia>2026-12-20 08:00:00</sii_fecha_inventario_inicia><sii_observacion_solicitud>Faltan los conteos</sii_observacion_solicitud><sii_coordinador_asignado>coord</sii_coordinador_asignado>"
                + "<sii_fecha_modificacion>2026-12-14 10:00:00</sii_fecha_modificacion><estado_fila>insert</estado_fila><primary_key>sii_codigo</primary_key></II_SOLICITUD_INVENTARIO_INICIAL></NewDataSet>";
            Assert.Equal("OK", new Servicio().grabarSolicitud(new[] { solicitud }, archivos));
        }

        /// <summary>
        /// Each call must add exactly one message, checked by counting before and after. The
        /// message is then picked by a word its body must contain: Bodega Central for Enviar,
        /// Aprobada, Rechazada or Anulada for the others. Single throws if the folder holds a
        /// second message that contains the same word.
        /// </summary>
        private Correo Enviar(string tipo, string usuario, string usuarioadm)
        {
            int antes = Correo.Todos().Count;
            Assert.Equal("OK", servicio.EnviarCorreo(tipo, 60, usuario, usuarioadm));
            List<Correo> correos = Correo.Todos();
            Assert.Equal(antes + 1, correos.Count);
            return correos.Single(c => c.Cuerpo.Contains(tipo == "Enviar" ? "Bodega Central" : tipo == "Aprobar" ? "Aprobada" : tipo == "Devolver" ? "Rechazada" : "Anulada"));
        }

        [Fact]
        public void EnviarCorreoEnviaLasCartasDelFlujo()
        {
            // Enviar goes from the creator to the administrators: To holds admin1's address, Cc
            // holds both of creador's addresses, and exactly the two stored attachments come
            // along.
            Correo enviar = Enviar("Enviar", "creador", "");
            Assert.Contains("admin1@empresa.example", enviar.Cabeceras["To"]);
            Assert.Contains("creador@empresa.example", enviar.Cabeceras["Cc"]);
            Assert.Contains("creador.casa@empresa.example", enviar.Cabeceras["Cc"]);
            Assert.Contains("(Farmacia Vieja X Farmacia Nueva)", enviar.Cabeceras["Subject"]);
            Assert.Equal("anexo 2", Encoding.ASCII.GetString(enviar.Adjuntos["anexo2.txt"]));
            Assert.Equal(2, enviar.Adjuntos.Count);

            // Aprobar reverses the direction: To holds the creator and the assigned coordinator,
            // and Cc holds exactly the address of the approving admin1.
            Correo aprobar = Enviar("Aprobar", "creador", "admin1");
            Assert.Contains("creador@empresa.example", aprobar.Cabeceras["To"]);
            Assert.Contains("coord@empresa.example", aprobar.Cabeceras["To"]);
            Assert.Equal("admin1@empresa.example", aprobar.Cabeceras["Cc"]);
            // The request date sii_fecha_inventario_inicia appears in the body written
            // year/month/day with slashes.
            Assert.Contains("2026/12/20", aprobar.Cuerpo);
            // The generated 60.pdf must start with the %PDF signature, and two more attachments
            // travel with it, three in all.
            Assert.Equal("%PDF", Encoding.ASCII.GetString(aprobar.Adjuntos["60.pdf"], 0, 4));
            Assert.Equal(3, aprobar.Adjuntos.Count);

            // Devolver carries the request's sii_observacion_solicitud text in its body.
            Assert.Contains("Faltan los conteos", Enviar("Devolver", "creador", "admin1").Cuerpo);
            Correo anular = Enviar("Anular", "creador", "admin1");
            Assert.Contains("coord@empresa.example", anular.Cabeceras["To"]);
            // Anular goes to the coordinator, and its body shows sii_fecha_modificacion in the
            // same slash form.
            Assert.Contains("2026/12/14", anular.Cuerpo);
        }

        [Fact]
        public void EnviarCorreoSinUsuarioOSolicitudNoEnviaNada()
        {
            int antes = Correo.Todos().Count;
            // The two error texts differ only in the case of usuario and Usuario, and each
            // assertion pins its exact text.
            Assert.Equal("ERROR|No existe Información del usuario: nadie", servicio.EnviarCorreo("Enviar", 60, "nadie", ""));
            Assert.Equal("ERROR|No existe Información del Usuario: nadie", servicio.EnviarCorreo("Aprobar", 60, "nadie", "admin1"));
            // Request 999 was never saved, so even with a known user the call answers ERROR|; the
            // final count shows that none of these calls sent anything.
            Assert.StartsWith("ERROR|", servicio.EnviarCorreo("Enviar", 999, "creador", ""));
            Assert.Equal(antes, Correo.Todos().Count);
        }

        [Fact]
        public void EnviarCorreoIIEnviaUnAdjunto()
        {
            // The To list is split at ';', and the stored To header holds the sender as well, in
            // the order a, de, b.
            Assert.Equal("OK", servicio.EnviarCorreoII("de@empresa.example", "a@empresa.example;b@empresa.example", "c@empresa.example", new byte[] { 1, 2, 3 }, "datos.bin", "Envio II", "<b>hola</b>"));

            Correo correo = Correo.Todos().Single(c => c.Cabeceras["Subject"] == "Envio II");
            Assert.Equal("a@empresa.example, de@empresa.example, b@empresa.example", correo.Cabeceras["To"]);
            Assert.Equal("c@empresa.example", correo.Cabeceras["Cc"]);
            Assert.Equal(new byte[] { 1, 2, 3 }, correo.Adjuntos["datos.bin"]);
        }

        [Fact]
        public void GrabarinfoInvbyteDescomprimeGrabaYEnvia()
        {
            // The folder ends in '/' because Compresor appends file names to it directly.
            string carpeta = Carpetas.Nueva() + "/";
            File.WriteAllText(carpeta + "INV70.XML", "<InventarioInicial><MOVIMIENTO_PRUEBA><sir_solicitud>70</sir_solicitud><producto>uno</producto></MOVIMIENTO_PRUEBA><MOVIMIENTO_PRUEBA><sir_solicitud>70</sir_solicitud><producto>dos</producto></MOVIMIENTO_PRUEBA></InventarioInicial>");
            Assert.True(Compresor.Comprimirarch(carpeta, "INV70", "INV70.XML"));

            // The zip goes in as bytes under the name INV70. Its two XML rows must become
            // MOVIMIENTO_PRUEBA rows for request 70, the service's ZIP folder must keep no INV70
            // file afterwards, and the extra byte array must go out as resumen.bin.
            Assert.Equal("OK", servicio.grabarinfoInvbyte(File.ReadAllBytes(carpeta + "INV70.ZIP"), 70, "INV70", new List<byte[]> { new byte[] { 7 } }, new List<string> { "resumen.bin" }, "de@empresa.example", "bodega@empresa.example", "inventario", "Inventario 70"));

            Assert.Equal(2L, Bases.Sqlite("INVINICIAL", "SELECT COUNT(*) FROM MOVIMIENTO_PRUEBA WHERE sir_solicitud=70"));
            Assert.Empty(Directory.GetFiles(Carpetas.Servicio("ZIP"), "INV70*"));
            Assert.Equal(new byte[] { 7 }, Correo.Todos().Single(c => c.Cabeceras["Subject"] == "Inventario 70").Adjuntos["resumen.bin"]);

            // Bytes that are not a zip give an answer starting with No se Grabo en la Base de
            // datos, and no row for request 71 is stored.
            Assert.StartsWith("No se Grabo en la Base de datos", servicio.grabarinfoInvbyte(Encoding.ASCII.GetBytes("no es un zip"), 71, "INV71", new List<byte[]>(), new List<string>(), "de@empresa.example", "bodega@empresa.example", "inventario", "Inventario 71"));
            Assert.Equal(0L, Bases.Sqlite("INVINICIAL", "SELECT COUNT(*) FROM MOVIMIENTO_PRUEBA WHERE sir_solicitud=71"));
        }
    }
}
