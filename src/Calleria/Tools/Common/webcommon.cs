using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Text;

namespace Calleria.Tools.Common
{
    public static class webcommon
    {
        /// <summary>
        /// Sends the message to the mobile through the SMS gateway at the SmsGatewayUrl setting and
        /// returns the gateway's answer. The type is passed on to the gateway as it is.
        /// </summary>
        public static string smsMessageSend(int type, string mobile, string message)
        {
            using (WebClient client = new WebClient())
            {
                NameValueCollection form = new NameValueCollection();
                form.Add("type", type.ToString());
                form.Add("mobile", mobile);
                form.Add("message", message);
                return Encoding.UTF8.GetString(client.UploadValues(ConfigurationManager.AppSettings["SmsGatewayUrl"], form));
            }
        }
    }
}
