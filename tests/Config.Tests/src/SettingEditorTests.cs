using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.Interfaces;
using BOSConfig.Editors.Devices.IRTrans;
using RenriLia.IRTrans.Commands;
using Xunit;

namespace Config.Tests
{
    /// <summary>A setting's own panel ([NodeSetting] ConfigControl), opened as the settings grid opens it, against a started server.</summary>
    public partial class SettingEditorTests
    {
        [Fact]
        public void IRTransStatesPanel_OpensFromTheGrid_AndItsChangeReachesTheServer()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                NodeHost device = server.Root.GetNode("Devices").AddSubnode("IRTrans", new RenriLia.IRTrans.IRTrans()).AddSubnode("TV", new RenriLia.IRTrans.Devices.IRDevice());
                NodeHost list = device.AddSubnode("Input", new IRDeviceListState());
                list.SetSetting("DiscreteCodes", new List<StateWithDiscreteCode> { new StateWithDiscreteCode { State = "HDMI1" }, new StateWithDiscreteCode { State = "HDMI2" } });
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                // The editor the grid's cell gives the setting (GenericCell): its panel, in a window, with the setting's context.
                ui.Form.BeginInvoke((Action)(() =>
                {
                    panel.ShowSettings(panel.Configuration.GetNode(list.Path));
                    DataGridView grid = Field<DataGridView>(panel.SettingPanel, "dgvObjects");
                    var data = grid.Rows.Cast<DataGridViewRow>().Select(r => r.Tag).OfType<NodeSettingData>().First(d => d.Name == "DiscreteCodes");
                    var editor = new ConfigControlEditor((ConfigControlBase)data.GetEditor(), data) { Host = data.NodeObject.Host };
                    editor.EditValue(new SettingEditorContext(data.NodeObject.Host, data), null, data.Value);
                }));
                ui.WaitUntil(() => OpenPanel() != null, "the states panel");

                // Moves the second state up.
                ui.Invoke(() =>
                {
                    IRDeviceListStatePanel states = OpenPanel();
                    Field<ListBox>(states, "listBox1").SelectedIndex = 1;
                    states.GetType().GetMethod("buttonUp_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(states, new object[] { null, EventArgs.Empty });
                    states.FindForm().Close();
                });

                ui.WaitUntil(() => ((List<StateWithDiscreteCode>)list.GetSetting("DiscreteCodes"))[0].State == "HDMI2", "the new order on the server");
                Assert.Equal(new[] { "HDMI2", "HDMI1" }, ((IRDeviceListState)list.NodeObject).States.ToArray());
            }
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        private static IRDeviceListStatePanel OpenPanel()
        {
            return Application.OpenForms.Cast<Form>().SelectMany(Descendants).OfType<IRDeviceListStatePanel>().FirstOrDefault();
        }

        private static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return (T)field.GetValue(owner);
                }
            }

            throw new MissingFieldException(owner.GetType().Name, name);
        }
    }
}
