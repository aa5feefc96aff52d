/*
 * Shows the logged-in user's ten newest transactions and turns an uploaded invoice PDF into an
 * Excel sheet on request. The download button charges through usp_pdfTransaction and, if that
 * succeeds, runs pdfToExcel. Profile settings and field templates decide which rectangles are
 * read, on which pages and at which offsets; each offset yields one raw row in dtExcel. A second
 * pass merges raw rows into invoice lines before CreateExcel writes them to files/download. One
 * click stores a file name and type in two labels, and lnkExcelDownload reads them on the next
 * click to stream the file.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.parser;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PDFtoEXCEL.Pages
{
    public partial class Transaction : System.Web.UI.Page
    {
        /// <summary>
        /// Holds the raw rows, one per page and line offset that passes the mandatory check. As an
        /// instance field it lives for one request. pdfToExcel adds its columns, so a second call
        /// on the same page object would throw on the repeated column names.
        /// </summary>
        DataTable dtExcel = new DataTable();

        /// <summary>
        /// The raw row being filled for the current page and offset; it is added to dtExcel only if
        /// its line-mandatory column has text.
        /// </summary>
        DataRow drExcel;

        /// <summary>
        /// The grid is bound only on the first request; after a download, TransactionLoad runs
        /// again to show the new status.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                TransactionLoad();
            }
        }
        /// <summary>
        /// Binds the ten highest sequence numbers for the cookie's user id, joined to the profile
        /// name. With no rows the grid is not bound at all. A missing cookie makes GetCookies
        /// return null and the indexing throw, which is only logged.
        /// </summary>
        private void TransactionLoad()
        {
            try
            {
                List<string> cookiesChecked = PDFtoExcel.GetCookies();
                DataTable dt = QueryExecuteObject.dataTable("SELECT TOP 10 " +
                    "pt.pt_seqno, pt.pt_companycode, pt.pt_invoiceno, pt.pt_filenmae, pph.pph_name, pt.pt_pages, pt.pt_download, pt.pt_created, pt.pt_modified " +
                    "FROM pdfTransaction pt inner join pdfprofile_header " +
                    "pph on pph.pph_id=pt.pt_companycode WHERE pt.pt_cuscode=" + long.Parse(cookiesChecked[0]) + " order by pt.pt_seqno desc");
                if (dt.Rows.Count > 0)
                {
                    gvTransaction.DataSource = dt;
                    gvTransaction.DataBind();



                    // Puts the header row in a thead element. HeaderRow exists only after a bind
                    // that produced rows, which is why this sits inside the count check.
                    gvTransaction.UseAccessibleHeader = true;
                    gvTransaction.HeaderRow.TableSection = TableRowSection.TableHeader;
                }
            }
            catch (Exception ex)
            {
                WebLog.writeLog(ex, null, null);
            }
        }
        /// <summary>
        /// Converts the stored upload filename in files/upload using profile companycode and writes
        /// the same name with .xlsx to files/download. Nothing is returned; any failure is logged
        /// in the catch and leaves no new sheet.
        /// </summary>
        private void pdfToExcel(string filename, string companycode)
        {
            PdfReader reader = null;
            try
            {
                // A profile id with no header row makes Rows[0] throw, which ends in the catch.
                DataTable dt = QueryExecuteObject.dataTable("SELECT * FROM pdfprofile_header where pph_id=" + long.Parse(companycode));
                string companyname = dt.Rows[0]["pph_name"].ToString();
                string companyshortname = dt.Rows[0]["pph_shortname"].ToString();
                int papertype = Int32.Parse(dt.Rows[0]["pph_papertype"].ToString());
                float pageheight = float.Parse(dt.Rows[0]["pph_pageheight"].ToString());
                float pagewidth = float.Parse(dt.Rows[0]["pph_pagewidth"].ToString());
                float pageheader = float.Parse(dt.Rows[0]["pph_header"].ToString());
                float pagedetail = float.Parse(dt.Rows[0]["pph_detail"].ToString());
                float pagefooter = float.Parse(dt.Rows[0]["pph_footer"].ToString());
                float pagelinediff = float.Parse(dt.Rows[0]["pph_linediff"].ToString());
                // The offset loop runs from 0 to this value inclusive, so each page is scanned at
                // loopcount + 1 positions.
                int pagecoutnt = Int32.Parse(dt.Rows[0]["pph_loopcount"].ToString());
                // Name of the column that must be non-empty for a raw row to be kept.
                string pagelinemandatory = dt.Rows[0]["pph_linemancolumn"].ToString();
                // Name of the column whose non-empty value marks the first raw row of a new
                // invoice line in the merge pass.
                string pagemandatory = dt.Rows[0]["pph_mancolumn"].ToString();
                // One template row per field, which supplies its column name, read type,
                // rectangle, replace list, data type, line number, word-drop flag and search text.
                DataTable dttemplate = QueryExecuteObject.dataTable("SELECT * FROM  pdfprofile_detail where ppd_pph_id=" + long.Parse(companycode));

                if (dt.Rows.Count > 0)
                {

                    // create columns
                    foreach (DataRow dr in dttemplate.Rows)
                    {
                        // Adds one string column per template row, in template order; two rows
                        // with the same column name make Columns.Add throw. Decimal fields are
                        // also stored as text.
                        dtExcel.Columns.Add(dr["ppd_excelcolumn"].ToString());
                    }
                    string filepath = Server.MapPath("/files/upload/" + filename);

                    reader = new PdfReader(@filepath);
                    for (int page = 1; page <= reader.NumberOfPages; page++)
                    {
                        for (int pagecounts = 0; pagecounts <= pagecoutnt; pagecounts++)
                        {
                            // Offsets move rectangles down the page, because PDF y grows upward.
                            // With a line difference of 14.5, offset 3 subtracts 43.5 from lly and
                            // ury.
                            float linediff = pagecounts * pagelinediff;

                            string lastword = string.Empty;

                            drExcel = dtExcel.NewRow();

                            foreach (DataRow dr1 in dttemplate.Rows)
                            {
                                lastword = string.Empty;

                                // Type 1 is read from page 1 at the fixed rectangle, ignoring page
                                // and offset, so every raw row carries the same value.
                                if (dr1["ppd_type"].ToString() == "1")
                                {
                                    lastword = getParagraphByCoOrdinate(reader, 1, float.Parse(dr1["ppd_llx"].ToString()), float.Parse(dr1["ppd_lly"].ToString()), float.Parse(dr1["ppd_urx"].ToString()), float.Parse(dr1["ppd_ury"].ToString()));

                                }
                                else if (dr1["ppd_type"].ToString() == "2")
                                {
                                    // Type 2 fields are read at the shifted rectangle on the
                                    // current page. Paper type 1 reads every offset on pages
                                    // before the last, and on the last page only while the shifted
                                    // top edge stays at or above pph_footer. Types 2 and 3 apply
                                    // the footer test on every page, and any other paper type
                                    // leaves the field empty.
                                    if (papertype == 1)
                                    {
                                        // Example: with footer 100, ury 700 and line difference
                                        // 12, offset k is read while 700 - 12k ≥ 100, that is for
                                        // k up to 50.
                                        if (reader.NumberOfPages == page && pagefooter <= float.Parse(dr1["ppd_ury"].ToString()) - linediff)
                                        {
                                            lastword = getParagraphByCoOrdinate(reader, page, float.Parse(dr1["ppd_llx"].ToString()), float.Parse(dr1["ppd_lly"].ToString()) - linediff, float.Parse(dr1["ppd_urx"].ToString()), float.Parse(dr1["ppd_ury"].ToString()) - linediff);
                                        }
                                        else if (reader.NumberOfPages != page)
                                        {
                                            lastword = getParagraphByCoOrdinate(reader, page, float.Parse(dr1["ppd_llx"].ToString()), float.Parse(dr1["ppd_lly"].ToString()) - linediff, float.Parse(dr1["ppd_urx"].ToString()), float.Parse(dr1["ppd_ury"].ToString()) - linediff);
                                        }
                                    }
                                    else if (papertype == 2)
                                    {
                                        if (pagefooter <= float.Parse(dr1["ppd_ury"].ToString()) - linediff)
                                        {
                                            lastword = getParagraphByCoOrdinate(reader, page, float.Parse(dr1["ppd_llx"].ToString()), float.Parse(dr1["ppd_lly"].ToString()) - linediff, float.Parse(dr1["ppd_urx"].ToString()), float.Parse(dr1["ppd_ury"].ToString()) - linediff);
                                        }
                                    }
                                    else if (papertype == 3)
                                    {
                                        // Once the outer test passes, one of the two inner
                                        // branches always reads, so for type 2 fields paper type 3
                                        // gives the same result as paper type 2.
                                        if (pagefooter <= float.Parse(dr1["ppd_ury"].ToString()) - linediff)
                                        {
                                            if (reader.NumberOfPages == page && pagefooter <= float.Parse(dr1["ppd_ury"].ToString()) - linediff)
                                            {
                                                lastword = getParagraphByCoOrdinate(reader, page, float.Parse(dr1["ppd_llx"].ToString()), float.Parse(dr1["ppd_lly"].ToString()) - linediff, float.Parse(dr1["ppd_urx"].ToString()), float.Parse(dr1["ppd_ury"].ToString()) - linediff);
                                            }
                                            else if (reader.NumberOfPages != page)
                                            {
                                                lastword = getParagraphByCoOrdinate(reader, page, float.Parse(dr1["ppd_llx"].ToString()), float.Parse(dr1["ppd_lly"].ToString()) - linediff, float.Parse(dr1["ppd_urx"].ToString()), float.Parse(dr1["ppd_ury"].ToString()) - linediff);
                                            }
                                        }
                                    }
                                }
                                else if (dr1["ppd_type"].ToString() == "3")
                                {
                                    // Type 3 is read on the last page only and without offset.
                                    // With search text and paper type 3, the vertical bounds come
                                    // from the first chunk containing that text; otherwise the
                                    // fixed rectangle is used.
                                    if (dr1["ppd_findtext"].ToString() != "" && papertype == 3)
                                    {
                                        string Result = FindTextPosition(reader, dr1["ppd_findtext"].ToString());
                                        // FindTextPosition returns null when the text is absent,
                                        // and nothing is read for the field then.
                                        if (Result != null)
                                        {
                                            // FindTextPosition returns text|left|bottom|right|top,
                                            // so index 2 is the bottom and index 4 the top; left
                                            // and right stay those of the template.
                                            string[] textPoints = Result.Split('|');
                                            lastword = getParagraphByCoOrdinate(reader, reader.NumberOfPages, float.Parse(dr1["ppd_llx"].ToString()), float.Parse(textPoints[2]), float.Parse(dr1["ppd_urx"].ToString()), float.Parse(textPoints[4]));
                                        }
                                    }
                                    else
                                    {
                                        lastword = getParagraphByCoOrdinate(reader, reader.NumberOfPages, float.Parse(dr1["ppd_llx"].ToString()), float.Parse(dr1["ppd_lly"].ToString()), float.Parse(dr1["ppd_urx"].ToString()), float.Parse(dr1["ppd_ury"].ToString()));
                                    }
                                }
                                // The replace list is split on '|' and each part is removed in
                                // order, so "Rs|INR" turns "Rs 1,200 INR" into " 1,200 ".
                                if (dr1["ppd_replace"].ToString() != "")
                                {
                                    string[] replace = dr1["ppd_replace"].ToString().Split('|');
                                    foreach (string Reps in replace)
                                    {
                                        lastword = lastword.Replace(Reps, "");
                                    }
                                }
                                // After this step a decimal field is never empty, since text
                                // without digits gives "0"; that matters if it is a mandatory
                                // column.
                                if (dr1["ppd_datatype"].ToString() == "decimal")
                                {
                                    // The number in the text: "1,250.75" yields 1250.75.
                                    lastword = Convert.ToString(PDFtoExcel.FilterDecimal(lastword));
                                }
                                // Removes tabs and line breaks without inserting spaces, so a
                                // value extracted over two lines as ABC and DEF is stored as
                                // ABCDEF.
                                drExcel[dr1["ppd_excelcolumn"].ToString()] = Regex.Replace((lastword), @"\t|\n|\r", "");

                            }

                            // Offsets that read nothing in this column are dropped. A type 1 or
                            // type 3 column here would keep every offset whenever its text is
                            // non-empty, since it reads the same text each time.
                            if (drExcel[pagelinemandatory].ToString() != "")
                            {
                                dtExcel.Rows.Add(drExcel);
                            }

                        }



                    }

                    reader.Close();



                    #region "The charges list save into datatable"


                    // x is the row's position within the current invoice line (0 for its first
                    // row), count is the number of line starts seen, and drow is the line being
                    // built.
                    int x = 0;
                    int count = 0;
                    DataTable dtNew = dtExcel.Clone();
                    string FilterText = "";
                    DataRow drow = dtNew.NewRow();
                    // With no kept raw rows this throws and the catch logs it, so no sheet is
                    // written.
                    DataRow _previousRow = dtExcel.Rows[0];
                    foreach (DataRow dr in dtExcel.Rows)
                    {
                        // Trace for raw rows R1 (start), R2, R3, R4 (start): R1 sets count to 1
                        // and starts line A, and R2 and R3 get x 1 and 2. R4 finishes A with R3 as
                        // its last row, adds it and starts line B. Raw rows before the first start
                        // fill a row that is replaced without being saved.
                        if (dr[pagemandatory].ToString() != "")
                        {
                            x = 0;
                            if (_previousRow != null && count != 0)
                            {
                                FinishLine(drow, _previousRow, dttemplate);
                            }
                            count++;
                            if (count > 1)
                            {
                                dtNew.Rows.Add(drow);
                            }
                            drow = dtNew.NewRow();
                        }
                        else
                        {
                            x++;
                        }

                        // Copies the fields whose template line number equals x, so a field with
                        // line number 1 is taken from the line's second raw row. Fields numbered
                        // past the line's last row stay empty.
                        foreach (DataRow dr2 in dttemplate.Select("ppd_linenumber='" + x + "'"))
                        {
                            drow[dr2["ppd_excelcolumn"].ToString()] = dr[dr2["ppd_excelcolumn"].ToString()].ToString();
                        }
                        if (x != 0)
                        {
                            // Word-drop fields on continuation rows are appended with no
                            // separator, so a description wrapped as "Blue cot" and "ton shirt"
                            // becomes "Blue cotton shirt".
                            foreach (DataRow dr1 in dttemplate.Select("ppd_worddrop=true"))
                            {
                                drow[dr1["ppd_excelcolumn"].ToString()] = drow[dr1["ppd_excelcolumn"].ToString()] + dr[dr1["ppd_excelcolumn"].ToString()].ToString();
                            }
                        }
                        // At the next start row this still holds the previous line's last raw row,
                        // which FinishLine needs.
                        _previousRow = dr;

                    }



                    #endregion

                    // The last line has no next start to finish it, so it is finished and added
                    // here the same way.
                    if (count > 0)
                    {
                        FinishLine(drow, _previousRow, dttemplate);
                        dtNew.Rows.Add(drow);
                    }
                    // This Replace is case-sensitive and matches the lower-case extension the
                    // upload page writes.
                    filename = filename.Replace(".pdf", ".xlsx");
                    PDFtoExcel.CreateExcel(dtNew, @filename);

                }
            }
            catch (Exception ex)
            {

                // The caller learns nothing of a failure here; lnkDownload_Click goes on to show
                // the sheet's name.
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
        /// Finishes an invoice line before it is added to the sheet.
        /// </summary>
        private void FinishLine(DataRow drow, DataRow _previousRow, DataTable dttemplate)
        {
            // Fields with line number -1 take the value of the line's last raw row rather than its
            // first.
            foreach (DataRow dr1 in dttemplate.Select("ppd_linenumber='-1'"))
            {
                drow[dr1["ppd_excelcolumn"].ToString()] = _previousRow[dr1["ppd_excelcolumn"].ToString()].ToString();
            }
            foreach (DataRow dr1 in dttemplate.Select("ppd_worddrop=true"))
            {
                foreach (DataRow dr2 in dttemplate.Select("ppd_llx='" + dr1["ppd_llx"].ToString() + "' and ppd_linenumber<>0"))
                {
                    // The inequality check stops a field from erasing itself when it matches
                    // itself, and leaves both untouched when they hold the same text.
                    if (drow[dr1["ppd_excelcolumn"].ToString()].ToString() != drow[dr2["ppd_excelcolumn"].ToString()].ToString())
                    {
                        drow[dr1["ppd_excelcolumn"].ToString()] = drow[dr1["ppd_excelcolumn"].ToString()].ToString().Replace(drow[dr2["ppd_excelcolumn"].ToString()].ToString(), "");
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same region extraction as the upload page, but a failure is logged and null is
        /// returned.
        /// </summary>
        public string getParagraphByCoOrdinate(PdfReader reader, int pageno, float llx, float lly, float urx, float ury)
        {
            try
            {
                Rectangle coOrdinatedRectangle = new Rectangle(llx, lly, urx, ury);
                RenderFilter[] renderFilter = { new RegionTextRenderFilter(coOrdinatedRectangle) };
                ITextExtractionStrategy textExtractionStrategy = new FilteredTextRenderListener(new LocationTextExtractionStrategy(), renderFilter);
                return PdfTextExtractor.GetTextFromPage(reader, pageno, textExtractionStrategy);
            }
            catch (Exception ex)
            {
                WebLog.writeLog(ex, null, null);
                return null;

            }

        }
        /// <summary>
        /// Searches the last page only and returns the first chunk, in drawing order, whose text
        /// contains Searchtext, as text|left|bottom|right|top. Text split across chunks is not
        /// found, and null comes back when nothing matches or extraction fails.
        /// </summary>
        public string FindTextPosition(PdfReader pdfreader,string Searchtext)
        {
            try
            {
                MyLocationTextExtractionStrategy strategy = new MyLocationTextExtractionStrategy();
                // The returned text is ignored; the call makes the strategy record every chunk's
                // rectangle.
                PdfTextExtractor.GetTextFromPage(pdfreader, pdfreader.NumberOfPages, strategy);
                foreach (RectAndText item in strategy.myPoints)
                {
                    if (item.Text.Contains(Searchtext))
                    {
                        return item.Text + "|" + item.Rect.Left + "|" + item.Rect.Bottom + "|" + item.Rect.Right + "|" + item.Rect.Top;
                    }

                }
            }
            catch (Exception ex)
            {
                WebLog.writeLog(ex, null, null);
            }
            return null;
        }
        /// <summary>
        /// Records each chunk's text and bounding box, taking the lower-left corner from the
        /// descent line and the upper-right from the ascent line, while keeping the base strategy's
        /// text assembly.
        /// </summary>
        public class MyLocationTextExtractionStrategy : LocationTextExtractionStrategy
        {
            public List<RectAndText> myPoints = new List<RectAndText>();

            /* Automatically called for each chunk of text in the PDF */
            public override void RenderText(TextRenderInfo renderInfo)
            {
                base.RenderText(renderInfo);

                //Get the bounding box for the chunk of text
                var bottomLeft = renderInfo.GetDescentLine().GetStartPoint();
                var topRight = renderInfo.GetAscentLine().GetEndPoint();

                //Create a rectangle from it
                var rect = new iTextSharp.text.Rectangle(
                                                        bottomLeft[Vector.I1],
                                                        bottomLeft[Vector.I2],
                                                        topRight[Vector.I1],
                                                        topRight[Vector.I2]
                                                        );

                myPoints.Add(new RectAndText(rect, renderInfo.GetText()));
            }

        }
        public List<RectAndText> Filterpoints = new List<RectAndText>();
        public class RectAndText
        {
            public iTextSharp.text.Rectangle Rect;
            public string Text;
            public RectAndText(iTextSharp.text.Rectangle rect, string text)
            {
                Rect = rect;
                Text = text;
            }
        }
        /// <summary>
        /// Opens the modal for the row's original PDF; the type "PDF" makes lnkExcelDownload serve
        /// it from files/upload.
        /// </summary>
        protected void lnkupload_Click(object sender, EventArgs e)
        {
            try
            {
                // The button sits in a template cell, so its parent's parent is the GridViewRow.
                GridViewRow grow = (GridViewRow)(sender as Control).Parent.Parent;
                int row = grow.RowIndex;
                string filename = ((Label)gvTransaction.Rows[row].FindControl("lblFilename")).Text;
                lblExcelfile.Text = filename;
                lblFiletype.Text = "PDF";
                ScriptManager.RegisterStartupScript(this, this.GetType(), "Exceldownload", "$('#ExcelFile').modal('show')", true);

            }
            catch (Exception ex)
            {
                WebLog.writeLog(ex, null, null);
            }
        }
        /// <summary>
        /// Charges and converts on the first download of a transaction; later clicks only show the
        /// existing sheet. The CommandArgument is the sequence number, and the row's labels give
        /// company id, page count, stored file name and download flag.
        /// </summary>
        protected void lnkDownload_Click(object sender, EventArgs e)
        {
            try
            {
                string seqno = (sender as LinkButton).CommandArgument;
                GridViewRow grow = (GridViewRow)(sender as Control).Parent.Parent;
                int row = grow.RowIndex;
                LinkButton lnkDownload = (LinkButton)gvTransaction.Rows[row].FindControl("lnkDownload");
                string Companyid = ((Label)gvTransaction.Rows[row].FindControl("lblCompanyid")).Text;
                string Pages = ((Label)gvTransaction.Rows[row].FindControl("lblPages")).Text;
                string filename = ((Label)gvTransaction.Rows[row].FindControl("lblFilename")).Text;
                // The label text must parse as a boolean, True or False in any case, or the
                // handler ends in the catch.
                bool isdownload = bool.Parse(((Label)gvTransaction.Rows[row].FindControl("lblIsDownload")).Text);
                if (!isdownload)
                {
                    List<string> cookiesChecked = PDFtoExcel.GetCookies();
                    List<object> parameters = new List<object>();
                    parameters.Add(seqno);
                    parameters.Add(cookiesChecked[0]);
                    parameters.Add(0);
                    parameters.Add(0);
                    parameters.Add(0);
                    parameters.Add(Pages);
                    parameters.Add(1);
                    // Calls the same procedure as the upload insert, here with the sequence number
                    // first and 1 last; its result must read as True or False.
                    object success = QueryExecuteObject.Procedures("usp_pdfTransaction", parameters, false);
                    bool issuccess = bool.Parse(success.ToString());
                    // False shows the balance error and converts nothing.
                    if (issuccess)
                    {
                        pdfToExcel(filename, Companyid);
                        // Applies the same renaming as inside pdfToExcel, so the modal names the
                        // file just written.
                        filename = filename.Replace(".pdf", ".xlsx");



                        lblExcelfile.Text = filename;
                        lblFiletype.Text = "Excel";
                        // Rebinding shows the transaction's new download status.
                        TransactionLoad();

                        ScriptManager.RegisterStartupScript(this, this.GetType(), "Exceldownload", "$('#ExcelFile').modal('show')", true);
                    }
                    else
                    {
                        ScriptManager.RegisterStartupScript(this, this.GetType(), "alert", "toastr.error('Insufficiant Balance Please Recharge');", true);
                    }
                }
                else
                {
                    filename = filename.Replace(".pdf", ".xlsx");
                    lblExcelfile.Text = filename;
                    lblFiletype.Text = "Excel";
                    ScriptManager.RegisterStartupScript(this, this.GetType(), "Exceldownload", "$('#ExcelFile').modal('show')", true);
                }
            }
            catch (Exception ex)
            {

                WebLog.writeLog(ex, null, null);
            }
        }

        protected void gvTransaction_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    Label lblDownload = (Label)e.Row.FindControl("lblDownload");
                    Label lblDownloadDate = (Label)e.Row.FindControl("lblDownloadDate");


                    // Only the text false, in any case, shows Pending and hides the date; any
                    // other text, including empty, shows Success.
                    if (lblDownload.Text.ToLower() == "false")
                    {
                        lblDownload.Text = "Pending";
                        lblDownload.CssClass = "text-warning";
                        lblDownloadDate.Visible = false;
                    }
                    else
                    {
                        lblDownload.Text = "Success";
                        lblDownload.CssClass = "text-success";

                    }
                }

            }
            catch (Exception ex)
            {
                WebLog.writeLog(ex, null, null);

            }
        }

        /// <summary>
        /// The labels set by the previous click choose the folder: Excel means files/download, and
        /// anything else means files/upload.
        /// </summary>
        protected void lnkExcelDownload_Click(object sender, EventArgs e)
        {
            try
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "Exceldownload", "$('#ExcelFile').modal('hide')", true);
                string filetype = lblFiletype.Text;
                if (filetype.ToLower() == "excel")
                {
                    FilesDownload("/files/download/" + lblExcelfile.Text, "application /vnd.ms-excel");
                }
                else
                {
                    FilesDownload("/files/upload/" + lblExcelfile.Text, "text/html");
                }
            }
            catch (Exception ex)
            {
                WebLog.writeLog(ex, null, null);
            }
        }

        /// <summary>
        /// Streams a file under the site root as an attachment named after the file. Flush sends
        /// it, SuppressContent keeps the page markup from being appended, and CompleteRequest skips
        /// the rest of the pipeline without the thread abort that Response.End would cause.
        /// </summary>
        private void FilesDownload(string serverLocation, string contenttype)
        {
            try
            {
                string filePath = Server.MapPath(serverLocation);
                Response.Clear();
                Response.Buffer = true;
                Response.ContentType = contenttype;
                Response.AddHeader("Content-Disposition",
                 "attachment;filename=" + System.IO.Path.GetFileName(filePath));
                Response.WriteFile(filePath);
                Response.Flush();
                Response.SuppressContent = true;
                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
            catch (Exception ex)
            {
                WebLog.writeLog(ex, null, null);
            }
        }

        /// <summary>
        /// Reloading the same URL as a new GET resets the page and closes the modal, and Page_Load
        /// binds the grid again.
        /// </summary>
        protected void lnkClose_Click(object sender, EventArgs e)
        {
            Response.Redirect(Request.Url.AbsoluteUri, false);
        }
    }
}
