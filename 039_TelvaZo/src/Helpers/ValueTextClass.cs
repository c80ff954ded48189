/*
 * ValueTextClass is one state entry: a numeric Value together with a Condition and the text, icon,
 * background, colors and bar color that go with it. Every property raises a change notification
 * when set. ToString renders Value in invariant culture. CompareTo orders entries by Value alone,
 * so a sorted list runs from the lowest value to the highest.
 */
using System;
using System.Runtime.Serialization;

using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;

namespace TelvaZo.Helpers
{
    [Serializable]
    public class ValueTextClass : HostObject, IComparable
    {
        /// <summary>
        /// Defaults: Value 0, empty Text, an empty image reference and Color.Empty for the three
        /// colors. Condition and BackgroundImage are not assigned here.
        /// </summary>
        public ValueTextClass()
            : base()
        {
            Value = 0;
            Text = "";
            Icon = new BOSCommon.References.ImageReference("");
            BackColor = BOSCommon.Drawing.Color.Empty;
            TextColor = BOSCommon.Drawing.Color.Empty;
            ShowFilledOnImage = false;
            BarColor = BOSCommon.Drawing.Color.Empty;
        }

        /// <summary>
        /// Deserialization constructor. The base class restores the state.
        /// </summary>
        public ValueTextClass(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        { 
        }

        #region Control Settings

        private ValueTextClassCondition ConditionField;
        /// <summary>
        /// Virtual, so a derived class can replace how the condition is stored or reported.
        /// </summary>
        [SettingInfo]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Condition for status update. If 'CurrentValue [Condition] Value' the control will update the status.")]
        public virtual ValueTextClassCondition Condition { get { return ConditionField; } set { ConditionField = value; OnPropertyChanged("Condition"); } }

        private double ValueField;
        [SettingInfo()]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("State value.")]
        public double Value { get { return ValueField; } 
            set { ValueField = value; OnPropertyChanged("Value"); }
        }

        private string TextField;
        /// <summary>
        /// Translate = true marks this text as translatable, unlike the other settings.
        /// </summary>
        [SettingInfo(Translate = true)]
        [System.ComponentModel.Description("Description text.")]
        [System.ComponentModel.Browsable(true)]
        public string Text { get { return TextField; } set { TextField = value; OnPropertyChanged("Text"); } }

        private BOSCommon.References.ImageReference IconField;
        [SettingInfo()]
        [System.ComponentModel.Description("Icon image.")]
        [System.ComponentModel.Browsable(true)]
        public BOSCommon.References.ImageReference Icon { get { return IconField; } set { IconField = value; OnPropertyChanged("Icon"); } }

        private BOSCommon.References.ImageReference BackgroundImageField;
        [SettingInfo(DisplayName = "Background Image")]
        [System.ComponentModel.Description("Background image.")]
        [System.ComponentModel.Browsable(true)]
        public BOSCommon.References.ImageReference BackgroundImage { get { return BackgroundImageField; } set { BackgroundImageField = value; OnPropertyChanged("BackgroundImage"); } }

        private BOSCommon.Drawing.Color BackColorField;
        [SettingInfo(DisplayName = "Back Color")]
        [System.ComponentModel.Description("Control's background color for Value.")]
        public BOSCommon.Drawing.Color BackColor { get { return BackColorField; } set { BackColorField = value; OnPropertyChanged("BackColor"); } }

        private BOSCommon.Drawing.Color TextColorField;
        [SettingInfo(DisplayName = "Text Color")]
        [System.ComponentModel.Description("Control's text color for Value.")]
        public BOSCommon.Drawing.Color TextColor { get { return TextColorField; } set { TextColorField = value; OnPropertyChanged("TextColor"); } }

        private bool ShowFilledOnImageField;
        [SettingInfo(DisplayName = "Show Filled On Image")]
        [System.ComponentModel.Description("Full icon color for Value.")]
        public bool ShowFilledOnImage { get { return ShowFilledOnImageField; } set { ShowFilledOnImageField = value; OnPropertyChanged("ShowFilledOnImage"); } }

        private BOSCommon.Drawing.Color BarColorField;
        [SettingInfo(DisplayName = "Bar Color")]
        [System.ComponentModel.Description("Bar color for Value.")]
        public BOSCommon.Drawing.Color BarColor { get { return BarColorField; } set { BarColorField = value; OnPropertyChanged("BarColor"); } }
        #endregion
        #region Service Methods

        public override string ToString()
        {
            // Invariant culture keeps the decimal point fixed: 1.5 gives "1.5" even under a
            // culture that writes "1,5".
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public int CompareTo(object obj)
        {
            // A direct cast, so an object of another type throws InvalidCastException, and null
            // throws NullReferenceException.
            double otherValue = ((ValueTextClass)obj).Value;
            // Uses double.CompareTo, so 2 compared with 5 is negative, equal values give 0, and a
            // NaN Value sorts before every number.
            return Value.CompareTo(otherValue);
        }        
        #endregion        
    }
}
