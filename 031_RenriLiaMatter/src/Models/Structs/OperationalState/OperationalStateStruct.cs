/*
 * Holds an operational state, stored as a BOSEnum of a caller-given type, plus a label. The
 * JObject constructor creates the BOSEnum from that type before parsing. SetAttribute then writes
 * the incoming ID into the existing instance's Mode rather than replacing the instance. Summary is
 * the string form of that BOSEnum.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.OperationalState
{
    [Serializable]
    public class OperationalStateStruct : StructBase
    {
        #region Constructors

        public OperationalStateStruct(Type operationalStateType, JObject jObject)
        {
            // Must come before ParseAttributes, because ID 0 writes Mode on this instance. Without
            // it, Mode would go onto the parameterless default from the field initializer.
            OperationalStateID = new BOSEnum(operationalStateType);
            ParseAttributes(jObject);
        }

        public OperationalStateStruct()
        {
            
        }

        #region Serialization

        // This method is called by the serializer to deserialize the object
        public OperationalStateStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion

        #endregion

        /// <summary>
        /// Starts as a parameterless BOSEnum, so the property is not null for instances built
        /// without a type.
        /// </summary>
        private BOSEnum _operationalStateId = new();
        private string _operationalStateLabel = string.Empty;

        /// <summary>
        /// Emulates actual struct summary
        /// </summary>
        protected override string Summary => OperationalStateID.ToString();

        [NodeSetting(DisplayName = "Operational State ID", ReadOnly = true)]
        public BOSEnum OperationalStateID
        {
            get => _operationalStateId;
            set { _operationalStateId = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(OperationalStateID)); }
        }

        [NodeSetting(DisplayName = "Operational State Label", ReadOnly = true)]
        public string OperationalStateLabel
        {
            get => _operationalStateLabel;
            set { _operationalStateLabel = value; OnPropertyChanged(nameof(OperationalStateLabel)); }
        }

        private enum AttributeId : uint
        {
            OperationalStateID = 0,
            OperationalStateLabel = 1,
        }

        protected override void SetAttribute(uint attributeId, object? value)
        {
            var attribute = (AttributeId)attributeId;

            switch (attribute)
            {
                case AttributeId.OperationalStateID:
                    // Mode is set on the current object, so the OperationalStateID setter does not
                    // run here. Convert.ToInt32 gives 0 for null.
                    OperationalStateID.Mode = Convert.ToInt32(value);
                    break;
                case AttributeId.OperationalStateLabel:
                    // Null becomes an empty string.
                    OperationalStateLabel = (string?)value ?? string.Empty;
                    break;
            }
        }
    }
}
