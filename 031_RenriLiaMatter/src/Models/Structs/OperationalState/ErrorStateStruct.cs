/*
 * Holds an error state: a numeric ID, a label and details, plus an ErrorState wrapper built from
 * the ID and a caller-supplied type. The type given to the JObject constructor is stored before
 * parsing, because SetAttribute for the ID calls ResolveErrorState with it. ResolveErrorState
 * replaces ErrorState with a new BOSEnum of that type whose Mode is the ID. ErrorState supplies
 * the Summary, and the raw ID is marked hidden for display.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.OperationalState
{
    [Serializable]
    public class ErrorStateStruct : StructBase
    {
        /// <summary>
        /// Only the JObject constructor assigns this field. SetAttribute reads it each time an ID
        /// arrives.
        /// </summary>
        private readonly Type _errorStateType;

        #region Constructors

        public ErrorStateStruct(Type errorStateType, JObject jObject)
        {
            // Must come before ParseAttributes, because resolving an incoming ID reads this field.
            _errorStateType = errorStateType;
            ParseAttributes(jObject);
        }

        public ErrorStateStruct() 
        {
            
        }

        #region Serialization

        // This method is called by the serializer to deserialize the object
        public ErrorStateStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion

        #endregion

        private byte _errorStateId;
        /// <summary>
        /// Starts as a parameterless BOSEnum until an ID is resolved.
        /// </summary>
        private BOSEnum _errorState = new();
        private string _errorStateLabel = string.Empty;
        private string _errorStateDetails = string.Empty;

        /// <summary>
        /// Emulates actual struct summary
        /// </summary>
        protected override string Summary => ErrorState.ToString();

        [JsonProperty("errorStateID")]
        [NodeSetting(DisplayName = "Error State ID", ReadOnly = true, Hidden = true)]
        public byte ErrorStateID
        {
            get => _errorStateId;
            set { _errorStateId = value; OnPropertyChanged(nameof(ErrorStateID)); }
        }

        [NodeSetting(DisplayName = "Error State", ReadOnly = true)]
        public BOSEnum ErrorState
        {
            get => _errorState;
            set { _errorState = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(ErrorState)); }
        }

        [JsonProperty("errorStateLabel")]
        [NodeSetting(DisplayName = "Error State Label", ReadOnly = true)]
        public string ErrorStateLabel
        {
            get => _errorStateLabel;
            set { _errorStateLabel = value; OnPropertyChanged(nameof(ErrorStateLabel)); }
        }

        [JsonProperty("errorStateDetails")]
        [NodeSetting(DisplayName = "Error State Details", ReadOnly = true)]
        public string ErrorStateDetails
        {
            get => _errorStateDetails;
            set { _errorStateDetails = value; OnPropertyChanged(nameof(ErrorStateDetails)); }
        }

        /// <summary>
        /// Builds a new BOSEnum from the given type and the current ErrorStateID. It assigns the
        /// result through the setter, which notifies Summary and ErrorState. Calling it before any
        /// ID arrives uses Mode 0.
        /// </summary>
        public void ResolveErrorState(Type errorStateType)
        {
            ErrorState = new BOSEnum(errorStateType) { Mode = ErrorStateID };
        }

        /// <summary>
        /// ErrorState has no ID of its own; it is derived from ErrorStateID.
        /// </summary>
        private enum AttributeId : uint
        {
            ErrorStateID = 0,
            ErrorStateLabel = 1,
            ErrorStateDetails = 2,
        }

        protected override void SetAttribute(uint attributeId, object? value)
        {
            var attribute = (AttributeId)attributeId;

            switch (attribute)
            {
                case AttributeId.ErrorStateID:
                    // The byte is stored first so that ResolveErrorState reads the new ID. Null
                    // gives 0, and values above 255 throw OverflowException.
                    ErrorStateID = Convert.ToByte(value);
                    ResolveErrorState(_errorStateType);
                    break;
                case AttributeId.ErrorStateLabel:
                    // Null becomes an empty string for both text fields.
                    ErrorStateLabel = (string?)value ?? string.Empty;
                    break;
                case AttributeId.ErrorStateDetails:
                    ErrorStateDetails = (string?)value ?? string.Empty;
                    break;
            }
        }
    }
}
