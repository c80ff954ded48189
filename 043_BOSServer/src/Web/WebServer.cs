using System;
using System.Net;
using System.Threading.Tasks;

namespace BOSServer.Web
{
    /// <summary>
    /// The server's HTTP listener (System.Net.HttpListener) on one address and port. Every request
    /// is handed to the handler on its own task; a handler's exception answers 500 and does not
    /// stop the listener.
    /// </summary>
    public class WebServer
    {
        private readonly HttpListener mListener = new HttpListener();
        private readonly Func<HttpListenerContext, Task> mHandler;
        private readonly Action<Exception, string> mLogError;
        private Task mAcceptLoop;

        /// <summary>
        /// host is "+" for every address, or an address such as "127.0.0.1".
        /// </summary>
        public WebServer(string host, int port, Func<HttpListenerContext, Task> handler, Action<Exception, string> logError)
        {
            mHandler = handler;
            mLogError = logError;
            Prefix = "http://" + host + ":" + port + "/";
            mListener.Prefixes.Add(Prefix);
        }

        public string Prefix { get; }

        public bool IsListening => mListener.IsListening;

        public void Start()
        {
            mListener.Start();
            mAcceptLoop = Task.Run(AcceptLoopAsync);
        }

        /// <summary>
        /// Stops accepting and closes the listener; requests in flight are aborted.
        /// </summary>
        public void Stop()
        {
            if (!mListener.IsListening)
            {
                return;
            }

            mListener.Stop();
            mListener.Close();
            try
            {
                mAcceptLoop?.Wait(TimeSpan.FromSeconds(5));
            }
            catch (AggregateException)
            {
                // The loop ends with the listener's exception when it is stopped.
            }
        }

        private async Task AcceptLoopAsync()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await mListener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception) when (!mListener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException ex)
                {
                    mLogError(ex, "HTTP listener error.");
                    continue;
                }

                _ = Task.Run(() => HandleAsync(context));
            }
        }

        private async Task HandleAsync(HttpListenerContext context)
        {
            try
            {
                await mHandler(context).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                mLogError(ex, "Error answering " + context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + ".");
                try
                {
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // The connection is already gone.
                }
            }
        }
    }
}
