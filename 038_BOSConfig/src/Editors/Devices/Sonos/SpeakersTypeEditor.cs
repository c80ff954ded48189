using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using BOSCommon.References;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using RenriLia.Sonos;
using RenriLia.Sonos.Common;
using RenriLia.Denon.TypeEditors;

namespace BOSConfig.Editors.Devices.Sonos
{
	/// <summary>
	/// Edits a Sonos group's Speakers: a checked list of the speakers under the group's master,
	/// the first one the coordinator, in Denon's form (Denon's group keeps its speakers alike).
	/// </summary>
	public class SpeakersTypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var host = SettingsInfoGridAdapterHelpers.GetHostFromContext(context);
			var master = host?.GetParentObject(typeof(SonosMaster));
			if (master == null)
			{
				return value;
			}

			var speakers = master.Host.GetDescendantsNodeObjectsOfType<RenriLia.Sonos.Sonos>().Select(x => x.Host.Path).ToList();
			var group = new RenriLia.Denon.Common.SpeakersGroup();
			if (value is SpeakersGroup current)
			{
				group.Speakers = current.Speakers.Select(x => new NodeReference { ObjectName = x.ObjectName }).ToList();
			}

			using var form = new SpeakersForm();
			form.LoadControl(speakers, group);
			// The form edits the copy as it is checked; closing it keeps the edit.
			form.ShowDialog();
			return new SpeakersGroup { Speakers = form.SpeakersList.Speakers };
		}
	}
}
