<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.Import_MoreOptions" %>
<!DOCTYPE html>
<html>
<head><title>More options</title><link rel="stylesheet" href="admin.css" /></head>
<body>
<h1>More options</h1>
<form id="Form1" runat="server">
</form>
</body>
</html>
