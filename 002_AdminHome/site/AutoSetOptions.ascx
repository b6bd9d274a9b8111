<%@ Control Language="C#" Inherits="Zallavio.SearchEngine.Admin.CategoryAutoSet" %>
<h2><asp:Label id="LTitle" runat="server" /> <asp:PlaceHolder id="HelpAutoPH" runat="server" /></h2>
<asp:CheckBox id="AutoAllCB" runat="server" Text="Reassign all documents (not only those in the default category)" />
<asp:Button id="AutoAssignBT" runat="server" Text="Auto assign" OnClick="AutoAssignBT_Click" />
<asp:Label id="LMessage" runat="server" />
