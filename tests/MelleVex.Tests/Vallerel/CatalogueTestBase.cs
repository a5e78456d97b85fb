/*
 * Gives each test a catalogue service of its own on a free loopback port, started in the
 * constructor and stopped in Dispose. It also provides helpers to connect and log in, build items
 * with one asset, and block on callback-based service calls.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MelleVex.Vallerel.VPWS;
using MelleVex.Vallerel.VPWS.Request;
using MelleVex.Vallerel.VPWS.Response;
using Vallerel;
using VpwsServer;

namespace MelleVex.Tests.Vallerel
{
    /// <summary>
    /// Starts the stand-in catalogue service on a free 127.0.0.1 port for each test and stops it after.
    /// Users (demo/secret, builder/builder2), groups and profiles come from stubs/VpwsServer/data.
    /// </summary>
    public abstract class CatalogueTestBase : IDisposable
    {
        protected CatalogueService Service;

        protected CatalogueTestBase()
        {
            Service = new CatalogueService();
            Service.Start(FreePort());
        }

        public void Dispose()
        {
            Service.Stop();
        }

        protected static int FreePort()
        {
            // Port 0 lets the operating system pick an unused port. The listener is stopped right
            // away so the service can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        protected ServiceConnector Connect()
        {
            // The base URI gets a trailing slash here; the client name and version are fixed
            // values that each test sends.
            return new ServiceConnector(Service.BaseUri + "/", "ImmlPad", new Version(1, 2, 3));
        }

        protected ServiceConnector LoggedIn(string user = "demo", string password = "secret")
        {
            ServiceConnector connector = Connect();
            // The password is hashed through ServiceConnector.HashPassword before it is sent. A
            // login error throws, so a test fails at setup instead of later.
            LoginResponse response = connector.Login(new LoginRequest(user, ServiceConnector.HashPassword(password), "mellevex"));
            if (response.HasError)
                throw new Exception(response.ErrorMessage.ErrorDescription);
            return connector;
        }

        /// <summary>
        /// DemoPersona is in group Builders, DemoBuilder in Cloud (profiles.xml); each asset is 1 MB.
        /// </summary>
        protected static Item NewItem(string name, string type, string publisher = "DemoPersona")
        {
            Item item = new Item() { Name = name, Publisher = publisher, Created = DateTime.Now, Modified = DateTime.Now };
            item.Assets.Add(new Asset() { Source = "Models/" + name + ".obj", Type = type, Size = 1048576, Created = DateTime.Now, Modified = DateTime.Now });
            return item;
        }

        protected static ItemContainer Container(params Item[] items)
        {
            return new ItemContainer() { Items = new List<Item>(items) };
        }

        protected static T Wait<T>(Action<ServiceConnectorResult> call) where T : ResponseBase
        {
            ResponseBase result = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                // The callback can run on another thread; setting the event releases the wait
                // below, and the result is cast to T only after that.
                call(delegate (ResponseBase response) { result = response; done.Set(); });
                if (!done.WaitOne(20000))
                    throw new TimeoutException();
            }
            return (T)result;
        }
    }
}
