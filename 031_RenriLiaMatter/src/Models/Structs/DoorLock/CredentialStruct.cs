/*
 * Models a door-lock credential as a credential type paired with an index. Values come in through
 * SetAttribute, reached via the JObject constructor's ParseAttributes call. Each setter notifies
 * both the property and Summary, because Summary shows both values.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Enums.DoorLock;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.DoorLock
{
    [Serializable]
    public class CredentialStruct : StructBase
    {
        private CredentialTypeEnum credentialType;
        private ushort credentialIndex;

        public CredentialStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public CredentialStruct()
        {
        }

        public CredentialStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Shows the enum's name followed by the index. An enum value with no defined name is shown
        /// as its number.
        /// </summary>
        protected override string Summary => $"{CredentialType} {CredentialIndex}";

        [JsonProperty("credentialType")]
        [NodeSetting(DisplayName = "Credential Type", ReadOnly = true)]
        public CredentialTypeEnum CredentialType
        {
            get => credentialType;
            set
            {
                credentialType = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(CredentialType));
            }
        }

        [JsonProperty("credentialIndex")]
        [NodeSetting(DisplayName = "Credential Index", ReadOnly = true)]
        public ushort CredentialIndex
        {
            get => credentialIndex;
            set
            {
                credentialIndex = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(CredentialIndex));
            }
        }

        protected override void SetAttribute(uint attributeId, object? value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.CredentialType:
                    // The value is first narrowed to a byte, which throws for values outside
                    // 0..255, and then cast to the enum. A byte with no defined enum member is
                    // still stored.
                    CredentialType = (CredentialTypeEnum)Convert.ToByte(value);
                    break;
                case AttributeId.CredentialIndex:
                    CredentialIndex = Convert.ToUInt16(value);
                    break;
            }
        }

        /// <summary>
        /// These are the attribute ids that SetAttribute switches on.
        /// </summary>
        private enum AttributeId
        {
            CredentialType = 0,
            CredentialIndex = 1
        }
    }
}
