/*
 * Runs SQL against the CONEXIONBDDGENERAL connection by passing each statement and table name
 * straight to an ADInvInicial held by the object.
 */
using System.Data;
using LogicaDatosWeb;

namespace LogicaNegociosWeb
{
	public class ADMGeneral
	{
        private LogicaDatosWeb.ADInvInicial adInvInicial= new LogicaDatosWeb.ADInvInicial("INVINICIAL", "CONEXIONBDDGENERAL");
        public DataTable EjecutarSQL(string sentence, string tabla)
        {
            return adInvInicial.EjecutarSQL(sentence, tabla);
        }
	}
}
