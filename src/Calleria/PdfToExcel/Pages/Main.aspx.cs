/*
 * Uploads a PDF invoice for the company profile picked in a dropdown and records it as a
 * transaction for the logged-in user. The click handler checks the company, the file and its
 * extension, then saves the file under files/upload with the user id as a prefix. It then reads
 * text from fixed rectangles on page 1: one rectangle must equal the profile's stored verification
 * text, and another gives the invoice number. An invoice number already recorded for this user is
 * refused; otherwise usp_pdfTransaction inserts the row and the browser goes to /Transaction,
 * where the Excel conversion happens. Failures are only logged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.parser;

namespace Calleria.PdfToExcel.Pages
{
    public partial class Main : System.Web.UI.Page
    {

        /// <summary>
        /// Binding only on the first request means a postback keeps the dropdown's items and the
        /// user's choice instead of rebinding and resetting to the placeholder.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ddCompanylist();
            }
        }
        /// <summary>
        /// Fills the dropdown with active profiles, with the id as value and the name as text, then
        /// puts a placeholder at index 0, which lnkConvert_Click treats as no company chosen. A
        /// query failure is logged and leaves the list unbound.
        /// </summary>
        private void ddCompanylist()
        {
            try
            {
                DataTable dt = QueryExecuteObject.dataTable("select pph_id, pph_name from pdfprofile_header where pph_active = 1");
                ddComapnylist.DataSource = dt;
                ddComapnylist.DataValueField = "pph_id";
                ddComapnylist.DataTextField = "pph_name";
                ddComapnylist.DataBind();
                // The placeholder is inserted after DataBind so the bind cannot clear it. It is
                // selected and disabled so it shows by default but can't be picked again in the
                // browser.
                ddComapnylist.Items.Insert(0, new ListItem("Please Select Company", "0"));
                ddComapnylist.Items[0].Selected = true;
                ddComapnylist.Items[0].Attributes["disabled"] = "disabled";
            }
            catch (Exception ex)
            {
                WebLog.writeLog(ex, null, null);
            }
        }
        protected void lnkConvert_Click(object sender, EventArgs e)
        {
            // Declared outside the try so the finally block can close it on every path, including
            // the redirect and any exception.
            PdfReader reader = null;
            try
            {
                // Index 0 is the placeholder added by ddCompanylist.
                if (ddComapnylist.SelectedIndex != 0)
                {
                    if (fuPDFtoEXCEL.HasFile)
                    {


                        string extension = System.IO.Path.GetExtension(fuPDFtoEXCEL.FileName);
                        // The check is case-insensitive, so "Bill.PDF" passes.
                        if (extension.ToLower() != ".pdf")
                        {
                            lblMessage.Text = "Invalid file format. Please Select PDF";
                            lblMessage.CssClass = "text-danger";
                        }
                        else
                        {
                            // These are the profile's verification settings; only the first row is
                            // used, and a profile without one gets the contact message below.
                            DataTable dt = QueryExecuteObject.dataTable("select * from pdfcompany_detail where pcd_pph_id =" + long.Parse(ddComapnylist.SelectedValue));
                            if (dt.Rows.Count > 0)
                            {
                                // Rebuilds the name with a lower-case extension, so "Bill.PDF"
                                // becomes "Bill.pdf". The transaction page later turns ".pdf" into
                                // ".xlsx" with a case-sensitive Replace, which relies on this.
                                string filename = System.IO.Path.GetFileName(System.IO.Path.GetFileNameWithoutExtension(fuPDFtoEXCEL.FileName) + ".pdf");
                                // Element 0 is the user id. With no valid login cookie GetCookies
                                // returns null, this indexing throws, and the catch only logs it.
                                List<string> cookiesChecked = PDFtoExcel.GetCookies();
                                // Prefixing the user id keeps equal names from different users
                                // apart: user 7 uploading "Bill.pdf" stores "7_Bill.pdf".
                                string Customfilename = cookiesChecked[0] + "_" + filename;

                                fuPDFtoEXCEL.SaveAs(Server.MapPath("/files/upload/" + Customfilename));
                                reader = new PdfReader(Server.MapPath("/files/upload/" + Customfilename));

                                string custverifytext = dt.Rows[0]["pcd_verifyData"].ToString();
                                // Reads page 1 inside the rectangle stored for the profile. The
                                // text found there is compared with the stored value to confirm
                                // that the PDF matches the chosen profile.
                                string pdfverifytext = getParagraphByCoOrdinate(reader, 1, float.Parse(dt.Rows[0]["pdc_llx"].ToString()), float.Parse(dt.Rows[0]["pdc_lly"].ToString()), float.Parse(dt.Rows[0]["pdc_urx"].ToString()), float.Parse(dt.Rows[0]["pdc_ury"].ToString()));

                                // The comparison is exact and case-sensitive, so the stored text
                                // must match the extracted text, including spacing and line
                                // breaks.
                                if (custverifytext == pdfverifytext)
                                {
                                    DataTable dtInvoice = QueryExecuteObject.dataTable("select * from pdfprofile_detail where ppd_pph_id=" + long.Parse(ddComapnylist.SelectedValue) + " and ppd_isinvoice=1");
                                    // With no invoice field in the template nothing happens.
                                    if (dtInvoice.Rows.Count > 0)
                                    {
                                        // The invoice number comes from page 1 of the first field
                                        // flagged as invoice; any other flagged rows are ignored.
                                        string invoiceno = getParagraphByCoOrdinate(reader, 1, float.Parse(dtInvoice.Rows[0]["ppd_llx"].ToString()), float.Parse(dtInvoice.Rows[0]["ppd_lly"].ToString()), float.Parse(dtInvoice.Rows[0]["ppd_urx"].ToString()), float.Parse(dtInvoice.Rows[0]["ppd_ury"].ToString()));
                                        // Skipped when empty because String.Replace throws on an
                                        // empty search string.
                                        if (dtInvoice.Rows[0]["ppd_replace"].ToString() != "")
                                        {
                                            // Removes every occurrence of the whole string,
                                            // without splitting on '|' as the transaction page
                                            // does. With "No. " stored, "No. 4521" becomes "4521".
                                            invoiceno = invoiceno.Replace(dtInvoice.Rows[0]["ppd_replace"].ToString(), "");
                                        }
                                        // Duplicates are checked per user and invoice number,
                                        // whatever the company. Doubling quotes keeps an
                                        // apostrophe inside the SQL literal, so O'Neil becomes
                                        // O''Neil.
                                        DataTable dtTransaction = QueryExecuteObject.dataTable("select * from pdftransaction where pt_cuscode=" + long.Parse(cookiesChecked[0]) + " and pt_invoiceno='" + invoiceno.Replace("'", "''") + "'");
                                        if (dtTransaction.Rows.Count > 0)
                                        {
                                            lblMessage.Text = "This Invoice already you have been done Please Check in <a href='/Transaction' class='btn btn-rounded btn-sm btn-success'>My Transaction</a>";
                                            lblMessage.CssClass = "text-danger";
                                            reader.Close();
                                        }
                                        else
                                        {
                                            #region "Insert Transaction"
                                            // The parameters are positional, so the order must
                                            // match those of usp_pdfTransaction. This call passes
                                            // 0, user id, profile id, invoice number, stored file
                                            // name, page count and 0. The transaction page calls
                                            // the same procedure with the sequence number first
                                            // and 1 last.
                                            List<object> parameters = new List<object>();
                                            parameters.Add(0);
                                            parameters.Add(cookiesChecked[0]);
                                            parameters.Add(ddComapnylist.SelectedValue);
                                            parameters.Add(invoiceno);
                                            parameters.Add(Customfilename);
                                            parameters.Add(reader.NumberOfPages);
                                            parameters.Add(0);
                                            QueryExecuteObject.Procedures("usp_pdfTransaction", parameters, false);
                                            reader.Close();
                                            // Passing false lets the method return normally
                                            // instead of aborting the thread, so the finally block
                                            // still runs.
                                            Response.Redirect("/Transaction", false);
                                            #endregion

                                        }
                                    }

                                }
                                else
                                {
                                    // Concatenating a ListItem uses its ToString, which returns
                                    // the item's text, the company name.
                                    lblMessage.Text = "This PDF is not " + ddComapnylist.SelectedItem + " Invoice";
                                    lblMessage.CssClass = "text-danger";
                                    reader.Close();
                                }

                            }
                            else
                            {
                                lblMessage.Text = "Please Contact Software Vendor 000-00 000 000";
                                lblMessage.CssClass = "text-danger";
                                // The reader is opened only when a profile row exists, so it is
                                // still null here and ?. makes this a no-op.
                                reader?.Close();
                            }
                        }
                    }
                    else
                    {
                        lblMessage.Text = "Please Select PDF file";
                        lblMessage.CssClass = "text-danger";
                    }
                }
                else
                {
                    lblMessage.Text = "Please Select Company!..";
                    lblMessage.CssClass = "text-danger";
                }
            }
            catch (Exception ex)
            {

                // Every failure ends here, such as a bad number in the profile rows or a save
                // error. The label is not set, so the user sees no message.
                WebLog.writeLog(ex, null, null);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

        }

        /// <summary>
        /// Returns the text on one page (1-based) that lies in a rectangle given in PDF units, with
        /// the origin at the lower-left corner. RegionTextRenderFilter passes only chunks whose
        /// baseline crosses the rectangle, so a chunk partly inside comes back whole.
        /// LocationTextExtractionStrategy then orders the kept chunks into lines. Unlike the
        /// transaction page's copy, exceptions reach the caller.
        /// </summary>
        public string getParagraphByCoOrdinate(PdfReader reader, int pageno, float llx, float lly, float urx, float ury)
        {
            iTextSharp.text.Rectangle coOrdinatedRectangle = new iTextSharp.text.Rectangle(llx, lly, urx, ury);
            RenderFilter[] renderFilter = { new RegionTextRenderFilter(coOrdinatedRectangle) };
            ITextExtractionStrategy textExtractionStrategy = new FilteredTextRenderListener(new LocationTextExtractionStrategy(), renderFilter);
            return PdfTextExtractor.GetTextFromPage(reader, pageno, textExtractionStrategy);

        }
        /// <summary>
        /// Gives typed access to the master page; the cast throws InvalidCastException if this page
        /// runs under a master of another type.
        /// </summary>
        public CalleriaSoftPDFTOEXCEL Master
        {
            get
            {
                return (CalleriaSoftPDFTOEXCEL)base.Master;
            }
        }
    }
}
