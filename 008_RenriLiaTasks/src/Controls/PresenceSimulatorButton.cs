/*
 * Small button showing a presence simulator task's "Status" value as a read-only mode display
 * captioned with the task's name. OnInit asks ControlBuilder for the value control. Only when that
 * control is a Mode does it get three status texts and a long-press action that opens the task's
 * form. Any control built is then given this control's ID and initialised before base.OnInit runs.
 */
using TelvaZo;
using System.Runtime.Serialization;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Common;
using BOSCommon.References;
using TelvaZo.Helpers;
using TelvaZo.Controls;

namespace RenriLia.Tasks.Controls
{
	[Serializable]
	[ControlInfo(DisplayName = "Presence Simulator Button", Info = "Control for setting the presence simulator task.", Icon = "PresenceSimulator.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
	public class PresenceSimulatorButton : NodeControl
	{
		public PresenceSimulatorButton()
		{

		}

		public PresenceSimulatorButton(SerializationInfo info, StreamingContext ctxt)	: base(info, ctxt)
		{
		}

		protected override void OnCreate()
		{
			base.OnCreate();

			this.Size = new Size(60, 60);

			return;
		}

		protected override void OnInit()
		{
			base.Control = ControlBuilder.GetValueControl(this.CMObject.ReferencedHost, "Status", this.Panel);
			if (base.Control is Mode modeControl)
            {
				modeControl.ReadOnly = true;
				modeControl.Text = this.CMObject.ReferencedHost.Name;
				// Status mapping: 0 "[Disabled]" in the "Disabled" colour, 1 "[Ready]", 2
				// "[Running]" in the "Program" colour. Each entry carries its own Value, so the
				// array order does not follow the numbers.
				ModeTextClass disabledText = new() {Value = 0, Text = "[Disabled]", TextColor = new Color("Disabled")};
				ModeTextClass readyModeText = new() {Value = 1, Text = "[Ready]"};
				ModeTextClass runningModeText = new()     {Value = 2, Text = "[Running]", TextColor = new Color("Program")};
				
				modeControl.StatusValues = [disabledText, runningModeText, readyModeText];
				modeControl.LongPressAction = TelvaZo.Common.LongPressAction.FormOnly;
				// The long-press form is located by the referenced host's path; ReferencedHost is
				// used without a null check, as in the status lookup above.
				modeControl.FormPanel = new NodeReference() {ObjectName = this.CMObject.ReferencedHost.Path};
			}
			if (base.Control != null)
			{
				base.Control.ID = base.ID;
				base.Control.Init(base.Host, base.Holder);
			}
			base.OnInit();
		}
	}
}
