namespace Calleria.PdfToExcel
{
    public partial class Login
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager sc;
        protected global::System.Web.UI.UpdatePanel upLogin;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divLogin;
        protected global::System.Web.UI.WebControls.TextBox txtLogMobile;
        protected global::System.Web.UI.WebControls.TextBox txtLogPassword;
        protected global::System.Web.UI.WebControls.LinkButton lnkLogin;
        protected global::System.Web.UI.WebControls.LinkButton lnkLogSignup;
        protected global::System.Web.UI.WebControls.LinkButton lnkForgot;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divRegister;
        protected global::System.Web.UI.WebControls.MultiView mvRegister;
        protected global::System.Web.UI.WebControls.TextBox txtRegMobile;
        protected global::System.Web.UI.WebControls.TextBox txtRegEmail;
        protected global::System.Web.UI.WebControls.LinkButton lnkRegVerify;
        protected global::System.Web.UI.WebControls.TextBox txtRegOTP;
        protected global::System.Web.UI.WebControls.LinkButton lnkRegOTP;
        protected global::System.Web.UI.WebControls.TextBox txtRegName;
        protected global::System.Web.UI.WebControls.TextBox txtRegPassword;
        protected global::System.Web.UI.WebControls.LinkButton lnkRegRegister;
        protected global::System.Web.UI.WebControls.TextBox txtFOTP;
        protected global::System.Web.UI.WebControls.TextBox txtFPassword;
        protected global::System.Web.UI.WebControls.LinkButton lnkFSave;
    }
}
