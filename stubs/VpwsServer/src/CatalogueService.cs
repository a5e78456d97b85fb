// Stands in for the catalogue web service (VPWS) that MelleVex.Vallerel.VPWS.ServiceConnector calls:
// a small working service on 127.0.0.1 answering {base}/{op}.vpws with <vpwsout> replies and serving asset files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace VpwsServer
{
    /// <summary>
    /// Listens on http://127.0.0.1:{port}/; operations are GET /{op}.vpws?k=v (put and update are POSTed
    /// form-urlencoded), asset files are plain GET /files/{path}. Items and sessions live in memory; users,
    /// groups, profiles and files come from the data folder.
    /// </summary>
    public class CatalogueService
    {
        private readonly Catalogue _Catalogue;
        private readonly string _FilesFolder;
        private HttpListener _Listener;

        public int Port { get; private set; }
        public string BaseUri { get { return "http://127.0.0.1:" + Port; } }
        public string FilesUri { get { return BaseUri + "/files/"; } }
        public Catalogue Catalogue { get { return _Catalogue; } }

        /// <summary>
        /// Where each request is logged as "GET /path 200"; nothing is logged while it is null.
        /// </summary>
        public TextWriter Log { get; set; }

        public CatalogueService() : this(DefaultDataFolder) { }
        public CatalogueService(string dataFolder)
        {
            _Catalogue = new Catalogue(dataFolder);
            _FilesFolder = Path.GetFullPath(Path.Combine(dataFolder, "files"));
        }

        public static string DefaultDataFolder
        {
            get { return Path.Combine(Path.GetDirectoryName(new Uri(typeof(CatalogueService).Assembly.CodeBase).LocalPath), "data"); }
        }

        public void Start(int port)
        {
            Port = port;
            _Listener = new HttpListener();
            _Listener.Prefixes.Add(BaseUri + "/");
            _Listener.Start();
            new Thread(_Listen) { IsBackground = true, Name = "VpwsServer" }.Start();
        }

        public void Stop()
        {
            if (_Listener == null)
                return;
            _Listener.Close();
            _Listener = null;
        }

        private void _Listen()
        {
            HttpListener listener = _Listener;
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(delegate { _Handle(context); });
            }
        }

        private void _Handle(HttpListenerContext context)
        {
            try
            {
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
                if (path.StartsWith("/files/", StringComparison.OrdinalIgnoreCase))
                {
                    _ServeFile(context, path.Substring("/files/".Length));
                    return;
                }

                string op = path.Substring(path.LastIndexOf('/') + 1);
                if (!op.EndsWith(".vpws", StringComparison.OrdinalIgnoreCase))
                {
                    _Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
                    return;
                }
                op = op.Substring(0, op.Length - ".vpws".Length);

                Arguments args = Arguments.Parse(context.Request.Url.Query);
                if (context.Request.HttpMethod == "POST")
                {
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        args.Add(Arguments.Parse(reader.ReadToEnd()));
                }

                string reply = _Catalogue.Execute(op, args);
                _Send(context, 200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(reply));
            }
            catch (Exception ex)
            {
                try { _Send(context, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message)); }
                catch { }
            }
        }

        private void _ServeFile(HttpListenerContext context, string relative)
        {
            string full = Path.GetFullPath(Path.Combine(_FilesFolder, relative));
            if (!full.StartsWith(_FilesFolder, StringComparison.Ordinal) || !File.Exists(full))
            {
                _Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
                return;
            }
            _Send(context, 200, "application/octet-stream", File.ReadAllBytes(full));
        }

        private void _Send(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            TextWriter log = Log;
            if (log != null)
                lock (log)
                    log.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + status);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.OutputStream.Close();
        }
    }

    /// <summary>
    /// Query or form arguments; names are case-insensitive, values URL-decoded ('+' is a space).
    /// </summary>
    public class Arguments
    {
        private readonly Dictionary<string, string> _Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string this[string name]
        {
            get { string v; return _Values.TryGetValue(name, out v) ? v : null; }
        }

        public void Add(Arguments other)
        {
            foreach (KeyValuePair<string, string> pair in other._Values)
                _Values[pair.Key] = pair.Value;
        }

        public static Arguments Parse(string text)
        {
            Arguments args = new Arguments();
            if (string.IsNullOrEmpty(text))
                return args;
            if (text.StartsWith("?"))
                text = text.Substring(1);
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int eq = pair.IndexOf('=');
                string name = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
                args._Values[_Decode(name)] = _Decode(value);
            }
            return args;
        }

        private static string _Decode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }
    }
}
