using System;
using System.Collections.Generic;
using System.Linq;

namespace BOSCommon.ValueTypes
{
    /// <summary>
    /// An enumerated node value: the selected state's number (Mode) and all the states
    /// (StatusValues), taken from an enum type or from a list of texts. Older files call it
    /// NORSAVANEnum.
    /// </summary>
    [Serializable]
    public partial class BOSEnum
    {
        public BOSEnum()
        {
            StatusValues = new List<EnumItem>();
        }

        /// <summary>One state per member of the enum type: its number and its name.</summary>
        public BOSEnum(Type enumType)
        {
            StatusValues = Enum.GetValues(enumType).Cast<object>()
                .Select(v => new EnumItem(Convert.ToInt32(v), Enum.GetName(enumType, v)))
                .ToList();
        }

        /// <summary>One state per text, numbered from 0.</summary>
        public BOSEnum(List<string> statusValues)
        {
            CreateFromList(statusValues);
        }

        /// <summary>Number of the selected state; -1 for none.</summary>
        public int Mode { get; set; }

        public List<EnumItem> StatusValues { get; set; }

        /// <summary>Replaces the states by the texts, numbered from 0.</summary>
        public void CreateFromList(List<string> statusValues)
        {
            StatusValues = statusValues.Select((text, index) => new EnumItem(index, text)).ToList();
        }

        /// <summary>Text of the selected state; null when no state has its number.</summary>
        public string GetName()
        {
            return StatusValues?.FirstOrDefault(x => x.Value == Mode)?.Text;
        }

        /// <summary>Text of the selected state, or its number when no state has it.</summary>
        public override string ToString()
        {
            return StatusValues?.FirstOrDefault(x => x.Value == Mode)?.Text ?? Mode.ToString();
        }
    }
}
