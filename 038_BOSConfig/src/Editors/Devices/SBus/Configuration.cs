using BOSCommon.Helpers;
using BOSConfig.Editors.Common.Config.Editors;
using BOSConfig.Editors.Common.Config.Helpers;

namespace BOSConfig.Editors.Devices.SBus
{
    /// <summary>
    /// The outputs of an SBus module (030's DimmerSettings, DryContactSettings, Mix24Settings and the other
    /// modules' *Settings): a copy of the setting edited in a grid, which becomes the node's setting after OK.
    /// </summary>
    public class Configuration : EditorBaseForm
    {
        public override object LoadForm(object value)
        {
            object settings = ByteArrayUtil.GetTypePreservingClone(value);
            using (var form = new Form { Name = "SBusConfiguration", Text = Property?.DisplayName, ClientSize = new Size(320, 260), FormBorderStyle = FormBorderStyle.FixedToolWindow })
            {
                form.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, Name = "propertyGrid", SelectedObject = settings, ToolbarVisible = false, HelpVisible = false, PropertySort = PropertySort.NoSort });
                DialogButtons.Add(form);
                return form.ShowDialog() == DialogResult.OK ? settings : value;
            }
        }
    }
}
