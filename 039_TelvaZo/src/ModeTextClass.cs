/*
 * Describes one display state for a numeric value: the text, icon, background image, colours and
 * fill flag to show when a value applies. Every setter stores the new value and then raises
 * OnPropertyChanged with that property's name, so bound views refresh. Instances sort and print by
 * Value, and one can be built from a ValueTextClass by copying its matching fields.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using BOSCommon;
using BOSCommon.Drawing;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using TelvaZo.Helpers;

namespace TelvaZo
{
    [Serializable]
    public class ModeTextClass : HostObject, IComparable
    {
        private double mValue;
        private string mText;
        private ImageReference mIcon;
        private ImageReference mBackGroundImage;
        private Color mBackColor;
        private Color mTextColor;
        private bool mShowFilledOnImage;

        /// <summary>
        /// Defaults: Value 0, empty text, an icon reference with an empty path, and Color.Empty for
        /// both colours.
        /// </summary>
        public ModeTextClass()
        {
            Value = 0;
            Text = "";
            Icon = new ImageReference("");
            BackColor = Color.Empty;
            TextColor = Color.Empty;
            ShowFilledOnImage = false;
        }

        /// <summary>
        /// Copies value, text, icon, colours and fill flag from info.
        /// </summary>
        public ModeTextClass(ValueTextClass info)
        {
            Value = info.Value;
            Text = info.Text;
            Icon = info.Icon;
            BackColor = info.BackColor;
            TextColor = info.TextColor;
            ShowFilledOnImage = info.ShowFilledOnImage;
        }

        /// <summary>
        /// Deserialisation constructor; all restoring is left to the HostObject base.
        /// </summary>
        public ModeTextClass(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        /// Getter-only virtual property; what it returns is left to the property body or an
        /// override.
        /// </summary>
        [SettingInfo()]
        [Browsable(false)]
        [Description("Condition for status update. If 'CurrentValue [Condition] Value' the control will update the status.")]
        public virtual ValueTextClassCondition Condition { get; }

        [SettingInfo()]
        [ReadOnly(true)]
        [Description("State value.")]
        public double Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
                OnPropertyChanged("Value");
            }
        }

        [SettingInfo(Translate = true)]
        [Description("Description text.")]
        [ReadOnly(true)]
        public string Text
        {
            get
            {
                return mText;
            }
            set
            {
                mText = value;
                OnPropertyChanged("Text");
            }
        }

        [SettingInfo()]
        [Description("Icon image.")]
        public ImageReference Icon
        {
            get
            {
                return mIcon;
            }
            set
            {
                mIcon = value;
                OnPropertyChanged("Icon");
            }
        }

        [SettingInfo()]
        [Description("Background image.")]
        [Browsable(true)]
        public ImageReference BackgroundImage
        {
            get
            {
                return mBackGroundImage;
            }
            set
            {
                mBackGroundImage = value;
                OnPropertyChanged("BackgroundImage");
            }
        }

        [SettingInfo()]
        [Description("Control's background color for Value.")]
        public Color BackColor
        {
            get
            {
                return mBackColor;
            }
            set
            {
                mBackColor = value;
                OnPropertyChanged("BackColor");
            }
        }

        [SettingInfo()]
        [Description("Control's text color for Value.")]
        public Color TextColor
        {
            get
            {
                return mTextColor;
            }
            set
            {
                mTextColor = value;
                OnPropertyChanged("TextColor");
            }
        }

        [SettingInfo()]
        [Description("Full icon color for Value.")]
        public bool ShowFilledOnImage
        {
            get
            {
                return mShowFilledOnImage;
            }
            set
            {
                mShowFilledOnImage = value;
                OnPropertyChanged("ShowFilledOnImage");
            }
        }

        /// <summary>
        /// Uses the invariant culture, so 1.5 prints as "1.5" on every locale rather than "1,5".
        /// </summary>
        public override string ToString()
        {
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Orders states by ascending Value. obj must be a ModeTextClass: any other type makes the
        /// cast throw InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        public int CompareTo(object obj)
        {
            double otherValue = ((ModeTextClass)obj).Value;

            return Value.CompareTo(otherValue);
        }
    }
}
