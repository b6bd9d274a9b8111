<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.TestSearchResults" %>
<!DOCTYPE html>
<html>
<head><title>Test search results</title><link rel="stylesheet" href="admin.css" /></head>
<body>
<form id="Form1" runat="server">
<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="default.aspx">Home</asp:HyperLink>
<h1>Test search results</h1>
<asp:PlaceHolder id="PlaceHolder1" runat="server" />
</form>
</body>
</html>
