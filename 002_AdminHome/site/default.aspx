<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin._default" %>
<%@ Register TagPrefix="za" TagName="IndexDirectoryChooser" Src="IndexDirectoryChooser.ascx" %>
<!DOCTYPE html>
<html>
<head><title>Zallavio Search Admin</title><link rel="stylesheet" href="admin.css" /></head>
<body>
<form id="Form1" runat="server">
<h1>Zallavio Search Admin</h1>
<za:IndexDirectoryChooser id="Chooser" runat="server" />
<p><asp:PlaceHolder id="StatusPlaceHolder" runat="server" /> <asp:Label id="IdxMessage" runat="server" /></p>
<asp:Panel id="operationsPanel" runat="server">
<ul>
<li><asp:HyperLink id="HLUri" runat="server" NavigateUrl="FramesHost.aspx">Manage indexed documents</asp:HyperLink></li>
<li><asp:HyperLink id="HLCrawl" runat="server" NavigateUrl="Import2.aspx">Indexable sources</asp:HyperLink></li>
<li><asp:HyperLink id="HLLocationCategories" runat="server" NavigateUrl="ManageLocationCategories.aspx">Location categories</asp:HyperLink></li>
<li><asp:HyperLink id="Hyperlink1" runat="server" NavigateUrl="ManageContentCategories.aspx">Content categories</asp:HyperLink></li>
<li><asp:HyperLink id="Hyperlink2" runat="server" NavigateUrl="ManageSecurityGroups.aspx">Security groups</asp:HyperLink></li>
<li><asp:HyperLink id="HLconfiguration" runat="server" NavigateUrl="ConfigurationSettingsPage.aspx">Configuration settings</asp:HyperLink></li>
<li><asp:HyperLink id="HLBuildIndex" runat="server" NavigateUrl="OptimizeIndex.aspx">Optimize the index</asp:HyperLink></li>
<li><a href="ViewLogs.aspx">View logs</a></li>
<li><a href="DeleteIndex.aspx">Delete the index</a></li>
</ul>
</asp:Panel>
<h2>Test search</h2>
<asp:PlaceHolder id="PlaceHolder1" runat="server" />
</form>
</body>
</html>
