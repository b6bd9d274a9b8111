<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.ManageContentCategories" %>
<%@ Register TagPrefix="za" TagName="AutoSetOptions" Src="AutoSetOptions.ascx" %>
<!DOCTYPE html>
<html>
<head><title>Content categories</title><link rel="stylesheet" href="admin.css" /></head>
<body>
<form id="Form1" runat="server">
<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="default.aspx">Home</asp:HyperLink>
<h1>Content categories</h1>
<asp:Label id="Label1" runat="server" Text="Name" /> <asp:PlaceHolder id="HelpPH" runat="server" />
<asp:TextBox id="TBNewCategory" runat="server" />
<asp:Button id="BAddCategory" runat="server" Text="Add" OnClick="BAddCategory_Click" />
<asp:Button id="BEditCategory" runat="server" Text="Edit selected" OnClick="BEditCategory_Click" />
<asp:Button id="BRemoveCategory" runat="server" Text="Remove selected" OnClick="BRemoveCategory_Click" />
<br /><asp:ListBox id="LBContentCategories" runat="server" Rows="10" SelectionMode="Multiple" />
<br /><asp:Label id="LMessage" runat="server" CssClass="message" />
<za:AutoSetOptions id="CategoryAutoSet1" runat="server" />
</form>
</body>
</html>
