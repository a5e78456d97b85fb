/*
 * Tests the command pipeline. A CommandBuilder turns input data into a command through a type
 * mapping and fills in its data with a data builder. A binder maps command types to receivers. A
 * CommandExecuter drains a Channel of commands, calling each one's receiver with its data.
 * CommandManager holds the builder, the executer and the binder, and its CommandQueue is the
 * channel the executer drains. The nested classes are small fakes for input data, the data builder
 * and the binder.
 */
using System;
using System.Collections.Generic;
using MelleVex.FrameworkBase.Collections;
using MelleVex.FrameworkBase.Input;
using Xunit;

namespace MelleVex.Tests.FrameworkBase
{
    public class CommandTests
    {
        public enum Cmd { Jump, Fire }

        public class KeyInput : IInputCommandData<Cmd>
        {
            public Cmd CommandType { get; set; }
            public string Payload { get; set; }
        }

        class PayloadBuilder : ICommandDataBuilder<IInputCommandData<Cmd>, Cmd>
        {
            public ICommandData<object> GetCommandData(IInputCommandData<Cmd> inputData)
            {
                // The cast means input data of any other type throws InvalidCastException here.
                return new CommandData<object>(((KeyInput)inputData).Payload);
            }
        }

        class Binder : ICommandBinder<Cmd>
        {
            readonly Dictionary<Cmd, Action<object>> _Receivers = new Dictionary<Cmd, Action<object>>();
            /// <summary>
            /// Wraps a typed receiver in one that takes object and casts; a second binding for the
            /// same command type replaces the first.
            /// </summary>
            public void AddBinding<U>(Action<U> receiver, Cmd commandType) { _Receivers[commandType] = o => receiver((U)o); }
            /// <summary>
            /// The dictionary indexer throws KeyNotFoundException for a command type that has no
            /// binding.
            /// </summary>
            public Action<object> GetReceiver(Cmd commandType) { return _Receivers[commandType]; }
            public void ClearBindings() { _Receivers.Clear(); }
            public void RemoveBinding(Cmd commandType) { _Receivers.Remove(commandType); }
            public bool HasReceiver(Cmd commandType) { return _Receivers.ContainsKey(commandType); }
        }

        [Fact]
        public void CommandsBuiltFromInputAreExecuted()
        {
            var received = new List<string>();
            var binder = new Binder();
            binder.AddBinding<string>(p => received.Add("jump " + p), Cmd.Jump);
            binder.AddBinding<string>(p => received.Add("fire " + p), Cmd.Fire);

            var builder = new CommandBuilder<Command<Cmd>, Cmd>(new PayloadBuilder()) { Binder = binder };
            // Without this mapping Build returns null, as UnmappedInputBuildsNothing shows.
            builder.AddMapping(typeof(KeyInput), typeof(Command<Cmd>));
            var manager = new CommandManager<Command<Cmd>, Cmd>(builder,
                new CommandExecuter<Command<Cmd>, Cmd>(new Channel<Command<Cmd>>(), binder), binder);

            // The builder uses the input's CommandType and Payload, so this command carries Jump
            // with "high" as its data.
            manager.CommandQueue.Put(manager.CommandBuilder.Build(new KeyInput { CommandType = Cmd.Jump, Payload = "high" }));
            manager.CommandQueue.Put(manager.CommandBuilder.Build(new KeyInput { CommandType = Cmd.Fire, Payload = "twice" }));
            // One Execute call drains the queue in put order, which gives the expected order of
            // received and an empty queue.
            manager.CommandExecuter.Execute();

            Assert.Equal(new[] { "jump high", "fire twice" }, received);
            Assert.Equal(0, manager.CommandQueue.Count);
        }

        [Fact]
        public void UnmappedInputBuildsNothing()
        {
            var builder = new CommandBuilder<Command<Cmd>, Cmd>(new PayloadBuilder(), new Binder());

            Assert.Null(builder.Build(new KeyInput { CommandType = Cmd.Jump }));
        }

        [Fact]
        public void ExecuterBindsUnboundCommandsAndSkipsFailingOnes()
        {
            var received = new List<object>();
            var binder = new Binder();
            // Only Fire has a receiver, so the Jump command has nothing to call.
            binder.AddBinding<object>(received.Add, Cmd.Fire);
            var queue = new Channel<Command<Cmd>>();
            queue.Put(new Command<Cmd> { Type = Cmd.Jump });
            queue.Put(new Command<Cmd>(null, new CommandData<object>("shot")) { Type = Cmd.Fire });

            new CommandExecuter<Command<Cmd>, Cmd>(queue, binder).Execute();

            // The Jump command produces nothing and does not stop the Fire command after it from
            // being delivered.
            Assert.Equal(new object[] { "shot" }, received);
        }

        [Fact]
        public void CommandWithoutReceiverDoesNothing()
        {
            // A command built with no receiver or data must not throw on Execute.
            new Command<Cmd>().Execute();
        }
    }
}
