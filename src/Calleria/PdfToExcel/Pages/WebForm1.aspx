<%@ Page Language="C#" AutoEventWireup="true" Inherits="Calleria.PdfToExcel.Pages.WebForm1" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Text positions</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
