/*
 * Checks that a Scene records its members' current values with Learn and writes them back with
 * Run, also after the configuration is reloaded. The scene has one enabled SceneValue pointing at
 * a Double variable. The test moves the variable away from the learned value before each Run and
 * then waits for it to return.
 */
using BOSCommon.Node.Common;
using RenriLia.Tasks;
using RenriLia.Tasks.Common.Scene;
using Xunit;
using DoubleVariable = RenriLia.Tasks.Variable.Double;

namespace Tasks.Tests
{
    /// <summary>
    /// A scene learns (stores) the current values of its members and sets them back when it runs.
    /// </summary>
    public class SceneTests
    {
        [Fact]
        public void Learn_StoresValues_Run_RestoresThem()
        {
            using (var server = new RunningServer())
            {
                NodeHost dimmer = server.Tasks.AddSubnode("Dimmer", new DoubleVariable());
                var scene = (Scene)server.Tasks.AddSubnode("Evening", new Scene()).NodeObject;
                scene.Settings.Values.Add(new SceneValue { Reference = RunningServer.ValueOf(dimmer), Enabled = true });

                server.Reload();
                dimmer = server.Tasks.GetNode("Dimmer", true);
                NodeHost sceneHost = server.Tasks.GetNode("Evening", true);

                dimmer.SetValue("Value", 35.0);
                // Learn captures 35.0. The later 80.0 must not change what Run restores.
                sceneHost.CallFunction("Learn");
                dimmer.SetValue("Value", 80.0);

                sceneHost.CallFunction("Run");
                Assert.True(RunningServer.WaitFor(() => (double)dimmer.GetValue("Value") == 35.0));

                // What was learned is kept with the configuration.
                server.Reload();
                dimmer = server.Tasks.GetNode("Dimmer", true);
                // 10.0 is set on the reloaded variable, so getting back to 35.0 can only come from
                // learned values that survived Reload.
                dimmer.SetValue("Value", 10.0);
                server.Tasks.GetNode("Evening", true).CallFunction("Run");
                Assert.True(RunningServer.WaitFor(() => (double)dimmer.GetValue("Value") == 35.0));
            }
        }
    }
}
