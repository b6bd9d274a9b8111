<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.OptimizeIndex" %>
<!DOCTYPE html>
<html>
<head><title>Optimize the index</title><link rel="stylesheet" href="admin.css" /></head>
<body>
<form id="Form1" runat="server">
<a href="default.aspx">Home</a>
<h1><asp:Label id="title2" runat="server" Text="Optimize the index" /></h1>
<% if (lockedMode) { %>
<p class="message">The index is locked: an operation is in progress on it. Try again when it has finished.</p>
<% } else { %>
<p>The index is not locked: it can be optimized.</p>
<% } %>
<asp:Label id="MessageLabel" runat="server" />
<asp:Label id="ErrorMessageLabel" runat="server" CssClass="message" />
</form>
</body>
</html>
