using System;

namespace BOSCommon.ValueTypes
{
    /// <summary>
    /// One state of a BOSEnum: its number and its text.
    /// </summary>
    [Serializable]
    public class EnumItem
    {
        public EnumItem()
        {
        }

        public EnumItem(int value, string text)
        {
            Value = value;
            Text = text;
        }

        /// <summary>A member of an enum: its number and name.</summary>
        public EnumItem(Enum value)
            : this(Convert.ToInt32(value), value.ToString())
        {
        }

        public int Value { get; set; }
        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
