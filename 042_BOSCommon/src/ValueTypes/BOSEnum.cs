using System;
using System.Collections.Generic;
using System.Linq;

namespace BOSCommon.ValueTypes
{
    /// <summary>
    /// An enumerated node value: the selected index (Mode) and the names of all the states
    /// (StatusValues), taken from an enum type or from a list. Older files call it NORSAVANEnum.
    /// </summary>
    [Serializable]
    public class BOSEnum
    {
        public BOSEnum()
        {
            StatusValues = new List<string>();
        }

        /// <summary>States are the names of the enum's members, in declaration order.</summary>
        public BOSEnum(Type enumType)
        {
            StatusValues = Enum.GetNames(enumType).ToList();
        }

        public BOSEnum(List<string> statusValues)
        {
            StatusValues = statusValues;
        }

        /// <summary>Index of the selected state; -1 or out of range means none.</summary>
        public int Mode { get; set; }

        public List<string> StatusValues { get; set; }

        public void CreateFromList(List<string> statusValues)
        {
            StatusValues = statusValues;
        }

        /// <summary>Name of the selected state, or the number when it has no name.</summary>
        public override string ToString()
        {
            return StatusValues != null && Mode >= 0 && Mode < StatusValues.Count ? StatusValues[Mode] : Mode.ToString();
        }
    }
}
