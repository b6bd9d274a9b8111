<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.ViewLogs" %>
<!DOCTYPE html>
<html>
<head><title>Logs</title><link rel="stylesheet" href="admin.css" /></head>
<body>
<form id="Form1" runat="server">
<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="default.aspx">Home</asp:HyperLink>
<h1><asp:Label id="Label1" runat="server" Text="Logs" /></h1>
<asp:PlaceHolder id="LogListPlaceHolder" runat="server" />
<p><asp:TextBox id="LogViewTextBox" runat="server" TextMode="MultiLine" Rows="20" Columns="100" ReadOnly="true" /></p>
<asp:Button id="DeleteBT" runat="server" Text="Delete this log" OnClick="DeleteBT_Click" />
<asp:Label id="deleteLabel" runat="server" CssClass="message" />
</form>
</body>
</html>
