using System;
using System.Configuration;
using System.IO;
using System.Linq;
using ImmlPad.Renderer;
using MelleVex.Data;
using MelleVex.Imml.Container;
using MelleVex.Imml.IO;
using MelleVex.Imml.Scene.Controls;
using SlimDX;
using SlimDX.Direct3D9;
using VpwsServer;
using Xunit;
using DirectXRenderer = ImmlPad.Renderer.DirectX.Renderer;

namespace MelleVex.Tests.ImmlPad
{
    /// <summary>
    /// Runs ImmlPad's code in an application domain of its own, which reads its settings from this
    /// assembly's config (App.config: ServiceUri). In the test domain mono's HttpUtility, once other
    /// tests used it, has put the web configuration in place of the application's.
    /// </summary>
    public class Isolated : MarshalByRefObject
    {
        private static string Console(Action action)
        {
            TextWriter original = System.Console.Out;
            StringWriter output = new StringWriter();
            System.Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                System.Console.SetOut(original);
            }
            return output.ToString();
        }

        private static ImmlDocument Read(string imml)
        {
            ImmlDocument document = new ImmlDocument();
            new ImmlReader().Read(imml, document);
            return document;
        }

        /// <summary>
        /// Loads the document and renders a frame; returns the renderer's component count and what the device drew.
        /// </summary>
        public string LoadAndRender(string imml)
        {
            DirectXRenderer renderer = new DirectXRenderer() { Device = new Device() };
            string output = Console(() =>
            {
                using (ImmlLoader loader = new ImmlLoader(renderer))
                {
                    loader.Load(Read(imml));
                    renderer.Render();
                }
            });
            return renderer.Components.Count + "\n" + output;
        }

        public string Main(string path)
        {
            int exit = -1;
            string output = Console(() => exit = global::ImmlPad.Program.Main(new[] { path }));
            return exit + "\n" + output;
        }
    }

    /// <summary>
    /// The stand-in catalogue service on the port of the ServiceUri setting, holding the items of its
    /// items.xml, and a domain to run ImmlPad in.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        public readonly CatalogueService Service = new CatalogueService() { Log = new StringWriter() };
        public readonly AppDomain Domain = AppDomain.CreateDomain("ImmlPad", null, AppDomain.CurrentDomain.SetupInformation);
        public readonly Isolated ImmlPad;

        public ServiceFixture()
        {
            ImmlPad = (Isolated)Domain.CreateInstanceAndUnwrap(typeof(Isolated).Assembly.FullName, typeof(Isolated).FullName);
            string serviceUri = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["ServiceUri"].Value;
            Service.Start(new Uri(serviceUri).Port);
            Service.Catalogue.LoadItems(Path.Combine(CatalogueService.DefaultDataFolder, "items.xml"), Service.FilesUri);
        }

        public void Dispose()
        {
            Service.Stop();
            AppDomain.Unload(Domain);
        }
    }

    [CollectionDefinition("ImmlPad")]
    public class ImmlPadCollection : ICollectionFixture<ServiceFixture> { }

    /// <summary>
    /// The stand-in device writes what it draws to the console, so these tests read the console.
    /// </summary>
    [Collection("ImmlPad")]
    public class ImmlPadTests
    {
        private readonly ServiceFixture _Fixture;

        public ImmlPadTests(ServiceFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void Load_PrimitivesReachRendererWithSizes_AndFrameDrawsThem()
        {
            string output = _Fixture.ImmlPad.LoadAndRender("<IMML><Primitive Type=\"Box\" Size=\"1,2,3\" /><Primitive Type=\"Cone\" Size=\"2,3,2\" /></IMML>");

            Assert.StartsWith("2\n", output);
            Assert.Contains("Mesh.DrawSubset 0 of Box width 1 height 2 depth 3", output);
            Assert.Contains("Mesh.DrawSubset 0 of Cylinder radius1 0.01 radius2 1 length 3", output);
            Assert.True(output.IndexOf("Device.BeginScene") < output.IndexOf("Mesh.DrawSubset"));
            Assert.True(output.LastIndexOf("Mesh.DrawSubset") < output.IndexOf("Device.EndScene"));
        }

        [Fact]
        public void Load_UnknownPrimitiveType_IsRefusedAndSceneUnchanged()
        {
            DirectXRenderer renderer = new DirectXRenderer() { Device = new Device() };
            renderer.Load(new Primitive() { Type = PrimitiveType.Box, Size = new Vector3(1) });

            Assert.Throws<Exception>(() => renderer.Load(new Primitive() { Type = PrimitiveType.Plane, Size = new Vector3(1) }));
            Assert.Single(renderer.Components);
        }

        [Fact]
        public void Main_OnSample_DrawsEveryPrimitive_AndClosesOnceTheModelIsDownloaded()
        {
            StringWriter log = (StringWriter)_Fixture.Service.Log;
            Func<int> served = () => log.ToString().Split('\n').Count(l => l.StartsWith("GET /files/models/tree.obj 200"));
            int servedBefore = served();

            string output = _Fixture.ImmlPad.Main(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.imml"));

            Assert.StartsWith("0\n", output);
            Assert.Equal(4, output.Split('\n').Count(l => l.StartsWith("Mesh.DrawSubset")));
            Assert.Contains("GET /get.vpws 200", log.ToString());
            Assert.Equal(servedBefore + 1, served());
            Assert.StartsWith("1\n", _Fixture.ImmlPad.Main("missing.imml"));
        }
    }
}
