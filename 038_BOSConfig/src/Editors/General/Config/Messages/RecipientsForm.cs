using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Helpers;
using DorroFen.Helpers;

namespace BOSConfig.Editors.General.Config.Messages
{
    /// <summary>
    /// Checks the users an Addresses holds, at most its MaxChecks of them when that is set; Persons is the users
    /// checked after OK (none checked: everyone, or the first MaxChecks users).
    /// </summary>
    public class RecipientsForm : Form
    {
        private readonly CheckedListBox mUsers = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, DisplayMember = "Name", Name = "listUsers" };

        public RecipientsForm(IEnumerable<NodeHost> users, Addresses addresses)
        {
            Name = "RecipientsForm";
            Text = "Select users";
            ClientSize = new Size(300, 360);
            Controls.Add(mUsers);
            DialogButtons.Add(this);

            foreach (NodeHost user in users)
            {
                mUsers.Items.Add(user, addresses.Persons.Any(p => p.ObjectName == user.Path));
            }

            // A check beyond MaxChecks is refused.
            mUsers.ItemCheck += (s, e) =>
            {
                if (e.NewValue == CheckState.Checked && addresses.MaxChecks > 0 && mUsers.CheckedItems.Count >= addresses.MaxChecks)
                {
                    e.NewValue = e.CurrentValue;
                }
            };
        }

        /// <summary>The users checked, as the Persons of an Addresses.</summary>
        public List<Person> Persons => mUsers.CheckedItems.Cast<NodeHost>().Select(u => new Person { ObjectName = u.Path, Name = u.Name }).ToList();
    }
}
