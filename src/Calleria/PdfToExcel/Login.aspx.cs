/*
 * Handles sign-in, sign-up and password reset for customers keyed by mobile number, all through
 * postback handlers that query pdfcustomer_master, report outcomes as toastr scripts and log any
 * exception instead of raising it. Sign-in compares the encrypted form of the typed password with
 * the stored row. Sign-up moves across mvRegister's views in order: lnkRegVerify sends an OTP and
 * stores it in Session, lnkRegOTP checks it and keeps only the verified mobile as RegMobile, and
 * lnkRegRegister saves the account through SaveData. Password reset follows the same OTP pattern
 * with its own FReg session keys and a modal dialog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Calleria.Tools.Common;

namespace Calleria.PdfToExcel
{
    public partial class Login : System.Web.UI.Page
    {
        /// <summary>
        /// Hides the registration panel only on the first request; on postbacks the visibility set
        /// by the click handlers is restored from view state, so resetting it here on every load
        /// would undo lnkLogSignup.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                divRegister.Visible = false;
            }
        }
        protected void lnkLogin_Click(object sender, EventArgs e)
        {
            try
            {
                // Length is tested on the untrimmed text, so at least 10 characters are needed,
                // spaces included, while the query uses the trimmed value. Doubling single quotes
                // keeps a quote typed in the input inside the SQL string literal.
                if (txtLogMobile.Text.Length > 9)
                {
                    DataTable dt = QueryExecuteObject.dataTable("select * from pdfcustomer_master where pcm_mobile='" + txtLogMobile.Text.Trim().Replace("'", "''") + "'");
                    if (dt.Rows.Count > 0)
                    {
                        if (txtLogPassword.Text.Length > 5)
                        {
                            // The password is never compared in plain form: the typed value is
                            // encrypted the same way as at registration and reset, and the
                            // encrypted text is matched against pcm_password on the rows already
                            // fetched for this mobile.
                            string psd = CryptoGraphy.EncryptText(txtLogPassword.Text.Trim());
                            // DataTable.Select takes a filter expression with its own string
                            // quoting, so quotes in the encrypted text are doubled for that syntax
                            // as well.
                            DataRow[] dr = dt.Select("pcm_password='" + psd.Replace("'", "''") + "'");
                            if (dr.Length > 0)
                            {
                                // The first matching row supplies customer code, name and mobile
                                // for the cookies; if several rows share the mobile and password,
                                // only dr[0] is used.
                                PDFtoExcel.setCookies(dr[0]["pcm_cuscode"].ToString(), dr[0]["pcm_name"].ToString(), dr[0]["pcm_mobile"].ToString());
                                System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.success('Login Successfully');", true);
                                // Passing false lets the request finish without aborting the
                                // thread, so the catch block does not receive an abort exception;
                                // nothing else runs in this branch.
                                Response.Redirect("/MainPage", false);
                            }
                            else
                            {
                                System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.error('Invalid Password');", true);
                                txtLogMobile.Text = "";
                                txtLogPassword.Text = "";
                            }
                        }
                        else
                        {
                            System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.error('Password Doesnt match at minimum level');", true);
                            txtLogMobile.Text = "";
                            txtLogPassword.Text = "";
                        }
                    }
                    else
                    {
                        // Unlike the other failures, the entered mobile is kept so the user can
                        // correct it.
                        System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.error('This Mobile Number Not yet Registered');", true);
                        txtLogMobile.Focus();
                    }
                }
                else
                {
                    System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.error('Invalid Mobile Number');", true);
                    txtLogMobile.Text = "";
                    txtLogPassword.Text = "";
                }

            }
            catch (Exception Ex)
            {
                WebLog.writeLog(Ex, null, null);
            }
        }
        protected void lnkLogSignup_Click(object sender, EventArgs e)
        {
            try
            {
                divLogin.Visible = false;
                divRegister.Visible = true;
                System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.success('Welcome to CalleriaSoft');", true);
            }
            catch (Exception Ex)
            {
                WebLog.writeLog(Ex, null, null);
            }
        }
        protected void lnkRegVerify_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtRegMobile.Text.Length > 9)
                {
                    // A mobile already present in pdfcustomer_master cannot register again, and
                    // this check runs before any OTP is sent.
                    DataTable chkDt = QueryExecuteObject.dataTable("select * from pdfcustomer_master where pcm_mobile='" + txtRegMobile.Text.Trim().Replace("'", "''") + "'");
                    {
                        if (chkDt.Rows.Count > 0)
                        {
                            System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.error('This Mobile Number Already Registered');", true);
                            txtRegMobile.Text = "";
                            txtRegEmail.Text = "";
                        }
                        else
                        {
                            // Email is checked only for length, so at least 10 characters are
                            // required.
                            if (txtRegEmail.Text.Length > 9)
                            {
                                // The code is sent by SMS and kept server-side with a fresh try
                                // counter and the mobile it was sent to; storing that mobile ties
                                // the later registration to the number that received the code
                                // rather than to whatever txtRegMobile holds afterwards. View 1 is
                                // the OTP entry view.
                                string completeOTP = OTP.GenerateOTP(OTP.otpCharacterLength.cl5, OTP.otpType.numeric);
                                webcommon.smsMessageSend(0, txtRegMobile.Text.Trim(), "Dear Customer, " + Environment.NewLine + "Your OTP for registration is " + completeOTP + "." + Environment.NewLine + "Thank you");
                                Session["RegOTP"] = completeOTP;
                                Session["RegOTPTries"] = 0;
                                Session["RegOTPMobile"] = txtRegMobile.Text.Trim();
                                mvRegister.ActiveViewIndex = 1;
                                System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.success('OTP Send to your Mobile');", true);

                            }
                            else
                            {
                                System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.error('Invalid Email Id');", true);
                                txtRegEmail.Text = "";
                                txtRegMobile.Text = "";
                            }
                        }
                    }
                }
                else
                {
                    System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.error('Invalid Mobile Number');", true);
                    txtRegEmail.Text = "";
                    txtRegMobile.Text = "";
                }
            }
            catch (Exception Ex)
            {
                WebLog.writeLog(Ex, null, null);
            }
        }
        protected void lnkRegOTP_Click(object sender, EventArgs e)
        {
            try
            {
                // An entry shorter than 5 characters is rejected without touching the try counter.
                if (txtRegOTP.Text.Length > 4)
                {
                    // A missing code means no OTP was sent in this session or three wrong entries
                    // removed it; the page then reloads through its own URL.
                    if (Session["RegOTP"] != null)
                    {
                        if (Session["RegOTP"].ToString() == txtRegOTP.Text.Trim())
                        {
                            // The mobile is read before Session.RemoveAll, which clears every
                            // session key including the code and counter, and only the verified
                            // mobile is put back as RegMobile; reversing these steps would lose it
                            // and lnkRegRegister would just redirect.
                            string verifiedMobile = Session["RegOTPMobile"] as string;
                            mvRegister.ActiveViewIndex = 2;
                            System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.success('Mobile Number Verified Successfully');", true);
                            Session.RemoveAll();
                            if (verifiedMobile != null)
                            {
                                Session["RegMobile"] = verifiedMobile;
                            }
                        }
                        else
                        {
                            // Three wrong codes drop the OTP, so a new one must be sent.
                            Session["RegOTPTries"] = Convert.ToInt32(Session["RegOTPTries"]) + 1;
                            // Convert.ToInt32 treats a missing counter as 0, and the stored value
                            // is a boxed int, so the direct cast holds. Example: counts 1 and 2
                            // keep the code; the third wrong entry reaches 3, and the next submit
                            // takes the reload branch.
                            if ((int)Session["RegOTPTries"] >= 3)
                            {
                                Session.Remove("RegOTP");
                            }
                            System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.error('Invalid OTP');", true);
                            txtRegOTP.Text = "";
                        }
                    }
                    else
                    {
                        Response.Redirect(Request.Url.AbsoluteUri, false);
                    }
                }
                else
                {
                    System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.error('Cant Match OTP level');", true);
                    txtRegOTP.Text = "";
                }
            }
            catch (Exception Ex)
            {
                WebLog.writeLog(Ex, null, null);
            }
        }
        protected void lnkRegRegister_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtRegName.Text.Length > 1)
                {
                    if (txtRegPassword.Text.Length > 5)
                    {
                        // RegMobile exists only after lnkRegOTP succeeded; without it the page
                        // reloads, and return is needed because Redirect with false does not stop
                        // this method.
                        if (Session["RegMobile"] == null)
                        {
                            Response.Redirect(Request.Url.AbsoluteUri, false);
                            return;
                        }
                        string regMobile = Session["RegMobile"].ToString();
                        string psd = CryptoGraphy.EncryptText(txtRegPassword.Text.Trim());
                        // Seqno "0" with flag "0" is the new-account call, and the mobile comes
                        // from session rather than the textbox. The procedure's result is then
                        // used as the customer code for the cookies.
                        string strCode = SaveData("0", txtRegName.Text.Trim(), regMobile, txtRegEmail.Text.Trim(), psd, "0");
                        if (strCode != null)
                        {
                            // Dropping RegMobile once saved means a repeated submit reloads the
                            // page instead of saving again.
                            Session.Remove("RegMobile");
                            PDFtoExcel.setCookies(strCode, txtRegName.Text.Trim(), regMobile);
                            Response.Redirect("/MainPage", false);
                        }
                        else
                        {
                            Response.Redirect(Request.Url.AbsoluteUri, false);
                        }
                    }
                    else
                    {
                        System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.error('Enter Password Atleast 6 and above Characters');", true);
                        txtRegPassword.Text = "";
                        txtRegName.Text = "";
                    }
                }
                else
                {
                    System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.error('Please Enter Your Name');", true);
                    txtRegPassword.Text = "";
                    txtRegName.Text = "";
                }
            }
            catch (Exception Ex)
            {
                WebLog.writeLog(Ex, null, null);
            }
        }

        protected void lnkForgot_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtLogMobile.Text.Length > 9)
                {
                    // Reset is offered only for mobiles already registered, using the same lookup
                    // as sign-in.
                    DataTable chkDt = QueryExecuteObject.dataTable("select * from pdfcustomer_master where pcm_mobile='" + txtLogMobile.Text.Trim().Replace("'", "''") + "'");
                    {
                        if (chkDt.Rows.Count > 0)
                        {
                            if (txtLogMobile.Text.Length > 9)
                            {
                                // Uses FReg-prefixed keys, separate from the sign-up ones, and the
                                // fPassword script key, distinct from alert, so both the modal
                                // script and the toast script are registered.
                                string completeOTP = OTP.GenerateOTP(OTP.otpCharacterLength.cl5, OTP.otpType.numeric);
                                webcommon.smsMessageSend(0, txtLogMobile.Text.Trim(), "Dear Customer, " + Environment.NewLine + "Your OTP for registration is " + completeOTP + "." + Environment.NewLine + "Thank you");
                                Session["FRegOTP"] = completeOTP;
                                Session["FRegOTPTries"] = 0;
                                Session["FRegMobile"] = txtLogMobile.Text.Trim();
                                System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "fPassword", "$('#ForgotPassword').modal('show')", true);
                                System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.success('OTP Send to your Mobile');", true);
                            }
                            else
                            {
                                System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.error('Please Enter Valid Mobile Number');", true);
                                txtLogMobile.Text = "";
                                txtLogPassword.Text = "";
                            }
                        }
                        else
                        {
                            System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.error('This mobile number not yet Registered');", true);
                            txtLogMobile.Text = "";
                            txtLogPassword.Text = "";
                        }
                    }
                }
                else
                {
                    System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.error('Invalid Mobile Number');", true);
                    txtLogMobile.Text = "";
                    txtLogPassword.Text = "";
                }
            }
            catch (Exception Ex)
            {
                WebLog.writeLog(Ex, null, null);
            }
        }

        protected void lnkFSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtFOTP.Text.Length > 4)
                {
                    // Both keys are set together in lnkForgot; FRegOTP alone disappears after
                    // three wrong codes, which sends the user to the reload branch.
                    if (Session["FRegOTP"] != null && Session["FRegMobile"] != null)
                    {
                        if (Session["FRegOTP"].ToString() == txtFOTP.Text.Trim())
                        {
                            // A new password of 5 characters or fewer matches no branch, so the
                            // postback returns with no message and the session unchanged.
                            if (txtFPassword.Text.Length>5)
                            {
                               // Rows[0] relies on lnkForgot having found this mobile before
                               // storing it; if the row is gone, the index throws and the catch
                               // only logs it.
                               DataTable Dt= QueryExecuteObject.dataTable("select * from pdfcustomer_master where pcm_mobile='" +Session["FRegMobile"].ToString().Replace("'", "''") + "'");
                                // Here the first argument is the existing customer code and the
                                // flag is "1"; name, mobile and email are passed as "0", and only
                                // the encrypted password carries a new value.
                                string strCode = SaveData(Dt.Rows[0]["pcm_cuscode"].ToString(), "0", "0", "0", CryptoGraphy.EncryptText(txtFPassword.Text.Trim()), "1");
                                 System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.success('Saved');", true);
                                // RemoveAll clears the reset keys and every other session value
                                // before the page reloads.
                                Session.RemoveAll();
                                Response.Redirect(Request.Url.AbsoluteUri, false);
                            }
                        }
                        else
                        {
                            // Three wrong codes drop the OTP, so a new one must be sent.
                            Session["FRegOTPTries"] = Convert.ToInt32(Session["FRegOTPTries"]) + 1;
                            // Same three-strike count as sign-up; both the OTP box and the new
                            // password box are cleared.
                            if ((int)Session["FRegOTPTries"] >= 3)
                            {
                                Session.Remove("FRegOTP");
                            }
                            System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.error('Invalid OTP');", true);
                            txtFOTP.Text = "";
                            txtFPassword.Text = "";
                        }
                    }
                    else
                    {
                        Response.Redirect(Request.Url.AbsoluteUri, false);
                    }
                }
                else
                {
                    System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "alert", "toastr.error('Cant Match OTP level');", true);
                    txtFOTP.Text = "";
                }
            }
            catch (Exception Ex)
            {
                WebLog.writeLog(Ex, null, null);
            }
        }

        /// <summary>
        /// Passes the six values to usp_pdfcustomer_master in this positional order, so the order
        /// of the Add calls must match the procedure's parameters. The result object is returned as
        /// text; the catch only rethrows, so failures reach the calling handler's catch and are
        /// logged there.
        /// </summary>
        protected string SaveData(string seqno, string name, string mobile, string email, string password, string changePassword)
        {
            try
            {
                List<object> pInputParams = new List<object>();
                pInputParams.Add(seqno);
                pInputParams.Add(name);
                pInputParams.Add(mobile);
                pInputParams.Add(email);
                pInputParams.Add(password);
                pInputParams.Add(changePassword);
                return QueryExecuteObject.Procedures("usp_pdfcustomer_master", pInputParams, false).ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
