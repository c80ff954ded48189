/*
 * Builds a calculation through the configurator's editors and checks that the server evaluates it.
 * A Double variable and a Calculation are added under Tasks before connecting, so both are already
 * in the tree. MakeInEditor (from ProgramEditorTests) opens the Operations setting's editor and
 * fills the operation form. The test waits for the operation to reach the server, then sets the
 * input and waits for the result.
 */
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSConfig;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Tasks.Config.Common;
using BOSConfig.Editors.Tasks.Config.MathCommandEditors;
using Xunit;
using static Config.Tests.ProgramEditorTests;
using static Config.Tests.SettingEditorTests;

namespace Config.Tests
{
    /// <summary>008's calculation editor (MathOperationsListEditor and its MathOperationForm) opened from the grid against a started server.</summary>
    public class CalculationEditorTests
    {
        [Fact]
        public void Calculation_OperationMadeInTheEditor_IsCalculatedOnTheServer()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                NodeHost input = server.Root.GetNode("Tasks").AddSubnode("Power", new RenriLia.Tasks.Variable.Double());
                NodeHost calculation = server.Root.GetNode("Tasks").AddSubnode("Doubled", new RenriLia.Tasks.Calculation());
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                // One operation: 2 × Power.
                MakeInEditor<MathOperationsListEditor, MathOperationForm>(ui, panel, calculation.Path, "Operations", "OnAdd", form =>
                {
                    // The operation's input is the variable's Value property, named by the node's
                    // path.
                    Field<ValueReferenceSelector>(form, "propertySelectorInputProperty").SelectedProperty = new ValueReference { ObjectName = input.Path, PropertyName = "Value" };
                    Field<GenericValueEditor>(form, "gvEditorConstant").Value = 2.0;
                });
                ui.WaitUntil(() => ((System.Collections.Generic.List<RenriLia.Tasks.MathCommands.MathOperation>)calculation.GetSetting("Operations")).Count == 1, "the operation on the server");

                input.SetValue("Value", 3.5);
                // With the input at 3.5, the result is 3.5 × 2 = 7.0. That is exact in floating
                // point, so Equals on the boxed value matches.
                ui.WaitUntil(() => Equals(calculation.GetValue("Value"), 7.0), "the calculation's value");
            }
        }
    }
}
