/*
 * Abstract base for value nodes that pull a single value out of an HTTP response, either by regex
 * on plain text or by token path on a parsed object for JSON or XML. On init it finds its
 * BasicHttp parent and copies that node's parser type, so the receiver always follows the parent's
 * parser choice. The settings below are filtered on ParserType, so only the one matching the
 * active parser is shown. Subclasses implement the three receive callbacks and store the parsed
 * value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;
using BOSCommon.ValueTypes;
using RenriLia.Http.Commands;
using Newtonsoft.Json.Linq;

namespace RenriLia.Http.Common
{
    public abstract class ReceiverBase : NodeBase, IConvertSettings
    {
        /// <summary>
        /// Assigned in OnInit, so it stays null until the node has been initialised.
        /// </summary>
        public BasicHttp mParent;

        protected ReceiverBase()
        {
        }

        protected ReceiverBase(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        /// Hidden because it is not chosen per receiver; OnInit overwrites it from the parent each
        /// time.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public ParserTypeEnum ParserType { get; set; }

        [NodeSetting(DisplayName = "Regex", Description = "Prefix text of the data to be parsed.", Category = "\t\tSettings", FilterPropertyName = "ParserType", FilterPropertyValue = ParserTypeEnum.Text)]
        public CMString Regex { get; set; }

        [NodeSetting(DisplayName = "Token Name", Category = "\t\tSettings", Description = "Json token name.", FilterPropertyName = "ParserType", FilterPropertyValue = ParserTypeEnum.Json)]
        public CMString JsonTokenName { get; set; }

        [NodeSetting(DisplayName = "Token Name", Category = "\t\tSettings", Description = "Xml token name.", FilterPropertyName = "ParserType", FilterPropertyValue = ParserTypeEnum.Xml)]
        public CMString XmlTokenName { get; set; }

        protected override void OnInit()
        {
            base.OnInit();

            mParent = (BasicHttp) Host.GetParentObject(typeof (BasicHttp));

            ParserType = mParent.ParserType;

            // Reports the copied parser type to the host, since the filtered settings depend on
            // it.
            Host.PropertyChanged("ParserType", ParserType);
        }

        /// <summary>
        /// For each of the three setting names, an entry whose value is still a plain string is
        /// wrapped in a CMString and assigned to the property. A second entry with the same name
        /// and the CMString value is then appended, and the original string entry is kept. For
        /// example, [Regex = "T=\d+"] comes back as [Regex = "T=\d+", Regex = CMString("T=\d+")]. A
        /// missing entry, a null value or a non-string value is left untouched.
        /// </summary>
        public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
        {
            var regex = input.FirstOrDefault(x => x.Name == "Regex");
            if (regex?.Value is string)
            {
                Regex = new CMString()
                {
                    Text = (string) regex.Value
                };
                input.Add(new NodeSettingData() { Name = "Regex", Value = Regex });
            }

            var jsonTokenName = input.FirstOrDefault(x => x.Name == "JsonTokenName");
            if (jsonTokenName?.Value is string)
            {
                JsonTokenName = new CMString()
                {
                    Text = (string) jsonTokenName.Value
                };
                input.Add(new NodeSettingData() { Name = "JsonTokenName", Value = JsonTokenName });
            }

            var xmlTokenName = input.FirstOrDefault(x => x.Name == "XmlTokenName");
            if (xmlTokenName?.Value is string)
            {
                XmlTokenName = new CMString()
                {
                    Text = (string) xmlTokenName.Value
                };
                input.Add(new NodeSettingData() { Name = "XmlTokenName", Value = XmlTokenName });
            }

            return input;
        }

        /// <summary>
        /// Receives the raw response text; the Regex setting selects which part of it is parsed.
        /// </summary>
        public abstract void OnTextDataReceived(string response);

        /// <summary>
        /// Receives the parsed response; JsonTokenName is the path passed to SelectToken.
        /// </summary>
        public abstract void OnJsonDataReceived(JObject responseObject);

        public abstract void OnXmlDataReceived(JObject responseObject);
    }
}
