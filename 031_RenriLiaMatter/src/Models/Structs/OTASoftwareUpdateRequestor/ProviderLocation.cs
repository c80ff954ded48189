/*
 * Holds a provider location made of a node ID and an endpoint. Summary is built from both; for
 * example, node 5 and endpoint 1 give "Node 5 / endpoint 1". The JObject constructor hands its
 * data to the base ParseAttributes, and SetAttribute maps ID 1 to ProviderNodeID and ID 2 to
 * Endpoint.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.OTASoftwareUpdateRequestor
{
    [Serializable]
    public class ProviderLocation : StructBase
    {
        #region Constructors

        public ProviderLocation(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public ProviderLocation() { }

        #region Serialization

        // This method is called by the serializer to deserialize the object
        public ProviderLocation(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion

        #endregion

        private ulong _providerNodeID;
        private ushort _endpoint;

        /// <summary>
        /// Emulates actual struct summary
        /// </summary>
        protected override string Summary => $"Node {ProviderNodeID} / endpoint {Endpoint}";

        [NodeSetting(DisplayName = "Provider Node ID", ReadOnly = true)]
        public ulong ProviderNodeID
        {
            get => _providerNodeID;
            // Both fields appear in Summary, so each setter notifies Summary as well as its own
            // property.
            set { _providerNodeID = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(ProviderNodeID)); }
        }

        [NodeSetting(DisplayName = "Endpoint", ReadOnly = true)]
        public ushort Endpoint
        {
            get => _endpoint;
            set { _endpoint = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(Endpoint)); }
        }

        private enum AttributeId : uint
        {
            ProviderNodeID = 1,
            Endpoint = 2
        }

        protected override void SetAttribute(uint attributeId, object? value)
        {
            // The ID is cast inline. IDs other than 1 and 2 match no case and are ignored.
            switch ((AttributeId)attributeId)
            {
                case AttributeId.ProviderNodeID:
                    // Unsigned 64-bit. Null gives 0, and a negative number throws
                    // OverflowException.
                    ProviderNodeID = Convert.ToUInt64(value);
                    break;
                case AttributeId.Endpoint:
                    // The endpoint is 16 bits wide. Values above 65535 throw OverflowException.
                    Endpoint = Convert.ToUInt16(value);
                    break;
            }
        }
    }
}
