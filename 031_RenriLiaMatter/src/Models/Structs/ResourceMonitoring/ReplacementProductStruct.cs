/*
 * Holds a replacement product reference: an identifier type from ProductIdentifierTypeEnum and an
 * identifier value string, with the value shown as Summary. SetAttribute maps ID 0 to the type and
 * ID 1 to the value. The type arrives as a number, is narrowed to a byte and is then cast to the
 * enum.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Enums.ResourceMonitoring;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ResourceMonitoring
{
    [Serializable]
    public class ReplacementProductStruct : StructBase
    {
        #region Constructors

        public ReplacementProductStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public ReplacementProductStruct() { }

        #region Serialization

        // This method is called by the serializer to deserialize the object
        public ReplacementProductStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion

        #endregion

        /// <summary>
        /// Starts at the enum's zero value until ID 0 arrives.
        /// </summary>
        private ProductIdentifierTypeEnum _productIdentifierTypeEnum;
        private string _productIdentifierValue = string.Empty;

        /// <summary>
        /// Emulates actual struct summary
        /// </summary>
        protected override string Summary => ProductIdentifierValue;

        [NodeSetting(DisplayName = "Product Identifier Type", ReadOnly = true)]
        public ProductIdentifierTypeEnum ProductIdentifierTypeEnum
        {
            get => _productIdentifierTypeEnum;
            set { _productIdentifierTypeEnum = value; OnPropertyChanged(nameof(ProductIdentifierTypeEnum)); }
        }

        [NodeSetting(DisplayName = "Product Identifier Value", ReadOnly = true)]
        public string ProductIdentifierValue
        {
            get => _productIdentifierValue;
            // The value is the Summary, so its setter notifies Summary too.
            set { _productIdentifierValue = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(ProductIdentifierValue)); }
        }

        /// <summary>
        /// The member ProductIdentifierType feeds the property ProductIdentifierTypeEnum; only the
        /// numeric ID links them.
        /// </summary>
        private enum AttributeId : uint
        {
            ProductIdentifierType = 0,
            ProductIdentifierValue = 1
        }

        protected override void SetAttribute(uint attributeId, object value)
        {
            // IDs other than 0 and 1 match no case and are ignored.
            switch ((AttributeId)attributeId)
            {
                case AttributeId.ProductIdentifierType:
                    // Convert.ToByte gives 0 for null and throws OverflowException above 255. The
                    // enum cast does not check that the byte names a defined member, so 200, for
                    // example, is stored as an undefined enum value.
                    var byteValue = Convert.ToByte(value);
                    ProductIdentifierTypeEnum = (ProductIdentifierTypeEnum)byteValue;
                    break;
                case AttributeId.ProductIdentifierValue:
                    // Null becomes an empty string, so Summary stays non-null.
                    ProductIdentifierValue = (string?)value ?? string.Empty;
                    break;
            }
        }
    }
}
