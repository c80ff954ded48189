using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Tasks.Config.Common;
using RenriLia.Tasks.Common.VariableGroup;

namespace BOSConfig.Editors.Tasks.Config.VariableGroupCommandEditors
{
    /// <summary>
    /// Adds several members to a variable group at once: the values of the group's type picked
    /// in the value picker, one member each.
    /// </summary>
    public class VariableGroupMultipleAddForm : Form
    {
        private readonly ValuePickerPanel mPicker;

        public VariableGroupMultipleAddForm(Type type)
        {
            Name = "VariableGroupMultipleAddForm";
            Text = "Group Add";
            ClientSize = new Size(712, 468);
            ShowIcon = false;
            ShowInTaskbar = false;
            Padding = new Padding(10);
            mPicker = new ValuePickerPanel(new HashSet<Type> { type }) { Dock = DockStyle.Fill, Name = "valuePickerPanel1" };
            Controls.Add(mPicker);
            DialogButtons.Add(this, "Add");
        }

        /// <summary>A new member for each selected row, referencing the row's node and value, in the grid's order.</summary>
        public List<VariableGroupValue> SelectedValues
        {
            get
            {
                return mPicker.SelectedRows.Cast<DataGridViewRow>().Reverse().Select(row => (NodeValueData)row.Tag)
                    .Select(nvd => new VariableGroupValue { Reference = new ValueReference { ReferencedHost = nvd.Host, ObjectName = nvd.Host.Path, PropertyName = nvd.Name, ValueData = nvd } })
                    .ToList();
            }
        }

        public void ShowData(IConfig config, NodeHost group)
        {
            mPicker.ShowData(config, group);
        }
    }
}
