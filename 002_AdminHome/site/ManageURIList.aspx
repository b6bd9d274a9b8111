<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.ManageURIList" %>
<%@ Register TagPrefix="za" TagName="DocumentRow" Src="DocumentRow.ascx" %>
<!DOCTYPE html>
<html>
<head><title>Documents</title><link rel="stylesheet" href="admin.css" /></head>
<body>
<form id="Form1" runat="server">
<p><a href="AddADummyRecord.aspx">Add a URL</a></p>
<asp:DataList id="DocList" runat="server">
<HeaderTemplate>Document / last indexed / don't index / location / contents / security groups / remove</HeaderTemplate>
<ItemTemplate><za:DocumentRow id="dataRow" runat="server" DocRec='<%# Container.DataItem %>' /></ItemTemplate>
</asp:DataList>
<asp:Label id="NoDocLabel" runat="server" />
<p><asp:Button id="Bsave" runat="server" Text="Save" OnClick="Save" /> <asp:Label id="statusLB" runat="server" /></p>
</form>
</body>
</html>
