/*
 * Master page that requires a login cookie before any content page shows. On load it reads the
 * cookie's values, looks up the customer by code, and shows the customer's name and remaining page
 * count. A missing cookie, a null cookie list, a non-numeric code or an unknown customer all
 * redirect to the login page. Logout expires the cookie and clears the session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Calleria.PdfToExcel
{
    public partial class CalleriaSoftPDFTOEXCEL : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            HttpCookie cookie = Request.Cookies["CalleriaSoftPDFLogin"];
            if (cookie != null)
            {

                // Index 0 is read as the customer code and index 1 as the display name.
                List<string> response = PDFtoExcel.GetCookies();
                if (response != null)
                {
                    aLogin.InnerText = response[1];
                    long customerCode;
                    // A non-numeric code redirects before any query runs.
                    if (!long.TryParse(response[0], out customerCode))
                    {
                        Response.Redirect("~/Login.aspx");
                        return;
                    }
                    DataTable dt = QueryExecuteObject.dataTable("select * from pdfcustomer_master where pcm_cuscode=" + customerCode);
                    if (dt.Rows.Count > 0)
                    {
                        // The stored name replaces the cookie name set above.
                        aLogin.InnerText = dt.Rows[0]["pcm_name"].ToString();
                        lblPages.Text = HttpUtility.HtmlEncode(dt.Rows[0]["pcm_totalpages"].ToString()) + " Pages Left";
                        return;
                    }
                    else
                    {
                        Response.Redirect("~/Login.aspx");
                        return;
                    }
                }
                else
                {
                    Response.Redirect("~/Login.aspx");
                    return;
                }
            }
            else
            {
                Response.Redirect("~/Login.aspx");
                return;
            }

        }

        protected void lnkLogout_Click(object sender, EventArgs e)
        {
            // An expiry date in the past makes the browser discard the cookie; passing false to
            // Redirect lets the request finish instead of ending it at once.
            Response.Cookies["CalleriaSoftPDFLogin"].Expires = DateTime.Now.AddDays(-1);
            Session.RemoveAll();
            Response.Redirect("/Login", false);
        }
    }
}
