/*
 * Byte codes for fan airflow direction, forward at zero and reverse at one, each with its
 * Description text.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.FanControl
{
    public enum AirflowDirectionEnum : byte
    {
        /// <summary>
        /// Forward
        /// </summary>
        [Description("Forward")]
        Forward = 0x00,

        /// <summary>
        /// Reverse
        /// </summary>
        [Description("Reverse")]
        Reverse = 0x01,
    }
}
