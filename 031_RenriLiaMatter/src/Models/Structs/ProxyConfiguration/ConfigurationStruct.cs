/*
 * Holds a proxy configuration: a flag for all nodes and a list of 64-bit source node IDs. Summary
 * reports "All nodes" when the flag is set; otherwise it reports the list count, so three IDs give
 * "3 nodes". SetAttribute maps ID 1 to the flag and ID 2 to the list, which is read from a JArray.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ProxyConfiguration
{
    [Serializable]
    public class ConfigurationStruct : StructBase
    {
        #region Constructors

        public ConfigurationStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public ConfigurationStruct() { }

        #region Serialization

        // This method is called by the serializer to deserialize the object
        public ConfigurationStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion

        #endregion

        private bool _proxyAllNodes;
        /// <summary>
        /// Starts as an empty list. Parsing appends to this same list instance.
        /// </summary>
        private List<ulong> _sourceList = [];

        /// <summary>
        /// Emulates actual struct summary
        /// </summary>
        protected override string Summary
        {
            get
            {
                // The flag takes precedence, so a set flag hides the list count even when the list
                // has items.
                if (ProxyAllNodes)
                    return "All nodes";

                // The ?? 0 covers a SourceList that was set to null through the setter.
                return $"{SourceList?.Count ?? 0} nodes";
            }
        }

        public bool ProxyAllNodes
        {
            get => _proxyAllNodes;
            set { _proxyAllNodes = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(ProxyAllNodes)); }
        }

        public List<ulong> SourceList
        {
            get => _sourceList;
            set { _sourceList = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(SourceList)); }
        }

        private enum AttributeId : uint
        {
            ProxyAllNodes = 1,
            SourceList = 2,
        }

        protected override void SetAttribute(uint attributeId, object? value)
        {
            var attribute = (AttributeId)attributeId;

            switch (attribute)
            {
                case AttributeId.ProxyAllNodes:
                    // Convert.ToBoolean turns null into false.
                    ProxyAllNodes = Convert.ToBoolean(value);
                    break;
                case AttributeId.SourceList:
                    // A null value is treated as an empty array and adds nothing. A value that is
                    // not a JArray makes the cast throw.
                    var sourceList = (JArray?)value ?? new JArray();
                    foreach (var token in sourceList)
                    {
                        var i = token.Value<ulong>();
                        // Each token is converted to ulong and appended to the existing list.
                        // Adding this way bypasses the setter, so no change notification is
                        // raised.
                        SourceList.Add(i);
                    }
                    break;
            }
        }
    }
}
