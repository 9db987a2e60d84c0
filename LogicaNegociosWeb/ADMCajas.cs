/*
 * Wraps an ADCajas built from the connection string given at construction, and runs SQL through
 * it. The result comes back either as the DataTable itself or as XML text.
 */
using System.Data;
using LogicaDatosWeb;
using System.IO;

namespace LogicaNegociosWeb
{
	public class ADMCajas
	{
        private LogicaDatosWeb.ADCajas adcajas;
        public ADMCajas(string cadenaconeccion)
		{
            adcajas= new LogicaDatosWeb.ADCajas(cadenaconeccion);
		}

        public DataTable EjecutarSql(string sql, string tabla)
        {
            return adcajas.EjecutarSql(sql, tabla);
        }
        public string EjecutarSQLXMLCajas(string sentence, string tabla)
        {
            DataTable Result = adcajas.EjecutarSql(sentence, tabla);
            string Descriptor = "ERROR|";
            if (Result != null)
            {
                // The copy is needed because a DataTable can belong to only one DataSet. With
                // tabla "Cajas" the XML root is ArrayOfCajas, and a null result yields just
                // "ERROR|".
                DataSet dstable = new DataSet("ArrayOf" + tabla);
                dstable.Tables.Add(Result.Copy());
                StringWriter sw = new StringWriter();
                dstable.WriteXml(sw);
                Descriptor = sw.ToString();
            }
            return Descriptor;
        }
    }
}
