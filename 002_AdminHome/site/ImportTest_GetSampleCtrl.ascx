<%@ Control Language="C#" Inherits="Zallavio.SearchEngine.Admin.ImportTest_GetSampleCtrl" %>
<p>Sample rows of the source (up to 10):</p>
<asp:Label id="MessageLabel" runat="server" />
<asp:Label id="ErrorMessageLabel" runat="server" CssClass="message" />
<asp:DataGrid id="DataGrid1" runat="server" AutoGenerateColumns="true" CellPadding="3" />
