/*
 * Tests two transport base classes over loopback. BOSHttpClientJson runs against an HttpListener
 * that answers a fixed number of requests. BOSTcpServer is started on port 0 as an echo server.
 * JsonDriver only supplies the base URI, and EchoServer hooks BeginWebReceive to answer one line
 * per connection.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Drivers;
using Xunit;

namespace Drivers.Tests
{
    public class HttpAndServerTests
    {
        private sealed class JsonDriver : BOSHttpClientJson
        {
            private readonly string mBase;

            public JsonDriver(string baseUri) : base(null)
            {
                mBase = baseUri;
            }

            public override string BaseUri => mBase;
        }

        private sealed class EchoServer : BOSTcpServer
        {
            public EchoServer() : base(null, 0)
            {
            }

            /// <summary>
            /// The base method runs first, then one line is read and sent back with an echo prefix.
            /// If the client closes before sending a line, ReadLine gives null and the reply is the
            /// prefix alone.
            /// </summary>
            public override void BeginWebReceive(NetworkStream stream, IPAddress address)
            {
                base.BeginWebReceive(stream, address);
                var line = new StreamReader(stream, Encoding.UTF8).ReadLine();
                SendToClient("echo " + line + "\n", stream);
            }
        }

        [Fact]
        public async Task Json_requests_resolve_against_the_base_address_and_mark_the_connection()
        {
            var port = FreePort();
            using var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var serve = Task.Run(async () =>
            {
                // The listener serves exactly two requests, one for the GET and one for the POST
                // below. Awaiting serve waits until both have been answered.
                for (var i = 0; i < 2; i++)
                {
                    var context = await listener.GetContextAsync();
                    var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    // A GET answers with the requested path, which shows how relative paths were
                    // resolved. A POST answers with its body wrapped.
                    var answer = Encoding.UTF8.GetBytes(context.Request.HttpMethod == "GET"
                        ? "{\"path\":\"" + context.Request.Url.AbsolutePath + "\"}"
                        : "{\"got\":" + body + "}");
                    // Any path ending in missing gets a 404, which drives the driver's failure
                    // path.
                    context.Response.StatusCode = context.Request.Url.AbsolutePath.EndsWith("missing") ? 404 : 200;
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                }
            });

            // The base address has no trailing slash, so a relative path replaces its last
            // segment. For example, /api/user/lights with config resolves to /api/user/config.
            var driver = new JsonDriver("http://127.0.0.1:" + port + "/api/user/lights");
            await driver.ConnectAsync();
            try
            {
                Assert.Equal("{\"path\":\"/api/user/config\"}", await driver.GetJsonAsync("config"));
                Assert.True(driver.Connected);
                // After the 404, PostJsonAsync returns null and the driver no longer reports
                // itself connected.
                Assert.Null(await driver.PostJsonAsync("missing", "{\"a\":1}"));
                Assert.False(driver.Connected);
                await serve;
            }
            finally
            {
                await driver.DisconnectAsync();
            }
        }

        [Fact]
        public void A_tcp_server_on_port_0_serves_each_client_on_a_free_port()
        {
            var server = new EchoServer();
            server.StartServer();
            try
            {
                // Port 0 lets the OS choose the port, and Port reports the one actually bound once
                // the server has started.
                Assert.NotEqual(0, server.Port);
                using var client = new TcpClient("127.0.0.1", server.Port);
                var stream = client.GetStream();
                var hello = Encoding.UTF8.GetBytes("hello\n");
                stream.Write(hello, 0, hello.Length);
                // The read timeout makes a missing echo fail the test instead of hanging it.
                stream.ReadTimeout = 5000;
                Assert.Equal("echo hello", new StreamReader(stream).ReadLine());
            }
            finally
            {
                server.StopServer();
            }
        }

        /// <summary>
        /// Binds to port 0 to learn a port the OS has free, then releases it for the HttpListener
        /// to use.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
