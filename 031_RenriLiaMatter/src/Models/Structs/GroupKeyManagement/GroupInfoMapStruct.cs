/*
 * Holds a group's id, its endpoint list and its name as read-only node properties. They are filled
 * by attribute id through SetAttribute after the JObject constructor passes the object to the base
 * ParseAttributes. The group name is the summary, so only its setter also notifies Summary.
 */
using System;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.GroupKeyManagement
{
    [Serializable]
    public class GroupInfoMapStruct : StructBase
    {
        public GroupInfoMapStruct(JObject jObject)
        {
            this.ParseAttributes(jObject);
        }

        public GroupInfoMapStruct()
        {
            
        }

        public GroupInfoMapStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override string Summary => this.GroupName;

        private ushort _groupId;
        [BOSCommon.Node.Attributes.NodeSetting(DisplayName = "Group Id", ReadOnly = true)]
        public ushort GroupId
        {
            get => this._groupId;
            set
            {
                this._groupId = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts empty. SetAttribute adds entries in place instead of replacing the list through
        /// the setter.
        /// </summary>
        private System.Collections.Generic.List<ushort> _endpoints = new();
        [NodeSetting(DisplayName = "Endpoints", ReadOnly = true)]
        public System.Collections.Generic.List<ushort> Endpoints
        {
            get => this._endpoints;
            set
            {
                this._endpoints = value;
                this.OnPropertyChanged();
            }
        }

        private string _groupName = string.Empty;
        [NodeSetting(DisplayName = "Group Name", ReadOnly = true)]
        public string GroupName
        {
            get => this._groupName;
            set
            {
                this._groupName = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// The ids here start at 1, so id 0 and any id above 3 are ignored.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object value)
        {
            var attribute = (AttributeId)attributeId;
            switch (attribute)
            {
                case AttributeId.GroupId:
                    this.GroupId = Convert.ToUInt16(value);
                    break;
                case AttributeId.Endpoints:
                    // A null value counts as an empty array. Each element must be a JValue that
                    // converts to ushort. The results are appended to the current list, so
                    // existing entries are kept and no change notification is raised. Repeating
                    // the attribute therefore repeats the endpoints.
                    foreach (var jtoken in (JArray?)value ?? new JArray())
                    {
                        var item = ((JValue)jtoken).Value<ushort>();
                        this.Endpoints.Add(item);
                    }
                    break;
                case AttributeId.GroupName:
                    // The cast converts nothing: value must be a string or null, and null becomes
                    // an empty string.
                    this.GroupName = (string?)value ?? string.Empty;
                    break;
                default:
                    break;
            }
        }

        private enum AttributeId
        {
            GroupId = 1,
            Endpoints = 2,
            GroupName = 3
        }
    }
}
