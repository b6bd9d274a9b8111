<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.ConfigurationSettingsPage" %>
<!DOCTYPE html>
<html>
<head><title>Configuration settings</title><link rel="stylesheet" href="admin.css" /></head>
<body>
<form id="Form1" runat="server">
<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="default.aspx">Home</asp:HyperLink>
<h1>Configuration settings</h1>
<asp:PlaceHolder id="editors" runat="server" />
<asp:Button id="okButton" runat="server" Text="Save" OnClick="okButton_Click" />
<asp:Button id="defaultButton" runat="server" Text="Reset to defaults" OnClick="defaultButton_Click" />
<asp:Label id="mesgLabel" runat="server" CssClass="message" />
</form>
</body>
</html>
