/*
 * Describes a group key set: its id, its security and multicast policies, and three epoch keys,
 * each paired with a start time. The JObject constructor passes the object to the base
 * ParseAttributes, and SetAttribute stores values by numeric id 0 through 8. Each start time is
 * kept as a raw hidden number. A visible computed DateTime? property turns that number into local
 * time through MatterTimestampHelper. Setting a raw value notifies both the computed property and
 * the raw one, because the computed property has no setter of its own to raise a change.
 */
using System;
using System.ComponentModel;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.GroupKeyManagement;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.GroupKeyManagement
{
    [Serializable]
    public class GroupKeySetStruct : StructBase
    {
        public GroupKeySetStruct(JObject jObject)
        {
            this.ParseAttributes(jObject);
        }

        public GroupKeySetStruct()
        {
            
        }

        public GroupKeySetStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        /// Only GroupKeySetID feeds this text, for example "Key set 7", so only its setter notifies
        /// Summary.
        /// </summary>
        protected override string Summary => $"Key set {this.GroupKeySetID}";

        private ushort _groupKeySetId;
        [NodeSetting(DisplayName = "Group Key Set ID", ReadOnly = true)]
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

        private GroupKeySecurityPolicyEnum _groupKeySecurityPolicy;
        [NodeSetting(DisplayName = "Group Key Security Policy", ReadOnly = true)]
        public GroupKeySecurityPolicyEnum GroupKeySecurityPolicy
        {
            get => this._groupKeySecurityPolicy;
            set
            {
                this._groupKeySecurityPolicy = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Stays null until id 2 is applied, and a null value sets it back to null.
        /// </summary>
        private string? _epochKey0;
        [NodeSetting(DisplayName = "Epoch Key 0", ReadOnly = true)]
        public string? EpochKey0
        {
            get => this._epochKey0;
            set
            {
                this._epochKey0 = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Hidden from the node settings and from property grids; EpochStartTime0 is the readable
        /// form.
        /// </summary>
        private ulong? _epochStartTime0;
        [NodeSetting(Hidden = true, ReadOnly = true)]
        [Browsable(false)]
        public ulong? EpochStartTime0Raw
        {
            get => this._epochStartTime0;
            set
            {
                this._epochStartTime0 = value;
                this.OnPropertyChanged(nameof(this.EpochStartTime0));
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Recomputed on every read by passing the raw value to
        /// MatterTimestampHelper.FromEpochMicroseconds and converting the result to local time. A
        /// null result stays null through the null-conditional call.
        /// </summary>
        [NodeSetting(DisplayName = "Epoch Start Time 0", ReadOnly = true)]
        public DateTime? EpochStartTime0 => MatterTimestampHelper.FromEpochMicroseconds(this.EpochStartTime0Raw)?.ToLocalTime();

        private string? _epochKey1;
        [NodeSetting(DisplayName = "Epoch Key 1", ReadOnly = true)]
        public string? EpochKey1
        {
            get => this._epochKey1;
            set
            {
                this._epochKey1 = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Follows the same arrangement as slot 0: a hidden raw value whose change also notifies
        /// EpochStartTime1.
        /// </summary>
        private ulong? _epochStartTime1;
        [NodeSetting(Hidden = true, ReadOnly = true)]
        [Browsable(false)]
        public ulong? EpochStartTime1Raw
        {
            get => this._epochStartTime1;
            set
            {
                this._epochStartTime1 = value;
                this.OnPropertyChanged(nameof(this.EpochStartTime1));
                this.OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "Epoch Start Time 1", ReadOnly = true)]
        public DateTime? EpochStartTime1 => MatterTimestampHelper.FromEpochMicroseconds(this.EpochStartTime1Raw)?.ToLocalTime();

        private string? _epochKey2;
        [NodeSetting(DisplayName = "Epoch Key 2", ReadOnly = true)]
        public string? EpochKey2
        {
            get => this._epochKey2;
            set
            {
                this._epochKey2 = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Slot 2 repeats the raw-plus-computed pattern, and its change also notifies
        /// EpochStartTime2.
        /// </summary>
        private ulong? _epochStartTime2;
        [NodeSetting(Hidden = true, ReadOnly = true)]
        [Browsable(false)]
        public ulong? EpochStartTime2Raw
        {
            get => this._epochStartTime2;
            set
            {
                this._epochStartTime2 = value;
                this.OnPropertyChanged(nameof(this.EpochStartTime2));
                this.OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "Epoch Start Time 2", ReadOnly = true)]
        public DateTime? EpochStartTime2 => MatterTimestampHelper.FromEpochMicroseconds(this.EpochStartTime2Raw)?.ToLocalTime();

        private GroupKeyMulticastPolicyEnum _groupKeyMulticastPolicy;
        [NodeSetting(DisplayName = "Group Key Multicast Policy", ReadOnly = true)]
        public GroupKeyMulticastPolicyEnum GroupKeyMulticastPolicy
        {
            get => this._groupKeyMulticastPolicy;
            set
            {
                this._groupKeyMulticastPolicy = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Ids 0 to 8 match the AttributeId members, and any other id is ignored.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object value)
        {
            var attribute = (AttributeId)attributeId;
            switch (attribute)
            {
                case AttributeId.GroupKeySetID:
                    this.GroupKeySetID = Convert.ToUInt16(value);
                    break;
                case AttributeId.GroupKeySecurityPolicy:
                    // The enum cast accepts any byte, whether or not it names a defined member.
                    // Values outside 0 to 255 make Convert.ToByte throw OverflowException.
                    this.GroupKeySecurityPolicy = (GroupKeySecurityPolicyEnum)Convert.ToByte(value);
                    break;
                case AttributeId.EpochKey0:
                    // No conversion happens: value must be a string or null, and null is kept as
                    // null.
                    this.EpochKey0 = (string?)value;
                    break;
                case AttributeId.EpochStartTime0:
                    // Convert.ToUInt64 turns null into 0, so after this call the raw value is not
                    // null. A negative number throws OverflowException.
                    this.EpochStartTime0Raw = Convert.ToUInt64(value);
                    break;
                case AttributeId.EpochKey1:
                    this.EpochKey1 = (string?)value;
                    break;
                case AttributeId.EpochStartTime1:
                    this.EpochStartTime1Raw = Convert.ToUInt64(value);
                    break;
                case AttributeId.EpochKey2:
                    this.EpochKey2 = (string?)value;
                    break;
                case AttributeId.EpochStartTime2:
                    this.EpochStartTime2Raw = Convert.ToUInt64(value);
                    break;
                case AttributeId.GroupKeyMulticastPolicy:
                    // The same rule as for the security policy applies: any byte becomes an enum
                    // value without a check.
                    this.GroupKeyMulticastPolicy = (GroupKeyMulticastPolicyEnum)Convert.ToByte(value);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The ids alternate between key and start time per slot: 2 and 3 for slot 0, 4 and 5 for
        /// slot 1, 6 and 7 for slot 2.
        /// </summary>
        private enum AttributeId
        {
            GroupKeySetID = 0,
            GroupKeySecurityPolicy = 1,
            EpochKey0 = 2,
            EpochStartTime0 = 3,
            EpochKey1 = 4,
            EpochStartTime1 = 5,
            EpochKey2 = 6,
            EpochStartTime2 = 7,
            GroupKeyMulticastPolicy = 8
        }
    }
}
