// Stand-in for FishNet (networking library): one end of a TCP connection. Frames are a 4-byte
// little-endian length and the payload; writes are locked so any thread may send.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Net.Sockets;

namespace FishNet.Connection
{
    public class NetworkConnection
    {
        private const int MaxFrame = 64 * 1024 * 1024;
        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly object sendLock = new object();
        private volatile bool active = true;

        internal NetworkConnection(int clientId, TcpClient client)
        {
            ClientId = clientId;
            this.client = client;
            client.NoDelay = true;
            stream = client.GetStream();
        }

        /// <summary>The server's number for this client (-1 on the client's own end).</summary>
        public int ClientId { get; }

        public bool IsActive => active;

        internal bool Send(byte[] payload)
        {
            byte[] header = new byte[4];
            BinaryPrimitives.WriteInt32LittleEndian(header, payload.Length);
            lock (sendLock)
            {
                if (!active)
                    return false;
                try
                {
                    stream.Write(header);
                    stream.Write(payload);
                    return true;
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException)
                {
                    Close();
                    return false;
                }
            }
        }

        /// <summary>The next frame's payload, or null once the connection has ended.</summary>
        internal byte[] Receive()
        {
            try
            {
                byte[] header = new byte[4];
                stream.ReadExactly(header);
                int length = BinaryPrimitives.ReadInt32LittleEndian(header);
                if (length < 0 || length > MaxFrame)
                    throw new IOException($"Bad frame length {length}.");
                byte[] payload = new byte[length];
                stream.ReadExactly(payload);
                return payload;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException || e is InvalidOperationException)
            {
                Close();
                return null;
            }
        }

        internal void Close()
        {
            active = false;
            client.Close();
        }

        public override string ToString() => $"NetworkConnection {ClientId}";
    }
}
