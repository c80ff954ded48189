using System;
using RenriLia.Matter.Models.Enums.BasicInformation;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.BasicInformation
{
    /// <summary>
    /// Finish and primary colour of the product enclosure.
    /// </summary>
    [Serializable]
    public class ProductAppearanceStruct: StructBase
    {
        public ProductAppearanceStruct(JObject jObject) =>
            this.ParseAttributes(jObject);
        
        public ProductAppearanceStruct() { }

        public ProductAppearanceStruct(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Ids 0 and 1 follow member order; reordering changes which value lands in which property.
        /// </summary>
        private enum AttributeId
        {
            Finish,
            PrimaryColor
        }
        
        /// <summary>
        /// Renders the enum names, or the bare number when a value has no named member.
        /// </summary>
        protected override string Summary => $"{this.Finish} / {this.PrimaryColor}";

        /// <summary>
        /// Gets or sets the physical finish of the product enclosure, if the manufacturer knows it, and if the Software Version Certification Record indicates the Node has a product appearance.
        /// </summary>
        [NodeSetting(DisplayName = "Finish", ReadOnly = true)]
        public ProductFinishEnum Finish
        {
            get => this.finish;
            set
            {
                this.finish = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged(nameof(this.Finish));
            }
        }
        
        private ProductFinishEnum finish;
        
        /// <summary>
        /// Gets or sets the primary color of the product enclosure, if the manufacturer knows it, and if the Software Version Certification Record indicates the Node has a product appearance.
        /// </summary>
        [NodeSetting(DisplayName = "Primary Color", ReadOnly = true)]
        public ColorEnum PrimaryColor
        {
            get => this.primaryColor;
            set
            {
                this.primaryColor = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged(nameof(this.PrimaryColor));
            }
        }

        private ColorEnum primaryColor;

        /// <inheritdoc />
        protected override void SetAttribute(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.Finish:
                    // Narrowed to a byte first, so values above 255 throw; byte values without a
                    // named member are stored as they are.
                    this.Finish = (ProductFinishEnum)Convert.ToByte(value);
                    break;
                
                case AttributeId.PrimaryColor:
                    this.PrimaryColor = (ColorEnum)Convert.ToByte(value);
                    break;
            }
        }
    }
}
