using System;
using System.IO;
using System.Net;

namespace MelleVex.Common.IO
{
    /// <summary>
    /// Helpers for plain HTTP requests
    /// </summary>
    public static class Web
    {
        /// <summary>
        /// Creates a request for the uri, going through the proxy from GetProxy
        /// </summary>
        public static HttpWebRequest CreateRequest(string uri)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Proxy = GetProxy();

            return request;
        }

        /// <summary>
        /// Sends the request and returns the whole response body
        /// </summary>
        public static byte[] PerformBinaryRequest(HttpWebRequest request)
        {
            using (WebResponse response = request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// The proxy used for requests: no proxy address (a direct connection) with the user's default credentials
        /// </summary>
        public static WebProxy GetProxy()
        {
            WebProxy proxy = new WebProxy();
            proxy.UseDefaultCredentials = true;

            return proxy;
        }
    }
}
