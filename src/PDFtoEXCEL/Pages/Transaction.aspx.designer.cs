namespace PDFtoEXCEL.Pages
{
    public partial class Transaction
    {
        protected global::System.Web.UI.UpdatePanel upTransaction;

        protected global::System.Web.UI.WebControls.GridView gvTransaction;

        protected global::System.Web.UI.WebControls.Label lblExcelfile;

        protected global::System.Web.UI.WebControls.Label lblFiletype;

        protected global::System.Web.UI.WebControls.LinkButton lnkClose;

        protected global::System.Web.UI.WebControls.LinkButton lnkExcelDownload;
    }
}
