<%@ Control Language="C#" Inherits="Zallavio.SearchEngine.Admin.OperationLogViewer" %>
