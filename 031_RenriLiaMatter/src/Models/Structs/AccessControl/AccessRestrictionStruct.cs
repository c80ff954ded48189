/*
 * Holds one access restriction as a type and a numeric id. The JObject constructor passes the
 * object to ParseAttributes, and the SetAttribute override accepts attribute id 0 for the type and
 * 1 for the id. Both setters notify their own property and Summary, which is built from both
 * values.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Enums.AccessControl;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.AccessControl
{
    #region PUBLIC CLASSES

    [Serializable]
    public class AccessRestrictionStruct : StructBase
    {
        #region PUBLIC METHODS

        /// <summary>
        /// ParseAttributes is called from the constructor, so whatever it sets is in place before
        /// the object is returned.
        /// </summary>
        public AccessRestrictionStruct(JObject jObject)
        {
            this.ParseAttributes(jObject);
        }

        public AccessRestrictionStruct()
        {
        }

        public AccessRestrictionStruct(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

        #region PRIVATE ENUMERATIONS

        private enum AttributeId
        {
            Type = 0,
            ID = 1,
        }

        #endregion

        #region PUBLIC PROPERTIES

        /// <summary>
        /// Renders as the Type's ToString, a slash, then the number; for example, ID 4 makes the
        /// text end with "/ 4".
        /// </summary>
        protected override string Summary => $"{this.Type} / {this.ID}";

        [NodeSetting(DisplayName = "Type", ReadOnly = true)]
        public AccessRestrictionTypeEnum Type
        {
            get => this.type;
            set
            {
                // Summary is raised alongside Type because the summary text changes with it, and
                // the ID setter below does the same.
                this.type = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged(nameof(this.Type));
            }
        }

        [NodeSetting(DisplayName = "ID", ReadOnly = true)]
        public uint ID
        {
            get => this.id;
            set
            {
                this.id = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged(nameof(this.ID));
            }
        }

        #endregion

        #region PROTECTED METHODS

        protected override void SetAttribute(uint attributeId, object value)
        {
            // Only ids 0 and 1 pass; any other id returns with no change.
            if ((int)attributeId is not((int)AccessRestrictionStruct.AttributeId.ID or
                    (int)AccessRestrictionStruct.AttributeId.Type))
            {
                return;
            }
            var attribute = (AttributeId?)attributeId;

            switch (attribute)
            {
                case AttributeId.Type:
                    // Convert.ToByte throws OverflowException outside 0 to 255, and the byte is
                    // cast to the enum without checking that it is a defined member.
                    this.Type = (AccessRestrictionTypeEnum)Convert.ToByte(value);
                    break;
                case AttributeId.ID:
                    // Negative or too-large values throw OverflowException.
                    this.ID = Convert.ToUInt32(value);
                    break;
                default:
                    return;
            }
        }

        #endregion

        #region PRIVATE FIELDS

        private AccessRestrictionTypeEnum type;
        private uint id;

        #endregion
    }

    #endregion
}
