namespace Calleria.PdfToExcel.Pages
{
    public partial class Plans
    {
        protected global::System.Web.UI.UpdatePanel upPlans;
        protected global::System.Web.UI.WebControls.LinkButton lnkSliver;
        protected global::System.Web.UI.WebControls.LinkButton lnkGold;
        protected global::System.Web.UI.WebControls.LinkButton lnkPlatinum;
        protected global::System.Web.UI.WebControls.LinkButton lnkDiamond;
    }
}
