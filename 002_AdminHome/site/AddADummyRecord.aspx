<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.AddUrlPage" %>
<!DOCTYPE html>
<html>
<head><title>Add a URL</title><link rel="stylesheet" href="admin.css" /></head>
<body>
<form id="Form1" runat="server">
<h1>Add a URL <asp:PlaceHolder id="HelpPH" runat="server" /></h1>
<asp:TextBox id="AddUrlTB" runat="server" Columns="60" />
<asp:Button id="AddUrlB" runat="server" Text="Add" OnClick="BAddUrl_Click" />
<asp:Label id="InvalidUrlLabel" runat="server" CssClass="message" />
<p><asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="ManageURIList-welcome.aspx">Back</asp:HyperLink></p>
</form>
</body>
</html>
