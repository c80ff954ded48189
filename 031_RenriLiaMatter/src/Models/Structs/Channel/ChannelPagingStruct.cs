/*
 * Holds the two page tokens sent with a paged channel list: one for the page before the current
 * one and one for the page after it. Each token arrives as a nested JSON object. SetAttribute
 * turns it into its own PageTokenStruct when it gets the matching id from the private AttributeId
 * enum, and a null value leaves that side as null.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.Channel
{
    [Serializable]
    public class ChannelPagingStruct : StructBase
    {
        /// <summary>
        /// SetAttribute casts the raw uint to this enum, so any id other than 0 or 1 falls into the
        /// default branch and is ignored.
        /// </summary>
        private enum AttributeId : uint
        {
            PreviousToken = 0,
            NextToken = 1
        }

        private PageTokenStruct? previousToken;
        private PageTokenStruct? nextToken;

        public ChannelPagingStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public ChannelPagingStruct() { }
        public ChannelPagingStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        #region Matter Variables

        /// <summary>
        /// Indicates the page token to get the previous page before the current page.
        /// </summary>
        [NodeSetting(DisplayName = "Previous Token")]
        public PageTokenStruct? PreviousToken
        {
            get { return previousToken; }
            set { previousToken = value; this.OnPropertyChanged(nameof(PreviousToken)); }
        }

        /// <summary>
        /// Indicates the page token to go to the next page after the current page.
        /// </summary>
        [NodeSetting(DisplayName = "Next Token")]
        public PageTokenStruct? NextToken
        {
            get { return nextToken; }
            set { nextToken = value; this.OnPropertyChanged(nameof(NextToken)); }
        }

        #endregion Matter Variables

        protected override void SetAttribute(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.PreviousToken:
                    // A non-null value must be a JObject or the cast throws InvalidCastException;
                    // the nested struct then reads its own fields from that object.
                    PreviousToken = value is null ? null : new PageTokenStruct((JObject)value);
                    break;
                case AttributeId.NextToken:
                    NextToken = value is null ? null : new PageTokenStruct((JObject)value);
                    break;
                default:
                    break;
            }
        }
    }
}
