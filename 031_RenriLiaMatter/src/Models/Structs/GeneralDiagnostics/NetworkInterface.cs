/*
 * Describes one network interface as read-only node properties: its name, operational flag,
 * off-premise reachability for IPv4 and IPv6, hardware address, two address lists and interface
 * type. The JObject constructor passes the object to the base ParseAttributes, and SetAttribute
 * converts each value by its numeric id, 0 through 7. Only Name feeds the summary, so only its
 * setter also notifies Summary. The two address lists start empty and are grown in place while
 * attributes are set, not replaced.
 */
using System;
using System.Collections.Generic;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Enums.GeneralDiagnostics;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.GeneralDiagnostics
{
    [Serializable]
    public class NetworkInterface : StructBase
    {
        public NetworkInterface(JObject jObject)
        {
            this.ParseAttributes(jObject);
        }

        public NetworkInterface()
        {
            
        }

        public NetworkInterface(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override string Summary => this.Name;

        private string _name = string.Empty;
        [NodeSetting(DisplayName = "Name", ReadOnly = true)]
        public string Name
        {
            get => this._name;
            set
            {
                this._name = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged();
            }
        }

        private bool _isOperational;
        [NodeSetting(DisplayName = "Is Operational", ReadOnly = true)]
        public bool IsOperational
        {
            get => this._isOperational;
            set
            {
                this._isOperational = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Nullable so the reachability can be unknown: it stays null until id 2 (or id 3 for the
        /// IPv6 twin) is applied.
        /// </summary>
        private bool? _offPremiseServicesReachableIpv4;
        [NodeSetting(DisplayName = "Off Premise Service Reachable IPV4", ReadOnly = true)]
        public bool? OffPremiseServicesReachableIPv4
        {
            get => this._offPremiseServicesReachableIpv4;
            set
            {
                this._offPremiseServicesReachableIpv4 = value;
                this.OnPropertyChanged();
            }
        }

        private bool? _offPremiseServicesReachableIpv6;
        [NodeSetting(DisplayName = "Off Premise Service Reachable IPV6", ReadOnly = true)]
        public bool? OffPremiseServicesReachableIPv6
        {
            get => this._offPremiseServicesReachableIpv6;
            set
            {
                this._offPremiseServicesReachableIpv6 = value;
                this.OnPropertyChanged();
            }
        }

        private string _hardwareAddress = string.Empty;
        [NodeSetting(DisplayName = "Hardware Address", ReadOnly = true)]
        public string HardwareAddress
        {
            get => this._hardwareAddress;
            set
            {
                this._hardwareAddress = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// The list is created together with the object, so readers get an empty list rather than
        /// null before any addresses arrive.
        /// </summary>
        private System.Collections.Generic.List<string> _ipv4Addresses = new();
        [NodeSetting(DisplayName = "IPv4 Addresses", ReadOnly = true)]
        public System.Collections.Generic.List<string> IPv4Addresses
        {
            get => this._ipv4Addresses;
            set
            {
                this._ipv4Addresses = value;
                this.OnPropertyChanged();
            }
        }

        private System.Collections.Generic.List<string> _ipv6Addresses = new();
        [NodeSetting(DisplayName = "IPv6 Addresses", ReadOnly = true)]
        public System.Collections.Generic.List<string> IPv6Addresses
        {
            get => this._ipv6Addresses;
            set
            {
                this._ipv6Addresses = value;
                this.OnPropertyChanged();
            }
        }

        private InterfaceTypeEnum _type;
        [NodeSetting(DisplayName = "Type", ReadOnly = true)]
        public InterfaceTypeEnum Type
        {
            get => this._type;
            set
            {
                this._type = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Ids without a case fall through to the default branch and change nothing.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object value)
        {
            var attribute = (AttributeId)attributeId;
            switch (attribute)
            {
                case AttributeId.Name:
                    // The cast converts nothing: value must already be a string or null, and null
                    // becomes an empty string.
                    this.Name = (string?)value ?? string.Empty;
                    break;
                case AttributeId.IsOperational:
                    this.IsOperational = Convert.ToBoolean(value);
                    break;
                case AttributeId.OffPremiseServicesReachableIPv4:
                    // Convert.ToBoolean turns a null value into false, so after this call the
                    // nullable property holds true or false, not null.
                    this.OffPremiseServicesReachableIPv4 = Convert.ToBoolean(value);
                    break;
                case AttributeId.OffPremiseServicesReachableIPv6:
                    this.OffPremiseServicesReachableIPv6 = Convert.ToBoolean(value);
                    break;
                case AttributeId.HardwareAddress:
                    this.HardwareAddress = (string?)value ?? string.Empty;
                    break;
                case AttributeId.IPv4Addresses:
                    // A null value is treated as an empty array. Each element must be a JValue.
                    // Its string is appended to the existing list, and a null element is stored as
                    // an empty string. Adding in place neither clears earlier entries nor goes
                    // through the setter. As a result, no property change is raised, and applying
                    // the attribute twice doubles the addresses.
                    foreach (var jtoken in (JArray?)value ?? new JArray())
                    {
                        string item = ((JValue)jtoken).Value<string>() ?? string.Empty;
                        this.IPv4Addresses.Add(item);
                    }
                    break;
                case AttributeId.IPv6Addresses:
                    foreach (var jtoken in (JArray?)value ?? new JArray())
                    {
                        string item = ((JValue)jtoken).Value<string>() ?? string.Empty;
                        this.IPv6Addresses.Add(item);
                    }
                    break;
                case AttributeId.Type:
                    // The enum cast does not check that the number names a defined member, so any
                    // byte is accepted. Values above 255 make Convert.ToByte throw
                    // OverflowException.
                    this.Type = (InterfaceTypeEnum)Convert.ToByte(value);
                    break;
                default:
                    break;
            }
        }

        private enum AttributeId
        {
            Name = 0,
            IsOperational = 1,
            OffPremiseServicesReachableIPv4 = 2,
            OffPremiseServicesReachableIPv6 = 3,
            HardwareAddress = 4,
            IPv4Addresses = 5,
            IPv6Addresses = 6,
            Type = 7,
        }
    }
}
