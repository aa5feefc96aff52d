<%@ Page Title="Convert" Language="C#" MasterPageFile="~/CalleriaSoftPDFTOEXCEL.Master" AutoEventWireup="true" Inherits="Calleria.PdfToExcel.Pages.Main" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="upCovert" runat="server">
        <ContentTemplate>
            <h4>Convert an invoice</h4>
            <asp:DropDownList ID="ddComapnylist" runat="server" CssClass="form-control mb-2" />
            <asp:FileUpload ID="fuPDFtoEXCEL" runat="server" CssClass="form-control-file mb-2" />
            <asp:LinkButton ID="lnkConvert" runat="server" CssClass="btn btn-primary" OnClick="lnkConvert_Click">Convert</asp:LinkButton>
            <div class="mt-2"><asp:Label ID="lblMessage" runat="server" /></div>
        </ContentTemplate>
        <Triggers>
            <asp:PostBackTrigger ControlID="lnkConvert" />
        </Triggers>
    </asp:UpdatePanel>
</asp:Content>
