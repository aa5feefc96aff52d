/*
 * Test helpers shared by the site tests. Browser holds the state of the last response: Html, Url
 * and Body. PostBack builds its form from that Html and posts to that Url, so it needs a prior Get
 * or PostBack. Cookies live in one container for each Browser, which keeps a sign-in across calls.
 * Db runs SQL directly on the site's test database, and Pdf builds the PDFs that the tests upload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MySqlConnector;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace SiteTests
{
    /// <summary>A browser's part: GETs a page and posts its form back as __doPostBack would.</summary>
    public class Browser
    {
        public const string Address = "http://127.0.0.1:8080";
        /// <summary>
        /// FindRoot walks up from the test binaries to the first folder that holds
        /// scripts/start.sh. If none does, GetDirectoryName ends in null and Path.Combine throws.
        /// </summary>
        public static readonly string Root = FindRoot();
        public readonly CookieContainer Cookies = new CookieContainer();
        private readonly HttpClient client;
        /// <summary>
        /// Html changes only on responses without a Content-Disposition header, so it still holds
        /// the last page after a file download.
        /// </summary>
        public string Html;
        public byte[] Body;
        public Uri Url;

        public Browser()
        {
            // The handler's container stores and resends cookies, and BaseAddress lets Get take a
            // path such as "/Login".
            client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies }) { BaseAddress = new Uri(Address) };
        }

        private static string FindRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "scripts", "start.sh")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }

        public async Task<string> Get(string path)
        {
            return await Read(await client.GetAsync(path));
        }

        /// <summary>Posts the form back with the hidden fields of the last page, the given fields
        /// (by control ID) and, where given, a file.</summary>
        public async Task<string> PostBack(string target, Dictionary<string, string> fields = null, string fileControl = null, string fileName = null, byte[] file = null)
        {
            var form = new MultipartFormDataContent();
            foreach (Match input in Regex.Matches(Html, "<input[^>]*type=\"hidden\"[^>]*>"))
            {
                string name = Attribute(input.Value, "name");
                // __EVENTTARGET is left out here because it is added below with the chosen target.
                if (name != "__EVENTTARGET")
                {
                    // Values such as the view state are HTML-encoded inside the attribute and must
                    // be decoded before posting. A missing value is posted as empty.
                    form.Add(new StringContent(WebUtility.HtmlDecode(Attribute(input.Value, "value") ?? ""), System.Text.Encoding.UTF8), name);
                }
            }
            // A target that already holds '$' is taken as a full form name; any other target is
            // looked up as a control ID on the last page.
            form.Add(new StringContent(target.Contains('$') ? target : Name(target)), "__EVENTTARGET");
            foreach (var field in fields ?? new Dictionary<string, string>())
            {
                form.Add(new StringContent(field.Value), Name(field.Key));
            }
            if (file != null)
            {
                form.Add(new ByteArrayContent(file), Name(fileControl), fileName);
            }
            // The form goes to Url, the address the last response came from after any redirects.
            return await Read(await client.PostAsync(Url, form));
        }

        /// <summary>The form name of the control with this ID on the last page.</summary>
        public string Name(string id)
        {
            // This first matches a name attribute that ends in the ID, either bare or after a
            // '$'-separated container prefix. For example, "lnkLogin" matches name="lnkLogin" or
            // name="x$lnkLogin". The ID goes into the pattern unescaped.
            Match m = Regex.Match(Html, "name=\"((?:[^\"]*\\$)?" + id + ")\"");
            if (!m.Success)
            {
                // Link buttons carry no name attribute, so the fallback reads the target from
                // __doPostBack('…'), where the quote may be written as ', &#39; or &#039;.
                m = Regex.Match(Html, "__doPostBack\\((?:'|&#39;|&#039;)((?:[^'&]*\\$)?" + id + ")(?:'|&#39;|&#039;)");
            }
            // A missing control fails the test with the ID and the page, instead of posting an
            // empty name.
            Assert.True(m.Success, id + " is not on " + Url);
            return m.Groups[1].Value;
        }

        private static string Attribute(string tag, string name)
        {
            Match m = Regex.Match(tag, name + "=\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }

        private async Task<string> Read(HttpResponseMessage response)
        {
            Body = await response.Content.ReadAsByteArrayAsync();
            Url = response.RequestMessage.RequestUri;
            // Body and Url are set before the status check, so a failing response can still be
            // inspected.
            Assert.True(response.IsSuccessStatusCode, response.StatusCode + " " + Url);
            // File downloads carry Content-Disposition; skipping them keeps Html on the page, so a
            // following PostBack such as lnkClose still finds its fields.
            if (response.Content.Headers.ContentDisposition == null)
            {
                Html = System.Text.Encoding.UTF8.GetString(Body);
            }
            return Html;
        }

        /// <summary>Registers a customer through the sign-up pages and leaves the browser signed in.</summary>
        public async Task Register(string mobile, string name, string password)
        {
            await Get("/Login");
            await PostBack("lnkLogSignup");
            await PostBack("lnkRegVerify", new Dictionary<string, string> { { "txtRegMobile", mobile }, { "txtRegEmail", name + "@example.com" } });
            // The code is taken from the SMS log for this mobile, so registering needs the OTP
            // step to have sent a message.
            await PostBack("lnkRegOTP", new Dictionary<string, string> { { "txtRegOTP", Otp(mobile) } });
            await PostBack("lnkRegRegister", new Dictionary<string, string> { { "txtRegName", name }, { "txtRegPassword", password } });
            Assert.EndsWith("/MainPage", Url.AbsolutePath);
        }

        public async Task SignIn(string mobile, string password)
        {
            await Get("/Login");
            await PostBack("lnkLogin", new Dictionary<string, string> { { "txtLogMobile", mobile }, { "txtLogPassword", password } });
        }

        /// <summary>The OTP in the last SMS that the gateway stand-in took for this mobile.</summary>
        public static string Otp(string mobile)
        {
            // Last takes the newest logged message for the mobile and throws if there is none, so
            // a resent code replaces an older one.
            string sms = File.ReadAllLines(Path.Combine(Root, ".run", "sms.log")).Last(l => l.Contains("\"mobile\": \"" + mobile + "\""));
            // Five digits match the cl5 length of the codes; if the text is not found, Value is an
            // empty string.
            return Regex.Match(sms, @"OTP for registration is (\d{5})").Groups[1].Value;
        }

        public static string NewMobile()
        {
            // This gives "9" followed by nine digits from 100000000 up to 999999998, a ten-digit
            // number such as 9123456789.
            return "9" + Random.Shared.NextInt64(100000000, 999999999);
        }
    }

    public static class Db
    {
        public static object Scalar(string sql, params object[] values)
        {
            using (var connection = new MySqlConnection("Server=127.0.0.1;Port=3307;Database=pdftoexcel;User ID=pdftoexcel;Password=pdftoexcel"))
            using (var command = new MySqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // Parameters are named @0, @1 and so on in argument order, matching the
                    // placeholders in the tests' SQL.
                    command.Parameters.AddWithValue("@" + i, values[i]);
                }
                connection.Open();
                // Only the first column of the first row is returned, which is why inserts end
                // with a select when a result is wanted.
                return command.ExecuteScalar();
            }
        }
    }

    public static class Pdf
    {
        /// <summary>A PDF of Letter pages, each a list of (x, y, text) set in Helvetica 10.</summary>
        public static byte[] Make(params (double x, double y, string text)[][] pages)
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            foreach (var texts in pages)
            {
                // 612 by 792 points is a US Letter page. PDF y runs upward from the bottom, so y
                // 750 is near the top.
                var page = builder.AddPage(612, 792);
                foreach (var t in texts)
                {
                    page.AddText(t.text, 10, new PdfPoint(t.x, t.y), font);
                }
            }
            return builder.Build();
        }
    }
}
