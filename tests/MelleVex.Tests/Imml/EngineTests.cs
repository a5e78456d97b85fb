/*
 * Drives IMML scene elements against the fake engines built by Engines. Each test sets canned
 * answers in a fake's Returns by member name, hands the element the park engine, acts, and then
 * checks the element's state and the calls each fake recorded. Property reads reach the fakes as
 * get_ methods and event subscriptions as add_ methods, the accessor names C# compiles them to.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using MelleVex.Data;
using MelleVex.Data.Collections;
using MelleVex.Imml;
using MelleVex.Imml.Logging;
using MelleVex.Imml.Scene.Controls;
using MelleVex.Imml.Scene.Layout;
using Xunit;

namespace MelleVex.Tests.Imml
{
    public class EngineTests
    {
        [Fact]
        public void Model_LoadsPlaysAndSynchronisesThroughTheEngine()
        {
            Engines engines = new Engines();
            ThreadSafeDictionary<string, Animation> animations = new ThreadSafeDictionary<string, Animation>();
            animations.Add("Walk", new Animation() { Name = "Walk" });
            // The lambda receives the call's arguments and ignores them here.
            engines.Render.Returns["GetAnimations"] = (a) => animations;
            engines.Render.Returns["GetOriginalSize"] = (a) => new Vector3(2, 2, 2);
            engines.Render.Returns["get_PhysicsSimulationEnabled"] = (a) => true;
            engines.Render.Returns["GetPhysicsBodyPosition"] = (a) => new Vector3(5, 0, 0);
            Model model = ImmlElementFactory.CreateModel();
            model.SetParkEngine(engines.Engine);
            int executed = 0;
            model.Executed += (s, e) => executed++;

            // Load takes the size and animations from the render engine. Physics must be enabled
            // and movable before SynchronisePhysicsData, which, with simulation on, copies the
            // body position (5,0,0) into Position.
            model.Load();
            model.PlayAnimation("Walk", false);
            model.Animation = "Walk";
            model.Execute();
            model.Physics.Enabled = true;
            model.Physics.Movable = true;
            model.SynchronisePhysicsData();

            Assert.Equal(new Vector3(2, 2, 2), model.Size);
            Assert.False(model.LoopAnimation);
            // The first PlayAnimation call received the model itself, the animation name and the
            // loop flag false.
            Assert.Equal(new object[] { model, "Walk", false }, engines.Render.CallsTo("PlayAnimation")[0]);
            // Execute raised Executed exactly once.
            Assert.Equal(1, executed);
            Assert.Equal(new Vector3(5, 0, 0), model.Position);
        }

        [Fact]
        public void Script_Execute_ReachesTheScriptEngine()
        {
            Engines engines = new Engines();
            Script script = new Script() { Payload = "go()" };
            script.SetParkEngine(engines.Engine);
            object executedWith = null;
            script.Executed += (s, e) => executedWith = e.Value;

            // 42 is passed as the event data.
            script.Execute(this, 42);

            object[] call = engines.Script.CallsTo("Execute")[0];
            Assert.Same(script, call[0]);
            // The script engine's Execute got the script and an array whose second entry is
            // EventData carrying 42.
            Assert.Equal(42, ((EventData)((object[])call[1])[1]).Data);
            Assert.Equal(42, executedWith);
        }

        [Fact]
        public void Script_WithoutPayload_IsLoggedAndNotRun()
        {
            Engines engines = new Engines();
            // ImmlLogger's event is static, so the Guid keeps messages about other elements from
            // passing MessagesOf's name filter.
            Script script = new Script() { Name = "Empty" + Guid.NewGuid() };
            script.SetParkEngine(engines.Engine);

            List<ImmlMessage> messages = Engines.MessagesOf(script.Name, script.Execute);

            // No call at all reached the script engine.
            Assert.Empty(engines.Script.Calls);
            // Exactly one message was logged for the script, and it is an Error.
            Assert.Equal(ImmlMessageCategory.Error, Assert.Single(messages).Category);
        }

        [Fact]
        public void Texture_SecondLoad_RemovesTheFirst()
        {
            Engines engines = new Engines();
            Texture texture = new Texture();
            texture.SetParkEngine(engines.Engine);
            byte[] bytes = { 1, 2, 3 };

            texture.Load(bytes);
            texture.Load(bytes, 4, 4);

            // Before the second Load, the render engine is asked to Remove the first texture.
            Assert.Equal(new[] { "Load", "Remove", "Load" }, engines.Render.Calls.ConvertAll((c) => c.Key));
            // The first Load received the very array passed in, not a copy.
            Assert.Same(bytes, engines.Render.Calls[0].Value[1]);
        }

        [Fact]
        public void Video_AsksTheVideoEngine_UnlessDocked()
        {
            Engines engines = new Engines();
            engines.Video.Returns["GetLength"] = (a) => TimeSpan.FromSeconds(5);
            engines.Video.Returns["GetSeek"] = (a) => TimeSpan.FromSeconds(2);
            Video video = new Video();
            video.SetParkEngine(engines.Engine);
            Video docked = new Video();
            docked.SetParkEngine(engines.Engine);
            // Adding the video to a Dock is what makes it docked.
            new Dock().Add(docked);

            video.SynchroniseSeek();
            docked.SynchroniseSeek();

            Assert.Equal(TimeSpan.FromSeconds(5), video.Length);
            Assert.Equal(TimeSpan.FromSeconds(2), video.Seek);
            // The docked video's Seek stays zero although the fake would answer two seconds.
            Assert.Equal(TimeSpan.Zero, docked.Seek);
        }

        [Fact]
        public void Widget_HoldsFindsAndTransformsItsElements()
        {
            Engines engines = new Engines();
            Widget widget = new Widget() { Position = new Vector3(1, 2, 3) };
            widget.SetParkEngine(engines.Engine);
            MelleVex.Imml.Container.Widget container = new MelleVex.Imml.Container.Widget();
            widget.SetContainer(container);
            Primitive knob = new Primitive() { Name = "Knob" };
            // The knob is added after SetContainer, yet the widget's lookups below find it, so the
            // widget reads its container's current contents.
            container.Add(knob);

            // ApplyTransform copies the widget's Position to the container and sends an Update to
            // the render engine for the knob.
            widget.ApplyTransform();

            Assert.Same(knob, widget.GetElementByName("Knob"));
            Assert.True(widget.ContainsID(knob.ID));
            Assert.Equal(new[] { knob }, widget.GetElements());
            Assert.Equal(new Vector3(1, 2, 3), container.Position);
            Assert.Same(knob, engines.Render.CallsTo("Update")[0][0]);
        }

        [Fact]
        public void Widget_ContainerReadBeforeItIsSet_GetsTheEngineFromSetContainer()
        {
            Engines engines = new Engines();
            MelleVex.Imml.Container.Widget container = new MelleVex.Imml.Container.Widget();
            // The reader fills the container while no engine has been set.
            new MelleVex.Imml.IO.ImmlReader().Read("<IMML><Model Name=\"M\" /></IMML>", container);
            Widget widget = new Widget();
            widget.SetParkEngine(engines.Engine);

            // SetContainer passes the engine to the model already inside, which subscribes to
            // AnimationFinished exactly once.
            widget.SetContainer(container);

            Assert.IsType<Model>(widget.GetElementByName("M"));
            Assert.Single(engines.Render.CallsTo("add_AnimationFinished"));
        }
    }
}
