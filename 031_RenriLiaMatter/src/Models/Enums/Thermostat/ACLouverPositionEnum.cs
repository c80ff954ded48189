/*
 * Louver positions are numbered from 1, so the default value 0 matches no member.
 */
using System;

namespace RenriLia.Matter.Models.Enums.Thermostat
{
    public enum ACLouverPositionEnum : byte
    {
        Closed = 1,
        Open = 2,
        Quarter = 3,
        Half = 4,
        ThreeQuarters = 5,
    }
}
