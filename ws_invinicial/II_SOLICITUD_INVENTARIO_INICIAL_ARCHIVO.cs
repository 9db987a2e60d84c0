/*
 * Holds one file attachment of an inventory request as it travels through the web service. The
 * service serializes it as XML, and its file bytes also travel inside sar_ubicacion as XML text.
 * estado_fila and primary_key carry the row state and key column names that grabarSolicitud
 * applies to the data table. borrado and eliminar are left out of XML serialization.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Xml.Serialization;

namespace ws_invinicial
{
    /// <summary>
    /// Plain property bag with backing fields; XmlSerializer needs its public parameterless
    /// constructor and read/write properties.
    /// </summary>
    public class II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO
    {
        long sar_codigo_solicitud_;
        int sar_secuencia_;
        string sar_nombre_archivo_;
        string sar_extencion_;
        string sar_ubicacion_;
        string sar_archivo_cadena_;
        string estado_fila_;
        string primary_key_;
        byte[] file_;
        string borrado_;

        public long sar_codigo_solicitud
        {
            get
            {
                return sar_codigo_solicitud_;
            }
            set
            {
                sar_codigo_solicitud_ = value;
            }
        }

        public int sar_secuencia
        {
            get
            {
                return sar_secuencia_;
            }
            set
            {
                sar_secuencia_ = value;
            }
        }

        public string sar_nombre_archivo
        {
            get
            {
                return sar_nombre_archivo_;
            }
            set
            {
                sar_nombre_archivo_ = value;
            }
        }

        public string sar_extencion
        {
            get
            {
                return sar_extencion_;
            }
            set
            {
                sar_extencion_ = value;
            }
        }

        /// <summary>
        /// When read back by sacararchivossol, this holds the XML form of a byte array; that method
        /// moves the bytes into file and sets this to "".
        /// </summary>
        public string sar_ubicacion
        {
            get
            {
                return sar_ubicacion_;
            }
            set
            {
                sar_ubicacion_ = value;
            }
        }

        public string sar_archivo_cadena
        {
            get
            {
                return sar_archivo_cadena_;
            }
            set
            {
                sar_archivo_cadena_ = value;
            }
        }

        /// <summary>
        /// grabarSolicitud reads "insert", "update" or "delete" here; any other value leaves the
        /// row unchanged.
        /// </summary>
        public string estado_fila
        {
            get
            {
                return estado_fila_;
            }
            set
            {
                estado_fila_ = value;
            }
        }

        /// <summary>
        /// Column names joined by '|', for example "sar_codigo_solicitud|sar_secuencia", which
        /// grabarSolicitud splits to build a two-column primary key.
        /// </summary>
        public string primary_key
        {
            get
            {
                return primary_key_;
            }
            set
            {
                primary_key_ = value;
            }
        }

        public byte[] file
        {
            get
            {
                return file_;
            }
            set
            {
                file_ = value;
            }
        }

        [XmlIgnore]
        public String borrado
        {
            get
            {
                return borrado_;
            }
            set
            {
                borrado_ = value;
            }
        }

        /// <summary>
        /// Boolean view of borrado, kept out of XML like borrado itself.
        /// </summary>
        [XmlIgnore]
        public Boolean eliminar
        {
            get
            {
                // True only for the exact error image path; null or any other text, including the
                // ok path, gives false.
                return "imagenes/error.png".Equals(borrado);
            }
            set
            {
                // Stores the image path that matches the flag, so reading eliminar back returns
                // the value just set.
                borrado = value ? "imagenes/error.png" : "imagenes/ok.png";
            }
        }
    }
}
