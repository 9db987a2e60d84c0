/*
 * Round-trips files through Compresor. The tests zip a whole folder or a single file, then unzip
 * them with Descomprimir or DescomprimirPV. They check that ComprimirTodos archives and empties
 * Versiones, and that an entry whose path leads out of the target folder is refused. Each test
 * works in its own new temp folder, written with backslashes.
 */
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using LogicaNegociosWeb;
using Xunit;

namespace InventarioInicial.Tests
{
    /// <summary>
    /// Compresor arma rutas de Windows: las carpetas se le pasan con '\' y terminadas en '\'
    /// (las pruebas corren con MONO_IOMAP=all).
    /// </summary>
    public class CompresorTests
    {
        private static string CarpetaWindows()
        {
            // Example: /tmp/invinicial_ab12 becomes \tmp\invinicial_ab12\, so Compresor can append
            // file names to it directly.
            return Carpetas.Nueva().Replace('/', '\\') + "\\";
        }

        [Fact]
        public void ComprimirYComprimirarchSeAbrenConDescomprimirYDescomprimirPV()
        {
            string origen = CarpetaWindows();
            File.WriteAllText(origen + "INVENTARIO.XML", "<a>1</a>");
            File.WriteAllText(origen + "SOLO.TXT", "texto");

            Assert.True(Compresor.Comprimir(origen, "TODOS"));
            Assert.True(Compresor.Comprimirarch(origen, "UNO", "SOLO.TXT"));

            string destino = CarpetaWindows();
            Assert.True(Compresor.Descomprimir(destino, origen + "TODOS.ZIP", ""));
            Assert.Equal("<a>1</a>", File.ReadAllText(destino + "INVENTARIO.XML"));
            Assert.False(File.Exists(destino + "SOLO.TXT"));
            string destinoPV = CarpetaWindows() + "PV\\";
            // DescomprimirPV takes the zip first and the folder second, the reverse of
            // Descomprimir's order.
            Assert.True(Compresor.DescomprimirPV(origen + "UNO.ZIP", destinoPV, ""));
            Assert.Equal("texto", File.ReadAllText(destinoPV + "SOLO.TXT"));
        }

        [Fact]
        public void ComprimirTodosComprimeVersionesEnTmpYLaVacia()
        {
            string carpeta = CarpetaWindows();
            Directory.CreateDirectory(carpeta + "Versiones");
            File.WriteAllText(carpeta + "Versiones\\v1.txt", "uno");

            Assert.True(Compresor.ComprimirTodos(carpeta, ""));

            // The last folder name of the backslash path, e.g. invinicial_ab12 from
            // \tmp\invinicial_ab12\; ComprimirTodos is expected to name its archive after it under
            // TMP.
            string nombre = carpeta.TrimEnd('\\').Substring(carpeta.TrimEnd('\\').LastIndexOf('\\') + 1);
            Assert.Empty(Directory.GetFiles(carpeta + "Versiones"));
            string destino = CarpetaWindows();
            Assert.True(Compresor.DescomprimirPV(carpeta + "TMP\\" + nombre + ".ZIP", destino, ""));
            Assert.Equal("uno", File.ReadAllText(destino + "v1.txt"));
        }

        [Fact]
        public void DescomprimirRechazaUnaEntradaQueSaleDeLaCarpeta()
        {
            string carpeta = CarpetaWindows();
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(carpeta + "MALO.ZIP")))
            {
                // If extracted as written, ../fuera.txt would land in carpeta, one level above
                // DESTINO, which is the file the last assertion looks for.
                zip.PutNextEntry(new ZipEntry("../fuera.txt"));
                byte[] datos = Encoding.ASCII.GetBytes("x");
                zip.Write(datos, 0, datos.Length);
            }
            string destino = carpeta + "DESTINO\\";
            Directory.CreateDirectory(destino);

            Assert.False(Compresor.Descomprimir(destino, carpeta + "MALO.ZIP", ""));
            Assert.False(File.Exists(carpeta + "fuera.txt"));
        }
    }
}
