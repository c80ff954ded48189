/*
 * Builds the settings panel for a presence simulator task. On init, it asks GetForm for a frame
 * generated from the referenced host's panel objects, then gives that frame this control's ID and
 * initializes it with the same host and holder. GetForm lays out four value controls and restyles
 * one of them. It then inserts a vertical start/stop row after the first control and appends a
 * Scene button that points back at the host and cannot be run. A generated frame with no controls
 * is returned untouched.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Drawing;
using BOSCommon.Interfaces;
using TelvaZo.Common;
using TelvaZo.Controls;
using TelvaZo.References;

namespace RenriLia.Tasks.Controls
{
    [Serializable]
    [BOSCommon.Helpers.Namespace.ControlInfo(
        DisplayName = "Presence Simulator Frame",
        Info = "Control for setting the presence simulator task.",
        Icon = "PresenceSimulator.svg",
        Parents = "TelvaZo.Controls.Frame, TelvaZo; " +
                  "TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class PresenceSimulatorFrame : TelvaZo.Controls.NodeControl
    {
        #region Constructors
        public PresenceSimulatorFrame() : base() {}
        public PresenceSimulatorFrame(SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
        {

        }
        #endregion
        #region Overrides
        protected override void OnCreate()
        {
            base.OnCreate();
            this.Size = new Size(300, 300);
        }
        protected override void OnInit()
        {
            Control = GetForm(CMObject.ReferencedHost, Panel);
            if (Control != null)
            {
                Control.ID = ID;
                Control.Init(Host, Holder);
            }

            base.OnInit();
        }
        #endregion
 
        #region Methods
        public static Frame GetForm(BOSCommon.Node.Common.NodeHost host, IThemePanel panel)
        {
            Frame control = TelvaZo.Helpers.ControlBuilder.GetForm(host, panel, ["Enabled", "Running", "NumberOfDevicesToActuate", "IntervalMinutes"], 6,1);
            if (control.Controls.Count == 0)
                return control; //there are no panel objects - return empty frame

            (control.Controls[1] as ButtonBase).Style = ButtonBaseStyle.SingleCommand;
            // This insert must come after the restyle above. Inserting the row at index 1 shifts
            // the restyled button to index 2, so swapping the two steps would cast the row instead
            // of the button.
            Frame row = TelvaZo.Helpers.ControlBuilder.GetForm(host, panel, ["StartSimulation", "StopSimulation"], 1, 2, FrameOrientation.Vertical);
            control.Controls.Insert(1, row);

            Scene listOfDevicesBtn = new Scene();
            // The button refers to the same host, using its path as the object name. Running is
            // disabled and the status display and light are turned off, so it only shows its text.
            listOfDevicesBtn.CMObject = new ThemeObjectReference() { ReferencedHost = host, ObjectName = host.Path};
            listOfDevicesBtn.AllowRun = false;
            listOfDevicesBtn.Text = "[LampList]";
            listOfDevicesBtn.StatusDisplay = StatusDisplayType.None;
            listOfDevicesBtn.ShowStatusLight = false;

            control.Controls.Add(listOfDevicesBtn);

            return control;
        }
        #endregion
    }
}
