/*
 * Defines a configurable HTTP command node that hands itself to its parent BasicHttp to be sent,
 * and then takes the response the parent reports back through OnCommandSent. OnInit must run
 * first: it resolves mParent and, if cyclic sending is enabled, builds a one-shot timer.
 * OnStartAsync subscribes to the trigger list and starts that timer, and OnStopAsync unsubscribes
 * and disposes the timer. A send is started by a trigger, by the timer or by the Send function.
 * OnCommandSent decodes the response with the parent's encoding, pulses the CommandSent value
 * under a thread-static guard that keeps the node from retriggering itself, tries an XML-to-JSON
 * conversion and raises DataReceived with the decoded text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;
using BOSCommon.ValueTypes;
using RenriLia.Http.Common;
using RenriLia.Tasks.Common;
using Newtonsoft.Json;
using Timer = System.Timers.Timer;
using TextEncodingEnum = RenriLia.Http.Common.TextEncodingEnum;

namespace RenriLia.Http.Commands
{
    /// <summary>
    /// Task for Http.
    /// </summary>
    [NodeInfo(DisplayName = "Command", Icon = @"Command.svg", Info = "Sends a code to the controlled device.",
        Description = "", Parents = "RenriLia.Http.BasicHttp, RenriLia.Http; RenriLia.Http.Folder, RenriLia.Http")]
    [Serializable]
    public class HttpCommand : NodeBase, IConvertSettings, IParserNode, IParserNodeTag
    {
        /// <summary>
        /// Null until OnInit finds a BasicHttp ancestor; Encoding, ParserType2, Send and the
        /// trigger and timer handlers all dereference it, so they rely on OnInit having found a
        /// parent.
        /// </summary>
        BasicHttp mParent;
        /// <summary>
        /// One-shot timer that OnSendTimerElapsed restarts after each send; it is null when cyclic
        /// sending is off, when the delay is not positive, or after a stop.
        /// </summary>
        private Timer mSendTimer;

        // Custom flag to prevent triggers ignite after command sent
        [ThreadStatic]
        private static HttpCommand _commandSentRaisedBy;



        /// <summary>
        /// Constructor.
        /// </summary>
        public HttpCommand() : base()
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public HttpCommand(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }



        /// <summary>
        /// Gives every body an empty CMString and every body type a JSON UTF-8 content type, so the
        /// settings start filled rather than null.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            PostData = new CMString();
            PutData = new CMString();
            PatchData = new CMString();
            DeleteData = new CMString();
            Command = new CMString();
            Headers = new CMString();
            // The value is in seconds: CreateSendTimer multiplies it by 1000, so 300 gives a
            // 300000 ms interval, which is five minutes.
            CyclicalSendDelay = 300;
            PostContentType = @"application/json; charset=utf-8";
            PutContentType = @"application/json; charset=utf-8";
            PatchContentType = @"application/json; charset=utf-8";
            DeleteContentType = @"application/json; charset=utf-8";
            Triggers = new Triggers();
        }

        /// <summary>
        /// Read from the parent on each access, so a change of the parent's encoding applies to the
        /// next response; it throws NullReferenceException if mParent is null.
        /// </summary>
        public TextEncodingEnum Encoding => mParent.Encoding;


        public BOSCommon.Helpers.ParserTypeEnum ParserType2 => mParent.ParserType2;


        [NodeSetting(DisplayName = "Command", Category = "\t\t\tGeneral", Description = "Http request command (e.g. api/status).")]
        public CMString Command { get; set; }

        [NodeSetting(DisplayName = "Headers", Category = "\t\t\tGeneral", Description = "Custom POST headers. One per line.")]
        public CMString Headers { get; set; }

        /// <summary>
        /// HttpMethod.
        /// </summary>
        public enum MethodTypeEnum
        {
            /// <summary>
            /// Method GET.
            /// </summary>
            GET,

            /// <summary>
            /// Method POST.
            /// </summary>
            POST,

            /// <summary>
            /// Method PUT.
            /// </summary>
            PUT,

            /// <summary>
            /// Method PATCH.
            /// </summary>
            PATCH,

            /// <summary>
            /// Method DELETE.
            /// </summary>
            DELETE,

            /// <summary>
            /// Method HEAD.
            /// </summary>
            HEAD,

            /// <summary>
            /// Method OPTIONS.
            /// </summary>
            OPTIONS,

            /// <summary>
            /// Method TRACE.
            /// </summary>
            TRACE
        }

        /// <summary>
        /// Gets or sets HttpMethod.
        /// </summary>
        [NodeSetting(DisplayName = "Method Type", Category = "\t\t\tGeneral", 
            Description = "Choose between POST, PUT, GET, PATCH, DELETE, HEAD, OPTIONS and TRACE methods")]
        public MethodTypeEnum MethodType { get; set; }

        /// <summary>
        /// Subscribed in OnStartAsync and unsubscribed in OnStopAsync; each firing sends the
        /// command while the parent is enabled.
        /// </summary>
        [NodeSetting(DisplayName = "Send Triggers", 
            Description = "List of triggers for sending the command.",
            ConfigControl = "Tasks.Config.TaskTriggersEditors.TriggerListEditor")]
        public Triggers Triggers { get; set; }

        [NodeSetting(DisplayName = "Send Cyclically", Category = "\t\tSending", 
            Description = "Send command cyclically.")]
        public bool SendCyclically { get; set; }

        /// <summary>
        /// A zero or negative value stops CreateSendTimer from building a timer, even when
        /// SendCyclically is true.
        /// </summary>
        [NodeSetting(DisplayName = "Cyclical Send Delay", Category = "\t\tSending", 
            Description = "Cyclical sending delay (s).", FilterPropertyName = "SendCyclically", FilterPropertyValue = true)]
        public int CyclicalSendDelay { get; set; }

        [NodeSetting(DisplayName = "Content Type", FilterPropertyName = "MethodType", FilterPropertyValue = MethodTypeEnum.POST, Category = "POST",
            Description = "Content type. For JSON service use 'application/json; charset=utf-8'. For SOAP use 'application/soap+xml; charset=utf-8'.")]
        public string PostContentType { get; set; }

        [NodeSetting(DisplayName = "Post Data", FilterPropertyName = "MethodType", Category = "POST",
            FilterPropertyValue = MethodTypeEnum.POST, Description = @"Http post data.")]
        public CMString PostData { get; set; }

        [NodeSetting(DisplayName = "Content Type", FilterPropertyName = "MethodType", FilterPropertyValue = MethodTypeEnum.PUT, Category = "PUT", 
            Description = "Content type. For JSON service use 'application/json; charset=utf-8'. For SOAP use 'application/soap+xml; charset=utf-8'. ")]
        public string PutContentType { get; set; }

        [NodeSetting(DisplayName = "Put Data", FilterPropertyName = "MethodType", Category = "PUT", 
            FilterPropertyValue = MethodTypeEnum.PUT, Description = @"Http put data.")]
        public CMString PutData { get; set; }

        [NodeSetting(DisplayName = "Content Type", FilterPropertyName = "MethodType", Category = "PATCH", 
            FilterPropertyValue = MethodTypeEnum.PATCH, Description = "Content type. For JSON service use 'application/json; charset=utf-8'. For SOAP use 'application/soap+xml; charset=utf-8'. ")]
        public string PatchContentType { get; set; }

        [NodeSetting(DisplayName = "Patch Data", FilterPropertyName = "MethodType", Category = "PATCH", 
            FilterPropertyValue = MethodTypeEnum.PATCH, Description = @"Http patch data.")]
        public CMString PatchData { get; set; }

        [NodeSetting(DisplayName = "Content Type", FilterPropertyName = "MethodType", Category = "DELETE", 
            FilterPropertyValue = MethodTypeEnum.DELETE, Description = "Content type. For JSON service use 'application/json; charset=utf-8'. For SOAP use 'application/soap+xml; charset=utf-8'. ")]
        public string DeleteContentType { get; set; }

        [NodeSetting(DisplayName = "Delete Data", FilterPropertyName = "MethodType", Category = "DELETE", 
            FilterPropertyValue = MethodTypeEnum.DELETE, Description = @"Http delete data.")]
        public CMString DeleteData { get; set; }

        [NodeValue(DisplayName = "Response Data", Description = "Data received from device.", ReadOnly = true)]
        public string ResponseData { get; set; }

        /// <summary>
        /// Assigned only when a response parses as XML; after a non-XML or empty response it keeps
        /// its previous value.
        /// </summary>
        [NodeValue(DisplayName = "Response Data Xml to Json", Description = "Data received from device converted to JSON (when using XML parser).", ReadOnly = true)]
        public string ResponseDataXmlJson { get; set; }

        [NodeValue(DisplayName = "Status Code", Description = "HTTP Status Code", ReadOnly = true)]
        public string StatusCode { get; set; }

        /// <summary>
        /// Acts as a pulse rather than a stored flag.
        /// </summary>
        [NodeValue(DisplayName = "Command Sent", Description = "Last command that was sent.", ReadOnly = true)]
        public bool CommandSent
        {
            // The getter always returns false, so the node never reports a lasting "sent" state.
            get { return false; }
            set
            {
                // Only true pushes a value change through the NodeValue named CommandSent, and
                // Single throws if there is not exactly one such entry; false only raises
                // PropertyChanged.
                if (value)
                    NodeValues.Single(x => x.Name == "CommandSent").ObjectValueChanged(true);
                OnPropertyChanged(nameof(CommandSent));
            }
        }

        /// <summary>
        /// Event raised when data received.
        /// </summary>
        public event BOSCommon.Interfaces.DataReceivedDelegate DataReceived;

        /// <summary>
        /// Because this is async void, callers cannot await it; control returns at the first
        /// incomplete await, and exceptions from SendCommandAsync are logged instead of being
        /// passed on.
        /// </summary>
        [NodeFunction(DisplayName = "Send", Description = "Sends the http command.")]
        public async void Send()
        {
            try
            {
                await mParent.SendCommandAsync(this, Encoding);
            }
            catch (Exception ex)
            {
                WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Exception, ex.ToString());
            }
        }

        /// <summary>
        /// Gives the member name, for example "POST" for MethodTypeEnum.POST; Enum.GetName returns
        /// null for a value outside the enum.
        /// </summary>
        public string MethodTypeString()
        {
            return Enum.GetName(typeof(MethodTypeEnum), MethodType);
        }



        protected override void OnInit()
        {
            base.OnInit();

            mParent = (BasicHttp) Host.GetParentObject(typeof(BasicHttp));
            // The timer is built here, not on start, so a change to SendCyclically or
            // CyclicalSendDelay takes effect only when CreateSendTimer runs again.
            CreateSendTimer();
        }

        /// <summary>
        /// Creates timer which periodicaly sends command to device.
        /// </summary>
        public void CreateSendTimer()
        {
            // Without a parent no timer is built, and StartSendTimer then returns early.
            if (mParent == null)
            {
                return;
            }

            if (SendCyclically && CyclicalSendDelay > 0)
            {
                // For example, a delay of 5 gives 5000 ms; AutoReset is false, so the timer fires
                // once per Start.
                mSendTimer = new Timer(CyclicalSendDelay*1000) {AutoReset = false};
                mSendTimer.Elapsed += OnSendTimerElapsed;
            }
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            Triggers.Triggered += OnTriggerTriggered;
            StartSendTimer();
        }

        /// <summary>
        /// Starts timer that periodicaly sends command to device.
        /// </summary>
        public void StartSendTimer()
        {
            if (mSendTimer == null)
            {
                return;
            }

            // Skips the start when the timer is already running or the parent is disabled.
            if (mParent != null && !mSendTimer.Enabled && mParent.Enabled)
            {
                mSendTimer?.Start();
            }
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            Triggers.Triggered -= OnTriggerTriggered;
            // StopSendTimer disposes the timer and sets it to null, so a later StartSendTimer does
            // nothing until CreateSendTimer builds a new timer.
            StopSendTimer();
        }

        /// <summary>
        /// Stops timer that periodicaly sends command to device.
        /// </summary>
        private void StopSendTimer()
        {
            if (mSendTimer != null)
            {
                // The handler is detached before the timer is stopped and disposed.
                mSendTimer.Elapsed -= OnSendTimerElapsed;
                mSendTimer.Stop();
                mSendTimer.Dispose();
                mSendTimer = null;
            }
        }

        private void OnTriggerTriggered()
        {
            // While this same node is setting CommandSent = true on this thread, it ignores
            // triggers that fire synchronously from that change, so a trigger bound to its own
            // CommandSent cannot resend it in a loop; other nodes' commands are not affected.
            if (_commandSentRaisedBy==this)
                return;
            if (mParent.Enabled)
            {
                Send();
            }
                
        }

        /// <summary>
        /// Periodicaly sends command to device.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="elapsedEventArgs"></param>
        public void OnSendTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // If the parent is disabled, the timer is not restarted, so cyclic sending ends until
            // StartSendTimer runs again.
            if (mParent.Enabled)
            {
                Send();
                // Send returns at its first await, so the next interval starts roughly when the
                // request begins, not when the response arrives.
                mSendTimer.Start();
            }
        }

        /// <summary>
        /// Called with the raw response bytes and the status; it decodes the bytes first, so the
        /// CommandSent subscribers and the later steps see the new ResponseData and StatusCode.
        /// </summary>
        public void OnCommandSent(byte[] data, string status)
        {
            ResponseData = BytesToString(data, Encoding);
            StatusCode = status;
            
            // CommandSent trigger should not ignite triggers, if this command was raised by this node
            var previousRaisedBy = _commandSentRaisedBy;
            // The previous value is saved and restored in finally, so nested calls on one thread
            // each put back the outer value, even if a CommandSent handler throws.
            _commandSentRaisedBy = this;
            try
            {
                CommandSent = true;
            }
            finally
            {
                _commandSentRaisedBy = previousRaisedBy;
            }

            WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Body, ResponseData);

            // Null or undecodable bytes become "" in BytesToString and end here too; in that case
            // neither the XML conversion nor DataReceived runs.
            if (string.IsNullOrWhiteSpace(ResponseData))
            {
                WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Error, "Empty response body, parsers skipped.", StatusCode);
                return;
            }

            try
            {
                // The XML conversion is tried on every response whatever the parser type; a JSON
                // body such as {"a":1} makes LoadXml throw, the exception is logged, and
                // DataReceived is still raised.
                var doc = new System.Xml.XmlDocument();
                doc.LoadXml(ResponseData);
                // Json.NET turns, for example, <a>1</a> into {"a":"1"}.
                var convertedString = JsonConvert.SerializeXmlNode(doc);
                ResponseDataXmlJson = convertedString;
            }
            catch (Exception ex)
            {
                WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Exception, ex.ToString(), ResponseData);
            }
            
            // Subscribers receive the decoded raw text, not the JSON conversion.
            DataReceived?.Invoke(ResponseData);
        }

        /// <summary>
        /// Maps each TextEncodingEnum member to the matching System.Text encoding; an unmapped
        /// value or any decoding exception, such as null bytes, gives "".
        /// </summary>
        public string BytesToString(byte[] bytes, TextEncodingEnum encoding)
        {
            try
            {
                switch (encoding)
                {
                    case TextEncodingEnum.ASCII:
                            return System.Text.Encoding.ASCII.GetString(bytes);
                    case TextEncodingEnum.UTF8:
                        return System.Text.Encoding.UTF8.GetString(bytes);
                    case TextEncodingEnum.UTF7:
                        return System.Text.Encoding.UTF7.GetString(bytes);
                    case TextEncodingEnum.UTF32:
                        return System.Text.Encoding.UTF32.GetString(bytes);
                    case TextEncodingEnum.Unicode:
                        return System.Text.Encoding.Unicode.GetString(bytes);
                    case TextEncodingEnum.BigEndianUnicode:
                        return System.Text.Encoding.BigEndianUnicode.GetString(bytes);
                    case TextEncodingEnum.Iso88591:
                        return System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(bytes);
                    default:
                        return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// When the stored Headers setting is a string array, rebuilds it as one CMString and
        /// appends a new "Headers" entry; the original entry stays in the list, so the result then
        /// holds two entries named Headers.
        /// </summary>
        public List<BOSCommon.Node.Attributes.NodeSettingData> ConvertSettings(List< BOSCommon.Node.Attributes.NodeSettingData> input)
        {
            var data = input.FirstOrDefault(x => x.Name == "Headers");
            if (data?.Value is string[])
            {
                string[] headersLines = (string[]) data.Value;
                Headers = new CMString();
                foreach (var headersLine in headersLines)
                {
                    // Trailing newline characters are trimmed before Environment.NewLine is added,
                    // so each line ends with exactly one newline. For example, ["A: 1\r\n", "B:
                    // 2"] becomes "A: 1" + NewLine + "B: 2" + NewLine.
                    Headers.Text += headersLine.TrimEnd(Environment.NewLine.ToCharArray()) + Environment.NewLine;
                }
                input.Add(new BOSCommon.Node.Attributes.NodeSettingData { Name = "Headers", Value = Headers});
            }
            return input;
        }
    }
}
