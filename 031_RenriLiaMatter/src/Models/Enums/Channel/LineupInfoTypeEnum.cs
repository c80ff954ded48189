/*
 * Byte-backed lineup information type; MSO, at value zero, is its only member.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.Channel
{
    public enum LineupInfoTypeEnum : byte
    {
        /// <summary>
        /// Multi System Operator
        /// </summary>
        [Description("Multi System Operator")]
        MSO = 0x00,
    }
}
