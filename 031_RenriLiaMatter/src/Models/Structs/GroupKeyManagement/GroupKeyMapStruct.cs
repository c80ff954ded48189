/*
 * Links a group id to a group key set id as two read-only node properties. They are filled by
 * attribute id through SetAttribute after the JObject constructor passes the object to the base
 * ParseAttributes. Both numbers appear in the summary, so each setter also notifies Summary.
 */
using System;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.GroupKeyManagement
{
    [Serializable]
    public class GroupKeyMapStruct : StructBase
    {
        public GroupKeyMapStruct(JObject jObject)
        {
            this.ParseAttributes(jObject);
        }

        public GroupKeyMapStruct()
        {
            
        }

        public GroupKeyMapStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        /// Group 5 with key set 2 shows as "Group 5 / key set 2".
        /// </summary>
        protected override string Summary => $"Group {this.GroupId} / key set {this.GroupKeySetID}";

        private ushort _groupId;
        [NodeSetting(DisplayName = "Group Id", ReadOnly = true)]
        public ushort GroupId
        {
            get => this._groupId;
            set
            {
                this._groupId = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged();
            }
        }

        private ushort _groupKeySetId;
        [NodeSetting(DisplayName = "Group Key Set Id", ReadOnly = true)]
        public ushort GroupKeySetID
        {
            get => this._groupKeySetId;
            set
            {
                this._groupKeySetId = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Only ids 1 and 2 are handled; 0 and anything else are ignored. Each value goes through
        /// Convert.ToUInt16, which throws OverflowException outside 0 to 65535 and maps null to 0.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object value)
        {
            var attribute = (AttributeId)attributeId;
            switch (attribute)
            {
                case AttributeId.GroupId:
                    this.GroupId = Convert.ToUInt16(value);
                    break;
                case AttributeId.GroupKeySetId:
                    this.GroupKeySetID = Convert.ToUInt16(value);
                    break;
                default:
                    break;
            }
        }

        private enum AttributeId
        {
            GroupId = 1,
            GroupKeySetId = 2,
        }
    }
}
