<%@ Page Title="My Transactions" Language="C#" MasterPageFile="~/CalleriaSoftPDFTOEXCEL.Master" AutoEventWireup="true" Inherits="PDFtoEXCEL.Pages.Transaction" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="upTransaction" runat="server">
        <ContentTemplate>
            <h4>My Transactions</h4>
            <asp:GridView ID="gvTransaction" runat="server" AutoGenerateColumns="false" CssClass="table table-sm" OnRowDataBound="gvTransaction_RowDataBound">
                <Columns>
                    <asp:BoundField DataField="pph_name" HeaderText="Supplier" />
                    <asp:BoundField DataField="pt_invoiceno" HeaderText="Invoice No" />
                    <asp:TemplateField HeaderText="Pages">
                        <ItemTemplate>
                            <asp:Label ID="lblPages" runat="server" Text='<%# Eval("pt_pages") %>' />
                            <asp:Label ID="lblCompanyid" runat="server" Text='<%# Eval("pt_companycode") %>' Visible="false" />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="File">
                        <ItemTemplate>
                            <asp:Label ID="lblFilename" runat="server" Text='<%# Eval("pt_filenmae") %>' />
                            <asp:LinkButton ID="lnkupload" runat="server" CssClass="btn btn-sm btn-link" OnClick="lnkupload_Click">PDF</asp:LinkButton>
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Status">
                        <ItemTemplate>
                            <asp:Label ID="lblDownload" runat="server" Text='<%# Eval("pt_download") %>' />
                            <asp:Label ID="lblIsDownload" runat="server" Text='<%# Eval("pt_download") %>' Visible="false" />
                            <asp:Label ID="lblDownloadDate" runat="server" Text='<%# Eval("pt_modified") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Excel">
                        <ItemTemplate>
                            <asp:LinkButton ID="lnkDownload" runat="server" CssClass="btn btn-sm btn-success" CommandArgument='<%# Eval("pt_seqno") %>' OnClick="lnkDownload_Click">Download</asp:LinkButton>
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
            <div class="modal fade" id="ExcelFile" tabindex="-1">
                <div class="modal-dialog">
                    <div class="modal-content">
                        <div class="modal-body">
                            <asp:Label ID="lblFiletype" runat="server" />: <asp:Label ID="lblExcelfile" runat="server" />
                        </div>
                        <div class="modal-footer">
                            <asp:LinkButton ID="lnkExcelDownload" runat="server" CssClass="btn btn-primary" OnClick="lnkExcelDownload_Click">Download</asp:LinkButton>
                            <asp:LinkButton ID="lnkClose" runat="server" CssClass="btn btn-secondary" OnClick="lnkClose_Click">Close</asp:LinkButton>
                        </div>
                    </div>
                </div>
            </div>
        </ContentTemplate>
        <Triggers>
            <asp:PostBackTrigger ControlID="lnkExcelDownload" />
        </Triggers>
    </asp:UpdatePanel>
</asp:Content>
