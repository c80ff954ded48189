/*
 * Holds one BACnet address as a serializable settings object, with an optional second "routed
 * source" address kept in parallel fields. SetAddress and GetAddress convert it to and from the
 * library's BacnetAddress. Equality compares values and checks byte arrays element by element. The
 * routed-source fields are compared only when either side has any of them set. GetHashCode hashes
 * the same fields under the same condition, so equal instances hash alike. ToString formats the
 * raw address bytes by address type. When the type is None it falls back to the manually entered
 * IPAddress and Port.
 */
using System;
using System.IO.BACnet;
using System.Net;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;
using BOSCommon.Object;
using BOSCommon.Object.Attributes;

namespace RenriLia.BACnet.Common
{
    [Serializable]
    public class BACnetAddress : GenericObject, IEquatable<BACnetAddress>
    {
        /// <summary>
        /// Shown by ToString when the bytes for the current type are missing or too short, or when
        /// no manual IP has been entered.
        /// </summary>
        private const string NotSetDisplayText = "Not set";

        public BACnetAddress()
        {
        }

        /// <summary>
        /// Serialization constructor; all state restoration is left to the base class.
        /// </summary>
        public BACnetAddress(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        protected override void OnCreate()
        {
            // Sets the default port before the base OnCreate runs, so the manual-entry Port starts
            // filled in.
            Port = 47808;
            
            base.OnCreate();
        }

        [SettingInfo]
        public int NetworkNumber { get; set; }

        [SettingInfo(Hidden = true)]
        public byte[]? Address { get; set; }

        [SettingInfo(Hidden = true)]
        public byte[]? VMac { get; set; }

        [SettingInfo]
        public BacnetAddressTypes AddressType { get; set; }

        [SettingInfo]
        public int RoutedSourceNetworkNumber { get; set; }

        [SettingInfo(Hidden = true)]
        public byte[]? RoutedSourceAddress { get; set; }

        [SettingInfo(Hidden = true)]
        public byte[]? RoutedSourceVMac { get; set; }

        [SettingInfo]
        public BacnetAddressTypes RoutedSourceAddressType { get; set; }

        /// <summary>
        /// These two manual-entry fields are visible only while AddressType is None.
        /// Equals(BACnetAddress) and GetHashCode include them, but Equals(BacnetAddress) does not.
        /// </summary>
        [SettingInfo(DisplayName = "IP Address", Category = "Enter Address Manually", FilterPropertyName = nameof(AddressType), FilterPropertyValue = BacnetAddressTypes.None)]
        public string IPAddress { get; set; } = null!;

        [SettingInfo(DisplayName = "Port", Category = "Enter Address Manually", FilterPropertyName = nameof(AddressType), FilterPropertyValue = BacnetAddressTypes.None)]
        public int Port { get; set; }
        
        /// <summary>
        /// Checks null and reference identity first, then the cheap scalar fields, then the byte
        /// arrays by content.
        /// </summary>
        public bool Equals(BACnetAddress? other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (NetworkNumber != other.NetworkNumber)
                return false;
            if (AddressType != other.AddressType)
                return false;
            if (!ByteArraysEqual(Address, other.Address))
                return false;
            if (!ByteArraysEqual(VMac, other.VMac))
                return false;
            if (!string.Equals(IPAddress, other.IPAddress, StringComparison.Ordinal))
                return false;
            if (Port != other.Port)
                return false;

            // Comparing presence first makes one side with routed data and the other with cleared
            // routed fields unequal, before any field is read.
            bool hasRoutedSource = HasRoutedSource();
            bool otherHasRoutedSource = other.HasRoutedSource();
            if (hasRoutedSource != otherHasRoutedSource)
                return false;

            if (!hasRoutedSource)
                return true;

            if (RoutedSourceNetworkNumber != other.RoutedSourceNetworkNumber)
                return false;
            if (RoutedSourceAddressType != other.RoutedSourceAddressType)
                return false;
            if (!ByteArraysEqual(RoutedSourceAddress, other.RoutedSourceAddress))
                return false;
            if (!ByteArraysEqual(RoutedSourceVMac, other.RoutedSourceVMac))
                return false;

            return true;
        }

        /// <summary>
        /// Compares against the library type field by field: net, type, adr and VMac. IPAddress and
        /// Port are ignored here, so a manual entry never affects this result.
        /// </summary>
        public bool Equals(BacnetAddress? other)
        {
            if (other is null)
                return false;

            if (NetworkNumber != other.net)
                return false;
            if (AddressType != other.type)
                return false;
            if (!ByteArraysEqual(Address, other.adr))
                return false;
            if (!ByteArraysEqual(VMac, other.VMac))
                return false;

            bool hasRoutedSource = HasRoutedSource();
            // A library address without a RoutedSource matches only if this instance has no routed
            // data either.
            if (other.RoutedSource is null)
                return !hasRoutedSource;

            if (!hasRoutedSource)
                return false;

            if (RoutedSourceNetworkNumber != other.RoutedSource.net)
                return false;
            if (RoutedSourceAddressType != other.RoutedSource.type)
                return false;
            if (!ByteArraysEqual(RoutedSourceAddress, other.RoutedSource.adr))
                return false;
            if (!ByteArraysEqual(RoutedSourceVMac, other.RoutedSource.VMac))
                return false;

            return true;
        }

        /// <summary>
        /// Dispatches on the runtime type, so a BACnetAddress can compare equal to a library
        /// BacnetAddress passed as object. Anything else is unequal.
        /// </summary>
        public override bool Equals(object? obj)
        {
            return obj switch
            {
                BACnetAddress other => Equals(other),
                BacnetAddress other => Equals(other),
                _ => false
            };
        }

        /// <summary>
        /// Follows Equals(BACnetAddress): it adds the same fields, and adds the routed fields only
        /// when they are present. Adding the presence flag keeps the two cases apart.
        /// </summary>
        public override int GetHashCode()
        {
            HashCode hash = new();

            hash.Add(NetworkNumber);
            hash.Add(AddressType);
            AddByteArrayHash(ref hash, Address);
            AddByteArrayHash(ref hash, VMac);
            // The ordinal comparer matches the ordinal string comparison used in Equals.
            hash.Add(IPAddress, StringComparer.Ordinal);
            hash.Add(Port);

            bool hasRoutedSource = HasRoutedSource();
            hash.Add(hasRoutedSource);

            if (hasRoutedSource)
            {
                hash.Add(RoutedSourceNetworkNumber);
                hash.Add(RoutedSourceAddressType);
                AddByteArrayHash(ref hash, RoutedSourceAddress);
                AddByteArrayHash(ref hash, RoutedSourceVMac);
            }

            return hash.ToHashCode();
        }

        public static bool operator ==(BACnetAddress? left, BACnetAddress? right)
        {
            // Also covers the case where both are null, which counts as equal.
            if (ReferenceEquals(left, right))
                return true;

            if (left is null || right is null)
                return false;

            return left.Equals(right);
        }

        public static bool operator !=(BACnetAddress? left, BACnetAddress? right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Content comparison. The same reference, including both null, is equal, and exactly one
        /// null is unequal. Otherwise the lengths must match and then every byte must match. For
        /// example, {1,2} vs {1,2} is true, while {1,2} vs {1,2,0} fails on length.
        /// </summary>
        private static bool ByteArraysEqual(byte[]? left, byte[]? right)
        {
            if (ReferenceEquals(left, right))
                return true;

            if (left is null || right is null)
                return false;

            if (left.Length != right.Length)
                return false;

            for (int i = 0; i < left.Length; i++)
            {
                if (left[i] != right[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Adds the length and then each byte, so the hash depends on the array contents and not on
        /// its reference. A null array adds a single 0.
        /// </summary>
        private static void AddByteArrayHash(ref HashCode hash, byte[]? value)
        {
            if (value is null)
            {
                hash.Add(0);
                return;
            }

            hash.Add(value.Length);
            
            foreach (byte b in value)
                hash.Add(b);
        }

        /// <summary>
        /// A routed source counts as present when any field differs from the values
        /// ClearRoutedSource sets.
        /// </summary>
        private bool HasRoutedSource()
        {
            return RoutedSourceAddress is not null ||
                   RoutedSourceVMac is not null ||
                   RoutedSourceNetworkNumber != 0 ||
                   RoutedSourceAddressType != BacnetAddressTypes.None;
        }

        /// <summary>
        /// Copies the library object's fields in. The arrays are assigned by reference, not copied.
        /// </summary>
        public void SetAddress(BacnetAddress bacnetAddress)
        {
            NetworkNumber = bacnetAddress.net;
            Address = bacnetAddress.adr;
            VMac = bacnetAddress.VMac;
            AddressType = bacnetAddress.type;

            // Without a routed source, the fields are cleared so that routed data from an earlier
            // address does not linger and affect Equals or GetAddress.
            if (bacnetAddress.RoutedSource is { } routedSource)
            {
                RoutedSourceNetworkNumber = routedSource.net;
                RoutedSourceAddress = routedSource.adr;
                RoutedSourceVMac = routedSource.VMac;
                RoutedSourceAddressType = routedSource.type;
            }
            else
                ClearRoutedSource();
        }

        public void ClearRoutedSource()
        {
            RoutedSourceNetworkNumber = 0;
            RoutedSourceAddress = null;
            RoutedSourceVMac = null;
            RoutedSourceAddressType = BacnetAddressTypes.None;
        }
        
        /// <summary>
        /// NetworkNumber is cast to ushort, so values outside 0..65535 wrap; for example, 65536
        /// becomes 0. A RoutedSource is rebuilt only when RoutedSourceAddress is non-null. Routed
        /// network number, type or VMac set on their own are not carried over.
        /// </summary>
        public BacnetAddress GetAddress()
        {
            BacnetAddress bacnetAddress = new(AddressType, (ushort)NetworkNumber, Address)
            {
                VMac = VMac
            };

            if (RoutedSourceAddress != null)
            {
                bacnetAddress.RoutedSource = new BacnetAddress(RoutedSourceAddressType, (ushort) RoutedSourceNetworkNumber, RoutedSourceAddress)
                {
                    VMac = RoutedSourceVMac
                };
            }

            return bacnetAddress;
        }

        public override string? ToString()
        {
            return AddressType switch
            {
                BacnetAddressTypes.None => string.IsNullOrWhiteSpace(IPAddress)
                    ? NotSetDisplayText
                    : $"{IPAddress}:{Port}",

                BacnetAddressTypes.IP => Address is { Length: >= 6 }
                    ? $"{Address[0]}.{Address[1]}.{Address[2]}.{Address[3]}:{(Address[4] << 8) | Address[5]}"
                    : NotSetDisplayText,

                BacnetAddressTypes.MSTP => Address is { Length: >= 1 }
                    ? $"{Address[0]}"
                    : NotSetDisplayText,
                
                BacnetAddressTypes.PTP =>
                    "x",

                BacnetAddressTypes.Ethernet => Address is { Length: 6 }
                    ? $"{new PhysicalAddress(Address)}"
                    : NotSetDisplayText,

                BacnetAddressTypes.IPV6 => Address is { Length: 18 }
                    ? $"{new IPAddress([..Address.Take(16)])}:{(Address[16] << 8) | Address[17]}"
                    : NotSetDisplayText,

                _ => Address is { Length: > 0 }
                    ? string.Join(" ", Address)
                    : NotSetDisplayText
            };
        }
    }
}
