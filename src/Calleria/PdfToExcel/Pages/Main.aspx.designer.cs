namespace Calleria.PdfToExcel.Pages
{
    public partial class Main
    {
        protected global::System.Web.UI.UpdatePanel upCovert;

        protected global::System.Web.UI.WebControls.DropDownList ddComapnylist;

        protected global::System.Web.UI.WebControls.FileUpload fuPDFtoEXCEL;

        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected global::System.Web.UI.WebControls.LinkButton lnkConvert;
    }
}
