/*
 * Gives access to the CONEXIONBDDGESTION database through one ADInvInicial held per instance.
 * Queries come back as DataTables or as XML text. Saves take a DataSet either directly or, through
 * grabarTransaccion, as an open transaction that ADMInvInicial's three-way save combines with
 * other databases. grabarXML turns XML text, whose rows carry their own change marks and key
 * column names, into a DataSet that grabar can write.
 */
using System;
using System.Data;
using LogicaDatosWeb;
using System.IO;

namespace LogicaNegociosWeb
{
	public class ADMGestionEmp
	{
        private LogicaDatosWeb.ADInvInicial adInvInicial= new LogicaDatosWeb.ADInvInicial("INVINICIAL", "CONEXIONBDDGESTION");

        public DataTable EjecutarSQL(string sentence, string tabla)
        {
            return adInvInicial.EjecutarSQL(sentence, tabla);
        }
       public string grabar(DataSet obj)
        {
            return adInvInicial.grabar(obj);
        }
        /// <summary>
        /// Returns the transaction object rather than a message, and ADMInvInicial treats a null
        /// return as a failed save on this database.
        /// </summary>
        public IDbTransaction grabarTransaccion(DataSet obj)
        {
            return adInvInicial.grabarTransaccion(obj);
        }
        /// <summary>
        /// A null query result gives only "ERROR|". Otherwise the table is copied into a DataSet
        /// named ArrayOf plus tabla and written out as XML without schema.
        /// </summary>
        public string EjecutarSQLXML(string sentence, string tabla)
        {
            DataTable Result = adInvInicial.EjecutarSQL(sentence, tabla);
            string Descriptor = "ERROR|";
            if (Result != null)
            {
                DataSet dstable = new DataSet("ArrayOf" + tabla);
                dstable.Tables.Add(Result.Copy());
                StringWriter sw = new StringWriter();
                dstable.WriteXml(sw);
                Descriptor = sw.ToString();
            }
            return Descriptor;
        }
        /// <summary>
        /// Each string may hold several tables, and all of them are merged into one DataSet. Two
        /// strings carrying the same table name make Tables.Add throw, so the method returns ERROR|
        /// plus the message.
        /// </summary>
        public string grabarXML(string[] xml)
        {
            DataSet newDs = new DataSet();
            try
            {
                foreach (string xmlStr in xml)
                {
                    DataSet tmds = new DataSet();
                    tmds.ReadXml(new StringReader(xmlStr));
                    foreach (DataTable tmtable in tmds.Tables)
                    {
                        newDs.Tables.Add(tmtable.Copy());
                    }
                }
                foreach (DataTable dtTabla in newDs.Tables)
                {
                    // AcceptChanges puts every row in the Unchanged state, which SetAdded and
                    // SetModified require before they will relabel a row.
                    dtTabla.AcceptChanges();
                    string[] primarykey = new string[0];
                    foreach (DataRow dr in dtTabla.Rows)
                    {
                        // The key is read on every row, so the last row's value decides it. For
                        // example, "cod|sec" gives two key columns, and an empty table keeps a
                        // zero-length key.
                        primarykey = dr["primary_key"].ToString().Split('|');
                        switch (dr["estado_fila"].ToString())
                        {
                            case "insert":
                                dr.SetAdded();
                                break;
                            case "update":
                                dr.SetModified();
                                break;
                            case "delete":
                                dr.Delete();
                                break;
                            // Any other estado_fila value leaves the row Unchanged.
                            default:
                                break;
                        }
                    }
                    DataColumn[] key = new DataColumn[primarykey.Length];

                    for (int i = 0; i < primarykey.Length; i++)
                    {
                        key[i] = dtTabla.Columns[primarykey[i]];
                    }
                    dtTabla.PrimaryKey = key;
                    // The two helper columns are dropped after use, so only real data columns
                    // reach grabar.
                    dtTabla.Columns.Remove("estado_fila");
                    dtTabla.Columns.Remove("primary_key");
                }
            }
            catch (Exception e)
            {
                return "ERROR|" + e.Message;
            }

            return (adInvInicial.grabar(newDs));
        }
	}
}
