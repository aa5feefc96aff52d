namespace Calleria.PdfToExcel
{
    public partial class CalleriaSoftPDFTOEXCEL
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager sm;

        protected global::System.Web.UI.UpdatePanel upMaterpagecount;

        protected global::System.Web.UI.WebControls.Label lblPages;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor aLogin;

        protected global::System.Web.UI.WebControls.LinkButton lnkLogout;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
    }
}
