<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.UpgradeIndex" %>
<!DOCTYPE html>
<html>
<head><title>Upgrade the index</title><link rel="stylesheet" href="admin.css" /></head>
<body>
<form id="Form1" runat="server">
<a href="default.aspx">Home</a>
<h1>Upgrade the index</h1>
<p><asp:Label id="MessageLabel" runat="server" /></p>
<asp:Button id="UpgradeButton" runat="server" Text="Upgrade" OnClick="UpgradeButton_Click" />
</form>
</body>
</html>
