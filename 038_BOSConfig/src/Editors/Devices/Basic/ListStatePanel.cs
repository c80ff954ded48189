using BOSConfig.Editors.Devices.Basic.Forms;
using BOSConfig.Editors.General.Config.Variables;
using RenriLia.Basic.Commands;

namespace BOSConfig.Editors.Devices.Basic
{
    /// <summary>
    /// Edits a Basic list state's states (ListState.DiscreteCodes): the ordered list of state names,
    /// each with the command that selects it when the node uses discrete commands.
    /// </summary>
    public class ListStatePanel : ModePanel
    {
        protected override object EditItem(object item)
        {
            var state = (StateWithDiscreteCode)item ?? new StateWithDiscreteCode();
            using (var form = new ListStateForm(state, Host))
            {
                return form.ShowDialog(this) == DialogResult.OK ? state : null;
            }
        }
    }
}
