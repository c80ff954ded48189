/*
 * Holds one message with its priority, control flags, start time, duration, text and a list of
 * response options, filled from a JObject through the inherited ParseAttributes and SetAttribute.
 * Raw values sit in hidden properties and are shown through computed ones: MessageControlText
 * lists the flag descriptions, and StartTime converts the raw seconds value to local time. Each
 * raw setter raises a change notice for its computed counterpart. Each JObject in the Responses
 * array becomes a MessageResponseOptionStruct.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Bitmaps.Messages;
using RenriLia.Matter.Models.Enums.Messages;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.Messages
{
    [Serializable]
    public class MessageStruct : StructBase
    {
        public MessageStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public MessageStruct() { }

        public MessageStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override string Summary => MessageText;

        /// <summary>
        /// Implicit ids run from MessageID = 0 to Responses = 6 in declaration order, matching the
        /// cases in SetAttribute.
        /// </summary>
        enum AttributeId
        {
            MessageID,
            Priority,
            MessageControl,
            StartTime,
            Duration,
            MessageText,
            Responses
        }

        private string _messageID = string.Empty;
        [NodeSetting(DisplayName = "Message ID", ReadOnly = true)]
        public string MessageID { get => _messageID; set { _messageID = value; OnPropertyChanged(nameof(MessageID)); } }

        private MessagePriority _priority;
        [NodeSetting(DisplayName = "Priority", ReadOnly = true)]
        public MessagePriority Priority { get => _priority; set { _priority = value; OnPropertyChanged(nameof(Priority)); } }

        private MessageControlBitmap _messageControl;
        [NodeSetting(ReadOnly = true, Hidden = true)]
        [Browsable(false)]
        public MessageControlBitmap MessageControl { get => _messageControl; set { _messageControl = value; OnPropertyChanged(nameof(MessageControlText)); OnPropertyChanged(nameof(MessageControl)); } }

        [NodeSetting(DisplayName = "Message Control", ReadOnly = true)]
        public string MessageControlText => EnumHelper.GetFlagsDescriptionsString(MessageControl);

        private uint? _startTime;
        [NodeSetting(ReadOnly = true, Hidden = true)]
        [Browsable(false)]
        public uint? StartTimeRaw { get => _startTime; set { _startTime = value; OnPropertyChanged(nameof(StartTime)); OnPropertyChanged(nameof(StartTimeRaw)); } }

        [NodeSetting(DisplayName = "Start Time", ReadOnly = true)]
        public DateTime? StartTime => MatterTimestampHelper.FromEpochSeconds(StartTimeRaw)?.ToLocalTime();

        private ulong? _duration;
        [NodeSetting(DisplayName = "Duration", ReadOnly = true)]
        public ulong? Duration { get => _duration; set { _duration = value; OnPropertyChanged(nameof(Duration)); } }

        private string _messageText = string.Empty;
        [NodeSetting(DisplayName = "Message Text", ReadOnly = true)]
        public string MessageText { get => _messageText; set { _messageText = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(MessageText)); } }

        private List<MessageResponseOptionStruct> _responses = new();
        [NodeSetting(DisplayName = "Responses")]
        public List<MessageResponseOptionStruct> Responses { get => _responses; set { _responses = value; OnPropertyChanged(nameof(Responses)); } }

        protected override void SetAttribute(uint attributeId, object? value)
        {
            var enumValue = (AttributeId)attributeId;

            switch (enumValue)
            {
                case AttributeId.MessageID:
                    MessageID = (string?)value ?? string.Empty;
                    break;
                case AttributeId.Priority:
                    // Convert.ToByte gives 0 for null and throws OverflowException above 255. Any
                    // byte is then cast to MessagePriority, whether or not it names a defined
                    // member.
                    Priority = (MessagePriority)Convert.ToByte(value);
                    break;
                case AttributeId.MessageControl:
                    // Read as a 16-bit value, so a number above 65535 throws OverflowException;
                    // for example, 5 sets bits 0 and 2 of the bitmap.
                    MessageControl = (MessageControlBitmap)Convert.ToUInt16(value);
                    break;
                case AttributeId.StartTime:
                    // Unlike the non-nullable fields, a null start time is kept as null rather
                    // than turned into 0.
                    StartTimeRaw = value == null ? null : Convert.ToUInt32(value);
                    break;
                case AttributeId.Duration:
                    Duration = value == null ? null : Convert.ToUInt64(value);
                    break;
                case AttributeId.MessageText:
                    MessageText = (string?)value ?? string.Empty;
                    break;
                case AttributeId.Responses:
                    var values = (JArray?)value ?? new JArray();
                    // The foreach casts each element to JObject, so a non-object entry throws
                    // InvalidCastException. New entries are appended after any already in
                    // Responses.
                    foreach (JObject item in values)
                    {
                        var struct_ = new MessageResponseOptionStruct(item);
                        Responses.Add(struct_);
                    }
                    break;
            }
        }
    }
}
