using System.ComponentModel;
using System.Drawing.Design;
using BOSCommon.Helpers;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using DorroFen;
using DorroFen.Helpers;

namespace BOSConfig.Editors.General.Config.Messages
{
    /// <summary>
    /// Picks the Persons of an Addresses setting (a message's recipients or senders, a theme panel's or menu's users)
    /// from the users under General\Users. OK gives a copy with the users checked.
    /// </summary>
    public class RecipientsTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            NodeHost host = SettingsInfoGridAdapterHelpers.GetHostFromContext(context);
            var addresses = (Addresses)ByteArrayUtil.GetObjectClone(value);
            using (var form = new RecipientsForm(host.UsersHost.GetChildrenOfType<User>().Where(Lists), addresses))
            {
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return value;
                }

                // Attached to the node, so that the cell names the users picked.
                addresses.Persons = form.Persons;
                addresses.Init(host);
                return addresses;
            }
        }

        /// <summary>Whether the user is offered.</summary>
        protected virtual bool Lists(NodeHost user)
        {
            return true;
        }
    }
}
