using BOSCommon.Helpers.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.General.Settings;

namespace BOSConfig.Editors.Common.Config.Forms
{
    /// <summary>
    /// The Functions tab: the node's functions as its type declares them (NodeTypeInfo.GetTaskFunctions(); hidden ones left
    /// out, filtered ones listed while their filter holds, as settings are), grouped by their category. The parameters of
    /// the one selected are edited in a FunctionParametersControl, starting from their types' defaults as FunctionSelector
    /// fills them; Call calls the function on the server and shows its result, or the refusal or error (CallFunctionEditor).
    /// </summary>
    public class FunctionPanel : UserControl
    {
        private readonly ListView mFunctions = new ListView { Dock = DockStyle.Fill, Name = "listFunctions", View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
        private readonly FunctionParametersControl mParameters = new FunctionParametersControl { Dock = DockStyle.Bottom, Name = "functionParameters", Visible = false };
        private readonly Button mCall = new Button { Dock = DockStyle.Bottom, Name = "buttonCall", Text = "Call", Enabled = false };
        private readonly TextBox mResult = new TextBox { Dock = DockStyle.Bottom, Name = "textResult", ReadOnly = true, Multiline = true, Height = 60, ScrollBars = ScrollBars.Vertical };
        private List<object> mValues = new List<object>();

        public FunctionPanel()
        {
            mFunctions.Columns.Add("Function", 180);
            mFunctions.Columns.Add("Description", 400);
            mFunctions.SelectedIndexChanged += (s, e) => ShowParameters();
            mCall.Click += (s, e) => Call();
            Controls.Add(mFunctions);
            Controls.Add(mParameters);
            Controls.Add(mCall);
            Controls.Add(mResult);
        }

        /// <summary>The node whose functions are shown.</summary>
        public NodeHost Host { get; private set; }

        /// <summary>The function selected in the list; null when none is.</summary>
        public NodeFunctionInfo SelectedFunction => mFunctions.SelectedItems.Count == 0 ? null : (NodeFunctionInfo)mFunctions.SelectedItems[0].Tag;

        public void ShowNodeFunctions(NodeHost host)
        {
            Host = host;
            mResult.Text = "";
            mFunctions.BeginUpdate();
            mFunctions.Items.Clear();
            mFunctions.Groups.Clear();
            foreach (IGrouping<string, NodeFunctionInfo> category in host.NodeTypeInfo.GetTaskFunctions().Select(m => (NodeFunctionInfo)m)
                .Where(f => !f.Attribute.Hidden && ConfigPanel.FilterMatches(host, f.Attribute)).GroupBy(f => f.Attribute.Category ?? ""))
            {
                ListViewGroup group = category.Key.Length == 0 ? null : mFunctions.Groups.Add(category.Key, category.Key);
                foreach (NodeFunctionInfo function in category)
                {
                    mFunctions.Items.Add(new ListViewItem(new[] { function.DisplayName, function.Attribute.Description ?? "" }, group) { Tag = function });
                }
            }

            mFunctions.EndUpdate();
            ShowParameters();
        }

        private void ShowParameters()
        {
            NodeFunctionInfo function = SelectedFunction;
            mCall.Enabled = function != null;
            mValues = function == null ? new List<object>() : new FunctionReference { ReferencedHost = Host, FunctionName = function.Name }.GetFunctionParameters(new List<object>());
            mParameters.Visible = mValues.Count > 0;
            if (mValues.Count > 0)
            {
                mParameters.ShowData(Host.GetFunctionParameters(function.Name), mValues);
            }
        }

        private void Call()
        {
            NodeFunctionInfo function = SelectedFunction;
            mResult.Text = "";
            if (function != null && CallFunctionEditor.Call(Host, function.Name, mValues.ToArray(), function.DisplayName, out object result))
            {
                mResult.Text = result == null ? function.DisplayName + ": done." : result as string ?? BosSerializer.Serialize(result);
            }
        }
    }
}
