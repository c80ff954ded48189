using System;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.Common.Config.Editors;
using BOSConfig.Editors.Common.Config.Helpers;

namespace Config.Tests
{
    /// <summary>Building's system screens as the settings grid opens them, and their windows and controls.</summary>
    internal static class SystemScreens
    {
        /// <summary>The Building's setting's editor, from its row in the settings grid (its dialog stays open).</summary>
        public static void OpenBuildingSetting(ConfiguratorUi ui, ConfigPanel panel, string setting)
        {
            SettingsGridUi.OpenEditor(ui, panel, panel.Configuration.Path, setting);
        }

        /// <summary>Waits for the window of the type and returns it.</summary>
        public static T WaitForForm<T>(ConfiguratorUi ui) where T : Form
        {
            ui.WaitUntil(() => Application.OpenForms.OfType<T>().Any(), "the " + typeof(T).Name);
            return ui.Invoke(() => Application.OpenForms.OfType<T>().First());
        }

        /// <summary>Waits for a message box and clicks its button of the text; returns the box's text.</summary>
        public static string Answer(ConfiguratorUi ui, string button)
        {
            ui.WaitUntil(() => MessageBox() != null, "a message box");
            return ui.Invoke(() =>
            {
                Form box = MessageBox();
                string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box) ?? box.Text;
                box.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
                return text;
            });
        }

        private static Form MessageBox()
        {
            return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }
    }
}
