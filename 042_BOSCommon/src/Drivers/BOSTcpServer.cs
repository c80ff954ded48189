using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;

namespace BOSCommon.Drivers
{
    /// <summary>
    /// TCP listener for a device that connects to the server: each accepted client is served on its
    /// own thread by <see cref="BeginWebReceive"/> and closed when it returns.
    /// </summary>
    public abstract partial class BOSTcpServer
    {
        private readonly NodeBase mDevice;
        private readonly int mRequestedPort;
        private TcpListener mListener;
        private Thread mAcceptThread;

        /// <param name="port">Port to listen on; 0 picks a free one (see <see cref="Port"/>).</param>
        protected BOSTcpServer(NodeBase device, int port)
        {
            mDevice = device;
            mRequestedPort = port;
        }

        /// <summary>The port listened on, known once <see cref="StartServer"/> has run.</summary>
        public int Port { get; private set; }

        /// <summary>The node the server works for.</summary>
        public NodeBase NodeObject => mDevice;

        /// <summary>Starts listening on all addresses.</summary>
        public void StartServer()
        {
            StopServer();
            var listener = new TcpListener(IPAddress.Any, mRequestedPort);
            listener.Start();
            mListener = listener;
            AbortSource = new CancellationTokenSource();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            mAcceptThread = new Thread(() => AcceptLoop(listener)) { IsBackground = true, Name = "TcpServer " + Port };
            mAcceptThread.Start();
        }

        /// <summary>Stops listening; clients being served finish on their own.</summary>
        public void StopServer()
        {
            var listener = mListener;
            mListener = null;
            listener?.Stop();
            AbortSource?.Cancel();
        }

        /// <summary>
        /// Serves one accepted client; the connection is closed when this returns.
        /// </summary>
        public virtual void BeginWebReceive(NetworkStream stream, IPAddress address)
        {
            mDevice?.WriteDebug(DebugLogSourceType.Network, "Client connected: " + address);
        }

        /// <summary>Cancelled by StopServer: loops serving a client end on it.</summary>
        protected CancellationTokenSource AbortSource { get; private set; } = new CancellationTokenSource();

        /// <summary>
        /// Serves one accepted client; the connection is closed when this returns. By default the
        /// client's address goes to BeginWebReceive.
        /// </summary>
        public virtual void BeginReceive(NetworkStream stream, TcpClient client)
        {
            BeginWebReceive(stream, (client.Client.RemoteEndPoint as IPEndPoint)?.Address);
        }

        /// <summary>Writes bytes to the client.</summary>
        public void Send(Stream stream, byte[] data)
        {
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }

        /// <summary>False once the client closed its side (a read would return nothing).</summary>
        protected bool IsConnected(TcpClient client)
        {
            try
            {
                return client.Client.Connected && !(client.Client.Poll(0, SelectMode.SelectRead) && client.Client.Available == 0);
            }
            catch (SocketException)
            {
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }

        /// <summary>Writes a text (UTF-8) to the client.</summary>
        public void SendToClient(string text, NetworkStream stream)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        private void AcceptLoop(TcpListener listener)
        {
            while (ReferenceEquals(listener, mListener))
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }

                var thread = new Thread(() => Serve(client)) { IsBackground = true };
                thread.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    BeginReceive(client.GetStream(), client);
                }
            }
            catch (Exception ex)
            {
                mDevice?.WriteDebug(DebugLogSourceType.Error, "TcpServer: " + ex.Message);
            }
        }
    }
}
