<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.Directories" %>
<!DOCTYPE html>
<html>
<head><title>Directories</title><link rel="stylesheet" href="admin.css" /></head>
<body>
<form id="Form1" runat="server">
<a href="default.aspx" target="_top">Home</a>
<h1><asp:Label id="Label1" runat="server" Text="Directories" /></h1>
<asp:Label id="ErrLabel" runat="server" CssClass="message" />
<asp:PlaceHolder id="PlaceHolder1" runat="server" />
</form>
</body>
</html>
