/*
 * Shows one of eight Crystal Reports in a report viewer: the "reporte" query value picks the .rpt
 * file and the "solicitud" query value fills the report's parameter. On the first request
 * Page_Load builds the report with GeneraFormatoReporteCrystal and logs it onto the database with
 * credentials from appSettings. It then stores the generator in session through the generador
 * property. Every later postback reads the generator back from session and binds it to the viewer
 * again. Any exception raised while loading is shown to the user as a browser alert through
 * Mensaje.
 */
using System;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EasyGeneradorFormatoNegocio;
using CrystalDecisions.Web;

namespace InventarioInicial.Web.reporte
{
    public partial class ReporteSol : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!Page.IsPostBack)
                {
                    // A missing "solicitud" or "reporte" query value makes ToString throw
                    // NullReferenceException, and the catch below turns that into an alert.
                    string sol = Request["solicitud"].ToString();
                    string tipo = Request["reporte"].ToString();
                    string reports = "";
                    // Codes "1" to "8" each map to an .rpt file in this page's folder. Any other
                    // code leaves reports empty, and that empty path is passed on unchanged.
                    switch (tipo)
                    {
                        case "1":
                            reports = Server.MapPath("SolicitudInventario.rpt");
                            break;
                        case "2":
                            reports = Server.MapPath("ProductosNoComercializados.rpt");
                            break;
                        case "3":
                            reports = Server.MapPath("ProductividadAuditor.rpt");
                            break;
                        case "4":
                            reports = Server.MapPath("CargaInicialInv.rpt");
                            break;
                        case "5":
                            reports = Server.MapPath("DiferenciasInventario.rpt");
                            break;
                        case "6":
                            reports = Server.MapPath("InvValoradoFAR.rpt");
                            break;
                        case "7":
                            reports = Server.MapPath("InvValoradoBOD.rpt");
                            break;
                        case "8":
                            reports = Server.MapPath("DiferenciasxProductividad.rpt");
                            break;
                    }

                    // Assigning through the property stores the generator in session, so postbacks
                    // can reach it without rebuilding the report.
                    generador = new GeneraFormatoReporteCrystal(reports);
                    generador.GeneraReporte();
                    generador.Reporte.SetDatabaseLogon(WebConfigurationManager.AppSettings["UsuarioBD"], WebConfigurationManager.AppSettings["ClaveBD"]);
                    generador.Reporte.SetParameterValue("solicitud", sol);
                    crvProforma.ReportSource = generador.Reporte;
                    crvProforma.DataBind();
                }
                // Runs on every request. On a postback with no session entry the getter returns
                // null, and reading Reporte throws into the catch.
                crvProforma.ReportSource = generador.Reporte;
                crvProforma.DataBind();
            }
            catch (Exception er)
            {
                Mensaje(er.Message);
            }
        }

        public void Mensaje(string Mensaje)
        {
            // Quotes and line breaks are stripped because the text is placed inside a
            // single-quoted JavaScript literal on one line.
            Mensaje = Mensaje.Replace("'", "");
            Mensaje = Mensaje.Replace("\n", "");
            Mensaje = Mensaje.Replace("\t", "");
            Mensaje = Mensaje.Replace("\r", "");
            // With the same type and key "Mensaje", only the first registration in a request is
            // emitted.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "Mensaje", "alert('" + Mensaje + "');", true);
        }


        // Kept in the user's session under the page's query, so a postback shows this page's report.
        private GeneraFormatoReporteCrystal generador
        {
            // The key joins the prefix with the encoded query, for example "ReporteSol" +
            // "solicitud=15&reporte=1", so two reports open in one session keep separate entries.
            get { return (GeneraFormatoReporteCrystal)Session["ReporteSol" + Request.QueryString]; }
            set { Session["ReporteSol" + Request.QueryString] = value; }
        }
    }
}
