<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.help" %>
<!DOCTYPE html>
<html>
<head><title>Help</title><link rel="stylesheet" href="admin.css" /></head>
<body>
<form id="Form1" runat="server">
<asp:Label id="message" runat="server" />
<p><a href="javascript:close();">Close</a></p>
</form>
</body>
</html>
