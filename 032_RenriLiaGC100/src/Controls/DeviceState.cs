/*
 * Defines a button control that can be placed in frames and panels. Its client-side behaviour is
 * delegated to the control type named in UIControlType, and the button is marked settable.
 * OnCreate gives it a default image and replaces missing status-light colours with empty colours.
 */
using BOSCommon.Helpers.Namespace;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;
using RenriLia.GC100.Commands;

using System;

namespace RenriLia.GC100.Controls
{
    [Serializable]
    [ControlInfo(DisplayName = "Device State", Info = "Control for setting states of GC100 IR devices (toggling power states, selecting AV source,...).", Description = "When the control is clicked a form appears which allows the user to select between various states of GC100IR device controlled by this user interface.", Icon = "GC100.svg", Parents = @"TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class DeviceState : ButtonObject
    {
        #region Initialization
        public DeviceState()
        {
        }

        public DeviceState(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
        {
        }
        #endregion 

       /// <summary>
       /// Runs on creation. It sets the settings icon and fills null status-light colours with
       /// Color.Empty, so later code never sees null colours.
       /// </summary>
       protected override void OnCreate()
        {
            base.OnCreate();
            Image = new BOSCommon.References.ImageReference("ObjectSettings.svg");
            if (StatusLightColorOff == null) StatusLightColorOff = BOSCommon.Drawing.Color.Empty;
            if (StatusLightColorOn == null) StatusLightColorOn = BOSCommon.Drawing.Color.Empty;
        }

        /// <summary>
        /// Names the client control type as a string; it must match that type's full name for the
        /// client to build the form.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType => "RenriLia.GC100.Controls.DeviceStateControl";

        /// <summary>
        /// Reported as true so the client treats this button as one that can be set.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonSettable => true;
    }
}
