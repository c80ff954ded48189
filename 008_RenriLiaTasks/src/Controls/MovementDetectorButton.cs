/*
 * Small button showing a movement detector task's "Status" value as a read-only mode display
 * captioned with the task's name. OnInit asks ControlBuilder for the value control. Only when that
 * control is a Mode does it get four status texts and a long-press action that opens the task's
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
	[ControlInfo(DisplayName = "Movement Detector Button", Info = "Control for setting the Movement Detector task.", Icon = "PresenceSimulator.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
	public class MovementDetectorButton : NodeControl
	{
		public MovementDetectorButton()
		{

		}

		public MovementDetectorButton(SerializationInfo info, StreamingContext ctxt)	: base(info, ctxt)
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
			// Reads ReferencedHost without a null check, so OnInit expects CMObject to reference a
			// host.
			base.Control = ControlBuilder.GetValueControl(this.CMObject.ReferencedHost, "Status", this.Panel);
			if (base.Control is Mode modeControl)
			{
				modeControl.ReadOnly = true;
                modeControl.Text = this.CMObject.ReferencedHost.Name;
				// Each entry maps a status number to its label: 0 "[Disabled]", 1 "[Blocked]", 2
				// "[Day]", 3 "[Ready]". The first two use the "Disabled" colour.
				ModeTextClass disabledText = new() {Value = 0, Text = "[Disabled]", TextColor = new Color("Disabled")};
				ModeTextClass blockedText = new() {Value = 1, Text = "[Blocked]", TextColor = new Color("Disabled")};
				ModeTextClass dayModeText = new()     {Value = 2, Text = "[Day]"};
				ModeTextClass readyModeText = new()     {Value = 3, Text = "[Ready]"};

				modeControl.StatusValues = [disabledText, blockedText, dayModeText, readyModeText];
				modeControl.LongPressAction = TelvaZo.Common.LongPressAction.FormOnly;
				// The long-press form is located by the referenced host's path.
				modeControl.FormPanel = new NodeReference() {ObjectName = this.CMObject.ReferencedHost.Path};
			}
			if (base.Control != null)
			{
				// The inner control takes this control's ID and is initialised with the same Host
				// and Holder before base.OnInit.
				base.Control.ID = base.ID;
				base.Control.Init(base.Host, base.Holder);
			}
			base.OnInit();
		}
	}
}
