<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ReporteSol.aspx.cs" Inherits="InventarioInicial.Web.reporte.ReporteSol" %>
<%@ Register Assembly="CrystalDecisions" Namespace="CrystalDecisions.Web" TagPrefix="CR" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Reporte de Solicitud</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager runat="server" />
        <CR:CrystalReportViewer ID="crvProforma" runat="server" />
    </form>
</body>
</html>
