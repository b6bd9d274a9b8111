<%@ Control Language="C#" Inherits="Zallavio.SearchEngine.Admin.IndexDirectoryChooser" %>
<table>
<tr><td><asp:Label id="WorkingWithLabel" runat="server" Text="Index directory" /></td>
<td><asp:TextBox id="indexDirectoryTB" runat="server" Columns="60" />
<asp:Button id="changeIndDirBT" runat="server" Text="Change" OnClick="changeIndDirBT_Click" />
<asp:Button id="AddBT" runat="server" Text="Save path" Visible="false" OnClick="AddBT_Click" />
<asp:Label id="IndexDirWarningLabel" runat="server" CssClass="message" /></td></tr>
<tr><td><asp:Label id="SavedPathsLabel" runat="server" Text="Saved paths" Visible="false" /></td>
<td><asp:DropDownList id="SavedIndexDirectoryPaths" runat="server" Visible="false" /></td></tr>
</table>
