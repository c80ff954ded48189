/*
 * Sends SOAP envelopes as synchronous HTTP POSTs with the SOAPACTION header, over two HttpClients
 * that share one handler holding basic credentials. Post has a short timeout, logs every failure
 * and returns null, so callers test for null. PostNoTimeout uses a client with a very long timeout
 * for event long-polling and rethrows its errors. Both use the cancellation token owned by
 * ONVIFClient.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using BOSCommon.Log.Data;
using RenriLia.IPCamera.Common;
using RenriLia.IPCamera.Driver.ONVIF.Helpers;

namespace RenriLia.IPCamera.Driver.ONVIF
{
    public class SOAPClient
    {
        private string mUsername;
        private string mPassword;
        private readonly CancellationTokenSource mTokenSource;
        private HttpClient mHttpClient;
        private HttpClient mHttpEventPuller;

        public event JpegDecoder.WriteDebugDelegate WriteDebug;

        public SOAPClient(IPCamera camera, CancellationTokenSource cancellationTokenSource)
        {
            mUsername = camera.Username;
            mPassword = camera.Password;
            mTokenSource = cancellationTokenSource;

            var handler = new HttpClientHandler
            {
                Credentials = new NetworkCredential(mUsername, mPassword),
                PreAuthenticate = true,
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
                ServerCertificateCustomValidationCallback =
                    (httpRequestMessage, cert, certChain, policyErrors) => true
            };

            mHttpClient = new HttpClient(handler)
            {
                Timeout = new TimeSpan(0, 0, 5)
            };

            mHttpEventPuller = new HttpClient(handler)
            {
                Timeout = new TimeSpan(0, 0, 100000)
            };
        }

        public string Post(SOAPMessage message)
        {
            try
            {
                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, message.PostUri)
                {
                    Headers = { { "SOAPACTION", message.ActionUrl } },
                    Content = new StringContent(message.EnvelopeString, Encoding.UTF8, "text/xml")
                };

                // A synchronous Send, which blocks the calling thread until the response headers
                // arrive, the timeout expires or the token is cancelled.
                var response = mHttpClient.Send(httpRequestMessage, mTokenSource.Token);

                return !response.IsSuccessStatusCode ? HandleUnsuccessfulRequest(response) : response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                WriteDebug?.Invoke(DebugLogSourceType.Exception, "SOAP Client exception: " + e.InnerException);
                return null;
            }
        }

        public string PostNoTimeout(SOAPMessage message)
        {
            try
            {
                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, message.PostUri)
                {
                    Headers = { { "SOAPACTION", message.ActionUrl } },
                    Content = new StringContent(message.EnvelopeString, Encoding.UTF8, "text/xml")
                };

                // Unlike Post, exceptions here reach the caller, and ONVIFClient's event worker
                // ends on them.
                var response = mHttpEventPuller.Send(httpRequestMessage, mTokenSource.Token);

                return !response.IsSuccessStatusCode ? HandleUnsuccessfulRequest(response) : response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }
        private string HandleUnsuccessfulRequest(HttpResponseMessage response)
        {
            string statusCodeAndReasonPhrase = $"{(int)response.StatusCode} {response.ReasonPhrase}";
            string reasonForUnsuccessfulResponse = "";
            // Only 400 and 401 responses have their body parsed for a SOAP fault reason. Example
            // log text: "401 Unauthorized: <reason>".
            if (response.StatusCode is HttpStatusCode.BadRequest or HttpStatusCode.Unauthorized)
                reasonForUnsuccessfulResponse = SOAPEnvelopeParserHelper.CheckErrorReason(
                    response.Content.ReadAsStringAsync().GetAwaiter().GetResult());

            string errorToBeLogged = string.IsNullOrEmpty(reasonForUnsuccessfulResponse) ? statusCodeAndReasonPhrase :
                statusCodeAndReasonPhrase + ": " + reasonForUnsuccessfulResponse;
            WriteDebug?.Invoke(DebugLogSourceType.Exception, "SOAP Client Unsuccessful Request: " + errorToBeLogged);
            return null;
        }

        /// <summary>
        /// Both clients were built on one handler, so they are disposed together.
        /// </summary>
        public void DisposeClients()
        {
            mHttpClient?.Dispose();
            mHttpEventPuller?.Dispose();
        }
    }
}
