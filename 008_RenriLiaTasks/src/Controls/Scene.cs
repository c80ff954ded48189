/*
 * Defines a scene button. OnCreate turns on running, settings and renaming, and sets the lights
 * image and the on-state colour. OnInit limits the referenced object's read values to state, name
 * and icon. ButtonSettable is not stored but derived from AllowRun and AllowSettings, so each of
 * those setters raises a change for it as well as for itself. UIControlType names the client
 * control that renders this object.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using TelvaZo.Common;
using BOSCommon.Drawing;
using BOSCommon.Object.Attributes;

namespace RenriLia.Tasks.Controls
{
    [Serializable]
    [BOSCommon.Helpers.Namespace.ControlInfo(
        DisplayName = "Scene",
        Info = "Control for executing and learning of scenes.",
        Description = "A status light can be configured to indicate when all the device values that are included in the scene " +
                      "equal their preset values. Device preset values can also be changed by the user with clicking on the wrench " +
                      "icon on the scene control. A form with settings for all device properties included in the scene will appear. " +
                      "Form is closed by clicking on OK (changes are accepted) or Cancel (changes are discarded) buttons in the " +
                      "form's bottom right corner.",
        Icon = "Scene.svg",
        Parents = "TelvaZo.Controls.Frame, TelvaZo; " +
                  "TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class Scene : ButtonObject
    {
        #region Constructors
        public Scene() : base() { }
        public Scene(SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
        {

        }

        protected override void OnCreate()
        {
            base.OnCreate();
            Image = new ImageReference("Scenes\\Lights.svg");
            AllowSettings = true;
            AllowRun = true;
            AllowRename = true;
            // Only the on state gets a colour; the off state is left as Color.Empty.
            StatusColorOff = Color.Empty;
            StatusColorOn = new Color("Scene");
        }
        #endregion
        #region Properties
        /// <summary>
        /// True when either flag is set. For example, AllowRun false with AllowSettings true still
        /// gives true; only both false gives false.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonSettable => AllowRun || AllowSettings;
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType => "RenriLia.Tasks.Controls.SceneControl";

        private bool _AllowRun;
        [SettingInfo(DisplayName = "Allow Run", Category = "Properties", Description = "Allow running of the scene by clicking on the button.")]
        public bool AllowRun
        {
            get => _AllowRun;
            set
            {
                _AllowRun = value;
                // ButtonSettable has no field of its own, so without this notification listeners
                // would not learn that its derived value changed.
                OnPropertyChanged(nameof(ButtonSettable));
                OnPropertyChanged(nameof(AllowRun));
            }
        }

        private bool _AllowSettings;
        [SettingInfo(DisplayName = "Allow Settings", Category = "Properties", Description = "Allow settings of scene properties from client.")]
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
        [SettingInfo(DisplayName = "Allow Rename", Category = "Properties", Description = "Allow scene rename and icon change.")]
        public bool AllowRename
        {
            get => _AllowRename;
            set
            {
                _AllowRename = value;
                // Unlike the other two flags, this one does not feed ButtonSettable, so only its
                // own change is raised.
                OnPropertyChanged(nameof(AllowRename));
            }
        }
        #endregion
        #region Overrides

        protected override void OnInit()
        {
            base.OnInit();
            if (CMObject != null)
            {
                // This runs after base.OnInit. When there is no referenced object, the read list
                // is left as it was.
                CMObject.ReadValues = ["State", "SceneName", "SceneIcon"];
            }
        }

        #endregion
     }
}
