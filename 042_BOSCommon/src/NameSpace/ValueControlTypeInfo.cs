using System;

namespace BOSCommon.NameSpace
{
    /// <summary>
    /// A control that shows one value of a node: the control type, the value's name and its
    /// display text.
    /// </summary>
    public class ValueControlTypeInfo : ControlTypeInfo
    {
        public ValueControlTypeInfo(Type controlType, string valueName, string text) : base(controlType)
        {
            ValueName = valueName;
            Text = text;
        }

        public string ValueName { get; }

        public string Text { get; }

        public override string ToString()
        {
            return Text;
        }
    }
}
