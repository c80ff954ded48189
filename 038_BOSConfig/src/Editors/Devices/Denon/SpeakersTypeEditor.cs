using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using RenriLia.Denon;
using RenriLia.Denon.Common;
using RenriLia.Denon.TypeEditors;

namespace BOSConfig.Editors.Devices.Denon
{
    /// <summary>
    /// Editor of a Denon group's Speakers setting: SpeakersForm with every speaker under the
    /// group's Denon master, by path; the first checked one leads the group.
    /// </summary>
    public class SpeakersTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            NodeHost host = SettingsInfoGridAdapterHelpers.GetHostFromContext(context);
            var master = host?.GetParentNode(typeof(DenonMaster));
            if (master == null)
                return value;

            // The form edits a copy, so the grid sees a new value.
            var speakers = new SpeakersGroup();
            if (value is SpeakersGroup current)
                speakers.Speakers.AddRange(current.Speakers);
            var allSpeakers = master.GetDescendantsNodeObjectsOfType<RenriLia.Denon.Denon>().Select(x => x.Host.Path).ToList();
            using var form = new SpeakersForm();
            form.LoadControl(allSpeakers, speakers);
            form.ShowDialog();
            return form.SpeakersList;
        }
    }
}
