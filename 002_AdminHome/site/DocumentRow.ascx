<%@ Control Language="C#" Inherits="Zallavio.SearchEngine.Admin.DocumentRow" %>
<%@ Register TagPrefix="za" Namespace="Zallavio.SearchEngine.Admin" Assembly="Zallavio.SearchEngine.Admin" %>
<table><tr valign="top">
<td><asp:HyperLink id="HLuri" runat="server" /></td>
<td><asp:Label id="LBlastDateIndexed" runat="server" /></td>
<td><asp:CheckBox id="CBdontIndex" runat="server" Text="don't index" /></td>
<td><asp:ListBox id="DDlocations" runat="server" Rows="4" SelectionMode="Single" /></td>
<td><za:ContentListBox id="LBcontent" runat="server" Rows="4" /></td>
<td><za:SecurityListBox id="LBsecurity" runat="server" Rows="4" /></td>
<td><asp:CheckBox id="CBremoveUndo" runat="server" Text="remove" /></td>
</tr></table>
