/*
 * Defines a Boolean variable group button that implements IVariableGroup and reports the fixed
 * group type "Boolean". Its creation defaults, permission flags and derived ButtonSettable mirror
 * Scene. It differs in pointing the client at the variable group control and, on init, reading
 * Value, Name and Icon from the referenced object.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using TelvaZo.Common;
using TelvaZo.References;

namespace RenriLia.Tasks.Controls.VariableGroup
{
    [Serializable]
    [ControlInfo(
        DisplayName = "BooleanGroup",
        Icon = "Scene.svg",
        Parents = "TelvaZo.Controls.Frame, TelvaZo; " +
                  "TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class BooleanGroup : ButtonObject, IVariableGroup
    {
        public BooleanGroup()
        {
        }

        public BooleanGroup(SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            Image = new ImageReference("Scenes\\Lights.svg");
            AllowSettings = true;
            AllowRun = true;
            AllowRename = true;
            StatusColorOff = Color.Empty;
            StatusColorOn = new Color("Scene");
        }

        /// <summary>
        /// This value is constant and hidden from settings, so every instance reports the same
        /// group type.
        /// </summary>
        [SettingInfo(Hidden = true)] public string GroupType => "Boolean";

        /// <summary>
        /// Computed as AllowRun || AllowSettings with no backing field. Both setters below raise
        /// its change so clients re-evaluate it.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonSettable => AllowRun || AllowSettings;

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType => "RenriLia.Tasks.Controls.VariableGroupControl";

        private bool _AllowRun;

        [SettingInfo(DisplayName = "Allow Run", Category = "Properties",
            Description = "Allow running of the Boolean Group by clicking on the button.")]
        public bool AllowRun
        {
            get => _AllowRun;
            set
            {
                _AllowRun = value;
                // ButtonSettable is notified because toggling this flag can flip the derived
                // value, for example from false to true when AllowSettings is off.
                OnPropertyChanged(nameof(ButtonSettable));
                OnPropertyChanged(nameof(AllowRun));
            }
        }

        private bool _AllowSettings;

        [SettingInfo(DisplayName = "Allow Settings", Category = "Properties",
            Description = "Allow setting Boolean Group properties from client.")]
        public bool AllowSettings
        {
            get => _AllowSettings;
            set
            {
                _AllowSettings = value;
                OnPropertyChanged(nameof(ButtonSettable));
                OnPropertyChanged(nameof(AllowSettings));
            }
        }

        private bool _AllowRename;

        [SettingInfo(DisplayName = "Allow Rename", Category = "Properties",
            Description = "Allow Boolean Group rename and icon change.")]
        public bool AllowRename
        {
            get => _AllowRename;
            set
            {
                _AllowRename = value;
                // Rename permission does not affect ButtonSettable, so only this property's change
                // is raised.
                OnPropertyChanged(nameof(AllowRename));
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            if (CMObject != null)
            {
                // This is set after base.OnInit and only when a referenced object exists;
                // otherwise its read list is untouched.
                CMObject.ReadValues = ["Value", "Name", "Icon"];
            }
        }
    }
}
