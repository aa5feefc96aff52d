/*
 * Shows the same payment modal whichever plan link is clicked: each of the four handlers registers
 * one startup script under the key paymentmodal that opens #payment, and Page_Load does nothing.
 */
using System;

namespace Calleria.PdfToExcel.Pages
{
    public partial class Plans : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// No plan identifier is passed to the modal, so the client sees no difference between
        /// these four clicks.
        /// </summary>
        protected void lnkSliver_Click(object sender, EventArgs e)
        {
            System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "paymentmodal", "$('#payment').modal('show')", true);
        }

        protected void lnkGold_Click(object sender, EventArgs e)
        {
            System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "paymentmodal", "$('#payment').modal('show')", true);
        }

        protected void lnkPlatinum_Click(object sender, EventArgs e)
        {
            System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "paymentmodal", "$('#payment').modal('show')", true);
        }

        protected void lnkDiamond_Click(object sender, EventArgs e)
        {
            System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "paymentmodal", "$('#payment').modal('show')", true);
        }
    }
}
