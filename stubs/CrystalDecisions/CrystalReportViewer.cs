// Stand-in for the Crystal Reports web viewer, which is not served: it renders the lines of its
// ReportDocument (file, parameters, data rows) as HTML paragraphs.
using System.Web.UI;
using System.Web.UI.WebControls;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Web
{
    public class CrystalReportViewer : WebControl
    {
        public object ReportSource { get; set; }

        protected override void RenderContents(HtmlTextWriter escritor)
        {
            ReportDocument reporte = ReportSource as ReportDocument;
            if (reporte == null) return;
            foreach (string linea in reporte.Lineas())
            {
                escritor.RenderBeginTag(HtmlTextWriterTag.P);
                escritor.WriteEncodedText(linea);
                escritor.RenderEndTag();
            }
        }
    }
}
