/*
 * Declares an empty class whose only constructor does nothing.
 */
using System.Data.SqlClient;
using System.Net.Mail;
using System.Net.Mime;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.Script.Serialization;
using System.Security.Cryptography;


public class PDFExcel
{
	public PDFExcel()
	{
	}
}
