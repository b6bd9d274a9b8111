<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.LoginForm" %>
<!DOCTYPE html>
<html>
<head><title>Zallavio Search Admin - Login</title><link rel="stylesheet" href="admin.css" /></head>
<body>
<form id="Form1" runat="server">
<h1>Zallavio Search Admin</h1>
<table>
<tr><td>User name</td><td><asp:TextBox id="TBUserName" runat="server" /></td></tr>
<tr><td>Password</td><td><asp:TextBox id="TBUserPassword" runat="server" TextMode="Password" /></td></tr>
<tr><td></td><td><asp:Button id="BSubmit" runat="server" Text="Log in" OnClick="BSubmit_Click" /></td></tr>
</table>
<asp:Label id="LError" runat="server" CssClass="message" />
</form>
</body>
</html>
