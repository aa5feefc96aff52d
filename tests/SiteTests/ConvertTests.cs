/*
 * Drives the site end to end over HTTP and checks the results in the database and on disk. One
 * supplier template is inserted when the class's static fields initialise, and every test shares
 * it. Each test registers a new customer, sets that customer's page balance directly, uploads
 * generated PDFs through MainPage's convert postback, then follows the Transaction page's
 * download, upload and close buttons. Browser keeps the last page between calls, so every PostBack
 * here depends on the Get or PostBack before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MiniExcelLibs;
using Xunit;

namespace SiteTests
{
    public class ConvertTests
    {
        /// <summary>
        /// The random suffix keeps the name unique in a database that earlier runs have filled;
        /// tests look for this exact name in the company list and in the wrong-supplier message.
        /// </summary>
        private static readonly string SupplierName = "Acme Supplies " + Guid.NewGuid().ToString("N").Substring(0, 6);
        /// <summary>
        /// This must stay below SupplierName: static fields initialise in text order, and
        /// AddSupplier reads SupplierName.
        /// </summary>
        private static readonly long Supplier = AddSupplier();

        /// <summary>A template: the verify text and invoice number at the top of page 1, then up to five
        /// detail lines a page, 20 apart from y 600 down, with an Item and a decimal Amount; the Total on the
        /// last page is found by its text.</summary>
        private static long AddSupplier()
        {
            // A page height of 792 and a width of 612 match the Letter pages that Pdf.Make builds.
            // The trailing select last_insert_id() makes Db.Scalar return the new header's id.
            long id = System.Convert.ToInt64(Db.Scalar("insert into pdfprofile_header (pph_name, pph_shortname, pph_papertype, pph_pageheight, pph_pagewidth, pph_header, pph_detail, pph_footer, pph_linediff, pph_loopcount, pph_linemancolumn, pph_mancolumn) " +
                "values (@0, 'ACME', 3, 792, 612, 700, 620, 100, 20, 4, 'Item', 'Item'); select last_insert_id()", SupplierName));
            // The verify box, x 40 to 300 and y 745 to 760, holds the supplier text that Invoice
            // places at (50, 750). Invoice("…", "OTHER TRADERS") relies on this box to fail the
            // check.
            Db.Scalar("insert into pdfcompany_detail (pcd_pph_id, pcd_verifyData, pdc_llx, pdc_lly, pdc_urx, pdc_ury) values (@0, 'ACME SUPPLIES LTD', 40, 745, 300, 760)", id);
            // The Invoice box covers "Invoice No: …" at (400, 750), and the expected sheets show
            // only the number, such as INV-B1. The Item and Amount boxes span y 595 to 610 around
            // the first detail line at y 600.
            Db.Scalar("insert into pdfprofile_detail (ppd_pph_id, ppd_excelcolumn, ppd_type, ppd_llx, ppd_lly, ppd_urx, ppd_ury, ppd_findtext, ppd_replace, ppd_datatype, ppd_isinvoice) values " +
                "(@0, 'Invoice', 1, 390, 745, 600, 760, '', 'Invoice No: ', '', 1), (@0, 'Item', 2, 40, 595, 300, 610, '', '', '', 0), " +
                "(@0, 'Amount', 2, 390, 595, 600, 610, '', '', 'decimal', 0), (@0, 'Total', 3, 390, 0, 600, 0, 'Total:', 'Total: ', 'decimal', 0)", id);
            return id;
        }

        /// <summary>Two pages: Widget and Gadget on page 1, Bolt and the Total on page 2.</summary>
        private static byte[] Invoice(string number, string supplier = "ACME SUPPLIES LTD")
        {
            // The amounts are written as "1,250.75", "Rs 12.50" and "3", and the expected sheet
            // holds 1250.75, 12.50 and 3. The total agrees with them: 1250.75 + 12.50 + 3 =
            // 1266.25. Gadget sits 20 below Widget, one line step down.
            return Pdf.Make(
                new[] { (50.0, 750.0, supplier), (400.0, 750.0, "Invoice No: " + number), (50.0, 600.0, "Widget"), (400.0, 600.0, "1,250.75"), (50.0, 580.0, "Gadget"), (400.0, 580.0, "Rs 12.50") },
                new[] { (50.0, 600.0, "Bolt"), (400.0, 600.0, "3"), (400.0, 300.0, "Total: 1,266.25") });
        }

        /// <summary>
        /// Registering goes through the real sign-up pages. The balance is then written straight to
        /// pcm_totalpages, so each test starts from a known number of pages.
        /// </summary>
        private static async Task<(Browser browser, string mobile)> Customer(int pages)
        {
            var browser = new Browser();
            string mobile = Browser.NewMobile();
            await browser.Register(mobile, "Buyer", "secret9");
            Db.Scalar("update pdfcustomer_master set pcm_totalpages=@0 where pcm_mobile=@1", pages, mobile);
            return (browser, mobile);
        }

        /// <summary>
        /// The GET loads MainPage's hidden fields and control names, which PostBack needs. The
        /// dropdown gets the supplier's header id as its value, and the file goes under the file
        /// control's form name.
        /// </summary>
        private static async Task Convert(Browser browser, byte[] pdf, string fileName = "invoice.pdf")
        {
            await browser.Get("/MainPage");
            await browser.PostBack("lnkConvert", new Dictionary<string, string> { { "ddComapnylist", Supplier.ToString() } }, "fuPDFtoEXCEL", fileName, pdf);
        }

        private static int Pages(string mobile)
        {
            return System.Convert.ToInt32(Db.Scalar("select pcm_totalpages from pdfcustomer_master where pcm_mobile=@0", mobile));
        }

        [Fact]
        public async Task ConvertSavesThePdfAndRecordsATransaction()
        {
            var (browser, mobile) = await Customer(0);
            await browser.Get("/MainPage");
            // The placeholder option has value 0 and is both selected and disabled, so a postback
            // without a company sends nothing usable.
            Assert.Matches("<option selected=\"selected\" value=\"0\" disabled=\"disabled\">Please Select Company</option>", browser.Html);
            Assert.Contains(SupplierName, browser.Html);
            await Convert(browser, Invoice("INV-A1"));
            Assert.EndsWith("/Transaction", browser.Url.AbsolutePath);
            string cuscode = Db.Scalar("select pcm_cuscode from pdfcustomer_master where pcm_mobile=@0", mobile).ToString();
            // The upload is saved under files/upload as the customer code, an underscore and the
            // uploaded file name.
            Assert.True(File.Exists(Path.Combine(Browser.Root, "src/Calleria/PdfToExcel/files/upload", cuscode + "_invoice.pdf")));
            // The row holds the supplier, the invoice number, a page count of 2 for the two-page
            // invoice, the stored file name and the status Pending before any download.
            Assert.Matches(SupplierName + "</td><td>INV-A1</td>[\\s\\S]*>2</span>[\\s\\S]*" + cuscode + "_invoice.pdf[\\s\\S]*Pending", browser.Html);
        }

        [Fact]
        public async Task TransactionsListTheTenNewestFirst()
        {
            var (browser, mobile) = await Customer(0);
            for (int i = 1; i <= 11; i++)
            {
                // This inserts 11 rows, T-1 to T-11. The expected list, Range(2, 10) reversed, is
                // 11, 10 … 2, so the page shows ten rows, newest first, and drops the oldest, T-1.
                Db.Scalar("insert into pdftransaction (pt_cuscode, pt_companycode, pt_invoiceno, pt_filenmae, pt_pages) select pcm_cuscode, @0, @1, 'x.pdf', 1 from pdfcustomer_master where pcm_mobile=@2", Supplier, "T-" + i + ";", mobile);
            }
            await browser.Get("/Transaction");
            var shown = Regex.Matches(browser.Html, @"T-(\d+);").Select(m => int.Parse(m.Groups[1].Value));
            Assert.Equal(Enumerable.Range(2, 10).Reverse(), shown);
        }

        [Fact]
        public async Task DownloadChargesOnceAndSendsTheSheet()
        {
            var (browser, mobile) = await Customer(5);
            await Convert(browser, Invoice("INV-B1"));
            await browser.PostBack("lnkDownload");
            Assert.Contains("$('#ExcelFile').modal('show')", browser.Html);
            Assert.Contains("Success", browser.Html);
            // The balance falls from 5 by the invoice's 2 pages to 3.
            Assert.Equal(3, Pages(mobile));
            await browser.PostBack("lnkExcelDownload");
            var rows = MiniExcel.Query(new MemoryStream(browser.Body)).Cast<IDictionary<string, object>>()
                .Select(r => string.Join("|", r.Values)).ToList();
            // There is one row for each detail line across both pages, and each row repeats the
            // invoice number and the total found on page 2.
            Assert.Equal(new[] { "Invoice|Item|Amount|Total", "INV-B1|Widget|1250.75|1266.25", "INV-B1|Gadget|12.50|1266.25", "INV-B1|Bolt|3|1266.25" }, rows);

            await browser.Get("/Transaction");
            await browser.PostBack("lnkDownload");
            Assert.Contains("$('#ExcelFile').modal('show')", browser.Html);
            // Downloading the same transaction a second time opens the dialog again but charges
            // nothing more.
            Assert.Equal(3, Pages(mobile));
        }

        [Fact]
        public async Task SheetIsWrittenWithoutTheTotalTextAndForANameHoldingPdf()
        {
            var (browser, _) = await Customer(1);
            // The page has no "Total:" text, and the file name holds ".pdf" twice.
            await Convert(browser, Pdf.Make(new[] { (50.0, 750.0, "ACME SUPPLIES LTD"), (400.0, 750.0, "Invoice No: INV-E1"), (50.0, 600.0, "Nut"), (400.0, 600.0, "7") }), "scan.pdf.pdf");
            await browser.PostBack("lnkDownload");
            await browser.PostBack("lnkExcelDownload");
            var rows = MiniExcel.Query(new MemoryStream(browser.Body)).Cast<IDictionary<string, object>>()
                .Select(r => string.Join("|", r.Values)).ToList();
            // Without a "Total:" text on the page, the Total column comes out as 0.
            Assert.Equal(new[] { "Invoice|Item|Amount|Total", "INV-E1|Nut|7|0" }, rows);
        }

        [Fact]
        public async Task UploadedPdfCanBeDownloadedAndTheDialogClosed()
        {
            var (browser, _) = await Customer(0);
            byte[] pdf = Invoice("INV-C1");
            await Convert(browser, pdf, "mine.pdf");
            await browser.PostBack("lnkupload");
            Assert.Contains("$('#ExcelFile').modal('show')", browser.Html);
            await browser.PostBack("lnkExcelDownload");
            // After lnkupload, the download button sends back exactly the bytes that were
            // uploaded.
            Assert.Equal(pdf, browser.Body);
            await browser.PostBack("lnkClose");
            Assert.EndsWith("/Transaction", browser.Url.AbsolutePath);
            Assert.DoesNotContain("modal('show')", browser.Html);
        }

        [Fact]
        public async Task ConvertAndDownloadRejectWrongInput()
        {
            var (browser, mobile) = await Customer(1);
            await browser.Get("/MainPage");
            // No dropdown value is posted, so the company check fails first.
            await browser.PostBack("lnkConvert");
            Assert.Contains("Please Select Company!..", browser.Html);
            await browser.PostBack("lnkConvert", new Dictionary<string, string> { { "ddComapnylist", Supplier.ToString() } });
            Assert.Contains("Please Select PDF file", browser.Html);
            // A .txt name is rejected even though the bytes are a valid PDF.
            await Convert(browser, Invoice("INV-D1"), "invoice.txt");
            Assert.Contains("Invalid file format. Please Select PDF", browser.Html);
            await Convert(browser, Invoice("INV-D1", "OTHER TRADERS"));
            Assert.Contains("This PDF is not " + SupplierName + " Invoice", browser.Html);

            await Convert(browser, Invoice("INV-D1"));
            // The same invoice number under a different file name is refused as a duplicate.
            await Convert(browser, Invoice("INV-D1"), "again.pdf");
            Assert.Contains("This Invoice already you have been done", browser.Html);

            await browser.Get("/Transaction");
            await browser.PostBack("lnkDownload");
            // A balance of 1 is less than the invoice's 2 pages. The charge is refused, the
            // transaction stays Pending, the balance is unchanged and no .xlsx is written.
            Assert.Contains("toastr.error('Insufficiant Balance Please Recharge')", browser.Html);
            Assert.Contains("Pending", browser.Html);
            Assert.Equal(1, Pages(mobile));
            string cuscode = Db.Scalar("select pcm_cuscode from pdfcustomer_master where pcm_mobile=@0", mobile).ToString();
            Assert.False(File.Exists(Path.Combine(Browser.Root, "src/Calleria/PdfToExcel/files/download", cuscode + "_invoice.xlsx")));
        }
    }
}
