/*
 * Adds or edits one VariableGroupValue on top of ReferenceValueForm. The title depends on the edit
 * flag, a name row is added, and the base selector shows writable values limited to the group's
 * types. Accept rejects a reference whose ObjectName equals the group's own path, then copies the
 * name and reference into the value given to Edit.
 */
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Tasks.Config.TaskCommandEditors;
using RenriLia.Tasks.Common.VariableGroup;

namespace BOSConfig.Editors.Tasks.Config.VariableGroupCommandEditors
{
    /// <summary>
    /// Edits one member of a variable group: its name and the value it stands for, of the group's
    /// type. The member is changed on OK.
    /// </summary>
    public class VariableGroupAddForm : ReferenceValueForm
    {
        private readonly List<string> mTypes;
        /// <summary>
        /// May be null. The self-reference check then compares the ObjectName with null, so it
        /// passes whenever the ObjectName is set.
        /// </summary>
        private readonly NodeHost mGroup;
        private readonly TextBox mName = new TextBox { Name = "textBoxName" };
        private VariableGroupValue mValue;

        public VariableGroupAddForm(List<string> types, NodeHost group, bool edit) : base(edit ? "Edit Group Value" : "Add Group Value")
        {
            mTypes = types;
            mGroup = group;
            AddRow("Name", mName);
        }

        public void Edit(VariableGroupValue value, IConfig config, NodeHost parentNode)
        {
            mValue = value;
            mName.Text = value.DisplayName;
            // mTypes is passed on to the selector to limit the values it offers.
            Selector.ShowData(config, parentNode, value.Reference, ShowFilter.WritableValue, mTypes);
        }

        protected override bool Accept()
        {
            if (!CheckReference() || !Check(Selector.ValueReference.ObjectName != mGroup?.Path, "A group cannot hold its own values."))
            {
                return false;
            }

            mValue.DisplayName = mName.Text;
            mValue.Reference = Selector.ValueReference;
            return true;
        }
    }
}
