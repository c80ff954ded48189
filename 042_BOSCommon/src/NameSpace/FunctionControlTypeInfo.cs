using System;

namespace BOSCommon.NameSpace
{
    /// <summary>
    /// A control that runs one function of a node: the control type, the function's name, display
    /// name and icon.
    /// </summary>
    public class FunctionControlTypeInfo : ControlTypeInfo
    {
        public FunctionControlTypeInfo(Type controlType, string functionName, string displayName, string icon) : base(controlType)
        {
            FunctionName = functionName;
            DisplayName = displayName;
            Icon = icon;
        }

        public string FunctionName { get; }

        /// <summary>The function's display name (not the control type's).</summary>
        public new string DisplayName { get; }

        public string Icon { get; }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
