/*
 * Shared helpers for the pages: a number parser for invoice fields, an Excel writer built on
 * MiniExcel, and the login cookie. setCookies stores the user id protected with MachineKey under a
 * fixed purpose and in URL-token form, with username and mobile as plain values. GetCookies
 * reverses that and returns id, username and mobile, or null when the cookie is missing or the id
 * does not unprotect. Pages rely on element 0 being the user id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using MiniExcelLibs;

public static class PDFtoExcel
{

    /// <summary>
    /// Parses the first number in the text, thousands separators dropped, and returns 0 when there
    /// is none; for example "Rs 12.50" gives 12.50 and "1,250.75" gives 1250.75.
    /// </summary>
    public static decimal FilterDecimal(string query)
    {
        // Only the first match counts, and a minus sign is not part of it: "-5.5" gives 5.5 and
        // "1.2.3" gives 1.2.
        string Decimalresults = Regex.Match(query, @"\d[\d,]*(\.\d+)?").Value.Replace(",", "");
        if (Decimalresults != string.Empty)
        {
            // Invariant culture makes '.' the decimal point whatever the server culture. A digit
            // run too large for decimal throws OverflowException to the caller.
            return decimal.Parse(Decimalresults, CultureInfo.InvariantCulture);
        }
        return 0M;
    }

    /// <summary>
    /// Writes the table, a header row of its column names then one row per line, as
    /// files/download/filename.
    /// </summary>
    public static void CreateExcel(DataTable dt, string filename)
    {
        // An existing file with the same name is replaced.
        MiniExcel.SaveAs(HttpContext.Current.Server.MapPath("~/files/download/" + filename), dt, overwriteFile: true);
    }

    /// <summary>
    /// Get the login cookies
    /// </summary>
    public static List<string> GetCookies()
    {
        HttpCookie LoginCookies = HttpContext.Current.Request.Cookies["CalleriaSoftPDFLogin"];
        if (LoginCookies != null)
        {
            // A tampered ID, or one protected under another machine key, makes the whole result
            // null even though the other values are present.
            string ID = UnprotectId(LoginCookies["ID"]);
            if (ID == null)
            {
                return null;
            }
            string Username = LoginCookies["Username"];
            string Mobile = LoginCookies["Mobile"];
            return new List<string>() { ID, Username, Mobile };
        }
        return null;
    }
    /// <summary>
    /// Set The Cookies when Login Success
    /// </summary>
    public static string setCookies(string ID, string Username, string Mobile)
    {
        // No expiry is set, so the browser keeps the cookie only for its session; the return value
        // is null every time.
        HttpCookie LoginCookies = new HttpCookie("CalleriaSoftPDFLogin");
        LoginCookies["ID"] = ProtectId(ID);
        LoginCookies["Username"] = Username;
        LoginCookies["Mobile"] = Mobile;
        HttpContext.Current.Response.Cookies.Add(LoginCookies);
        return null;
    }

    private static string ProtectId(string id)
    {
        if (id == null)
        {
            return null;
        }
        // UnprotectId must use the same purpose string or unprotecting fails. UrlTokenEncode gives
        // a Base64 form that fits in a cookie value.
        byte[] data = MachineKey.Protect(Encoding.UTF8.GetBytes(id), "CalleriaSoftPDFLogin");
        return HttpServerUtility.UrlTokenEncode(data);
    }

    private static string UnprotectId(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }
        try
        {
            // A malformed token can give null or throw FormatException, and a failed integrity
            // check throws CryptographicException; all three map to null.
            byte[] data = HttpServerUtility.UrlTokenDecode(value);
            if (data == null)
            {
                return null;
            }
            byte[] id = MachineKey.Unprotect(data, "CalleriaSoftPDFLogin");
            return id == null ? null : Encoding.UTF8.GetString(id);
        }
        catch (CryptographicException)
        {
            return null;
        }
        catch (FormatException)
        {
            return null;
        }
    }

    /// <summary>
    /// Releases a COM object's runtime callable wrapper and swallows any error, for example when
    /// obj is not a COM object. A garbage collection is forced in every case.
    /// </summary>
    private static void releaseObject(object obj)
    {
        try
        {
            Marshal.ReleaseComObject(obj);
            obj = null;
        }
        catch
        {
            obj = null;
        }
        finally
        {
            GC.Collect();
        }
    }
}
