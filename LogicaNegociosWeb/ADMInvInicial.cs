/*
 * Saves initial-inventory data to the CONEXIONBDDINVINI database through one ADInvInicial per
 * instance. A compressed upload goes through grabarinfoInvbyte, then Compresor.Descomprimir, then
 * a DataSet read from the extracted XML, then grabarInfInv. grabarInfInv refuses a request number
 * already present before it calls grabar. The three-DataSet grabar opens transactions on the
 * gestion and transport databases through ADMGestionEmp and ADMTransporte, and hands both to a
 * single save with the inventory data. grabarInfInv and grabarinfoInvbyte catch exceptions and
 * return their message as text.
 */
using System;
using System.Data;
using LogicaDatosWeb;
using System.IO;

namespace LogicaNegociosWeb
{
	/// <summary>
	/// Summary description for ADMInvInicial.
	/// </summary>
	public class ADMInvInicial
	{
        //conexión principal
        private LogicaDatosWeb.ADInvInicial adInvInicial= new LogicaDatosWeb.ADInvInicial("INVINICIAL", "CONEXIONBDDINVINI");
        
        public DataTable EjecutarSQL(string sentence, string tabla)
        {
            return adInvInicial.EjecutarSQL(sentence, tabla);
        }
        /// <summary>
        /// Checks for duplicates by looking for any row where sir_solicitud equals sol, in the
        /// table named like the DataSet's first table, passed through ADInvInicial.Identificador. A
        /// null or empty DataSet, a null query result, or an existing match each return a Spanish
        /// message instead of saving.
        /// </summary>
        public string grabarInfInv(DataSet obj,int sol)
        {
            try
            {
                if (obj != null && obj.Tables.Count != 0)
                {
                    //validar si la informacion ya fue ingresada
                    DataTable temp = adInvInicial.EjecutarSQL("select top 1 * from " + ADInvInicial.Identificador(obj.Tables[0].TableName) + " with(nolock) where sir_solicitud=" + sol, "");
                    if (temp != null)
                    {
                        if (temp.Rows.Count == 0)
                        {
                            // A copy goes to grabar, so the save works on its own DataSet and the
                            // caller's stays as passed in.
                            return adInvInicial.grabar(obj.Copy());
                        }
                        else
                        {
                            return "Ya se encuentra ingresada la información en Matriz";
                        }
                    }
                    else
                    { return "Error al validar la información de duplicidad"; }
                }
                else
                {
                    return "No existe informacion a Grabar en Matriz";
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }

        }

       /// <summary>
       /// zip is used as a folder prefix by plain concatenation, so it must end in a separator.
       /// With zip "C:\tmp\" and nombrearch "inv01", the bytes go to C:\tmp\inv01.ZIP, and the
       /// archive must contain inv01.XML, which is read into the DataSet.
       /// </summary>
       public string grabarinfoInvbyte(string zip, byte[] obj,int sol, string nombrearch)
        {
            try
            {
                string Result="";
                if (!Directory.Exists(zip))
                    Directory.CreateDirectory(zip);
                using (BinaryWriter binw = new BinaryWriter(File.Open(zip + nombrearch + ".ZIP", FileMode.Create, FileAccess.ReadWrite)))
                    binw.Write(obj);
                if (Compresor.Descomprimir(zip, zip + nombrearch + ".ZIP", ""))
                {
                    FileInfo f=new FileInfo(zip + nombrearch + ".ZIP");
                    f.Delete();
                    DataSet data = new DataSet("InventarioInicial");                
                    data.ReadXml(zip + nombrearch + ".XML");
                    foreach (DataTable dtTabla in data.Tables)
                    {
                        // AcceptChanges moves every row to Unchanged, the state SetAdded requires,
                        // so each row ends up marked for insert.
                        dtTabla.AcceptChanges();
                        foreach (DataRow dr in dtTabla.Rows)
                        {
                            dr.SetAdded();
                        }
                    }
                    // The success or duplicate message from grabarInfInv becomes this method's
                    // result.
                    Result = grabarInfInv(data.Copy(), sol);
                    f=new FileInfo(zip + nombrearch + ".XML");                
                    f.Delete();
                }
                else
                    Result = "Error al Descomprimir\nIntente Nuevamente";
                return Result;
            }
            catch (Exception e)
            {
                return "Error: " + e.Message;
            }
            finally
            {
                // These deletions run on every path, including an exception or a failed
                // extraction, so neither temporary file remains in the folder.
                if (File.Exists(zip + nombrearch + ".ZIP")) File.Delete(zip + nombrearch + ".ZIP");
                if (File.Exists(zip + nombrearch + ".XML")) File.Delete(zip + nombrearch + ".XML");
            }
        }
        public string grabar(DataSet obj)
        {
            return adInvInicial.grabar(obj);
        }
        /// <summary>
        /// Each of the other two databases gets its own copy of its DataSet and an open transaction
        /// before the inventory save. The three-way grabar then receives the inventory DataSet
        /// together with both transactions.
        /// </summary>
        public string grabar(DataSet objInv, DataSet objEasy, DataSet objTrans)
        {
            IDbTransaction tranEasy = (new LogicaNegociosWeb.ADMGestionEmp()).grabarTransaccion(objEasy.Copy());
            IDbTransaction tranTrans = (new LogicaNegociosWeb.ADMTransporte()).grabarTransaccion(objTrans.Copy());
            if (tranEasy != null && tranTrans != null)
            {
                return this.adInvInicial.grabar(objInv, tranEasy, tranTrans);
                
            
            
            }
            else
            {
                // When one transaction could not be opened, the other is rolled back, with any
                // rollback error ignored, and the message names the database that failed.
                if (tranEasy == null)
                {
                    try
                    {
                        if (tranTrans != null)
                            tranTrans.Rollback();
                    }
                    catch { }
                    return "Error al Grabar en la Base EasyGestionEmpresarial, Intente Nuevamente";
                }
                else
                {
                    if (tranTrans == null)
                    {
                        try
                        {
                            if (tranEasy != null)
                                tranEasy.Rollback();
                        }
                        catch { }
                        return "Error al Grabar en la Base de Transporte, Intente Nuevamente";
                    }
                    else
                    {
                        return "Error desconocido";
                    }

                }
            
            }
        }

        /// <summary>
        /// A null query result gives only "ERROR|". Otherwise the table, copied because it may
        /// already belong to another DataSet, is serialised without schema under the root ArrayOf
        /// plus tabla.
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
        /// Uses the same conversion as ADMGestionEmp.grabarXML but saves to the initial-inventory
        /// database. Rows marked insert, update or delete in estado_fila are relabelled, any other
        /// value leaves the row Unchanged, and the table key is built from the pipe-separated
        /// column names in primary_key.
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
                    // The rows must be Unchanged before SetAdded or SetModified can be applied.
                    dtTabla.AcceptChanges();
                    string[] primarykey = new string[0];
                    foreach (DataRow dr in dtTabla.Rows)
                    {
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
                            default:
                                break;
                        }
                    }
                    DataColumn[] key = new DataColumn[primarykey.Length];

                    for (int i = 0; i < primarykey.Length; i++)
                    {
                        key[i] = dtTabla.Columns[primarykey[i]];
                    }
                    // If a listed key column name is not in the table, the lookup gives null and
                    // the failure ends in the ERROR| return.
                    dtTabla.PrimaryKey = key;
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
