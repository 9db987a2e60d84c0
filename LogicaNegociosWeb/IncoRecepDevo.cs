/*
 * Carries one item line as plain get/set properties over private fields, with no checks or logic:
 * codigo, codigobarra, descripcion, valor_POS, cantidadinv, cantidaddev, gaveta and destino.
 */
namespace LogicaNegociosWeb
{
    public class IncoRecepDevo
    {
        /// <summary>
        /// The string fields stay null until a value is set, since nothing here initialises them.
        /// </summary>
        private string Codigo;
        public string codigo
        {
            get { return Codigo; }
            set { Codigo = value; }
        }
        private string codigoBarra;
        public  string codigobarra
        {
            get { return codigoBarra; }
            set { codigoBarra = value; }
        }
        private string Descripcion;
        public string descripcion
        {
            get { return Descripcion; }
            set { Descripcion = value; }
        }
        
        /// <summary>
        /// valor_POS, cantidadinv, cantidaddev and gaveta are int, so they hold whole numbers only
        /// and read as 0 if never set.
        /// </summary>
        private int valorPOS;
        public int valor_POS
        {
            get { return valorPOS; }
            set { valorPOS = value; }
        }
        private int CantinvSistema;
        public int cantidadinv
        {
            get { return CantinvSistema; }
            set { CantinvSistema = value; }
        }
        private int CantDev;
        public int cantidaddev
        {
            get { return CantDev; }
            set { CantDev = value; }
        }
        private int Gaveta;
        public int gaveta
        {
            get { return Gaveta; }
            set { Gaveta = value; }
        }
        private string Destino;
        public string destino
        {
            get { return Destino; }
            set { Destino = value; }
        }
    }
}
