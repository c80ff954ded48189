// Stands in for Knx.Falcon's GroupAddress, IndividualAddress and DomainAddress (only the members 021 calls).
using System;
using System.Globalization;

namespace Knx.Falcon
{
    /// <summary>
    /// A group address (16 bits), written "main/middle/sub" (5/3/8 bits), "main/sub" (5/11 bits) or as a number.
    /// </summary>
    public readonly struct GroupAddress : IEquatable<GroupAddress>
    {
        public GroupAddress(ushort address)
        {
            Address = address;
        }

        public ushort Address { get; }

        public static GroupAddress Parse(string text)
        {
            string[] parts = text.Trim().Split('/');
            switch (parts.Length)
            {
                case 3:
                    return new GroupAddress(checked((ushort)((Part(parts[0], 31) << 11) | (Part(parts[1], 7) << 8) | Part(parts[2], 255))));
                case 2:
                    return new GroupAddress(checked((ushort)((Part(parts[0], 31) << 11) | Part(parts[1], 2047))));
                default:
                    return new GroupAddress(ushort.Parse(text, CultureInfo.InvariantCulture));
            }
        }

        private static int Part(string text, int max)
        {
            int value = int.Parse(text, CultureInfo.InvariantCulture);
            if (value < 0 || value > max)
            {
                throw new FormatException($"'{text}' is out of range 0-{max} in a group address.");
            }
            return value;
        }

        public static explicit operator GroupAddress(string text) => Parse(text);

        public bool Equals(GroupAddress other) => Address == other.Address;

        public override bool Equals(object obj) => obj is GroupAddress other && Equals(other);

        public override int GetHashCode() => Address;

        public override string ToString() => $"{Address >> 11}/{(Address >> 8) & 7}/{Address & 0xFF}";
    }

    /// <summary>
    /// An individual address "area.line.device" (4/4/8 bits).
    /// </summary>
    public readonly struct IndividualAddress : IEquatable<IndividualAddress>
    {
        public IndividualAddress(ushort address)
        {
            Address = address;
        }

        public ushort Address { get; }

        public static IndividualAddress Parse(string text)
        {
            if (!TryParse(text, out var address))
            {
                throw new FormatException($"'{text}' is not an individual address.");
            }
            return address;
        }

        public static bool TryParse(string text, out IndividualAddress address)
        {
            address = default;
            string[] parts = (text ?? "").Trim().Split('.');
            if (parts.Length != 3 || !byte.TryParse(parts[0], out var area) || !byte.TryParse(parts[1], out var line) || !byte.TryParse(parts[2], out var device) || area > 15 || line > 15)
            {
                return false;
            }
            address = new IndividualAddress((ushort)((area << 12) | (line << 8) | device));
            return true;
        }

        public bool Equals(IndividualAddress other) => Address == other.Address;

        public override bool Equals(object obj) => obj is IndividualAddress other && Equals(other);

        public override int GetHashCode() => Address;

        public static bool operator ==(IndividualAddress a, IndividualAddress b) => a.Equals(b);

        public static bool operator !=(IndividualAddress a, IndividualAddress b) => !a.Equals(b);

        public override string ToString() => $"{Address >> 12}.{(Address >> 8) & 15}.{Address & 0xFF}";
    }

    /// <summary>
    /// The 6-byte domain address of a KNX RF medium, written as 12 hex digits.
    /// </summary>
    public readonly struct DomainAddress : IEquatable<DomainAddress>
    {
        private readonly ulong mValue;

        private DomainAddress(ulong value)
        {
            mValue = value;
        }

        public static bool TryParse(string text, out DomainAddress address)
        {
            address = default;
            string hex = (text ?? "").Trim().Replace(":", "").Replace("-", "");
            if (hex.Length != 12 || !ulong.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
            {
                return false;
            }
            address = new DomainAddress(value);
            return true;
        }

        public bool Equals(DomainAddress other) => mValue == other.mValue;

        public override bool Equals(object obj) => obj is DomainAddress other && Equals(other);

        public override int GetHashCode() => mValue.GetHashCode();

        public static bool operator ==(DomainAddress a, DomainAddress b) => a.Equals(b);

        public static bool operator !=(DomainAddress a, DomainAddress b) => !a.Equals(b);

        public override string ToString() => mValue.ToString("X12", CultureInfo.InvariantCulture);
    }
}
