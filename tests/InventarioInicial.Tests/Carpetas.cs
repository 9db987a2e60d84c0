/*
 * Gives the tests fresh temporary folders and paths inside the repository. Raiz climbs from the
 * test binaries' folder to the first one that holds InventarioInicial.slnx, and Servicio resolves
 * a path under that folder's ws_invinicial.
 */
using System;
using System.IO;

namespace InventarioInicial.Tests
{
    /// <summary>
    /// Carpetas de trabajo de las pruebas y rutas del repositorio.
    /// </summary>
    static class Carpetas
    {
        public static string Nueva()
        {
            string carpeta = Path.Combine(Path.GetTempPath(), "invinicial_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(carpeta);
            return carpeta;
        }

        public static string Raiz()
        {
            string carpeta = AppDomain.CurrentDomain.BaseDirectory;
            // TrimEnd drops the trailing '/' of BaseDirectory, because GetDirectoryName of a path
            // ending in '/' returns the same folder and the loop would never move up.
            while (!File.Exists(Path.Combine(carpeta, "InventarioInicial.slnx")))
                carpeta = Path.GetDirectoryName(carpeta.TrimEnd('/'));
            return carpeta;
        }

        public static string Servicio(string ruta)
        {
            return Path.Combine(Raiz(), "ws_invinicial", ruta);
        }
    }
}
