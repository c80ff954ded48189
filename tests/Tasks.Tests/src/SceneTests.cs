/*
 * Checks scenes and the RGB mixer against a running server. Each test builds nodes, reloads the
 * server so the nodes start from the saved file, and then finds them again by name. The scene test
 * learns a value, changes it, and runs the scene to restore it. It then reloads a second time to
 * show that the learned value was saved. The mixer test sets a color and reads the bound channel
 * and the bound color.
 */
using BOSCommon.Drawing;
using BOSCommon.Node.Common;
using RenriLia.Tasks;
using RenriLia.Tasks.Common.Scene;
using Xunit;
using DoubleVariable = RenriLia.Tasks.Variable.Double;

namespace Tasks.Tests
{
    /// <summary>
    /// A scene learns (stores) the current values of its members and sets them back when it runs;
    /// an RGB mixer writes its color to the bound color and channels.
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
                // The scene member points at the dimmer's Value by path, and it is enabled so that
                // Learn and Run include it.
                scene.Settings.Values.Add(new SceneValue { Reference = RunningServer.ValueOf(dimmer), Enabled = true });

                server.Reload();
                dimmer = server.Tasks.GetNode("Dimmer", true);
                NodeHost sceneHost = server.Tasks.GetNode("Evening", true);

                // Learn stores 35, and the value is then moved to 80 so that Run has something to
                // restore.
                dimmer.SetValue("Value", 35.0);
                sceneHost.CallFunction("Learn");
                dimmer.SetValue("Value", 80.0);

                sceneHost.CallFunction("Run");
                // Polls for up to 10 seconds, so a scene that applies its values asynchronously
                // still passes.
                Assert.True(RunningServer.WaitFor(() => (double)dimmer.GetValue("Value") == 35.0));

                // What was learned is kept with the configuration.
                server.Reload();
                dimmer = server.Tasks.GetNode("Dimmer", true);
                // After the second reload, the value is moved away from 35 again, so restoring it
                // can only come from the saved learned value.
                dimmer.SetValue("Value", 10.0);
                server.Tasks.GetNode("Evening", true).CallFunction("Run");
                Assert.True(RunningServer.WaitFor(() => (double)dimmer.GetValue("Value") == 35.0));
            }
        }

        [Fact]
        public void RGBMixer_Scaled_WritesPercentChannels_AndTheFullColorToTheBoundColor()
        {
            using (var server = new RunningServer())
            {
                NodeHost lamp = server.Tasks.AddSubnode("Lamp", new RGBMixer());
                NodeHost red = server.Tasks.AddSubnode("Red", new RenriLia.Tasks.Variable.Integer());
                // The Lamp is also an RGBMixer. Its Color value is the target of the mixer's
                // ColorValue reference.
                NodeHost mixer = server.Tasks.AddSubnode("Mixer", new RGBMixer());
                mixer.SetSetting("Scaled", true);
                mixer.SetSetting("ColorValue", RunningServer.ValueOf(lamp, "Color"));
                mixer.SetSetting("RedValue", RunningServer.ValueOf(red));
                server.Reload();
                lamp = server.Tasks.GetNode("Lamp", true);
                red = server.Tasks.GetNode("Red", true);

                // The red channel 255 is full scale. With Scaled on, that becomes 100 (percent) on
                // the Red variable.
                server.Tasks.GetNode("Mixer", true).SetValue("Color", Color.FromArgb(255, 255, 128, 0));

                Assert.Equal(100, (int)red.GetValue("Value"));
                // The bound color gets the whole ARGB value, #FFFF8000, not a scaled value.
                Assert.Equal("#FFFF8000", lamp.GetValue("Color").ToString());
            }
        }
    }
}
