<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.Import2" %>
<%@ Register TagPrefix="za" TagName="OperationLogViewer" Src="OperationLogViewer.ascx" %>
<!DOCTYPE html>
<html>
<head><title>Indexable sources</title><link rel="stylesheet" href="admin.css" />
<script type="text/javascript">
<%= hash %>
function selectedType() {
	var dd = document.getElementById('<%= sourceTypeDD.ClientID %>');
	return dd.options[dd.selectedIndex].value;
}
function setHelp(spanId, text) {
	var span = document.getElementById(spanId);
	if (!span) return;
	var links = span.getElementsByTagName('a');
	if (links.length > 0) links[0].href = 'help.aspx?text=' + encodeURIComponent(encodeURIComponent(text.replace(/'/g, '&apos;')));
}
function showFieldHelp() {
	var t = texts[selectedType()];
	if (!t) return;
	setHelp('helpLocation', t.lth);
	setHelp('helpQuery', t.qth);
	setHelp('helpUnique', t.uth);
	setHelp('helpResultURL', t.rth);
}
function onSourceSelect(list) {
	document.getElementById('<%= numberOfRecords.ClientID %>').innerHTML = '';
}
function testSource() {
	var url = 'ImportTestPage.aspx?type=' + encodeURIComponent(selectedType())
		+ '&location=' + encodeURIComponent(document.getElementById('<%= locationTB.ClientID %>').value)
		+ '&query=' + encodeURIComponent(document.getElementById('<%= queryTB.ClientID %>').value)
		+ '&uniqueField=' + encodeURIComponent(document.getElementById('<%= uniqueFieldTB.ClientID %>').value)
		+ '&resultURL=' + encodeURIComponent(document.getElementById('<%= resultURLTB.ClientID %>').value)
		+ '&moreOptionsID=' + encodeURIComponent('<%= moreOptionsBT.DataID %>');
	window.open(url, 'importTest', 'width=800,height=600,scrollbars=yes,resizable=yes');
}
</script>
</head>
<body onload="showFieldHelp()">
<form id="Form1" runat="server">
<a href="default.aspx">Home</a>
<h1><asp:Label id="title" runat="server" Text="Indexable sources" /></h1>
<% if (lockedMode) { %><p class="message">The index is locked: an operation is in progress on it.</p><% } %>
<asp:Label id="MessageLabel" runat="server" />
<asp:Label id="ErrorMessageLabel" runat="server" CssClass="message" />
<table>
<tr><td>Source type <asp:PlaceHolder id="helpPopUpSourceTypePH" runat="server" /></td>
<td><asp:DropDownList id="sourceTypeDD" runat="server" AutoPostBack="true" OnSelectedIndexChanged="sourceTypeDD_SelectedIndexChanged" /></td></tr>
<tr><td><asp:Label id="locationLabel" runat="server" /> <span id="helpLocation"><asp:PlaceHolder id="helpPopUpLocationPH" runat="server" /></span></td>
<td><asp:TextBox id="locationTB" runat="server" Columns="60" /></td></tr>
<tr><td><asp:Label id="queryLabel" runat="server" /> <span id="helpQuery"><asp:PlaceHolder id="helpPopUpQueryPH" runat="server" /></span></td>
<td><asp:TextBox id="queryTB" runat="server" Columns="60" /></td></tr>
<tr><td><asp:Label id="uniqueFieldLabel" runat="server" /> <span id="helpUnique"><asp:PlaceHolder id="helpPopUpUniquePH" runat="server" /></span></td>
<td><asp:TextBox id="uniqueFieldTB" runat="server" Columns="60" /></td></tr>
<tr><td><asp:Label id="resultURLLabel" runat="server" /> <span id="helpResultURL"><asp:PlaceHolder id="helpPopUpResultURLPH" runat="server" /></span></td>
<td><asp:TextBox id="resultURLTB" runat="server" Columns="60" /></td></tr>
<tr><td></td><td><asp:PlaceHolder id="moreOptionsPH" runat="server" />
<input type="button" value="Test" onclick="testSource()" /></td></tr>
</table>
<h2><asp:Label id="Label1" runat="server" Text="Sources in the index" /></h2>
<asp:ListBox id="SourcesLB" runat="server" Rows="8" AutoPostBack="true" OnSelectedIndexChanged="SourcesLB_SelectedIndexChanged" />
<br /><asp:Label id="numberOfRecords" runat="server" />
<za:OperationLogViewer id="OperationLogViewer1" runat="server" />
</form>
</body>
</html>
