<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.ManageURIList_welcome" %>
<!DOCTYPE html>
<html>
<head><title>Indexed documents</title><link rel="stylesheet" href="admin.css" /></head>
<body>
<form id="Form1" runat="server">
<h1>Indexed documents</h1>
<p>Choose a directory on the left to see and edit its documents, or <a href="AddADummyRecord.aspx">add a URL</a> to the index.</p>
</form>
</body>
</html>
