/*
 * Lets the user pick an object in a node tree and one of that object's task functions for a Run
 * task command, then edit the function's parameters. ShowData must run first, because it prepares
 * RunFunction, the working command whose Reference the tree and combo box fill in. Selecting a
 * tree node lists the functions of the node's type that pass MatchesFilter. Choosing a function
 * stores its name, keeps or rebuilds the parameter list, and shows it. Selections are saved to
 * AppDataStorage under "FunctionReference" so a later ShowData can restore them, and IsValid and
 * FunctionSelected report each result to the hosting form.
 */
using BOSCommon.Helpers.Namespace;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSConfig.Editors.Common.Config.Controls;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
    public class FunctionSelector : UserControl
    {
        public delegate void CMObjectReferenceChangedDelegate(FunctionReference reference);

        /// <summary>
        /// Cache of the function names listed for the last selected object, used with its type
        /// string and combo index to restore both the list and the earlier choice when an object
        /// with the same list is selected.
        /// </summary>
        private readonly ArrayList mPreviousCMObjectProperties = new ArrayList();
        private string mPreviousCMObjectType;
        private int mPreviouslySelectedPropertyIndex;
        /// <summary>
        /// Raised with the current reference at the end of every tree selection that reaches a
        /// node.
        /// </summary>
        public CMObjectReferenceChangedDelegate FunctionSelected;

        public FunctionSelector()
        {
            InitializeComponent();

            // Tree double clicks are routed through OnNodeTreeViewNodeMouseDoubleClick, which
            // decides whether to pass them on.
            mNodeTreeView.OnDeviceTreeviewDoubleClicked += OnNodeTreeViewNodeMouseDoubleClick;
        }

        /// <summary>
        /// Raised only for a double click on a leaf node while the combo box lists at least one
        /// function.
        /// </summary>
        public event TreeNodeMouseClickEventHandler OnDeviceTreeviewDoubleClicked;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RenriLia.Tasks.TaskCommands.Run RunFunction { get; set; }

        public void ShowData(IConfig config, RenriLia.Tasks.TaskCommands.Run runFunction, NodeHost parentTask)
        {
            // All edits go to the object returned by GetObjectClone, and the form copies its
            // reference and parameters back only on OK.
            RunFunction = (RenriLia.Tasks.TaskCommands.Run)BOSCommon.Helpers.ByteArrayUtil.GetObjectClone(runFunction);

            RunFunction.Reference ??= new FunctionReference();

            // With no object named, the last saved reference is restored if it names an object;
            // otherwise the parent of the parent task becomes the default object.
            if (string.IsNullOrEmpty(RunFunction.Reference.ObjectName))
            {
                var data = BOSConfig.Editors.Common.Config.Helpers.AppDataStorage.GetData("FunctionReference", RunFunction.Reference) as FunctionReference;

                if (!string.IsNullOrEmpty(data?.ObjectName))
                    RunFunction.Reference = (FunctionReference)BOSCommon.Helpers.ByteArrayUtil.GetObjectClone(data);
                else if (parentTask?.Parent != null)
                    RunFunction.Reference.ObjectName = parentTask.Parent.Path;
            }

            RunFunction.Init(parentTask);

            if (parentTask != null)
                mNodeTreeView.UpdateDevicesStyle(config, parentTask, RunFunction.Reference);

            // Shows the stored function name, or an empty text when none is set.
            comboPropertyName.Text = RunFunction.Reference.FunctionName ?? string.Empty;
        }

        /// <summary>
        /// Saves under the same key that ShowData reads, so the next editor opens on this choice.
        /// </summary>
        private void SaveSelectedProperty(FunctionReference pRef)
        {
            BOSConfig.Editors.Common.Config.Helpers.AppDataStorage.SetData("FunctionReference", pRef);
        }

        /// <summary>
        /// The combo box is cleared and disabled first, so a deselected node or an object with no
        /// functions leaves nothing to choose.
        /// </summary>
        private void deviceTreeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            mPreviouslySelectedPropertyIndex = comboPropertyName.SelectedIndex;
            comboPropertyName.Items.Clear();

            comboPropertyName.Text = string.Empty;
            comboPropertyName.Enabled = false;

            if (mNodeTreeView.SelectedNode == null)
                return;

            var cmObject = (NodeHost)mNodeTreeView.SelectedNode.Tag;

            // An object of the same type as the last one, whose filter offers the same functions,
            // reuses the cached function list and the previous selection.
            if (mPreviousCMObjectType != null)
            {
                // The cache is reused only if the type matches and the filtered names match in the
                // same order; two objects of one type whose filter settings differ give different
                // lists and take the full path below.
                if (cmObject.NodeObject.TypeString == mPreviousCMObjectType &&
                    NamespaceBrowser.GetNodeTypeInfo(cmObject.NodeObject.TypeString).GetTaskFunctions()
                        .Where(f => MatchesFilter(cmObject, f)).Select(f => (object)f.Name)
                        .SequenceEqual(mPreviousCMObjectProperties.Cast<object>()))
                {
                    comboPropertyName.Items.Clear();

                    if (mPreviousCMObjectProperties != null && mPreviousCMObjectProperties.Count > 0)
                    {
                        foreach (var item in mPreviousCMObjectProperties)
                            comboPropertyName.Items.Add(item);

                        RunFunction.Reference.ObjectName = cmObject.Path;
                        RunFunction.Reference.ReferencedHost = cmObject;
                        RunFunction.Reference.FunctionName = comboPropertyName.Text;
                        SaveSelectedProperty(RunFunction.Reference);

                        // Setting SelectedIndex raises SelectedIndexChanged, which writes the
                        // chosen name into the reference, saves it and refreshes the parameters.
                        comboPropertyName.SelectedIndex = mPreviouslySelectedPropertyIndex;
                        comboPropertyName.Enabled = true;

                        IsValid?.Invoke(true);
                    }
                    else
                    {
                        comboPropertyName.Enabled = false;
                        IsValid?.Invoke(false);
                    }

                    FunctionSelected?.Invoke(RunFunction.Reference);
                    return;
                }

                // The type or the offered functions changed, so the cache is dropped and OK is
                // disabled until a new function is chosen.
                comboPropertyName.Enabled = false;
                mPreviousCMObjectType = null;
                mPreviousCMObjectProperties.Clear();

                IsValid?.Invoke(false);
            }

            mPreviousCMObjectType = cmObject.NodeObject.TypeString;
            RunFunction.Reference.ObjectName = cmObject.Path;
            RunFunction.Reference.ReferencedHost = cmObject;

            var functions = NamespaceBrowser.GetNodeTypeInfo(RunFunction.Reference.ReferencedHost.NodeObject.TypeString).GetTaskFunctions();
            foreach (var function in functions)
            {
                if (MatchesFilter(cmObject, function))
                    comboPropertyName.Items.Add(function.Name);
            }

            if (comboPropertyName.Items.Count > 0)
            {
                comboPropertyName.Enabled = true;

                if (RunFunction.Reference.FunctionName != null)
                {
                    // Keeps the earlier function if the new list has it; IndexOf gives -1 for a
                    // missing name, which falls back to the first item. A name at index 3 selects
                    // 3, and an absent name selects 0.
                    mPreviouslySelectedPropertyIndex = comboPropertyName.Items.IndexOf(RunFunction.Reference.FunctionName) > 0 ?
                        comboPropertyName.Items.IndexOf(RunFunction.Reference.FunctionName) : 0;

                    comboPropertyName.SelectedIndex = mPreviouslySelectedPropertyIndex;
                }
                else
                {
                    if (comboPropertyName.Items.Count > 0)
                        comboPropertyName.SelectedIndex = 0;
                }

                // Snapshot of the list, compared against the next selection's filtered names.
                var tempObjects = new object[comboPropertyName.Items.Count];
                comboPropertyName.Items.CopyTo(tempObjects, 0);

                mPreviousCMObjectProperties.Clear();
                foreach (var item in tempObjects)
                    mPreviousCMObjectProperties.Add(item);

                RunFunction.Reference.FunctionName = comboPropertyName.Text;
            }
            else
            {
                // With no functions the name is emptied and IsValid is false, so OK stays
                // disabled.
                RunFunction.Reference.FunctionName = "";
                comboPropertyName.Enabled = false;

                IsValid?.Invoke(false);
            }

            SaveSelectedProperty(RunFunction.Reference);

            FunctionSelected?.Invoke(RunFunction.Reference);
        }

        private void comboPropertyName_SelectedIndexChanged(object sender, EventArgs e)
        {
            RunFunction.Reference.FunctionName = (string)comboPropertyName.SelectedItem;

            SaveSelectedProperty(RunFunction.Reference);

            var newParameters = RunFunction.Reference.GetFunctionParameters(new());

            if (newParameters.Count > 0)
            {
                // Existing parameters are kept when the count and each position's type match, so
                // values already entered survive. Old [int, string] against new [int, string]
                // keeps them; new [int, bool] replaces them.
                var refresh = newParameters.Count != RunFunction.Parameters.Count;

                if (refresh == false)
                {
                    for (int index = 0; index < RunFunction.Parameters.Count; index++)
                        if (newParameters[index].GetType() != RunFunction.Parameters[index].GetType())
                            refresh = true;
                }

                if (refresh) RunFunction.Parameters = newParameters;

                DisplayParameters();
            }
            else
            {
                RunFunction.Parameters.Clear();
                functionParametersControl1.Visible = false;
            }

            // Only a true result is reported here; an empty name leaves the last reported state
            // unchanged.
            if (string.IsNullOrEmpty(RunFunction.Reference.FunctionName) == false)
                IsValid?.Invoke(true);
        }

        public event IsValidDelegate IsValid;

        public delegate void IsValidDelegate(bool valid);

        private void OnNodeTreeViewNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Select a device
            if (e.Node.Nodes.Count == 0 && OnDeviceTreeviewDoubleClicked != null && comboPropertyName.Items.Count != 0)
                OnDeviceTreeviewDoubleClicked(sender, e);
        }

        private void DisplayParameters()
        {
            // Parameter definitions come from the referenced host for the chosen function, and the
            // current values come from RunFunction.
            if (RunFunction.Parameters.Count > 0)
            {
                functionParametersControl1.Visible = true;

                var parameters = RunFunction.Reference.ReferencedHost.GetFunctionParameters(RunFunction.Reference.FunctionName);
                functionParametersControl1.ShowData(parameters, RunFunction.Parameters);
            }
            else
                functionParametersControl1.Visible = false;
        }

        /// <summary>
        /// A function is offered unless it names a filter setting with a value and the object's
        /// setting of that name holds a different value. A filter Mode = 2 matches a Mode setting
        /// whose enum value is 2, and an object with no Mode setting, or a null one, still gets the
        /// function.
        /// </summary>
        private static bool MatchesFilter(NodeHost host, NodeFunctionInfo function)
        {
            if (string.IsNullOrEmpty(function.FilterPropertyName) || function.FilterPropertyValue == null)
                return true;

            var setting = host.NodeObject.NodeSettings.FirstOrDefault(x => x.Name == function.FilterPropertyName);
            if (setting?.Value == null)
                return true;

            // Enums are compared by integer value, so a filter value that has the same number
            // matches whether it is stored as a number or as an enum.
            if (setting.Value is Enum enumValue)
                return Convert.ToInt32(enumValue) == Convert.ToInt32(function.FilterPropertyValue);

            // All other values are compared by their string text.
            return setting.Value.ToString() == function.FilterPropertyValue.ToString();
        }

        private System.ComponentModel.IContainer components;
        private Label label2;
        private Label label1;
        private NodeTreeView mNodeTreeView;
        public ComboBox comboPropertyName;
        private FunctionParametersControl functionParametersControl1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            comboPropertyName = new ComboBox();
            label2 = new Label();
            label1 = new Label();
            mNodeTreeView = new NodeTreeView();
            functionParametersControl1 = new FunctionParametersControl();
            SuspendLayout();

            comboPropertyName.Dock = DockStyle.Bottom;
            comboPropertyName.DropDownStyle = ComboBoxStyle.DropDownList;
            comboPropertyName.Enabled = false;
            comboPropertyName.FormattingEnabled = true;
            comboPropertyName.Location = new Point(0, 199);
            comboPropertyName.Name = "comboPropertyName";
            comboPropertyName.Size = new Size(395, 21);
            comboPropertyName.TabIndex = 1;
            comboPropertyName.SelectedIndexChanged += comboPropertyName_SelectedIndexChanged;

            label2.AutoSize = true;
            label2.Dock = DockStyle.Bottom;
            label2.Location = new Point(0, 186);
            label2.Name = "label2";
            label2.Size = new Size(48, 13);
            label2.TabIndex = 7;
            label2.Text = "Function";

            label1.AutoSize = true;
            label1.Dock = DockStyle.Top;
            label1.Location = new Point(0, 0);
            label1.Name = "label1";
            label1.Size = new Size(38, 13);
            label1.TabIndex = 0;
            label1.Text = "Object";

            mNodeTreeView.AllowDrop = true;
            mNodeTreeView.Dock = DockStyle.Fill;
            mNodeTreeView.EnableEdit = false;
            mNodeTreeView.HideSelection = false;
            mNodeTreeView.ImageIndex = 0;
            mNodeTreeView.ImeMode = ImeMode.NoControl;
            mNodeTreeView.ItemHeight = 18;
            mNodeTreeView.LicenseError = false;
            mNodeTreeView.Local = false;
            mNodeTreeView.Location = new Point(0, 13);
            mNodeTreeView.Name = "mNodeTreeView";
            mNodeTreeView.NewUpdates = false;
            mNodeTreeView.SelectedImageIndex = 0;
            mNodeTreeView.Size = new Size(395, 173);
            mNodeTreeView.Sorted = true;
            mNodeTreeView.TabIndex = 0;
            mNodeTreeView.AfterSelect += deviceTreeView1_AfterSelect;

            functionParametersControl1.Dock = DockStyle.Bottom;
            functionParametersControl1.Location = new Point(0, 220);
            functionParametersControl1.Name = "functionParametersControl1";
            functionParametersControl1.Size = new Size(395, 141);
            functionParametersControl1.TabIndex = 9;
            functionParametersControl1.Visible = false;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(mNodeTreeView);
            Controls.Add(label2);
            Controls.Add(comboPropertyName);
            Controls.Add(label1);
            Controls.Add(functionParametersControl1);
            Name = "FunctionSelector";
            Size = new Size(395, 361);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
