<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.ManageLocationCategories" %>
<%@ Register TagPrefix="za" TagName="AutoSetOptions" Src="AutoSetOptions.ascx" %>
<!DOCTYPE html>
<html>
<head><title>Location categories</title><link rel="stylesheet" href="admin.css" /></head>
<body>
<form id="Form1" runat="server">
<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="default.aspx">Home</asp:HyperLink>
<h1>Location categories</h1>
<table>
<tr><td><asp:Label id="LLocation" runat="server" Text="Name" /> <asp:PlaceHolder id="Help1PH" runat="server" /></td><td><asp:TextBox id="TBLocationName" runat="server" /></td></tr>
<tr><td><asp:Label id="LRoot" runat="server" Text="Root" /> <asp:PlaceHolder id="Help2PH" runat="server" /></td><td><asp:TextBox id="TBLocationRoot" runat="server" Columns="50" /></td></tr>
</table>
<asp:Button id="BAddLocation" runat="server" Text="Add" OnClick="BAddLocation_Click" />
<asp:Button id="BEditLocation" runat="server" Text="Edit selected" OnClick="BEditLocation_Click" />
<asp:Button id="BRemoveLocation" runat="server" Text="Remove selected" OnClick="BRemoveLocation_Click" />
<br /><asp:ListBox id="LBUri" runat="server" Rows="10" SelectionMode="Multiple" />
<br /><asp:Label id="LMessage" runat="server" CssClass="message" />
<za:AutoSetOptions id="CategoryAutoSet1" runat="server" />
</form>
</body>
</html>
