<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.ManageSecurityGroups" %>
<%@ Register TagPrefix="za" TagName="AutoSetOptions" Src="AutoSetOptions.ascx" %>
<!DOCTYPE html>
<html>
<head><title>Security groups</title><link rel="stylesheet" href="admin.css" /></head>
<body>
<form id="Form1" runat="server">
<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="default.aspx">Home</asp:HyperLink>
<h1>Security groups</h1>
<table>
<tr><td><asp:Label id="LSecurity" runat="server" Text="Name" /> <asp:PlaceHolder id="Help1PH" runat="server" /></td><td><asp:TextBox id="TBSecurityName" runat="server" /></td></tr>
<tr><td><asp:Label id="LRoot" runat="server" Text="Root" /> <asp:PlaceHolder id="Help2PH" runat="server" /></td><td><asp:TextBox id="TBSecurityRoot" runat="server" Columns="50" /></td></tr>
</table>
<asp:Button id="BAddSecurity" runat="server" Text="Add" OnClick="BAddSecurity_Click" />
<asp:Button id="BEditSecurity" runat="server" Text="Edit selected" OnClick="BEditSecurity_Click" />
<asp:Button id="BRemoveSecurity" runat="server" Text="Remove selected" OnClick="BRemoveSecurity_Click" />
<br /><asp:ListBox id="LBUri" runat="server" Rows="10" SelectionMode="Multiple" />
<br /><asp:Label id="LMessage" runat="server" CssClass="message" />
<za:AutoSetOptions id="CategoryAutoSet1" runat="server" />
</form>
</body>
</html>
