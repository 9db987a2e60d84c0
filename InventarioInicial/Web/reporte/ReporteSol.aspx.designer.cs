namespace InventarioInicial.Web.reporte
{
    public partial class ReporteSol
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::CrystalDecisions.Web.CrystalReportViewer crvProforma;
    }
}
