/*
 * Holds one selectable response to a message, an id plus the label shown for it, filled from a
 * JObject through the inherited ParseAttributes and SetAttribute; the label also serves as the
 * summary.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.Messages
{
    [Serializable]
    public class MessageResponseOptionStruct : StructBase
    {
        public MessageResponseOptionStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public MessageResponseOptionStruct() { }

        public MessageResponseOptionStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override string Summary => Label;

        /// <summary>
        /// Implicit ids are 0 and 1; any other id matches no case in SetAttribute and is ignored.
        /// </summary>
        enum AttributeId
        {
            MessageResponseID,
            Label
        }

        private uint _messageResponseID;
        [NodeSetting(DisplayName = "Message Response ID", ReadOnly = true)]
        public uint MessageResponseID { get => _messageResponseID; set { _messageResponseID = value; OnPropertyChanged(nameof(MessageResponseID)); } }

        private string _label = string.Empty;
        [NodeSetting(DisplayName = "Label", ReadOnly = true)]
        public string Label { get => _label; set { _label = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(Label)); } }

        protected override void SetAttribute(uint attributeId, object? value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.MessageResponseID:
                    // A null value becomes 0 here, and numbers outside the uint range throw
                    // OverflowException.
                    MessageResponseID = Convert.ToUInt32(value);
                    break;
                case AttributeId.Label:
                    // The cast needs a string or null; null is stored as an empty string so
                    // Summary never returns null.
                    Label = (string?)value ?? string.Empty;
                    break;
            }
        }
    }
}
