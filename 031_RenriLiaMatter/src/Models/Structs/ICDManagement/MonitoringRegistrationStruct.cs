/*
 * Holds one monitoring registration as read-only node properties: the check-in node id, the
 * monitored subject, a key and a client type. The JObject constructor passes the object to the
 * base ParseAttributes, and SetAttribute assigns values by numeric ids 1 through 4. The summary
 * combines the node id and the client type, so only those two setters also notify Summary.
 */
using System;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Enums.ICDManagement;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.ICDManagement
{
    [Serializable]
    public class MonitoringRegistrationStruct : StructBase
    {
        public MonitoringRegistrationStruct(JObject jObject)
        {
            this.ParseAttributes(jObject);
        }

        public MonitoringRegistrationStruct()
        {
            
        }

        public MonitoringRegistrationStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        /// A defined client type prints by member name, and an undefined one prints as its number.
        /// For example, this reads "Node 4660 / 9" if 9 names no member.
        /// </summary>
        protected override string Summary => $"Node {this.CheckInNodeID} / {this.ClientType}";

        private ulong _checkInNodeId;
        [NodeSetting(DisplayName = "Check In Node Id", ReadOnly = true)]
        public ulong CheckInNodeID
        {
            get => this._checkInNodeId;
            set
            {
                this._checkInNodeId = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged();
            }
        }

        private ulong _monitoredSubject;
        [NodeSetting(DisplayName = "Monitored Subject", ReadOnly = true)]
        public ulong MonitoredSubject
        {
            get => this._monitoredSubject;
            set
            {
                this._monitoredSubject = value;
                this.OnPropertyChanged();
            }
        }

        private string _key = string.Empty;
        [NodeSetting(DisplayName = "Key", ReadOnly = true)]
        public string Key
        {
            get => this._key;
            set
            {
                this._key = value;
                this.OnPropertyChanged();
            }
        }

        private ClientTypeEnum _clientType;
        [NodeSetting(DisplayName = "Client Type", ReadOnly = true)]
        public ClientTypeEnum ClientType
        {
            get => this._clientType;
            set
            {
                this._clientType = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Id 0 is not mapped, so it and any id above 4 are ignored.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object value)
        {
            var attribute = (AttributeId)attributeId;
            switch (attribute)
            {
                case AttributeId.CheckInNodeID:
                    // Both 64-bit fields go through Convert.ToUInt64, which maps null to 0 and
                    // throws OverflowException on negative numbers.
                    this.CheckInNodeID = Convert.ToUInt64(value);
                    break;
                case AttributeId.MonitoredSubject:
                    this.MonitoredSubject = Convert.ToUInt64(value);
                    break;
                case AttributeId.Key:
                    // The cast converts nothing: value must be a string or null, and null becomes
                    // an empty string, so Key is not null.
                    this.Key = (string?)value ?? string.Empty;
                    break;
                case AttributeId.ClientType:
                    // Any byte is cast to the enum without a check. Numbers above 255 make
                    // Convert.ToByte throw OverflowException.
                    this.ClientType = (ClientTypeEnum)Convert.ToByte(value);
                    break;
                default:
                    break;
            }
        }

        private enum AttributeId
        {
            CheckInNodeID = 1,
            MonitoredSubject = 2,
            Key = 3,
            ClientType = 4
        }
    }
}
