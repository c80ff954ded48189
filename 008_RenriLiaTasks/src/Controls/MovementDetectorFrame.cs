/*
 * Frame control that embeds the form ControlBuilder builds for a movement detector task. GetForm
 * drops the form's last child control before returning it. OnInit gives the resulting frame this
 * control's ID and initialises it before base.OnInit.
 */
using System.Runtime.Serialization;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using TelvaZo.Helpers;
using TelvaZo.Controls;

namespace RenriLia.Tasks.Controls
{
	[Serializable]
	[ControlInfo(DisplayName = "Movement Detector Frame", Info = "Control for setting the Movement Detector task.", Icon = "PresenceSimulator.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
	public class MovementDetectorFrame : NodeControl
	{
		public MovementDetectorFrame()
		{
		}

		public MovementDetectorFrame(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		protected override void OnCreate()
		{
			base.OnCreate();

			this.Size = new Size(300, 300);

			return;
		}

		protected override void OnInit()
		{
			base.Control = GetForm(this.CMObject.ReferencedHost, this.Panel);
			if (base.Control != null)
			{
				base.Control.ID = base.ID;
				base.Control.Init(base.Host, base.Holder);
			}
			base.OnInit();
		}
		/// <summary>
		/// Removes the last entry of frame.Controls. If the built frame has no controls,
		/// RemoveAt(-1) throws ArgumentOutOfRangeException.
		/// </summary>
		public static Frame GetForm(NodeHost host, IThemePanel panel)
		{
			Frame frame = ControlBuilder.GetForm(host, panel);
			frame.Controls.RemoveAt(frame.Controls.Count - 1);
			return frame;
		}
    }
}
