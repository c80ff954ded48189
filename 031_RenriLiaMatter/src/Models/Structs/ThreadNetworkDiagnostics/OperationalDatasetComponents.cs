/*
 * Records twelve presence flags as boolean properties that can be filled from a JObject, left
 * false, or rebuilt through the serialization constructor. SetAttribute maps a numeric attribute
 * id, which is the position of a name in the private AttributeId enum, to the matching flag and
 * converts the value with Convert.ToBoolean. Each setter stores its field and raises
 * OnPropertyChanged for its own name only. Unlike the neighbor and route entries, no Summary
 * override is given here, so the base's Summary applies.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.ThreadNetworkDiagnostics
{
    [Serializable]
    public class OperationalDatasetComponents : StructBase
    {
        /// <summary>
        /// Ids count from 0 in declaration order: ActiveTimestampPresent is 0, PskcPresent is 9 and
        /// ChannelMaskPresent is 11. Changing the order or inserting a member moves every later id
        /// and sends incoming values to the wrong flag.
        /// </summary>
        private enum AttributeId
        {
            ActiveTimestampPresent,
            PendingTimestampPresent,
            MasterKeyPresent,
            NetworkNamePresent,
            ExtendedPanIdPresent,
            MeshLocalPrefixPresent,
            DelayPresent,
            PanIdPresent,
            ChannelPresent,
            PskcPresent,
            SecurityPolicyPresent,
            ChannelMaskPresent
        }

        /// <summary>
        /// Fills the flags from parsed JSON via the base's ParseAttributes; any flag it does not
        /// set stays false.
        /// </summary>
        public OperationalDatasetComponents(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        /// <summary>
        /// Leaves all twelve flags at false.
        /// </summary>
        public OperationalDatasetComponents()
        {
        }

        /// <summary>
        /// Deserialization constructor; restoring the flags is left to the base constructor.
        /// </summary>
        public OperationalDatasetComponents(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// Every flag below follows the same pattern. The setter assigns and notifies on every
        /// write, including writes of the same value. The NodeSetting attribute marks the property
        /// read-only with the given display name.
        /// </summary>
        [NodeSetting(DisplayName = "Active Timestamp Present", ReadOnly = true)]
        public bool ActiveTimestampPresent
        {
            get => activeTimestampPresent;
            set
            {
                activeTimestampPresent = value;
                OnPropertyChanged(nameof(ActiveTimestampPresent));
            }
        }

        [NodeSetting(DisplayName = "Pending Timestamp Present", ReadOnly = true)]
        public bool PendingTimestampPresent
        {
            get => pendingTimestampPresent;
            set
            {
                pendingTimestampPresent = value;
                OnPropertyChanged(nameof(PendingTimestampPresent));
            }
        }

        [NodeSetting(DisplayName = "Master Key Present", ReadOnly = true)]
        public bool MasterKeyPresent
        {
            get => masterKeyPresent;
            set
            {
                masterKeyPresent = value;
                OnPropertyChanged(nameof(MasterKeyPresent));
            }
        }

        [NodeSetting(DisplayName = "Network Name Present", ReadOnly = true)]
        public bool NetworkNamePresent
        {
            get => networkNamePresent;
            set
            {
                networkNamePresent = value;
                OnPropertyChanged(nameof(NetworkNamePresent));
            }
        }

        [NodeSetting(DisplayName = "Extended Pan Id Present", ReadOnly = true)]
        public bool ExtendedPanIdPresent
        {
            get => extendedPanIdPresent;
            set
            {
                extendedPanIdPresent = value;
                OnPropertyChanged(nameof(ExtendedPanIdPresent));
            }
        }

        [NodeSetting(DisplayName = "Mesh Local Prefix Present", ReadOnly = true)]
        public bool MeshLocalPrefixPresent
        {
            get => meshLocalPrefixPresent;
            set
            {
                meshLocalPrefixPresent = value;
                OnPropertyChanged(nameof(MeshLocalPrefixPresent));
            }
        }

        [NodeSetting(DisplayName = "Delay Present", ReadOnly = true)]
        public bool DelayPresent
        {
            get => delayPresent;
            set
            {
                delayPresent = value;
                OnPropertyChanged(nameof(DelayPresent));
            }
        }

        [NodeSetting(DisplayName = "Pan Id Present", ReadOnly = true)]
        public bool PanIdPresent
        {
            get => panIdPresent;
            set
            {
                panIdPresent = value;
                OnPropertyChanged(nameof(PanIdPresent));
            }
        }

        [NodeSetting(DisplayName = "Channel Present", ReadOnly = true)]
        public bool ChannelPresent
        {
            get => channelPresent;
            set
            {
                channelPresent = value;
                OnPropertyChanged(nameof(ChannelPresent));
            }
        }

        [NodeSetting(DisplayName = "Pskc Present", ReadOnly = true)]
        public bool PskcPresent
        {
            get => pskcPresent;
            set
            {
                pskcPresent = value;
                OnPropertyChanged(nameof(PskcPresent));
            }
        }

        [NodeSetting(DisplayName = "Security Policy Present", ReadOnly = true)]
        public bool SecurityPolicyPresent
        {
            get => securityPolicyPresent;
            set
            {
                securityPolicyPresent = value;
                OnPropertyChanged(nameof(SecurityPolicyPresent));
            }
        }

        [NodeSetting(DisplayName = "Channel Mask Present", ReadOnly = true)]
        public bool ChannelMaskPresent
        {
            get => channelMaskPresent;
            set
            {
                channelMaskPresent = value;
                OnPropertyChanged(nameof(ChannelMaskPresent));
            }
        }

        /// <summary>
        /// Routes one decoded flag to its property, and every case uses Convert.ToBoolean. A null
        /// value gives false, and a nonzero number gives true, so 2 counts as present. The strings
        /// "true" or "false" parse in any letter case. Other strings throw FormatException and
        /// leave the flag unchanged. Ids with no case, 12 and up, are skipped silently.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object value)
        {
            // attributeId is compared against enum values cast to uint, which works because the
            // implicit ids are small non-negative numbers while no member is given an explicit
            // value.
            switch (attributeId)
            {
                case (uint) AttributeId.ActiveTimestampPresent:
                    ActiveTimestampPresent = Convert.ToBoolean(value);
                    break;

                case (uint) AttributeId.PendingTimestampPresent:
                    PendingTimestampPresent = Convert.ToBoolean(value);
                    break;

                case (uint) AttributeId.MasterKeyPresent:
                    MasterKeyPresent = Convert.ToBoolean(value);
                    break;

                case (uint) AttributeId.NetworkNamePresent:
                    NetworkNamePresent = Convert.ToBoolean(value);
                    break;

                case (uint) AttributeId.ExtendedPanIdPresent:
                    ExtendedPanIdPresent = Convert.ToBoolean(value);
                    break;

                case (uint) AttributeId.MeshLocalPrefixPresent:
                    MeshLocalPrefixPresent = Convert.ToBoolean(value);
                    break;

                case (uint) AttributeId.DelayPresent:
                    DelayPresent = Convert.ToBoolean(value);
                    break;

                case (uint) AttributeId.PanIdPresent:
                    PanIdPresent = Convert.ToBoolean(value);
                    break;

                case (uint) AttributeId.ChannelPresent:
                    ChannelPresent = Convert.ToBoolean(value);
                    break;

                case (uint) AttributeId.PskcPresent:
                    PskcPresent = Convert.ToBoolean(value);
                    break;

                case (uint) AttributeId.SecurityPolicyPresent:
                    SecurityPolicyPresent = Convert.ToBoolean(value);
                    break;

                // Last id handled. Adding a flag needs a new enum member at the end, a property, a
                // backing field and a case here, all kept in step.
                case (uint) AttributeId.ChannelMaskPresent:
                    ChannelMaskPresent = Convert.ToBoolean(value);
                    break;
            }
        }


        /// <summary>
        /// Backing fields default to false, which is what an entry built without data reports for
        /// every component.
        /// </summary>
        private bool activeTimestampPresent;

        private bool pendingTimestampPresent;

        private bool masterKeyPresent;

        private bool networkNamePresent;

        private bool extendedPanIdPresent;

        private bool meshLocalPrefixPresent;

        private bool delayPresent;

        private bool panIdPresent;

        private bool channelPresent;

        private bool pskcPresent;

        private bool securityPolicyPresent;

        private bool channelMaskPresent;
    }
}
