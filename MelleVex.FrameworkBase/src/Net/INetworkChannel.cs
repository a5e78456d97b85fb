/*
 * Declares a disposable, named channel for NetworkMessage traffic: sends go to the host, to one
 * recipient id, or to all by broadcast, and arrivals surface through MessageReceived with a string
 * alias.
 */
using MelleVex.FrameworkBase.ComponentModel;

namespace MelleVex.FrameworkBase.Net
{
    public interface INetworkChannel : System.IDisposable
    {
        void OnMessageReceived(string alias, NetworkMessage networkMessage);

        event Event<string, NetworkMessage> MessageReceived;

        bool IsReliable { get; }

        bool IsOrdered { get; }

        string Name { get; }

        NetworkChannel Channel { get; }

        short Id { get; set; }

        /// <summary>
        /// Both byte counters have setters, so callers can reset them, for example to zero between
        /// measurements.
        /// </summary>
        long BytesSent { get; set; }

        long BytesReceived { get; set; }

        void SendMessageToHost(NetworkMessage message);

        void SendMessage(string recipientId, NetworkMessage msg);

        void SendMessage(NetworkMessage msg);

        void BroadcastMessage(NetworkMessage msg);

        /// <summary>
        /// Updates this instance.
        /// </summary>
        /// <returns>The total amount of bytes being read or written</returns>
        int Update();

        void Clear();
    }
}
