/*
 * Carries one page token for a paged list: a page size in Limit and the After and Before cursor
 * strings. Values come in through SetAttribute, keyed by the private AttributeId enum, and each
 * setter raises a change notification for its own property. ChannelPagingStruct builds one of
 * these from each nested JSON object it receives.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.Channel
{
    [Serializable]
    public class PageTokenStruct : StructBase
    {
        private enum AttributeId : uint
        {
            Limit = 0,
            After = 1,
            Before = 2
        }

        private UInt16 limit;
        private string after = String.Empty;
        private string before = String.Empty;

        public PageTokenStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public PageTokenStruct() { }
        public PageTokenStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        #region Matter Variables

        /// <summary>
        /// Indicates the page size of the list.
        /// </summary>
        [NodeSetting(DisplayName = "Limit", ReadOnly = true)]
        public UInt16 Limit
        {
            get { return limit; }
            set { limit = value; this.OnPropertyChanged(nameof(Limit)); }
        }

        /// <summary>
        /// Indicates an after token to get the list page after this token.
        /// </summary>
        [NodeSetting(DisplayName = "After", ReadOnly = true)]
        public string After
        {
            get { return after; }
            set { after = value; this.OnPropertyChanged(nameof(After)); }
        }

        /// <summary>
        /// Indicates a before token to get the list page before this token.
        /// </summary>
        [NodeSetting(DisplayName = "Before", ReadOnly = true)]
        public string Before
        {
            get { return before; }
            set { before = value; this.OnPropertyChanged(nameof(Before)); }
        }

        #endregion Matter Variables

        protected override void SetAttribute(uint attributeId, object value)
        {
            // Ids other than 0 to 2 reach the default branch and are dropped without error.
            switch ((AttributeId)attributeId)
            {
                case AttributeId.Limit:
                    // Convert.ToUInt16 turns a null value into 0 and throws OverflowException for
                    // anything outside 0 to 65535, for example 70000.
                    Limit = Convert.ToUInt16(value);
                    break;
                case AttributeId.After:
                    // Null becomes String.Empty, so through this path an absent cursor reads as an
                    // empty string and never as null.
                    After = (string?)value ?? String.Empty;
                    break;
                case AttributeId.Before:
                    Before = (string?)value ?? String.Empty;
                    break;
                default:
                    break;
            }
        }
    }
}
