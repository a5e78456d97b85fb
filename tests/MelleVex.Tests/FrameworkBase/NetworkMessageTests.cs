/*
 * Checks that a NetworkMessage written field by field can be rebuilt from its bytes with a sender
 * attached and read back in the same order. It also checks that a read longer than the remaining
 * data fails without moving the read position.
 */
using System;
using MelleVex.FrameworkBase.Math;
using MelleVex.FrameworkBase.Net;
using Xunit;

namespace MelleVex.Tests.FrameworkBase
{
    public class NetworkMessageTests
    {
        [Fact]
        public void MessageRoundTripsThroughItsBytes()
        {
            // The ID set here travels in the bytes and is restored by the byte-array constructor.
            var message = new NetworkMessage { ID = 42 };
            message.WriteInt(-7);
            message.WriteString("abc");
            message.WriteFloat(1.5f);
            message.WriteDouble(2.25);
            message.WriteVector(new Vector3(1, 2, 3));
            message.WriteBool(true);
            message.WriteByte(9);
            message.WriteBytes(new byte[] { 4, 5 });

            // The second argument becomes Sender and is not part of the bytes.
            var read = new NetworkMessage(message.GetBytes(), "alice");

            Assert.Equal(42, read.ID);
            Assert.Equal("alice", read.Sender);
            Assert.Equal(message.Length, read.Length);
            Assert.Equal(-7, read.ReadInt());
            // The caller supplies the string's length, 3. The test writes no length before the
            // string.
            Assert.Equal("abc", read.ReadString(3));
            Assert.Equal(1.5f, read.ReadFloat());
            Assert.Equal(2.25, read.ReadDouble());
            Assert.Equal(new Vector3(1, 2, 3), read.ReadVector());
            Assert.True(read.ReadBool());
            Assert.Equal(9, read.ReadByte());
            Assert.Equal(new byte[] { 4, 5 }, read.ReadBytes(2));
            // Position reaches Length only once every written byte has been read.
            Assert.Equal(read.Length, read.Position);
        }

        [Fact]
        public void ReadingPastTheEndThrows()
        {
            var message = new NetworkMessage();
            message.WriteByte(1);

            // One byte is too short for an int. Assert.Throws requires exactly ArgumentException,
            // not a subclass.
            Assert.Throws<ArgumentException>(() => message.ReadInt());
            // The failed read leaves Position at 0, so nothing was consumed.
            Assert.Equal(0, message.Position);
        }
    }
}
