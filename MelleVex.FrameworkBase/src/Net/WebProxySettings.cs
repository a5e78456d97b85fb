/*
 * Holds proxy host, port and a local-bypass flag; the parameterless constructor leaves Host null,
 * Port 0 and BypassLocal false.
 */
namespace MelleVex.FrameworkBase.Net
{
    public class WebProxySettings
    {
        public bool BypassLocal
        {
            get;
            set;
        }

        public string Host
        {
            get;
            set;
        }

        public int Port
        {
            get;
            set;
        }

        public WebProxySettings() { }

        /// <summary>
        /// address is stored as Host.
        /// </summary>
        public WebProxySettings(string address, int port, bool bypassLocal)
        {
            this.Host = address;
            this.Port = port;
            this.BypassLocal = bypassLocal;
        }
    }
}
