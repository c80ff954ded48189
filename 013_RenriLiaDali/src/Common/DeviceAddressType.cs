/*
 * Enumerates two address kinds: Short as 0 and Group as 1.
 */
using System;

namespace RenriLia.Dali.Common
{
    [Serializable]
    public enum DeviceAddressType
    {
        Short = 0,
        Group = 1
    }
}
