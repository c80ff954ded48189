/*
 * Byte-backed hue travel directions for color commands: the shortest or longest way round, or up
 * and down.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.ColorControl
{
    public enum DirectionEnum : byte
    {
        /// <summary>
        /// Shortest distance
        /// </summary>
        [Description("Shortest distance")]
        Shortest = 0x00,

        /// <summary>
        /// Longest distance
        /// </summary>
        [Description("Longest distance")]
        Longest = 0x01,
        /// <summary>
        /// Up and Down carry no Description attribute, unlike the first two members.
        /// </summary>
        Up = 0x02,
        Down = 0x03,
    }
}
