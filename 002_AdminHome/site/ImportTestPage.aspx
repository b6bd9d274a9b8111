<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.ImportTestPage" %>
<%@ Register TagPrefix="za" TagName="OperationLogViewer" Src="OperationLogViewer.ascx" %>
<%@ Register TagPrefix="za" TagName="GetSample" Src="ImportTest_GetSampleCtrl.ascx" %>
<!DOCTYPE html>
<html>
<head><title>Source test</title><link rel="stylesheet" href="admin.css" /></head>
<body>
<form id="Form1" runat="server">
<h1>Source test</h1>
<za:GetSample id="ImportTest_GetSampleCtrl1" runat="server" />
<za:OperationLogViewer id="OperationLogViewer1" runat="server" />
</form>
</body>
</html>
