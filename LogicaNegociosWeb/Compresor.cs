/*
 * Packs and unpacks ZIP archives with SharpZipLib. Comprimir and Comprimirarch write one archive
 * from files in a folder. ComprimirTodos archives a Versiones subfolder and then empties it.
 * DescomprimirPV and Descomprimir extract archives, and Descomprimir checks each entry's resolved
 * path with RutaDentroDeCarpeta before writing it. ADMInvInicial uses Descomprimir to unpack
 * uploaded inventory. Paths are built by string concatenation, so folder arguments are expected to
 * end in a backslash. Errors are reported by a false return, in some methods after logging through
 * MensajeLog.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Registro_EventLog;
namespace LogicaNegociosWeb
{
    public class Compresor
    {
        /// <summary>
        /// Every *.XML file in Direccion becomes an entry named by file name only, at compression
        /// level 9, in the archive Direccion plus archivo plus .ZIP. The archive's own .ZIP
        /// extension keeps it out of the search pattern. With no matching file, no archive is made
        /// and the method returns false.
        /// </summary>
        public static bool Comprimir(string Direccion, string archivo)
        {
            string[] filenames = Directory.GetFiles(Direccion, "*.XML");
            if (filenames.Length != 0)
            {
                using (ZipOutputStream s = new ZipOutputStream(File.Create(Direccion + archivo + ".ZIP")))
                {
                    s.SetLevel(9);
                    byte[] buffer = new byte[4096];
                    try
                    {
                        foreach (string file in filenames)
                        {
                            // The name is rebuilt from the last backslash segment, without its
                            // extension, plus ".XML". So C:\d\ventas.xml becomes the entry
                            // ventas.XML and is reopened as Direccion plus "ventas.XML".
                            string tmpname = file.Split('\\')[file.Split('\\').Length - 1];
                            tmpname = Path.GetFileNameWithoutExtension(tmpname);
                            ZipEntry entry = new ZipEntry(Path.GetFileName(Direccion + tmpname + ".XML"));
                            entry.DateTime = DateTime.Now;
                            s.PutNextEntry(entry);
                            using (FileStream fs = File.OpenRead(Direccion + tmpname + ".XML"))
                            {
                                // A read error is swallowed after the file is closed, so the entry
                                // keeps whatever bytes were copied and the archive still counts as
                                // made.
                                try
                                {
                                    int sourceBytes;
                                    do
                                    {
                                        sourceBytes = fs.Read(buffer, 0, buffer.Length);
                                        s.Write(buffer, 0, sourceBytes);
                                    } while (sourceBytes > 0);
                                    fs.Close();
                                }
                                catch
                                {
                                    fs.Close();
                                }
                            }
                        }
                        // Finish writes the archive's central directory; without it the ZIP cannot
                        // be listed or extracted.
                        s.Finish();
                        s.Close();
                    }
                    catch
                    {
                        // Any failure on an entry still finishes the archive, leaving a partial
                        // ZIP on disk, and returns false.
                        s.Finish();
                        s.Close();
                        return false;
                    }
                    return true;
                }
            }
            else
            { return false; }
        }
        /// <summary>
        /// Zips the single file Direccion plus archiorigen into Direccion plus archivo plus ".ZIP",
        /// under its bare file name. Unlike Comprimir, the source file need not be XML.
        /// </summary>
        public static bool Comprimirarch(string Direccion, string archivo, string archiorigen)
        {
            
            string[] filenames = { Direccion + archiorigen };

            if (filenames.Length != 0)
            {
                using (ZipOutputStream s = new ZipOutputStream(File.Create(Direccion + archivo + ".ZIP")))
                {
                    s.SetLevel(9);
                    byte[] buffer = new byte[4096];
                    try
                    {
                        foreach (string file in filenames)
                        {
                            ZipEntry entry = new ZipEntry(Path.GetFileName(Direccion + archiorigen));
                            entry.DateTime = DateTime.Now;
                            s.PutNextEntry(entry);
                            using (FileStream fs = File.OpenRead(Direccion + archiorigen))
                            {
                                try
                                {
                                    int sourceBytes;
                                    do
                                    {
                                        sourceBytes = fs.Read(buffer, 0, buffer.Length);
                                        s.Write(buffer, 0, sourceBytes);
                                    } while (sourceBytes > 0);
                                    fs.Close();
                                }
                                catch
                                {
                                    fs.Close();
                                }
                            }
                        }
                        s.Finish();
                        s.Close();
                    }
                    catch
                    {
                        s.Finish();
                        s.Close();
                        return false;
                    }
                    return true;
                }
            }
            else
            { return false; }
        }
        /// <summary>
        /// Only top-level files in Versiones are counted. If it holds files only in subfolders, or
        /// none at all, the method returns true without making an archive. A missing Versiones
        /// folder makes GetFiles throw, which is logged and returns false.
        /// </summary>
        public static bool ComprimirTodos(string Direccion, string Contrasena)
        {
            try
            {
                string Tempori = Direccion + "Versiones\\";
                // With Direccion "C:\Datos\Local01\", the split yields four parts, and the
                // next-to-last is Local01. So Versiones\ is zipped, subfolders included, to
                // C:\Datos\Local01\TMP\Local01.ZIP.
                string ZIP_Nuevo = Direccion + "TMP\\" + Direccion.Split('\\')[Direccion.Split('\\').Length - 2] + ".ZIP";
                if (!Directory.Exists(Direccion + "TMP\\")) Directory.CreateDirectory(Direccion + "TMP\\");
                Registro_EventLog.MensajeLog.Mensaje("COMUNICACIONES", "fZip.CreateZip(" + ZIP_Nuevo + ", " + Tempori + ")", MensajeLog.EventLogEntryType.Information);
                if (Directory.GetFiles(Tempori).Length > 0)
                {
                    ICSharpCode.SharpZipLib.Zip.FastZip fZip = new ICSharpCode.SharpZipLib.Zip.FastZip();
                    fZip.CreateZip(ZIP_Nuevo, Tempori, true, "");
                    // Files are removed first, then the folder is deleted and recreated. Versiones
                    // therefore exists and is empty after a successful run.
                    EliminarArchivosRecursivo(Direccion + "Versiones\\");
                    DirectoryInfo versiones = new DirectoryInfo(Direccion + "Versiones\\");
                    Registro_EventLog.MensajeLog.Mensaje("COMUNICACIONES", versiones.FullName, MensajeLog.EventLogEntryType.Information);
                    versiones.Delete(true);
                    versiones.Create();
                    return true;
                }
                else 
                {
                    return true;
                }
                
            }
            catch (System.Exception ex)
            {
                Registro_EventLog.MensajeLog.Mensaje("COMUNICACIONES", ex.Message, MensajeLog.EventLogEntryType.Information);
                return false;
            }
        }
        /// <summary>
        /// Works depth-first: subfolders are handled before the folder's own files. Read-only flags
        /// are cleared, and every file except those ending in .ZIP, in any letter case, is deleted,
        /// while the folders themselves stay. Any error silently stops the current folder's file
        /// loop.
        /// </summary>
        public static void EliminarArchivosRecursivo(string DirCarpeta)
        {
            try
            {
                FileInfo info = null;
                string[] archivos = Directory.GetFiles(DirCarpeta);
                string[] subcarpetas = Directory.GetDirectories(DirCarpeta);
                if (subcarpetas.Length > 0)
                {
                    foreach (string subcarpeta in subcarpetas)
                        EliminarArchivosRecursivo(subcarpeta);
                    try
                    {
                        foreach (string f in archivos)
                        {
                            info = new FileInfo(f);
                            info.IsReadOnly = false;
                            if (!info.Extension.ToUpper().Equals(".ZIP"))
                                info.Delete();
                        }
                    }
                    catch { }
                }
                else
                {
                    try
                    {
                        foreach (string f in archivos)
                        {
                            info = new FileInfo(f);
                            info.IsReadOnly = false;
                            if (!info.Extension.ToUpper().Equals(".ZIP"))
                                info.Delete();
                        }
                    }
                    catch { }
                }
            }
            catch { }
}
        /// <summary>
        /// Extracts the whole archive with FastZip into Direccion, creating the folder first if
        /// needed. Any failure is logged under COMUNICACIONES and gives false.
        /// </summary>
        public static bool DescomprimirPV(string  zip, string Direccion, string Contrasena)
        {
            try
            {
                if (!Directory.Exists(Direccion)) Directory.CreateDirectory(Direccion);
                ICSharpCode.SharpZipLib.Zip.FastZip fZip = new ICSharpCode.SharpZipLib.Zip.FastZip();
                fZip.ExtractZip(zip, Direccion, "");
                return true;
            }
            catch (System.Exception ex)
            {
                Registro_EventLog.MensajeLog.Mensaje("COMUNICACIONES", ex.Message, MensajeLog.EventLogEntryType.Information);
                return false;
            }
        }
        /// <summary>
        /// Streams entries one by one into Direccion. At the first entry whose resolved path falls
        /// outside Direccion, or that cannot be created, the stream is closed and the method
        /// returns false, leaving earlier files in place.
        /// </summary>
        public static bool Descomprimir(string Direccion, string zip, string Contrasena)
        {
            using (ZipInputStream s = new ZipInputStream(File.OpenRead(zip)))
            {
                try
                {

                    ZipEntry theEntry;
                    do
                    {
                        theEntry = s.GetNextEntry();

                        if (theEntry != null)
                        {
                            FileStream streamWriter;
                            try
                            {
                                // GetFullPath resolves segments such as "..", so an entry named
                                // ..\x.xml lands outside Direccion and is rejected.
                                string destino = Path.GetFullPath(Direccion + theEntry.Name);
                                if (!RutaDentroDeCarpeta(Direccion, destino))
                                {
                                    s.Close();
                                    return false;
                                }
                                // Parent folders are created before the directory check, so a
                                // directory entry produces its folder and then skips the copy.
                                Directory.CreateDirectory(Path.GetDirectoryName(destino));
                                if (theEntry.IsDirectory) continue;
                                streamWriter = File.Create(destino);
                            }
                            catch
                            {
                                s.Close();
                                return false;
                            }
                            int size = 4096;
                            byte[] data = new byte[4096];
                            using (streamWriter)
                            while (true)
                            {
                                // Reads from the current entry until it returns 0, which marks the
                                // end of that entry.
                                size = s.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            streamWriter.Close();
                        }
                    } while (s.CanRead);
                    s.Close();
                    return true;
                }
                catch (System.Exception ex)
                {

                    // On failure the archive is briefly reopened and closed, the stream is closed,
                    // and the error is logged with the archive path before the method returns
                    // false.
                    FileStream fFile = File.OpenRead(zip);
                    fFile.Close();

                    s.CloseEntry();
                    s.Close();
                    MensajeLog.Mensaje("Generar", ex.Message + "Desc. Archivo" + zip, MensajeLog.EventLogEntryType.Information);
                    return false;
                }
            }
        }
        /// <summary>
        /// Normalises the base folder, with an empty value meaning the current directory, and
        /// appends a separator so a sibling folder with a longer name does not match. With carpeta
        /// C:\tmp, the path C:\tmp\a.xml passes and C:\tmpx\a.xml fails. The comparison ignores
        /// case, and ruta is expected to be a full path already.
        /// </summary>
        public static bool RutaDentroDeCarpeta(string carpeta, string ruta)
        {
            string baseCompleta = Path.GetFullPath(string.IsNullOrEmpty(carpeta) ? "." : carpeta);
            if (!baseCompleta.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseCompleta += Path.DirectorySeparatorChar;
            return ruta.StartsWith(baseCompleta, StringComparison.OrdinalIgnoreCase);
        }
    }
}
