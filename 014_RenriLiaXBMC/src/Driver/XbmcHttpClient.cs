/*
 * Sends JSON-RPC 2.0 requests to the device over HTTP, posting each one to the jsonrpc path under
 * a base address built from the device IP and port. Each request carries an id that increments and
 * wraps. One CallAsync overload returns the parsed result. The other discards the response unless
 * the method is Files.GetDirectory, in which case the driver's Files object converts the result,
 * it is stored on the device, and a property change is forced. Error members in a response are
 * logged rather than thrown.
 */
using BOSCommon.Drivers;
using BOSCommon.Log.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq.Expressions;
using System.Net;
using System.Threading.Tasks;

namespace RenriLia.XBMC.Driver
{
    public class XbmcHttpClient : BOSHttpClientJson
    {
        private readonly XBMCRemote mDevice;
        private readonly XbmcDriver mDriver;
        /// <summary>
        /// The request id runs from 1 to 100000: when it holds 100000, the next call resets it to 0
        /// and then increments it to 1.
        /// </summary>
        private int mCallId;
        private const int CallIdMaximum = 100000;
        private const string JsonResponseError = "error";
        private const string JsonResponseResult = "result";

        public override string BaseUri => "http://" + mDevice.IP + ":" + mDevice.Port + "/";

        /// <summary>
        /// Each HTTP request may take up to 60 seconds.
        /// </summary>
        public override TimeSpan Timeout => new TimeSpan(days: 0, hours: 0, minutes: 0, seconds: 60);

        public override NetworkCredential Credentials { get; }

        public XbmcHttpClient(XBMCRemote device, XbmcDriver driver) : base(device)
        {
            mDevice = device;
            mDriver = driver;

            if (string.IsNullOrEmpty(device.Username) || string.IsNullOrEmpty(device.Password))
            {
                Credentials = new NetworkCredential();
            }

            Credentials = new NetworkCredential(device.Username, device.Password);
        }

        /// <summary>
        /// There is nothing to start or stop, because each call is a standalone POST.
        /// </summary>
        public override Task StartAsync()
        {
            return Task.CompletedTask;
        }

        public override Task StopAsync()
        {
            return Task.CompletedTask;
        }

        protected override void ConnectionDropped()
        {
            
        }

        protected override void ConnectionEstablished()
        {
            
        }

        /// <summary>
        /// A null or empty method throws ArgumentException before the id advances. For method
        /// Player.GetActivePlayers and id 7, the body is
        /// {"jsonrpc":"2.0","method":"Player.GetActivePlayers","id":7}, with a params member
        /// inserted before id when args is not null.
        /// </summary>
        public async Task<object> CallAsync(string method, object args = null, bool ignoreQueue = false)
        {
            if (string.IsNullOrEmpty(method))
            {
                throw new ArgumentException();
            }

            if (mCallId >= CallIdMaximum)
            {
                mCallId = 0;
            }

            mCallId++;
            mDevice.WriteDebug(DebugLogSourceType.Output, "CALL", method);
            var call = new JObject(
                new JProperty("jsonrpc", "2.0"),
                new JProperty("method", method));

            if (args != null)
            {
                call.Add(new JProperty("params", args));
            }

            
            // The id is added last, after the optional params.
            call.Add(new JProperty("id", mCallId));
            
            var responseString = await PostJsonAsync("jsonrpc", call.ToString());
            return ParseHttpResponse(responseString);
        }

        /// <summary>
        /// Builds and numbers requests the same way as the other overload, but reads the response
        /// only for Files.GetDirectory.
        /// </summary>
        public async Task CallAsync(string method, object args = null, int timeout = 5000)
        {
            if (mCallId >= CallIdMaximum)
            {
                mCallId = 0;
            }

            mCallId++;
            mDevice.WriteDebug(DebugLogSourceType.Output, "CALL", method);
            var call = new JObject(
                new JProperty("jsonrpc", "2.0"),
                new JProperty("method", method));

            if (args != null)
            {
                call.Add(new JProperty("params", args));
            }

            
            call.Add(new JProperty("id", mCallId));
            
            var responseString = await PostJsonAsync("jsonrpc", call.ToString());
            if (method == "Files.GetDirectory")
            {
                // The parsed result passes through Files.ReadDirectory, is stored on the device,
                // and the host is told that GetDirectoryResult changed.
                mDevice.GetDirectoryResult = mDriver.Files.ReadDirectory(ParseHttpResponse(responseString));
                mDevice.Host.ForcePropertyChange(nameof(mDevice.GetDirectoryResult));
            }
        }
        
        /// <summary>
        /// Returns null for an empty response. It scans the members in order: an error member is
        /// logged and scanning continues. The first result member is returned as a JObject, JArray,
        /// int, float or string, depending on its token type. A boolean or null result falls
        /// through to the second check and comes back as a JValue. Any exception, including
        /// malformed JSON, yields null.
        /// </summary>
        private object ParseHttpResponse(string response)
        {
            try
            {
                if(string.IsNullOrEmpty(response))
                {
                    return null;
                }

                var parsed = JObject.Parse(response);
                foreach (var property in parsed.Properties())
                {
                    if (string.CompareOrdinal(property.Name, JsonResponseError) == 0)
                    {
                        ParseError(property.Value as JObject);
                    }

                    if (string.CompareOrdinal(property.Name, JsonResponseResult) == 0)
                    {
                        if (property.Value is JObject)
                        {
                            return (JObject)property.Value;
                        }

                        if (property.Value is JArray)
                        {
                            return (JArray)property.Value;
                        }

                        if (property.Value.Type == JTokenType.Integer)
                        {
                            // An integer outside the int range makes this cast throw, and the
                            // catch then returns null.
                            return (int)property.Value.Value<JValue>();
                        }

                        if (property.Value.Type == JTokenType.Float)
                        {
                            return (float)property.Value.Value<JValue>();
                        }

                        if (property.Value.Type == JTokenType.String)
                        {
                            return property.Value.Value<JValue>().Value.ToString();
                        }
                    }
                }

                if (parsed[JsonResponseResult] != null)
                {
                    if (parsed[JsonResponseResult] is JObject)
                    {
                        return parsed[JsonResponseResult] as JObject;
                    }

                    if (parsed[JsonResponseResult] is JArray)
                    {
                        return parsed[JsonResponseResult] as JArray;
                    }

                    if (parsed[JsonResponseResult] is JValue)
                    {
                        return parsed[JsonResponseResult] as JValue;
                    }

                }

                if ((string)parsed[JsonResponseResult] == "pong")
                {
                    return "pong";
                }
            }
            catch (Exception ex)
            {
            }

            return null;
        }

        /// <summary>
        /// Logs the message field of the error object, or a generic text when the error member is
        /// not an object.
        /// </summary>
        private void ParseError(JObject error)
        {
            if(error == null)
            {
                mDevice.WriteDebug(DebugLogSourceType.Error, "ParseError", "Unknown Json Rpc Error");
                return;
            }
            mDevice.WriteDebug(DebugLogSourceType.Error, "ParseError", GetField<string>(error, "message"));
        }

        public static TType GetField<TType>(JObject obj, string field)
        {
            return GetField<TType>(obj, field, default(TType));
        }

        /// <summary>
        /// Converts the field's raw value with Convert.ChangeType. A missing field, a non-value
        /// token or a failed conversion returns defaultValue. For {"count":5},
        /// GetField&lt;string&gt; gives "5", and GetField&lt;int&gt; on a missing field gives 0.
        /// </summary>
        public static TType GetField<TType>(JObject obj, string field, TType defaultValue)
        {
            try
            {
                return (TType)Convert.ChangeType(obj[field].Value<JValue>().Value, typeof(TType));
            }
            catch (Exception ex)
            {
                return defaultValue;
            }
        }
    }
}
