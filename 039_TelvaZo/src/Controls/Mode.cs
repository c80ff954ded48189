/*
 * Mode is a serializable button control that binds to a value through a ThemeValueReference and
 * keeps a list of value/text pairs describing that value. OnCreate gives it an empty reference, an
 * empty list and a default image. OnInit then calls UpdateDescriptions, which rebuilds the list
 * from the referenced value when that value is a BOSEnum, reusing entries that were already
 * configured. ReadOnly drives ButtonSettable, so both change notifications are raised together.
 */
using BOSCommon;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;
using BOSCommon.ValueTypes;
using TelvaZo.Helpers;
using TelvaZo.Common;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using TelvaZo.References;

namespace TelvaZo.Controls
{
    /// <summary>
    /// Control for displaying and setting integer values. Can be configured as a Label, UpDownSetter, PercentSetter, EnumSetter or an EnumLabel.
    /// </summary>
    [Serializable]
    [ControlInfo(DisplayName = "Mode", Info = "Control for displaying and setting integer values. Can be configured as a Label, UpDownSetter, PercentSetter, EnumSetter or an EnumLabel.", 
        Icon="ThemeInteger.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class Mode : ButtonBase, IValueControl
    {
        #region Fields

        /// <summary>
        /// ButtonSettable returns the inverse of this flag, so setting it through ReadOnly also
        /// announces ButtonSettable.
        /// </summary>
        private bool mReadOnly;
        private ThemeValueReference mValue;
        /// <summary>
        /// UpdateDescriptions never edits this list in place; it builds a new list and assigns it,
        /// reusing matching entry objects.
        /// </summary>
        private List<ModeTextClass> mStatusValues;

        #endregion Fields

        #region Constructors

        public Mode()
            : base()
        { }

        public Mode(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        { }

        #endregion Constructors

        #region Properties

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get { return "TelvaZo.Controls.ModeControl"; }
        }


        [SettingInfo(DisplayName="Read Only", Category= "Operation", Description="The control is read only.")]
        public bool ReadOnly
        {
            get { return mReadOnly; }
            set 
            {
                mReadOnly = value;
                // ButtonSettable is computed from ReadOnly and has no setter, so this is where its
                // change is announced.
                OnPropertyChanged("ButtonSettable");
                OnPropertyChanged("ReadOnly"); 
            }
        }


        [SettingInfo(DisplayName = "Value", Description = "Object's value controlled by this user control.", OldSerName="CMObjectPropertyName")]
        public ThemeValueReference ObjectValue
        {
            get { return mValue; }
            set 
            {
                mValue = value;
                OnPropertyChanged("ObjectValue");
            }
        }


        [SettingInfo(DisplayName = "Status Values", Category = "\tStatus", Description = "Text descriptions corresponding to controlled property's values.", 
        Editor = "Theme.TypeEditors.ModeTextClassTypeEditor", OldSerName = "ModeTextArray")]
        public List<ModeTextClass> StatusValues
        {
            get { return mStatusValues; }
            set 
            { 
                mStatusValues = value;
                OnPropertyChanged("StatusValues");
            }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonSettable
        {
            get { return !ReadOnly; }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonForm
        {
            get { return true; }
        }

        #endregion Properties

        protected override void OnCreate()
        {
            base.OnCreate();
            // UpdateDescriptions dereferences ObjectValue and StatusValues without null checks, so
            // both start here as non-null instances.
            ObjectValue = new ThemeValueReference();
            StatusValues = new List<ModeTextClass>();
            Image = new BOSCommon.References.ImageReference("Integer.svg");
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Runs after base initialization, once Host has been assigned.
            UpdateDescriptions();
        }

        private void UpdateDescriptions()
        {
            // Without a host nothing is resolved, and the list stays as it is.
            if (Host != null)
            {
                // Any value that is not a BOSEnum, including null, leaves StatusValues untouched.
                var val = ObjectValue.Value as BOSEnum;
                if (val != null)
                {
                    var statusValues = new List<ModeTextClass>();
                    // The new list follows the enum's own order; old entries whose value the enum
                    // no longer has are dropped.
                    foreach (var item in val.StatusValues)
                    {
                        bool found = false;
                        foreach (var oldItem in StatusValues)
                        {
                            // A difference below double.Epsilon is only possible when the two
                            // values are equal, so 2 matches 2 but not 3.
                            if (Math.Abs(oldItem.Value - item.Value) < double.Epsilon)
                            {
                                // The enum's text overwrites the stored text, and the existing
                                // entry object is reused rather than replaced.
                                oldItem.Text = item.Text;
                                statusValues.Add(oldItem);
                                found = true;
                                // The first match wins if the old list holds the same value more
                                // than once.
                                break;
                            }
                        }
                        if (!found)
                        {
                            var newItem = new ModeTextClass() { Value = item.Value, Text = item.Text };
                            statusValues.Add(newItem);
                        }
                    }
                    // Example: the old list {1:"On", 5:"X"} and the enum {0:"Off", 1:"Run"} give
                    // {0:"Off", 1:"Run"}, where the second entry is the old object. The assignment
                    // raises StatusValues.
                    StatusValues = statusValues;
                }
            }
        }
    }
}
