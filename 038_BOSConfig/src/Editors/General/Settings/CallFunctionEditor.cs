using System.ComponentModel;
using System.Drawing.Design;
using BOSCommon.Node.Common;
using BOSCommon.Node.Settings;
using BOSConfig.Editors.Common.Config.SettingsAdapters;

namespace BOSConfig.Editors.General.Settings
{
    /// <summary>
    /// Presses a CallFunction setting ("Login->", "Reboot->") in the settings grid: asks its Question when it has
    /// one, then calls the node's function on the server. A refusal or an error, or a text the function answers
    /// with, is shown to the user; after a call that succeeded the node and its subtree are taken again from the server.
    /// The setting itself stays as it is.
    /// </summary>
    public class CallFunctionEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            NodeHost host = SettingsInfoGridAdapterHelpers.GetHostFromContext(context);
            if (host == null || value is not CallFunction function
                || (!string.IsNullOrEmpty(function.Question) && MessageBox.Show(function.Question, function.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes))
            {
                return value;
            }

            if (Call(host, function.FunctionName, function.Parameters ?? new object[0], function.Text, out object result))
            {
                if (result is string answer && answer.Length > 0)
                {
                    MessageBox.Show(answer, function.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                // The function may have changed the node (Hue's Username) or added nodes below it (the devices found):
                // both are taken again from the server and shown.
                try
                {
                    host.NodeObject.NodeSettings = host.Config.GetNodeCopy(host.Path).NodeObject.NodeSettings;
                    host.Config.RefreshTreeNode(host);
                    host.Config.ShowSettings(host);
                }
                catch (Exception)
                {
                    // The server no longer answers (Reboot-> and Shutdown-> take it down): the node stays as shown.
                }
            }

            return value;
        }

        /// <summary>Calls the node's function on the server (the wait cursor shown meanwhile); a refusal or an error is shown to the user, and false returned.</summary>
        public static bool Call(NodeHost host, string functionName, object[] parameters, string title, out object result)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                result = host.CallFunction(functionName, parameters);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                result = null;
                return false;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
