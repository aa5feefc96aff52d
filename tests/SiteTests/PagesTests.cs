/*
 * Covers two pages that sign-up and conversion do not reach: the plans dialog and WebForm1, which
 * needs a fixed PDF on disk before it loads.
 */
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace SiteTests
{
    public class PagesTests
    {
        [Fact]
        public async Task PlanButtonOpensThePaymentDialog()
        {
            var browser = new Browser();
            await browser.Register(Browser.NewMobile(), "Planner", "secret7");
            await browser.Get("/Pages/Plans.aspx");
            // The dialog script is emitted only after the plan button's postback.
            Assert.DoesNotContain("$('#payment').modal('show')", browser.Html);
            await browser.PostBack("lnkGold");
            Assert.Contains("$('#payment').modal('show')", browser.Html);
        }

        [Fact]
        public async Task WebForm1LoadsOnceItsPdfExists()
        {
            // This writes 1_lu.pdf into the upload folder before the GET, because WebForm1 needs
            // that file to render its form.
            File.WriteAllBytes(Path.Combine(Browser.Root, "src/Calleria/PdfToExcel/files/upload/1_lu.pdf"), Pdf.Make(new[] { (50.0, 700.0, "Measure me") }));
            var browser = new Browser();
            await browser.Get("/Pages/WebForm1.aspx");
            Assert.Contains("<form method=\"post\" action=\"WebForm1.aspx\" id=\"form1\">", browser.Html);
        }
    }
}
