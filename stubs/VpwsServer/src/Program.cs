// Stands in for the catalogue web service: command-line start of the stand-in VPWS server.
using System;
using System.Configuration;
using System.IO;
using System.Threading;

namespace VpwsServer
{
    /// <summary>
    /// mono VpwsServer.exe [port] [dataFolder]; the catalogue starts with the items of items.xml in the data
    /// folder, if there is one. Without arguments the Port and DataFolder app settings
    /// (VpwsServer.exe.config) are used. Runs until Enter is pressed or the process is stopped.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = int.Parse(args.Length > 0 ? args[0] : (ConfigurationManager.AppSettings["Port"] ?? "8640"));
            string data = args.Length > 1 ? args[1] : (ConfigurationManager.AppSettings["DataFolder"] ?? "data");
            if (!Path.IsPathRooted(data))
                data = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), data);

            CatalogueService service = new CatalogueService(data) { Log = Console.Out };
            service.Start(port);
            if (File.Exists(Path.Combine(data, "items.xml")))
                service.Catalogue.LoadItems(Path.Combine(data, "items.xml"), service.FilesUri);
            Console.WriteLine("Catalogue service stand-in listening on " + service.BaseUri + "/ (files under " + service.FilesUri + ")");

            if (Console.IsInputRedirected)
                Thread.Sleep(Timeout.Infinite);
            Console.ReadLine();
            service.Stop();
            return 0;
        }
    }
}
