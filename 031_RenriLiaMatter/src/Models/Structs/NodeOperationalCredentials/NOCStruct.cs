/*
 * Holds a pair of credential strings, NOC and ICAC, as read-only node settings. They are filled
 * from a JObject via the base ParseAttributes and SetAttribute, which maps ID 1 to NOC and ID 2 to
 * ICAC. The class overrides no Summary.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.NodeOperationalCredentials
{
    [Serializable]
    public class NOCStruct : StructBase
    {
        #region Constructors

        public NOCStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public NOCStruct()
        {
        }

        #region Serialization

        // This method is called by the serializer to deserialize the object
        public NOCStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion

        #endregion

        /// <summary>
        /// ICAC is nullable and can hold null. NOC starts as an empty string and stays non-null.
        /// </summary>
        private string? _icac;
        private string _noc = string.Empty;

        [NodeSetting(DisplayName = "NOC", ReadOnly = true)]
        public string NOC
        {
            get => _noc;
            set { _noc = value; OnPropertyChanged(nameof(NOC)); }
        }

        [NodeSetting(DisplayName = "ICAC", ReadOnly = true)]
        public string? ICAC
        {
            get => _icac;
            set { _icac = value; OnPropertyChanged(nameof(ICAC)); }
        }

        private enum AttributeId : uint
        {
            NOC = 1,
            ICAC = 2,
        }

        protected override void SetAttribute(uint attributeId, object? value)
        {
            var attribute = (AttributeId)attributeId;

            switch (attribute)
            {
                case AttributeId.NOC:
                    // Null becomes an empty string, so NOC is never null.
                    NOC = (string?)value ?? string.Empty;
                    break;
                case AttributeId.ICAC:
                    // Null passes through unchanged, so ICAC can be null after parsing.
                    ICAC = (string?)value;
                    break;
            }
        }
    }
}
