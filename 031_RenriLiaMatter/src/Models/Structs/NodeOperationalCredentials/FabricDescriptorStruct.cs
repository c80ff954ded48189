/*
 * Holds one fabric descriptor entry as read-only node settings: a root public key, a vendor ID, a
 * fabric ID, a node ID and a label. Label is used as the Summary. Data comes in through the
 * JObject constructor via the base ParseAttributes. SetAttribute maps numeric IDs 1 to 5 onto the
 * properties and converts each value to the property's type; the setters raise change
 * notifications.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.NodeOperationalCredentials
{
    [Serializable]
    public class FabricDescriptorStruct : StructBase
    {
        #region Constructors

        public FabricDescriptorStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public FabricDescriptorStruct()
        {
        }

        #region Serialization

        // This method is called by the serializer to deserialize the object
        public FabricDescriptorStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion

        #endregion

        private ushort _vendorId;
        private ulong _fabricID;
        private ulong _nodeID;
        /// <summary>
        /// The string fields start empty, so RootPublicKey and Label are never null.
        /// </summary>
        private string _rootPublicKey = string.Empty;
        private string _label = string.Empty;

        /// <summary>
        /// Emulates actual struct summary
        /// </summary>
        protected override string Summary => Label;

        [NodeSetting(DisplayName = "Root Public Key", ReadOnly = true)]
        public string RootPublicKey
        {
            get => _rootPublicKey;
            set { _rootPublicKey = value; OnPropertyChanged(nameof(RootPublicKey)); }
        }

        [NodeSetting(DisplayName = "Vendor ID", ReadOnly = true)]
        public ushort VendorID
        {
            get => _vendorId;
            set { _vendorId = value; OnPropertyChanged(nameof(VendorID)); }
        }

        [NodeSetting(DisplayName = "Fabric ID", ReadOnly = true)]
        public ulong FabricID
        {
            get => _fabricID;
            set { _fabricID = value; OnPropertyChanged(nameof(FabricID)); }
        }

        [NodeSetting(DisplayName = "Node ID", ReadOnly = true)]
        public ulong NodeID
        {
            get => _nodeID;
            set { _nodeID = value; OnPropertyChanged(nameof(NodeID)); }
        }

        [NodeSetting(DisplayName = "Label", ReadOnly = true)]
        public string Label
        {
            get => _label;
            // Label is the Summary, so its setter notifies Summary before Label.
            set { _label = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(Label)); }
        }

        /// <summary>
        /// This enum is public, so code outside the class can name the IDs. Values start at 1, so
        /// ID 0 matches no case and is ignored.
        /// </summary>
        public enum AttributeId : uint
        {
            RootPublicKey = 1,
            VendorID = 2,
            FabricID = 3,
            NodeID = 4,
            Label = 5,
        }

        protected override void SetAttribute(uint attributeId, object? value)
        {
            var attribute = (AttributeId)attributeId;

            switch (attribute)
            {
                case AttributeId.RootPublicKey:
                    // The key is kept as a string. Null becomes an empty string, and a value that
                    // is not a string makes the cast throw.
                    RootPublicKey = (string?)value ?? string.Empty;
                    break;
                case AttributeId.VendorID:
                    // The vendor ID is 16 bits wide. For example, 0xFFF1 fits, while anything
                    // above 65535 throws OverflowException.
                    VendorID = Convert.ToUInt16(value);
                    break;
                case AttributeId.FabricID:
                    // Unsigned 64-bit. Null gives 0, and a negative number throws
                    // OverflowException.
                    FabricID = Convert.ToUInt64(value);
                    break;
                case AttributeId.NodeID:
                    // Uses the same conversion rules as FabricID.
                    NodeID = Convert.ToUInt64(value);
                    break;
                case AttributeId.Label:
                    Label = (string?)value ?? string.Empty;
                    break;
            }
        }
    }
}
