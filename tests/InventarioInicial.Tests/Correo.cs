using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace InventarioInicial.Tests
{
    /// <summary>
    /// Un mensaje tal como lo guardo el servidor de correo sustituto en run/correo (Maildir):
    /// cabeceras, cuerpo y adjuntos con sus bytes.
    /// </summary>
    class Correo
    {
        public readonly Dictionary<string, string> Cabeceras = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, byte[]> Adjuntos = new Dictionary<string, byte[]>();
        public string Cuerpo = "";

        public static List<Correo> Todos()
        {
            return Directory.GetFiles(Path.Combine(Carpetas.Raiz(), "run/correo/new")).Select(Leer).ToList();
        }

        private static Correo Leer(string archivo)
        {
            Correo correo = new Correo();
            string texto = File.ReadAllText(archivo).Replace("\r\n", "\n");
            int fin = texto.IndexOf("\n\n");
            // Folded headers, whose continuation lines start with a space or tab, are captured
            // whole and joined with single spaces, so a long To list reads as one value; a
            // repeated header keeps its last value.
            foreach (Match cabecera in Regex.Matches(texto.Substring(0, fin), @"^([\w-]+):[ \t]*(.*(?:\n[ \t].*)*)", RegexOptions.Multiline))
                correo.Cabeceras[cabecera.Groups[1].Value] = Regex.Replace(cabecera.Groups[2].Value, @"\n[ \t]+", " ");
            // The boundary is taken from Content-Type, with or without quotes; a message that has
            // no Content-Type header throws KeyNotFoundException here.
            string limite = Regex.Match(correo.Cabeceras["Content-Type"], "boundary=\"?([^\";]+)").Groups[1].Value;
            // Splitting on --boundary also yields the preamble and the closing piece. Pieces with
            // no blank line are skipped, and every other piece without a filename, the preamble
            // included, is appended to Cuerpo.
            foreach (string parte in texto.Substring(fin).Split(new[] { "--" + limite }, StringSplitOptions.None))
            {
                int finParte = parte.IndexOf("\n\n");
                if (finParte < 0) continue;
                string cabeceras = parte.Substring(0, finParte);
                // Trim removes the blank lines around the content before base64 decoding, so the
                // trailing newline before the next boundary does not break it.
                string contenido = parte.Substring(finParte + 2).Trim();
                byte[] bytes = cabeceras.Contains("base64") ? Convert.FromBase64String(contenido) : Encoding.UTF8.GetBytes(contenido);
                Match nombre = Regex.Match(cabeceras, "filename=\"?([^\";\n]+)");
                if (nombre.Success) correo.Adjuntos[nombre.Groups[1].Value] = bytes;
                else correo.Cuerpo += Encoding.UTF8.GetString(bytes);
            }
            return correo;
        }
    }
}
