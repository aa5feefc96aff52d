/*
 * Exercises sign-up, sign-in, OTP checks, password reset and the master page's login gate through
 * Browser, and reads stored values with Db. Each test makes fresh mobile numbers, so tests do not
 * see each other's customers. Registering is often done in a separate Browser so that the browser
 * under test starts without the sign-in cookie.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;

namespace SiteTests
{
    public class LoginTests
    {
        [Fact]
        public async Task RegisterAddsTheCustomerAndSignsIn()
        {
            var browser = new Browser();
            string mobile = Browser.NewMobile();
            await browser.Register(mobile, "Ravi", "secret1");
            Assert.Contains("Ravi", browser.Html);
            // A newly registered customer starts with a balance of 0 pages.
            Assert.Contains("0 Pages Left", browser.Html);
            Assert.Equal("Ravi", Db.Scalar("select pcm_name from pdfcustomer_master where pcm_mobile=@0", mobile));
        }

        [Fact]
        public async Task SignInWithTheRightPasswordOpensTheMainPage()
        {
            string mobile = Browser.NewMobile();
            // The throwaway Browser keeps the sign-in cookie from registering, so the second
            // Browser proves that sign-in works on its own.
            await new Browser().Register(mobile, "Meena", "secret2");
            var browser = new Browser();
            await browser.SignIn(mobile, "secret2");
            Assert.EndsWith("/MainPage", browser.Url.AbsolutePath);
            Assert.Contains("Meena", browser.Html);
        }

        [Fact]
        public async Task SignInRejectsEachWrongInput()
        {
            string mobile = Browser.NewMobile();
            await new Browser().Register(mobile, "Arun", "secret3");
            var browser = new Browser();
            // Five digits is not a valid mobile number, so this check comes before the lookup.
            await browser.SignIn("12345", "secret3");
            Assert.Contains("toastr.error('Invalid Mobile Number')", browser.Html);
            await browser.SignIn(Browser.NewMobile(), "secret3");
            Assert.Contains("toastr.error('This Mobile Number Not yet Registered')", browser.Html);
            // The mobile is registered and the password is short, so the length check comes before
            // the password compare.
            await browser.SignIn(mobile, "sec");
            Assert.Contains("toastr.error('Password Doesnt match at minimum level')", browser.Html);
            await browser.SignIn(mobile, "wrong-password");
            Assert.Contains("toastr.error('Invalid Password')", browser.Html);
            Assert.EndsWith("/Login", browser.Url.AbsolutePath);
        }

        [Fact]
        public async Task RegisterRejectsARegisteredMobileAShortEmailAndAWrongOtp()
        {
            string mobile = Browser.NewMobile();
            await new Browser().Register(mobile, "Kala", "secret4");
            var browser = new Browser();
            await browser.Get("/Login");
            await browser.PostBack("lnkLogSignup");
            await browser.PostBack("lnkRegVerify", new Dictionary<string, string> { { "txtRegMobile", mobile }, { "txtRegEmail", "kala@example.com" } });
            Assert.Contains("toastr.error('This Mobile Number Already Registered')", browser.Html);
            await browser.PostBack("lnkRegVerify", new Dictionary<string, string> { { "txtRegMobile", Browser.NewMobile() }, { "txtRegEmail", "k@x.in" } });
            Assert.Contains("toastr.error('Invalid Email Id')", browser.Html);
            string other = Browser.NewMobile();
            await browser.PostBack("lnkRegVerify", new Dictionary<string, string> { { "txtRegMobile", other }, { "txtRegEmail", "kala@example.com" } });
            // "00000x" holds a letter, so it can never equal a code, which has only digits.
            await browser.PostBack("lnkRegOTP", new Dictionary<string, string> { { "txtRegOTP", "00000x" } });
            Assert.Contains("toastr.error('Invalid OTP')", browser.Html);
            // The name field appears only after a correct OTP, so its absence shows that
            // registration did not move on.
            Assert.DoesNotContain("txtRegName", browser.Html);
            // After three wrong codes the sent one no longer verifies.
            await browser.PostBack("lnkRegOTP", new Dictionary<string, string> { { "txtRegOTP", "00000x" } });
            await browser.PostBack("lnkRegOTP", new Dictionary<string, string> { { "txtRegOTP", "00000x" } });
            // This reads the real code sent to other from the SMS log.
            await browser.PostBack("lnkRegOTP", new Dictionary<string, string> { { "txtRegOTP", Browser.Otp(other) } });
            Assert.DoesNotContain("txtRegName", browser.Html);
        }

        [Fact]
        public async Task ForgotPasswordSetsANewPassword()
        {
            string mobile = Browser.NewMobile();
            await new Browser().Register(mobile, "Devi", "oldpass");
            var browser = new Browser();
            await browser.Get("/Login");
            await browser.PostBack("lnkForgot", new Dictionary<string, string> { { "txtLogMobile", mobile } });
            Assert.Contains("$('#ForgotPassword').modal('show')", browser.Html);
            // After three wrong codes the sent one no longer sets the password; a new one does.
            for (int i = 0; i < 3; i++)
            {
                await browser.PostBack("lnkFSave", new Dictionary<string, string> { { "txtFOTP", "00000x" }, { "txtFPassword", "newpass" } });
            }
            // This is the code actually sent. It comes after three failures, so the reset must not
            // take effect.
            await browser.PostBack("lnkFSave", new Dictionary<string, string> { { "txtFOTP", Browser.Otp(mobile) }, { "txtFPassword", "newpass" } });
            await browser.SignIn(mobile, "newpass");
            // Signing in with newpass fails, which proves that the fourth, correct code did not
            // set the password.
            Assert.Contains("toastr.error('Invalid Password')", browser.Html);
            // SignIn has just reloaded /Login, so this postback comes from the login form. Otp
            // reads the last SMS for the mobile, which is this newly sent code.
            await browser.PostBack("lnkForgot", new Dictionary<string, string> { { "txtLogMobile", mobile } });
            await browser.PostBack("lnkFSave", new Dictionary<string, string> { { "txtFOTP", Browser.Otp(mobile) }, { "txtFPassword", "newpass" } });
            await browser.SignIn(mobile, "oldpass");
            Assert.Contains("toastr.error('Invalid Password')", browser.Html);
            await browser.SignIn(mobile, "newpass");
            Assert.EndsWith("/MainPage", browser.Url.AbsolutePath);
        }

        [Fact]
        public async Task MasterPageNeedsAValidLoginAndLogsOut()
        {
            var browser = new Browser();
            await browser.Get("/MainPage");
            // Without a cookie, the gate redirects to the file path Login.aspx rather than the
            // /Login route.
            Assert.EndsWith("/Login.aspx", browser.Url.AbsolutePath);
            // A cookie with the right name but made-up values is still sent to Login.aspx.
            browser.Cookies.Add(new System.Uri(Browser.Address), new System.Net.Cookie("CalleriaSoftPDFLogin", "ID=1&Username=x&Mobile=y"));
            await browser.Get("/Transaction");
            Assert.EndsWith("/Login.aspx", browser.Url.AbsolutePath);

            await browser.Register(Browser.NewMobile(), "Sara", "secret5");
            // Plans.aspx has no route and is reached by its path. It shows the signed-in name,
            // which proves the master page reads the login.
            await browser.Get("/Pages/Plans.aspx");
            Assert.Contains("Sara", browser.Html);
            await browser.PostBack("lnkLogout");
            // Logging out goes to the /Login route, and the next request to a gated page is sent
            // back to Login.aspx.
            Assert.EndsWith("/Login", browser.Url.AbsolutePath);
            await browser.Get("/MainPage");
            Assert.EndsWith("/Login.aspx", browser.Url.AbsolutePath);
        }
    }
}
