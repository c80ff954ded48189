using System;

namespace BOSCommon.Object.Attributes
{
    /// <summary>
    /// What the setting, value and function attributes share: how the member is shown and when.
    /// </summary>
    public abstract class ObjectMemberAttribute : Attribute
    {
        /// <summary>Name shown for the member; the member's own name when empty.</summary>
        public string DisplayName { get; set; }

        /// <summary>Help text shown with the member.</summary>
        public string Description { get; set; }

        /// <summary>Not shown to users (a setting is still stored, a function still callable).</summary>
        public bool Hidden { get; set; }

        /// <summary>The member is shown only while the property of this name ...</summary>
        public string FilterPropertyName { get; set; }

        /// <summary>... has this value.</summary>
        public object FilterPropertyValue { get; set; }

        /// <summary>Name shown for the member of this name.</summary>
        public string GetDisplayName(string memberName)
        {
            return string.IsNullOrEmpty(DisplayName) ? memberName : DisplayName;
        }
    }
}
