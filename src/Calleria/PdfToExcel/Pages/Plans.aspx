<%@ Page Title="Plans" Language="C#" MasterPageFile="~/CalleriaSoftPDFTOEXCEL.Master" AutoEventWireup="true" Inherits="Calleria.PdfToExcel.Pages.Plans" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="upPlans" runat="server">
        <ContentTemplate>
            <h4>Plans</h4>
            <asp:LinkButton ID="lnkSliver" runat="server" CssClass="btn btn-outline-secondary" OnClick="lnkSliver_Click">Silver</asp:LinkButton>
            <asp:LinkButton ID="lnkGold" runat="server" CssClass="btn btn-outline-warning" OnClick="lnkGold_Click">Gold</asp:LinkButton>
            <asp:LinkButton ID="lnkPlatinum" runat="server" CssClass="btn btn-outline-info" OnClick="lnkPlatinum_Click">Platinum</asp:LinkButton>
            <asp:LinkButton ID="lnkDiamond" runat="server" CssClass="btn btn-outline-primary" OnClick="lnkDiamond_Click">Diamond</asp:LinkButton>
        </ContentTemplate>
    </asp:UpdatePanel>
    <%-- Stand-in for the billing service, which is not rebuilt: it takes no payment and adds no pages. --%>
    <div class="modal fade" id="payment" tabindex="-1">
        <div class="modal-dialog">
            <div class="modal-content">
                <div class="modal-body">Payment is not available here: this is a stand-in for the billing service, and no pages are added.</div>
                <div class="modal-footer"><button type="button" class="btn btn-secondary" data-dismiss="modal">Close</button></div>
            </div>
        </div>
    </div>
</asp:Content>
