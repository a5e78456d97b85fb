/*
 * Walks an IMML document's element tree and passes each scene element to a render engine. Nested
 * element collections are searched depth-first. Primitives, cameras, lights and sounds go straight
 * to the renderer. A model with a source is looked up through a service connector, and the
 * download engine then fetches the address of its asset, reporting back through callbacks. The
 * constructor sets up the download engine and logs in to the service before any Load call, and
 * Remove hands the whole document to the renderer.
 */
using System;
using System.IO;

using MelleVex.Common;
using MelleVex.Common.Content;
using MelleVex.Data;
using MelleVex.Imml.Container;
using MelleVex.Imml.Scene.Controls;
using MelleVex.Vallerel;
using MelleVex.Vallerel.VPWS;
using MelleVex.Vallerel.VPWS.Request;
using MelleVex.Vallerel.VPWS.Response;

namespace ImmlPad.Renderer
{
    /// <summary>
    /// Renders an IMML document to a RenderEngine
    /// </summary>
    public class ImmlLoader : IDisposable
    {

        private IRenderEngine _Renderer;               // The renderer
        private DownloadEngine _DownloadEngine;        // A download engine for remote IMML and 3D models

        private ServiceConnector _ServiceConnector;


        /// <summary>
        /// Constructor
        /// </summary>
        public ImmlLoader(IRenderEngine renderer)
        {
            _Renderer = renderer;
            _DownloadEngine = new DownloadEngine(MelleVex.Common.IO.Web.GetProxy());
            // A service session is opened here, before any document loads, so every model lookup
            // reuses this one connector.
            // The service address is the ServiceUri app setting, this address when it is not set.
            _ServiceConnector = new ServiceConnector(System.Configuration.ConfigurationManager.AppSettings["ServiceUri"] ?? "http://content.mellevex.com/MelleVexWS", "Browser", new Version(0, 95));
            _ServiceConnector.Login(new LoginRequest("guest", ServiceConnector.HashPassword("guest"), "mellevex"));
        }


        /// <summary>
        /// Loads a document
        /// </summary>
        public void Load(ImmlDocument document)
        {
            _LoadCollection(document);
        }

        /// <summary>
        /// Recursion runs before the type tests below, so a collection's children reach the
        /// renderer before the collection itself is checked. For example, a group holding one light
        /// loads the light, and then the group matches no type and is skipped.
        /// </summary>
        private void _LoadCollection(ImmlElementCollection collection)
        {
            foreach (ImmlElement element in collection.Elements)
            {
                if (element is ImmlElementCollection)
                {
                    // Collections with no child elements are not descended into.
                    if ((element as ImmlElementCollection).HasChildElements)
                        _LoadCollection(element as ImmlElementCollection);
                }
                // Only the first matching type is loaded, and elements of any other type are
                // ignored.
                if (element is Primitive)
                    _Load(element as Primitive);
                else if (element is Model)
                    _Load(element as Model);
                else if (element is Camera)
                    _Load(element as Camera);
                else if (element is Light)
                    _Load(element as Light);
                else if (element is MelleVex.Imml.Scene.Controls.Sound)
                    _Load(element as MelleVex.Imml.Scene.Controls.Sound);
            }
        }

        private void _Load(MelleVex.Imml.Scene.Controls.Sound sound)
        {
            _Renderer.Load(sound);
        }

        private void _Load(Light light)
        {
            _Renderer.Load(light);
        }

        private void _Load(Camera camera)
        {
            _Renderer.Load(camera);
        }

        private void _Load(Model model)
        {
            // A model with a null or empty source makes no service request.
            if (String.IsNullOrEmpty(model.Source))
                return;

            // Only sources the connector accepts as service requests are fetched, and other models
            // are left alone by this method.
            if (_ServiceConnector.IsValidServiceRequest(model.Source))
            {
                var response = _ServiceConnector.Get(new GetRequest(model.Source));
                // The download address is the source of the first asset on the returned item.
                _DownloadEngine.Download(response.Item.Assets[0].Source, _ModelDownloadStatusHandler, _ModelDownloadResultHandler);
            }
        }

        private void _ModelDownloadStatusHandler(string remoteAddress, double percentage)
        {
        }

        private void _ModelDownloadResultHandler(bool succeeded, string remoteAddress, MemoryStream memoryStream)
        {
        }

        private void _Load(Primitive primitive)
        {
            _Renderer.Load(primitive);
        }

        /// <summary>
        /// Unloads a document
        /// </summary>
        public void Remove(ImmlDocument document)
        {
            // Removal is one call for the whole document, not a walk through each element as in
            // Load.
            _Renderer.RemoveCollection(document);
        }

        public void Dispose()
        {
            // Releases the download engine created in the constructor.
            if (_DownloadEngine != null)
                _DownloadEngine.Dispose();
        }

    }

}
