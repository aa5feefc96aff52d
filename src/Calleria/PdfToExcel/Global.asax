<%@ Application Inherits="Calleria.PdfToExcel.Global" Language="C#" %>
