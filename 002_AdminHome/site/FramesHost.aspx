<%@ Page Language="C#" Inherits="Zallavio.SearchEngine.Admin.FramesHost" %>
<!DOCTYPE html>
<html>
<head><title>Zallavio Search Admin - Indexed documents</title></head>
<frameset cols="280,*">
<frame name="left" src="Directories.aspx" />
<frame name="right2" src="ManageURIList-welcome.aspx" />
</frameset>
</html>
