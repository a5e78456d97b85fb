/*
 * Turns data-layer elements into proxy wrappers and back, keeping one proxy per element ID in a
 * static cache so that repeated requests return the same instance. CreateProxy takes a lock and
 * returns a cached proxy when the ID is known. Otherwise it tests the element's runtime type in a
 * fixed order and hands it to the matching creator, which builds the proxy, stores the element in
 * InternalElement and caches it under the ID. Private creators skip the cache check and depend on
 * CreateProxy having made it under the lock, while the public and internal creators check the
 * cache themselves. ExtractElement reverses the mapping, and GetType reports the wrapped element's
 * type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using __ImmlContainer = MelleVex.Imml.Container;
using __ImmlLayout = MelleVex.Imml.Scene.Layout;
using __ImmlControls = MelleVex.Imml.Scene.Controls;
using __ImmlTimers = MelleVex.Imml.Scene.Timers;
using MelleVex.Data;
using MelleVex.Imml.Proxy;
using MelleVex.Imml.Scene.Layout;
using MelleVex.Imml.Scene.Controls;
using MelleVex.Data.Collections;

namespace MelleVex.Imml.Proxy
{
    public static class ElementProxyFactory
    {
        /// <summary>
        /// Keyed by element ID alone and shared by all callers; this class adds entries but never
        /// removes them.
        /// </summary>
        private static ThreadSafeDictionary<string, ImmlElement> _ProxyCache;
        /// <summary>
        /// Guards the check-then-add sequence in CreateProxy and CreateNetworkProxy, so two threads
        /// asking for the same ID cannot both build a proxy.
        /// </summary>
        private readonly static Object _ProxyLock;
        /// <summary>
        /// Runs once before the first use of the class, so both fields are set before any creator
        /// reads them.
        /// </summary>
        static ElementProxyFactory()
        {
            _ProxyLock = new Object();
            _ProxyCache = new ThreadSafeDictionary<string, ImmlElement>();
        }

        /// <summary>
        /// Extracts an ImmlElement of an element from a proxy element
        /// </summary>
        /// <param name="proxyElement">A proxy element</param>
        /// <returns>Returns the ImmlElement of the element</returns>
        public static MelleVex.Data.ImmlElement ExtractElement(ImmlElement proxyElement)
        {
            // Returns the element the proxy wraps, the reverse of CreateProxy; a cached proxy
            // gives back the element it was built for.
            return proxyElement.InternalElement;
        }

        /// <summary>
        /// Create an element proxy from an element
        /// </summary>
        /// <param name="element">Element to create the proxy from</param>
        /// <returns>Returns the element proxy</returns>
        public static Proxy.ImmlElement CreateProxy(MelleVex.Data.ImmlElement element)
        {
            // The lock is held across the whole type dispatch, so the private creators'
            // unconditional cache Add happens in the same critical section as this check.
            lock (_ProxyLock)
            {
                // Lookup is by ID alone: a different element that carries an already cached ID
                // receives the existing proxy, whatever its type.
                if (_ProxyCache.ContainsKey(element.ID))
                {
                    return _ProxyCache[element.ID];
                }
                else if (element is __ImmlControls.Model)
                {
                    // Type tests run top to bottom and the first match wins, so if a listed type
                    // derives from one tested earlier it has to sit above its base, or it will get
                    // the base's proxy.
                    return CreateModelProxy(element as __ImmlControls.Model);
                }

                else if (element is __ImmlTimers.Timeline)
                {
                    return CreateTimelineProxy(element as __ImmlTimers.Timeline);
                }

                else if (element is __ImmlControls.Camera)
                {
                    return CreateCameraProxy(element as __ImmlControls.Camera);
                }
                else if (element is __ImmlLayout.Dock)
                {
                    return CreateDockProxy(element as __ImmlLayout.Dock);
                }
                else if (element is __ImmlControls.Light)
                {
                    return CreateLightProxy(element as __ImmlControls.Light);
                }
                else if (element is __ImmlControls.Plugin)
                {
                    return CreatePluginProxy(element as __ImmlControls.Plugin);
                }
                else if (element is __ImmlControls.Portal)
                {
                    return CreatePortalProxy(element as __ImmlControls.Portal);
                }
                else if (element is __ImmlControls.Primitive)
                {
                    return CreatePrimitiveProxy(element as __ImmlControls.Primitive);
                }
                else if (element is __ImmlControls.Script)
                {
                    return CreateScriptProxy(element as __ImmlControls.Script);
                }
                else if (element is __ImmlControls.Shader)
                {
                    return CreateShaderProxy(element as __ImmlControls.Shader);
                }
                else if (element is __ImmlControls.Background)
                {
                    return CreateSkyProxy(element as __ImmlControls.Background);
                }
                else if (element is __ImmlControls.Sound)
                {
                    return CreateSoundProxy(element as __ImmlControls.Sound);
                }
                else if (element is __ImmlControls.Text)
                {
                    return CreateTextProxy(element as __ImmlControls.Text);
                }
                else if (element is __ImmlControls.Video)
                {
                    return CreateVideoProxy(element as __ImmlControls.Video);
                }
                else if (element is __ImmlControls.Widget)
                {
                    return CreateWidgetProxy(element as __ImmlControls.Widget);
                }
                else if (element is __ImmlControls.Web)
                {
                    return CreateWebProxy(element as __ImmlControls.Web);
                }
                else if (element is MelleVex.Data.Network)
                {
                    // This is the only public creator besides CreateProxy. It checks the cache
                    // itself and takes the lock again.
                    return CreateNetworkProxy(element as MelleVex.Data.Network);
                }
                else if (element is MelleVex.Imml.Scene.Timers.ExecuteEvent)
                {
                    return CreateExecuteEventProxy(element as MelleVex.Imml.Scene.Timers.ExecuteEvent);
                }
                else if (element is MelleVex.Data.Interaction)
                {
                    return CreateInteractionProxy(element as MelleVex.Data.Interaction);
                }
                else if (element is MelleVex.Imml.Scene.Timers.KeyframeEvent)
                {
                    return CreateKeyframeEventProxy(element as MelleVex.Imml.Scene.Timers.KeyframeEvent);
                }
                else if (element is MelleVex.Imml.Scene.Timers.PropertyEvent)
                {
                    return CreatePropertyEventProxy(element as MelleVex.Imml.Scene.Timers.PropertyEvent);
                }
                else if (element is MelleVex.Data.NetworkFilter)
                {
                    return CreateNetworkFilterProxy(element as MelleVex.Data.NetworkFilter);
                }
                else if (element is MelleVex.Data.Parameter)
                {
                    return CreateParameterProxy(element as MelleVex.Data.Parameter);
                }
                else if (element is MelleVex.Data.Physics)
                {
                    return CreatePhysicsProxy(element as MelleVex.Data.Physics);
                }
                else if (element is MelleVex.Data.Trigger)
                {
                    return CreateTriggerProxy(element as MelleVex.Data.Trigger);
                }
                else if (element is MelleVex.Imml.Scene.Layout.Stack)
                {
                    return CreateStackProxy(element as MelleVex.Imml.Scene.Layout.Stack);
                }
                else if (element is __ImmlContainer.ImmlDocument)
                {
                    return CreateDocumentProxy(element as __ImmlContainer.ImmlDocument);
                }
                else
                {
                    // An unlisted type, including Texture, Material and MaterialGroup, which have
                    // creators reachable only by direct calls, gets null and nothing is cached, so
                    // each later call repeats the whole type scan.
                    return null;
                }
            }
        }

        public static NetworkProxy CreateNetworkProxy(MelleVex.Data.Network network)
        {
            // This duplicates the cache check, under the same lock, so the method also works when
            // called outside CreateProxy.
            lock (_ProxyLock)
            {
                // When reached from CreateProxy the lock is taken again on the same thread; C#
                // locks are re-entrant, so this does not block. A cached entry of another proxy
                // type under this ID comes back as null through the as cast.
                if (_ProxyCache.ContainsKey(network.ID))
                {
                    return _ProxyCache[network.ID] as NetworkProxy;
                }
                NetworkProxy np = new NetworkProxy();
                np.InternalElement = network;
                // Cached before returning so the next request for this ID, through either entry
                // point, finds it.
                _ProxyCache.Add(network.ID, np);
                return np;
            }
        }

        /// <summary>
        /// Like the other private creators, adds to the cache without a check of its own; it is
        /// reached only from CreateProxy, after that method's cache miss and under its lock.
        /// </summary>
        private static TriggerProxy CreateTriggerProxy(global::MelleVex.Data.Trigger trigger)
        {
            TriggerProxy triggerProxy = new TriggerProxy();

            triggerProxy.InternalElement = trigger;
            _ProxyCache.Add(trigger.ID, triggerProxy);
            return triggerProxy;
        }

        private static PropertyEventProxy CreatePropertyEventProxy(global::MelleVex.Imml.Scene.Timers.PropertyEvent propertyEvent)
        {
            PropertyEventProxy propertyEventProxy = new PropertyEventProxy();

            propertyEventProxy.InternalElement = propertyEvent;
            _ProxyCache.Add(propertyEvent.ID, propertyEventProxy);
            return propertyEventProxy;
        }

        /// <summary>
        /// Internal, so it can be called outside CreateProxy; it checks the cache itself but takes
        /// no lock, and only calls coming through CreateProxy are covered by _ProxyLock.
        /// </summary>
        internal static PhysicsProxy CreatePhysicsProxy(MelleVex.Data.Physics physics)
        {
            if (_ProxyCache.ContainsKey(physics.ID))
            {
                // A direct cast, unlike the as casts elsewhere: an entry of another proxy type
                // under this ID throws InvalidCastException instead of returning null.
                return (PhysicsProxy)_ProxyCache[physics.ID];
            }
            PhysicsProxy physicsProxy = new PhysicsProxy();

            physicsProxy.InternalElement = physics;
            _ProxyCache.Add(physics.ID, physicsProxy);
            return physicsProxy;
        }

        private static ParameterProxy CreateParameterProxy(global::MelleVex.Data.Parameter parameter)
        {
            ParameterProxy parameterProxy = new ParameterProxy();

            parameterProxy.InternalElement = parameter;
            _ProxyCache.Add(parameter.ID, parameterProxy);
            return parameterProxy;
        }

        private static NetworkFilterProxy CreateNetworkFilterProxy(global::MelleVex.Data.NetworkFilter networkFilter)
        {
            NetworkFilterProxy networkFilterProxy = new NetworkFilterProxy();
            networkFilterProxy.InternalElement = networkFilter;
            _ProxyCache.Add(networkFilter.ID, networkFilterProxy);
            return networkFilterProxy;
        }

        private static KeyframeEventProxy CreateKeyframeEventProxy(global::MelleVex.Imml.Scene.Timers.KeyframeEvent keyframeEvent)
        {
            KeyframeEventProxy keyframeEventProxy = new KeyframeEventProxy();

            keyframeEventProxy.InternalElement = keyframeEvent;
            _ProxyCache.Add(keyframeEvent.ID, keyframeEventProxy);
            return keyframeEventProxy;
        }

        private static InteractionProxy CreateInteractionProxy(global::MelleVex.Data.Interaction interaction)
        {
            InteractionProxy interactionProxy = new InteractionProxy();

            interactionProxy.InternalElement = interaction;
            _ProxyCache.Add(interaction.ID, interactionProxy);
            return interactionProxy;
        }

        private static ExecuteEventProxy CreateExecuteEventProxy(global::MelleVex.Imml.Scene.Timers.ExecuteEvent executeEvent)
        {
            ExecuteEventProxy executeEventProxy = new ExecuteEventProxy();

            executeEventProxy.InternalElement = executeEvent;
            _ProxyCache.Add(executeEvent.ID, executeEventProxy);
            return executeEventProxy;
        }

        private static ImmlDocumentProxy CreateDocumentProxy(__ImmlContainer.ImmlDocument document)
        {
            ImmlDocumentProxy immlDocProxy = new ImmlDocumentProxy();

            immlDocProxy.InternalElement = document;
            _ProxyCache.Add(document.ID, immlDocProxy);
            return immlDocProxy;
        }

        private static WidgetProxy CreateWidgetProxy(__ImmlControls.Widget widget)
        {
            WidgetProxy widgetProxy = new WidgetProxy();

            widgetProxy.InternalElement = widget;
            _ProxyCache.Add(widget.ID, widgetProxy);
            return widgetProxy;
        }

        private static WebProxy CreateWebProxy(__ImmlControls.Web web)
        {
            WebProxy webProxy = new WebProxy();

            webProxy.InternalElement = web;
            _ProxyCache.Add(web.ID, webProxy);
            return webProxy;
        }

        private static Proxy.ImmlElement CreateStackProxy(__ImmlLayout.Stack stack)
        {
            StackProxy stackProxy = new StackProxy();

            stackProxy.InternalElement = stack;
            _ProxyCache.Add(stack.ID, stackProxy);
            return stackProxy;
        }

        private static TextProxy CreateTextProxy(__ImmlControls.Text text)
        {
            TextProxy textProxy = new TextProxy();

            textProxy.InternalElement = text;
            _ProxyCache.Add(text.ID, textProxy);
            return textProxy;
        }

        /// <summary>
        /// No CreateProxy branch leads here, so only direct calls reach it; like the other internal
        /// creators it checks the cache but does not lock.
        /// </summary>
        internal static TextureProxy CreateTextureProxy(__ImmlControls.Texture texture)
        {
            if (_ProxyCache.ContainsKey(texture.ID))
            {
                return _ProxyCache[texture.ID] as TextureProxy;
            }
            TextureProxy textureProxy = new TextureProxy();

            textureProxy.InternalElement = texture;
            _ProxyCache.Add(texture.ID, textureProxy);
            return textureProxy;
        }

        private static DockProxy CreateDockProxy(__ImmlLayout.Dock dock)
        {
            DockProxy dockProxy = new DockProxy();

            dockProxy.InternalElement = dock;
            _ProxyCache.Add(dock.ID, dockProxy);
            return dockProxy;
        }

        private static SoundProxy CreateSoundProxy(__ImmlControls.Sound sound)
        {
            var soundProxy = new SoundProxy();

            soundProxy.InternalElement = sound;
            _ProxyCache.Add(sound.ID, soundProxy);
            return soundProxy;
        }

        private static SkyProxy CreateSkyProxy(__ImmlControls.Background sky)
        {
            SkyProxy skyProxy = new SkyProxy();

            skyProxy.InternalElement = sky;
            _ProxyCache.Add(sky.ID, skyProxy);
            return skyProxy;
        }

        /// <summary>
        /// Reached both from CreateProxy's Shader branch, inside the lock, and by direct calls
        /// without it; on the first route this check repeats one already made.
        /// </summary>
        internal static ShaderProxy CreateShaderProxy(__ImmlControls.Shader shader)
        {
            if (_ProxyCache.ContainsKey(shader.ID))
            {
                return _ProxyCache[shader.ID] as ShaderProxy;
            }
            ShaderProxy shaderProxy = new ShaderProxy();

            shaderProxy.InternalElement = shader;
            _ProxyCache.Add(shader.ID, shaderProxy);
            return shaderProxy;
        }

        /// <summary>
        /// Has the same two routes as CreateShaderProxy; a cached entry of another type under this
        /// ID comes back as null through the as cast.
        /// </summary>
        internal static VideoProxy CreateVideoProxy(__ImmlControls.Video video)
        {
            if (_ProxyCache.ContainsKey(video.ID))
            {
                return _ProxyCache[video.ID] as VideoProxy;
            }
            VideoProxy videoProxy = new VideoProxy();

            videoProxy.InternalElement = video;
            _ProxyCache.Add(video.ID, videoProxy);
            return videoProxy;
        }

        private static ScriptProxy CreateScriptProxy(__ImmlControls.Script script)
        {
            ScriptProxy scriptProxy = new ScriptProxy();

            scriptProxy.InternalElement = script;
            _ProxyCache.Add(script.ID, scriptProxy);
            return scriptProxy;
        }

        private static PrimitiveProxy CreatePrimitiveProxy(__ImmlControls.Primitive primitive)
        {
            PrimitiveProxy primitiveProxy = new PrimitiveProxy();

            primitiveProxy.InternalElement = primitive;
            _ProxyCache.Add(primitive.ID, primitiveProxy);
            return primitiveProxy;
        }

        private static PortalProxy CreatePortalProxy(__ImmlControls.Portal portal)
        {
            PortalProxy portalProxy = new PortalProxy();

            portalProxy.InternalElement = portal;
            _ProxyCache.Add(portal.ID, portalProxy);
            return portalProxy;
        }

        private static CameraProxy CreateCameraProxy(__ImmlControls.Camera camera)
        {
            CameraProxy cameraProxy = new CameraProxy();

            cameraProxy.InternalElement = camera;
            _ProxyCache.Add(camera.ID, cameraProxy);
            return cameraProxy;
        }

        private static ModelProxy CreateModelProxy(__ImmlControls.Model model)
        {
            ModelProxy modelProxy = new ModelProxy();

            modelProxy.InternalElement = model;
            _ProxyCache.Add(model.ID, modelProxy);
            return modelProxy;
        }

        private static LightProxy CreateLightProxy(__ImmlControls.Light light)
        {
            LightProxy lightProxy = new LightProxy();

            lightProxy.InternalElement = light;
            _ProxyCache.Add(light.ID, lightProxy);
            return lightProxy;
        }

        private static TimelineProxy CreateTimelineProxy(__ImmlTimers.Timeline timeline)
        {
            TimelineProxy timelineProxy = new TimelineProxy();

            timelineProxy.InternalElement = timeline;
            _ProxyCache.Add(timeline.ID, timelineProxy);
            return timelineProxy;
        }

        private static PluginProxy CreatePluginProxy(__ImmlControls.Plugin plugin)
        {
            PluginProxy pluginProxy = new PluginProxy();

            pluginProxy.InternalElement = plugin;
            _ProxyCache.Add(plugin.ID, pluginProxy);
            return pluginProxy;
        }

        /// <summary>
        /// Reached only by direct calls; keyed by the material's ID, so a material and any other
        /// element with that ID share one cache slot.
        /// </summary>
        internal static MaterialProxy CreateMaterialProxy(MelleVex.Data.Material material)
        {
            if (_ProxyCache.ContainsKey(material.ID))
            {
                return _ProxyCache[material.ID] as MaterialProxy;
            }
            MaterialProxy materialProxy = new MaterialProxy();

            materialProxy.InternalElement = material;
            _ProxyCache.Add(material.ID, materialProxy);
            return materialProxy;
        }

        /// <summary>
        /// Keys on ID, which MaterialGroup does not declare itself, not on its integer Id property
        /// that starts at -1.
        /// </summary>
        internal static  MaterialGroupProxy CreateMaterialGroupProxy(MaterialGroup materialGroup)
        {
            if (_ProxyCache.ContainsKey(materialGroup.ID))
            {
                return _ProxyCache[materialGroup.ID] as MaterialGroupProxy;
            }
            MaterialGroupProxy materialGroupProxy = new MaterialGroupProxy();

            materialGroupProxy.InternalElement = materialGroup;
            _ProxyCache.Add(materialGroup.ID, materialGroupProxy);
            return materialGroupProxy;
        }

        /// <summary>
        /// Determines the type of element represented by the proxy.
        /// </summary>
        /// <param name="e">The element proxy</param>
        /// <returns>Returns the type of element represented by the proxy</returns>
        public static ElementType GetType(Proxy.ImmlElement e)
        {
            // Passes the wrapped element to ImmlElementFactory, so the result follows the
            // element's type, not the proxy class.
            return MelleVex.Imml.Proxy.ImmlElementFactory.GetType(e.InternalElement);
        }
    }
}
