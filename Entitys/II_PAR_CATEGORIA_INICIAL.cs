/*
 * Holds one record as four read-write properties, each passing values straight to and from its own
 * private field without checks or conversion.
 */
namespace Entitys
{
    public class II_PAR_CATEGORIA_INICIAL
    {
        /// <summary>
        /// Stays zero until pci_codigo is set, because an int field defaults to 0.
        /// </summary>
        private int codigo;
        /// <summary>
        /// The string fields start as null until assigned, and their setters store null or empty
        /// values as given.
        /// </summary>
        private string tipo;
        private string descripcion;
        private string estado;

        public int pci_codigo
        {
            get
            {
                return this.codigo;
            }
            set
            {
                this.codigo = value;
            }
        }
        public string pci_tipo
        {
            get
            {
                return tipo;
            }
            set
            {
                tipo = value;
            }
        }
        public string pci_descripcion
        {
            get
            {
                return descripcion;
            }
            set
            {
                descripcion = value;
            }
        }
        public string pci_estado
        {
            get
            {
                return estado;
            }
            set
            {
                estado = value;
            }
        }
    }
}
