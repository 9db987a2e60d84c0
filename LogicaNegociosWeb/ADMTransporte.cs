/*
 * Runs queries and saves against the CONEXIONTRANSPORTE database through its own ADInvInicial.
 * grabarTransaccion returns an open transaction, or null, which ADMInvInicial's three-way save
 * checks.
 */
using System.Data;
using LogicaDatosWeb;

namespace LogicaNegociosWeb
{
	public class ADMTransporte
	{
        private LogicaDatosWeb.ADInvInicial adInvInicial= new LogicaDatosWeb.ADInvInicial("INVINICIAL", "CONEXIONTRANSPORTE");

        public DataTable EjecutarSQL(string sentence, string tabla)
        {
            return adInvInicial.EjecutarSQL(sentence, tabla);
        }
        public string grabar(DataSet obj)
        {
            return adInvInicial.grabar(obj);
        }
        /// <summary>
        /// A null result makes ADMInvInicial roll back the gestion transaction and report a
        /// transport error.
        /// </summary>
        public IDbTransaction grabarTransaccion(DataSet obj)
        {
            return adInvInicial.grabarTransaccion(obj);
        }
    }
}
