<%@ Page Language="C#" AutoEventWireup="true" Inherits="Calleria.PdfToExcel.Login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>CalleriaSoft PDF to Excel - Sign in</title>
    <link rel="stylesheet" href="/node_modules/bootstrap/dist/css/bootstrap.min.css" />
    <link rel="stylesheet" href="/node_modules/toastr/build/toastr.min.css" />
    <script src="/node_modules/jquery/dist/jquery.min.js"></script>
    <script src="/node_modules/bootstrap/dist/js/bootstrap.bundle.min.js"></script>
    <script src="/node_modules/toastr/build/toastr.min.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="sc" runat="server" />
        <div class="container" style="max-width: 420px; margin-top: 60px;">
            <asp:UpdatePanel ID="upLogin" runat="server">
                <ContentTemplate>
                    <div id="divLogin" runat="server">
                        <h4>Sign in</h4>
                        <asp:TextBox ID="txtLogMobile" runat="server" CssClass="form-control mb-2" placeholder="Mobile number" />
                        <asp:TextBox ID="txtLogPassword" runat="server" TextMode="Password" CssClass="form-control mb-2" placeholder="Password" />
                        <asp:LinkButton ID="lnkLogin" runat="server" CssClass="btn btn-primary" OnClick="lnkLogin_Click">Sign in</asp:LinkButton>
                        <asp:LinkButton ID="lnkLogSignup" runat="server" CssClass="btn btn-link" OnClick="lnkLogSignup_Click">Sign up</asp:LinkButton>
                        <asp:LinkButton ID="lnkForgot" runat="server" CssClass="btn btn-link" OnClick="lnkForgot_Click">Forgot password</asp:LinkButton>
                    </div>
                    <div id="divRegister" runat="server">
                        <h4>Sign up</h4>
                        <asp:MultiView ID="mvRegister" runat="server" ActiveViewIndex="0">
                            <asp:View runat="server">
                                <asp:TextBox ID="txtRegMobile" runat="server" CssClass="form-control mb-2" placeholder="Mobile number" />
                                <asp:TextBox ID="txtRegEmail" runat="server" CssClass="form-control mb-2" placeholder="Email" />
                                <asp:LinkButton ID="lnkRegVerify" runat="server" CssClass="btn btn-primary" OnClick="lnkRegVerify_Click">Send OTP</asp:LinkButton>
                            </asp:View>
                            <asp:View runat="server">
                                <asp:TextBox ID="txtRegOTP" runat="server" CssClass="form-control mb-2" placeholder="OTP" />
                                <asp:LinkButton ID="lnkRegOTP" runat="server" CssClass="btn btn-primary" OnClick="lnkRegOTP_Click">Verify OTP</asp:LinkButton>
                            </asp:View>
                            <asp:View runat="server">
                                <asp:TextBox ID="txtRegName" runat="server" CssClass="form-control mb-2" placeholder="Name" />
                                <asp:TextBox ID="txtRegPassword" runat="server" TextMode="Password" CssClass="form-control mb-2" placeholder="Password" />
                                <asp:LinkButton ID="lnkRegRegister" runat="server" CssClass="btn btn-primary" OnClick="lnkRegRegister_Click">Register</asp:LinkButton>
                            </asp:View>
                        </asp:MultiView>
                    </div>
                </ContentTemplate>
            </asp:UpdatePanel>
        </div>
        <div class="modal fade" id="ForgotPassword" tabindex="-1">
            <div class="modal-dialog">
                <div class="modal-content">
                    <div class="modal-header"><h5 class="modal-title">Reset password</h5></div>
                    <div class="modal-body">
                        <asp:TextBox ID="txtFOTP" runat="server" CssClass="form-control mb-2" placeholder="OTP" />
                        <asp:TextBox ID="txtFPassword" runat="server" TextMode="Password" CssClass="form-control mb-2" placeholder="New password" />
                    </div>
                    <div class="modal-footer">
                        <asp:LinkButton ID="lnkFSave" runat="server" CssClass="btn btn-primary" OnClick="lnkFSave_Click">Save</asp:LinkButton>
                    </div>
                </div>
            </div>
        </div>
    </form>
</body>
</html>
