using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace BOSServer.Web
{
    /// <summary>
    /// The server's https port: accepts TLS connections with the server certificate and passes
    /// the decrypted stream on to the HTTP listener on the loopback address, so both ports answer
    /// the same calls.
    /// </summary>
    public class TlsForwarder
    {
        private readonly TcpListener mListener;
        private readonly X509Certificate2 mCertificate;
        private readonly int mHttpPort;
        private readonly Action<Exception, string> mLogError;
        private volatile bool mRunning;

        /// <summary>
        /// host is "+" for every address, or an address such as "127.0.0.1".
        /// </summary>
        public TlsForwarder(string host, int httpsPort, int httpPort, X509Certificate2 certificate, Action<Exception, string> logError)
        {
            IPAddress address = host == "+" || host == "*" ? IPAddress.Any : IPAddress.Parse(host);
            mListener = new TcpListener(address, httpsPort);
            mHttpPort = httpPort;
            mCertificate = certificate;
            mLogError = logError;
        }

        public void Start()
        {
            mListener.Start();
            mRunning = true;
            Task.Run(AcceptLoopAsync);
        }

        public void Stop()
        {
            mRunning = false;
            mListener.Stop();
        }

        private async Task AcceptLoopAsync()
        {
            while (mRunning)
            {
                TcpClient client;
                try
                {
                    client = await mListener.AcceptTcpClientAsync().ConfigureAwait(false);
                }
                catch (Exception) when (!mRunning)
                {
                    return;
                }
                catch (SocketException ex)
                {
                    mLogError(ex, "HTTPS listener error.");
                    continue;
                }

                _ = Task.Run(() => ForwardAsync(client));
            }
        }

        /// <summary>
        /// One connection: TLS handshake, then bytes both ways until either side closes. A failed
        /// handshake (a client that does not trust the certificate) just drops the connection.
        /// </summary>
        private async Task ForwardAsync(TcpClient client)
        {
            using (client)
            using (SslStream tls = new SslStream(client.GetStream(), false))
            {
                try
                {
                    await tls.AuthenticateAsServerAsync(mCertificate, false, SslProtocols.Tls12, false).ConfigureAwait(false);
                }
                catch (Exception ex) when (ex is AuthenticationException || ex is IOException)
                {
                    return;
                }

                using (TcpClient http = new TcpClient())
                {
                    try
                    {
                        await http.ConnectAsync(IPAddress.Loopback, mHttpPort).ConfigureAwait(false);
                        NetworkStream httpStream = http.GetStream();
                        Task toServer = CopyAndCloseAsync(tls, httpStream, http.Client);
                        Task toClient = CopyAndCloseAsync(httpStream, tls, client.Client);
                        await Task.WhenAny(toServer, toClient).ConfigureAwait(false);
                        await toClient.ConfigureAwait(false);
                    }
                    catch (Exception ex) when (ex is IOException || ex is SocketException || ex is ObjectDisposedException)
                    {
                        // One side went away.
                    }
                }
            }
        }

        private static async Task CopyAndCloseAsync(Stream from, Stream to, Socket toSocket)
        {
            try
            {
                await from.CopyToAsync(to).ConfigureAwait(false);
            }
            finally
            {
                try
                {
                    toSocket.Shutdown(SocketShutdown.Send);
                }
                catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
                {
                    // Already closed.
                }
            }
        }
    }
}
