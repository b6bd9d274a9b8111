<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.DeleteIndex" %>
<!DOCTYPE html>
<html>
<head><title>Delete the index</title><link rel="stylesheet" href="admin.css" /></head>
<body>
<form id="Form1" runat="server">
<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="default.aspx">Home</asp:HyperLink>
<h1>Delete the index</h1>
<p><asp:Image id="Image1" runat="server" ImageUrl="Images/warning.png" />
<asp:Label id="Label1" runat="server" Text="Deleting the index removes every indexed document. This cannot be undone." /></p>
<asp:Button id="Button2" runat="server" Text="Delete the documents, keep categories and groups" OnClick="Button2_Click" OnClientClick="return confirm('Delete the index?');" />
<asp:Button id="Button1" runat="server" Text="Delete everything, categories and groups too" OnClick="Button1_Click" OnClientClick="return confirm('Delete the index and its categories?');" />
<asp:Label id="ErrLabel" runat="server" CssClass="message" />
</form>
</body>
</html>
