/*
 * Binds a UDP socket for the KNX server, joins a multicast group and runs a background loop that
 * passes each received datagram and its sender to the server's ProcessRequest. Stop cancels the
 * shared token; the loop then exits and closes and disposes the socket. Send writes through the
 * same client.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon;
using BOSCommon.Log.Data;

namespace RenriLia.EIB.Driver.KNXServer.UDP
{
    // KNXUDPServer handles UDP transmission, reception and multicasting of UDP datagrams.
    public class KNXUDPServer
    {
        private readonly UdpClient mUDPClient;
        private readonly KNXServer mKNXServer;
        private readonly CancellationTokenSource mCancellationTokenSource;


        public KNXUDPServer(KNXServer knxServer)
        {
            mUDPClient = new(AddressFamily.InterNetwork);
            mKNXServer = knxServer;
            mCancellationTokenSource = new();
        }


        public void Start(IPAddress listenAddress, int port)
        {            
            // ReuseAddress has to be set before Bind to affect this bind, letting other sockets
            // share the port.
            mUDPClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            mUDPClient.Client.Bind(new IPEndPoint(listenAddress, port));
            // BOS_MULTICAST_ADDRESS (e.g. 127.0.0.1) picks the interface that joins, as the tests aim it at loopback.
            string local = Environment.GetEnvironmentVariable("BOS_MULTICAST_ADDRESS");
            mUDPClient.JoinMulticastGroup(IPAddress.Parse("224.0.23.12"), string.IsNullOrEmpty(local) ? IPAddress.Any : IPAddress.Parse(local));
            mUDPClient.EnableBroadcast = true;

            // The loop is started without being awaited, so Start returns at once; the loop
            // catches its own exceptions.
            _ = UDPServerTaskAsync();
        }


        public void Stop()
        {
            // Cancelling makes the pending ReceiveAsync throw OperationCanceledException, which
            // ends the loop and releases the socket.
            mCancellationTokenSource.Cancel();
        }


        public void Send(byte[] data, IPEndPoint ip)
        {
            // SendAsync is not awaited, so this returns before the datagram goes out and its
            // failures are not seen here.
            mUDPClient.SendAsync(data, data.Length, ip);
        }


        private async Task UDPServerTaskAsync()
        {
            while (!mCancellationTokenSource.IsCancellationRequested)
            {
                try
                {                   
                    UdpReceiveResult result = await mUDPClient.ReceiveAsync(mCancellationTokenSource.Token);
                    mKNXServer.ProcessRequest(result.Buffer, result.RemoteEndPoint);          
                }
                catch (Exception ex)
                {
                    // Cancellation is expected on Stop and is not logged; other errors are logged
                    // and receiving continues.
                    if (ex is not OperationCanceledException)
                    {
                        mKNXServer.WriteDebug(DebugLogSourceType.Driver, $"Exception ({ex.GetType()}) in {nameof(KNXUDPServer)}: {ex}");
                    }
                }
            }

            mUDPClient.Close();
            mUDPClient.Dispose();
        }
    }
}
