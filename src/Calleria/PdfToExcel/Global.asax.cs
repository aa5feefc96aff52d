/*
 * Maps three extensionless routes when the application starts, so /Login, /MainPage and
 * /Transaction serve their .aspx pages, while any other page is reached by its own .aspx path.
 */
using System;
using System.Web.Routing;

namespace Calleria.PdfToExcel
{
    public class Global : System.Web.HttpApplication
    {
        /// <summary>
        /// The routes that the pages redirect to.
        /// </summary>
        protected void Application_Start(object sender, EventArgs e)
        {
            RouteTable.Routes.MapPageRoute("Login", "Login", "~/Login.aspx");
            RouteTable.Routes.MapPageRoute("MainPage", "MainPage", "~/Pages/Main.aspx");
            RouteTable.Routes.MapPageRoute("Transaction", "Transaction", "~/Pages/Transaction.aspx");
        }
    }
}
