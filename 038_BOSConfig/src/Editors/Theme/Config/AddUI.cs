/*
 * A modal picker that lets the user choose a node from a copy of the configuration tree and then a
 * control type for that node, building a preview control into CurrentUI as the combo selection
 * changes. Callers first call one of Init, EditObject, EditValueReference or
 * SelectFunctionReference. Each sets the group, the selection mode and the type filter before
 * SetVisibility fills the tree, because those settings decide which tree nodes are pruned. After
 * that, selecting a tree node runs UpdateSelected, which lists only the controls allowed in the
 * current mode. Picking a combo entry rebuilds CurrentUI. The last node path and control type are
 * kept in AppDataStorage, so the next opening can restore them.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using BOSCommon.Object;
using BOSCommon.Object.Namespace;
using BOSConfig.Editors.Common.Config;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Common.Config.Forms;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSCommon.References;
using BOSCommon.Interfaces;
using BOSCommon.NameSpace;
using BOSCommon.Node.Attributes;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.References.Common;
using TelvaZo;
using TelvaZo.Common;
using TelvaZo.Config;
using TelvaZo.Controls;
using TelvaZo.Nodes;
using TelvaZo.Helpers;
using TelvaZo.References;
using UICommon.Editors;

namespace BOSConfig.Editors.Theme.Config
{
    public class AddUI : Form
    {
        private Button buttonAdd;
        private Button buttonCancel;
        private System.ComponentModel.IContainer components;
        private BOSConfig.Editors.Common.Config.Controls.NodeTreeView mNodeTreeView;
        private Panel panel1;
        private IConfig mConfig;
        private ComboBox comboBoxType;
        private Panel panelObject;
        private AddUIGroup mGroup;
        private Button buttonAddPlus;
        private ToolStrip toolStrip1;
        private ToolStripButtonSvg buttonSource;
        private ToolStripButtonSvg buttonValues;
        private Panel panel2;
        private Label label1;

        /// <summary>
        /// Set from the combo selection, and read again when the combo has no selection in the
        /// General Control group.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ControlTypeInfo SelectedType { get; set; }
        /// <summary>
        /// The node whose controls are listed in the combo. It is set by UpdateSelected and used
        /// for paths, names and the values dialog.
        /// </summary>
        private NodeHost mTargetHost;

        /// <summary>
        /// Path of the last selected node, for callers to read after the dialog closes.
        /// </summary>
        public string ObjectPath;

        /// <summary>
        /// Decides which combo entries UpdateSelected keeps and how the tree is pruned. Every
        /// public entry method except Init sets it.
        /// </summary>
        private AddUISelectionMode _selectionMode = AddUISelectionMode.Normal;
        /// <summary>
        /// When set, only nodes and controls whose type string equals this type's string are
        /// offered. It stays null in function-selection and value-form modes.
        /// </summary>
        private Type _typeFilter;
        /// <summary>
        /// In function-selection mode, limits both tree nodes and combo entries to functions that
        /// take no parameters.
        /// </summary>
        private bool _parameterlessFunctionsOnly;
        /// <summary>
        /// Per node type string, whether that node type could offer any value-form control. It
        /// lives as long as the form.
        /// </summary>
        private readonly Dictionary<string, bool> _nodeTypeMayOfferValueForm = new Dictionary<string, bool>();
        /// <summary>
        /// Per (control type, value type, template), whether the built value control supports a
        /// value form. It avoids building the same control twice.
        /// </summary>
        private readonly Dictionary<(string ControlType, Type ValueType, string TypeSettings), bool> _valueFormSupportCache =
            new Dictionary<(string ControlType, Type ValueType, string TypeSettings), bool>();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Type TypeFilter
        {
            get { return _typeFilter; }
            set { _typeFilter = value; }
        }

        /// <summary>
        /// The preview control built for the current combo selection. The Add buttons pass it to
        /// the theme editor.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IThemeControl CurrentUI { get; set; }

        /// <summary>
        /// Host handed to the control builder when building CurrentUI. It is separate from
        /// mTargetHost, which is the selected tree node.
        /// </summary>
        private NodeHost mHost;
        private IThemeControl mParent;
        private ThemeEditorWeb mThemeEditorWeb;
        /// <summary>
        /// True in every edit or select mode. It hides Add+, makes Add only close the dialog, and
        /// makes a double click act as Add.
        /// </summary>
        private bool mEditMode = false;
        /// <summary>
        /// Set when the reference being edited is in error. While it is set, UpdateSelected lists
        /// no controls. UpdateSelected clears it once the list comes out empty.
        /// </summary>
        private bool mEditReferenceError = false;

        /// <summary>
        /// The config is stored before the components are created, because SetVisibility later
        /// clones it into the tree.
        /// </summary>
        public AddUI(IConfig config)
        {
            mConfig = config;
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Designer layout. Add carries DialogResult OK and is the AcceptButton, and Close is the
        /// CancelButton. Add+ has no DialogResult, so the form stays open after it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddUI));
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonAddPlus = new Button();
            this.comboBoxType = new ComboBox();
            this.panelObject = new Panel();
            this.mNodeTreeView = new NodeTreeView();
            this.toolStrip1 = new ToolStrip();
            this.buttonSource = new ToolStripButtonSvg();
            this.buttonValues = new ToolStripButtonSvg();
            this.panel2 = new Panel();
            this.label1 = new Label();
            this.panel1.SuspendLayout();
            this.panelObject.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            this.buttonAdd.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonAdd.DialogResult = DialogResult.OK;
            this.buttonAdd.Location = new Point(276, 16);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new Size(90, 43);
            this.buttonAdd.TabIndex = 0;
            this.buttonAdd.Text = "Add";
            this.buttonAdd.Click += new System.EventHandler(this.ButtonAdd_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(82, 16);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(90, 43);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Close";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonAddPlus);
            this.panel1.Controls.Add(this.buttonAdd);
            this.panel1.Controls.Add(this.buttonCancel);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(10, 416);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(366, 59);
            this.panel1.TabIndex = 2;
            // 
            // buttonAddPlus
            // 
            this.buttonAddPlus.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonAddPlus.Location = new Point(179, 16);
            this.buttonAddPlus.Name = "buttonAddPlus";
            this.buttonAddPlus.Size = new Size(90, 43);
            this.buttonAddPlus.TabIndex = 5;
            this.buttonAddPlus.Text = "Add+";
            this.buttonAddPlus.Click += new System.EventHandler(this.ButtonAddPlus_Click);
            // 
            // comboBoxType
            // 
            this.comboBoxType.Dock = DockStyle.Top;
            this.comboBoxType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxType.FormattingEnabled = true;
            this.comboBoxType.Location = new Point(0, 15);
            this.comboBoxType.Name = "comboBoxType";
            this.comboBoxType.Size = new Size(366, 23);
            this.comboBoxType.TabIndex = 4;
            this.comboBoxType.SelectedIndexChanged += new EventHandler(this.comboBoxTypes_SelectedIndexChanged);
            // 
            // panelObject
            // 
            this.panelObject.Controls.Add( this.mNodeTreeView);
            this.panelObject.Controls.Add(this.toolStrip1);
            this.panelObject.Dock = DockStyle.Fill;
            this.panelObject.Location = new Point(10, 10);
            this.panelObject.Name = "panelObject";
            this.panelObject.Size = new Size(366, 349);
            this.panelObject.TabIndex = 5;
            // 
            // mNodeTreeView
            // 
            this.mNodeTreeView.AllowDrop = true;
            this.mNodeTreeView.Dock = DockStyle.Fill;
            this.mNodeTreeView.EnableEdit = false;
            this.mNodeTreeView.HideSelection = false;
            this.mNodeTreeView.ImageIndex = 0;
            this.mNodeTreeView.ImeMode = ImeMode.NoControl;
            this.mNodeTreeView.ItemHeight = 18;
            this.mNodeTreeView.LicenseError = false;
            this.mNodeTreeView.Local = false;
            this.mNodeTreeView.Location = new Point(0, 25);
            this.mNodeTreeView.Name = "mNodeTreeView";
            this.mNodeTreeView.NewUpdates = false;
            this.mNodeTreeView.SelectedImageIndex = 0;
            this.mNodeTreeView.Size = new Size(366, 324);
            this.mNodeTreeView.Sorted = true;
            this.mNodeTreeView.TabIndex = 1;
            this.mNodeTreeView.AfterSelect += new TreeViewEventHandler(this.deviceTreeView_AfterSelect);
            this.mNodeTreeView.DoubleClick += new EventHandler(this.mNodeTreeView_DoubleClick);
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = SystemColors.Control;
            this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new ToolStripItem[]{
            this.buttonSource,this.buttonValues});
            this.toolStrip1.Location = new Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = ToolStripRenderMode.System;
            this.toolStrip1.Size = new Size(366, 25);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            this.buttonSource.ImageSvg = "Up";
            this.buttonSource.ImageTransparentColor = Color.Magenta;
            this.buttonSource.Name = "buttonSource";
            this.buttonSource.Size = new Size(86, 22);
            this.buttonSource.Text = "Open node";
            this.buttonSource.Click += new System.EventHandler(this.buttonSource_Click);
            // 
            // buttonValues
            // 
            this.buttonValues.ImageSvg = "Copy";
            this.buttonValues.ImageTransparentColor = Color.Magenta;
            this.buttonValues.Name = "buttonValues";
            this.buttonValues.Size = new Size(83, 22);
            this.buttonValues.Text = "Edit values";
            this.buttonValues.Click += new EventHandler(this.buttonEditValues_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.comboBoxType);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(10, 359);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(366, 57);
            this.panel2.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = DockStyle.Top;
            this.label1.Location = new Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(50, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "Control:";
            // 
            // AddUI
            // 
            this.AcceptButton = this.buttonAdd;
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(386, 485);
            this.Controls.Add(this.panelObject);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Padding = new Padding(10);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddUI_FormClosing);
            this.Load += new EventHandler( this.AddUI_Load);
            this.panel1.ResumeLayout(false);
            this.panelObject.ResumeLayout(false);
            this.panelObject.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Reads the stored path, splits it on backslashes and walks it from the first root node. A
        /// path that cannot be matched leaves the selection unchanged.
        /// </summary>
        public void SelectLastSelected()
        {
            string lastSelected = (string)AppDataStorage.GetData("AddUILastPath", "");
            if (mNodeTreeView.Nodes.Count > 0 && lastSelected != null)
            {
                FindNextNode(mNodeTreeView.Nodes[0], lastSelected.Split('\\'), 0);
            }
        }

        public void SelectObjectWithPath(string path)
        {
            FindNextNode(mNodeTreeView.Nodes[0], path.Split('\\'), 0);
        }

        private bool IsValueFormSelectionMode()
        {
            return _selectionMode == AddUISelectionMode.EditValueReferenceValueForm;
        }

        private bool IsFunctionReferenceSelectionMode()
        {
            return _selectionMode == AddUISelectionMode.SelectFunctionReference;
        }

        private bool HasTypeFilter()
        {
            return _typeFilter != null;
        }

        /// <summary>
        /// Entry point for adding new controls. It clears any edit state left over from an earlier
        /// use of this form, loads the tree or list for the group and restores the saved window
        /// bounds.
        /// </summary>
        public void Init(NodeHost host, IThemeControl parent, AddUIGroup group, ThemeEditorWeb themeEditorWeb)
        {
            mHost = host;
            mParent = parent; 
            mGroup = group;
            mThemeEditorWeb = themeEditorWeb;
            mEditMode = false;
            mEditReferenceError = false;
            this.Text = "Add Object Control";
            SetVisibility();
            BOSConfig.Editors.Common.Config.Helpers.AppDataStorage.ApplyFormBounds(this);
        }

        /// <summary>
        /// The mode and the type filter are set before SetVisibility, because SetVisibility reads
        /// the mode to decide how to prune the tree. Add+ is hidden and Close moves into its place.
        /// The reference type then decides how the old target is reselected: by object name, by
        /// property or by function.
        /// </summary>
        public void EditObject(NodeHost host, IThemeControl ui, ReferenceBase reference, string buttonText = "Edit")
        {
            mHost = host;
            mGroup = AddUIGroup.Object;
            _selectionMode = AddUISelectionMode.EditObjectReference;
            _typeFilter = ui.GetType();
            buttonAdd.Text = buttonText;
            mEditMode = true;
            buttonAddPlus.Visible = false;
            buttonCancel.Location = buttonAddPlus.Location;
            this.Text = "Edit Object Control";
            SetVisibility();
            if (reference.Error)
            {
                SelectLastSelected();
                mEditReferenceError = true;
            } else if (reference is ThemeObjectReference || reference is ThemePanelReference)
            {
                this.SelectCMObjectName(reference.ObjectName, ui.GetType());
            }
            else if (reference is ThemeValueReference themeValueReference)
            {
                this.SelectCMObjectProperty(reference.ObjectName, themeValueReference.PropertyName);
            }
            else if (reference is ThemeFunctionReference themeFunctionReference)
            {
                this.SelectCMObjectFunction(reference.ObjectName, themeFunctionReference.FunctionName);
            }
        }

        /// <summary>
        /// Lists only nodes with at least one selectable function and only function entries in the
        /// combo. A missing, faulty or nameless reference falls back to the last used path.
        /// </summary>
        public void SelectFunctionReference(NodeHost host, ReferenceBase reference, bool parameterlessFunctionsOnly)
        {
            mHost = host;
            mGroup = AddUIGroup.Object;
            _selectionMode = AddUISelectionMode.SelectFunctionReference;
            _typeFilter = null;
            _parameterlessFunctionsOnly = parameterlessFunctionsOnly;
            buttonAdd.Text = "Select";
            mEditMode = true;
            buttonAddPlus.Visible = false;
            buttonCancel.Location = buttonAddPlus.Location;
            this.Text = "Select Function";
            SetVisibility();
            if (mNodeTreeView.Nodes.Count > 0)
            {
                this.HideUnsupportedFunctionNodes(mNodeTreeView.Nodes[0]);
            }

            // A null reference also lands here. It counts as no error, so the list is still
            // filled.
            if (reference == null || reference.Error || String.IsNullOrEmpty(reference.ObjectName))
            {
                SelectLastSelected();
                mEditReferenceError = reference?.Error ?? false;
            } else
            {
                // The function name is taken from either reference type. For any other type it is
                // null, which Matches never accepts, so the combo stays on its first entry.
                string functionName = reference is ThemeFunctionReference themeFunctionReference
                    ? themeFunctionReference.FunctionName
                    : reference is FunctionReference functionReference ? functionReference.FunctionName : null;
                this.SelectCMObjectFunction(reference.ObjectName, functionName);
            }
        }

        /// <summary>
        /// With restrictToCurrentControlType, only value controls of the same UI type are offered.
        /// Without it, any value control that can show a value form is offered and no type filter
        /// is applied. The button text defaults to Edit or Select to match.
        /// </summary>
        public void EditValueReference(NodeHost host, IThemeControl ui, ReferenceBase reference, bool restrictToCurrentControlType, string buttonText = null)
        {
            mHost = host;
            mGroup = AddUIGroup.Object;
            if (restrictToCurrentControlType)
            {
                _selectionMode = AddUISelectionMode.EditValueReferenceSameType;
                _typeFilter = ui.GetType();
                buttonAdd.Text = buttonText ?? "Edit";
            }
            else
            {
                _selectionMode = AddUISelectionMode.EditValueReferenceValueForm;
                _typeFilter = null;
                buttonAdd.Text = buttonText ?? "Select";
            }
            mEditMode = true;
            buttonAddPlus.Visible = false;
            buttonCancel.Location = buttonAddPlus.Location;
            this.Text = "Edit Value Reference";
            SetVisibility();
            if (reference.Error)
            {
                SelectLastSelected();
                mEditReferenceError = true;
            }
            else if (reference is ThemeValueReference themeValueReference)
            {
                this.SelectCMObjectProperty(reference.ObjectName, themeValueReference.PropertyName);
            }
        }

        /// <summary>
        /// The Other group hides the tree and binds the combo to the general controls list. The
        /// Object group loads a copy of the configuration. In value-form mode it passes
        /// HideUnsupportedValueNodes so the copy is pruned as it is shown.
        /// </summary>
        private void SetVisibility()
        {
            if (mGroup == AddUIGroup.Other)
            {
                this.Text = "General Control";
                panelObject.Visible = false;
                // Items are cleared before DataSource is assigned, because a bound ComboBox
                // rejects direct changes to Items.
                comboBoxType.Items.Clear();
                comboBoxType.DataSource = NamespaceBrowser.GeneralControls;
                buttonValues.Visible = false;
                buttonSource.Visible = false;
            }
            else if (mGroup == AddUIGroup.Object)
            {
                this.Text = "Object Control";
                panelObject.Visible = true;
                Action<TreeNode> additionalAction = IsValueFormSelectionMode()
                    ? new Action<TreeNode>(this.HideUnsupportedValueNodes)
                    : null;
                mNodeTreeView.ShowConfigurationClone(mConfig, additionalAction);
            }
        }

        /// <summary>
        /// Prunes the tree to nodes that support the UI type, then walks the backslash-separated
        /// device path down to the matching node.
        /// </summary>
        private void SelectCMObjectName(string devicePath, Type uiTypeFilter)
        {
            _typeFilter = uiTypeFilter;
            HideUnsupportedNodes(mNodeTreeView.Nodes[0], uiTypeFilter);
            if (devicePath != null && mNodeTreeView.Nodes.Count > 0)
            {
                FindNextNode(mNodeTreeView.Nodes[0], devicePath.Split('\\'), 0);
            }
        }

        /// <summary>
        /// After pruning and selecting the node, AfterSelect is called directly so the combo list
        /// is rebuilt even when the selection did not change. Index 0 is the fallback. A function
        /// control whose function name, name or display name equals functionName wins. Failing
        /// that, an entry whose text is the filter type name followed by the function name in
        /// brackets wins.
        /// </summary>
        private void SelectCMObjectFunction(string devicePath, string functionName)
        {
            if (HasTypeFilter())
            {
                this.HideUnsupportedNodes(mNodeTreeView.Nodes[0], _typeFilter);
            }
            if (devicePath != null && mNodeTreeView.Nodes.Count > 0)
            {
                FindNextNode(mNodeTreeView.Nodes[0], devicePath.Split('\\'), 0);
            }
            deviceTreeView_AfterSelect(null, null);
            if (comboBoxType.Items.Count > 0)
            {
                comboBoxType.SelectedIndex = 0;

                for (int i = 0; i < comboBoxType.Items.Count; i++)
                {
                    if (comboBoxType.Items[i] is FunctionControlTypeInfo functionControl && FunctionControlMatchesName(functionControl, functionName))
                    {
                        comboBoxType.SelectedIndex = i;
                        break;
                    }
                    else if (HasTypeFilter() && comboBoxType.Items[i].ToString() == _typeFilter.Name + " (" + functionName + ")")
                    {
                        comboBoxType.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Works like SelectCMObjectFunction, but matches value names. Without a type filter the
        /// plain value name must match. With a filter, "ValueName (Name)" must equal "property
        /// (FilterTypeName)". For example, value Speed on a control named Integer with an Integer
        /// filter gives "Speed (Integer)" on both sides.
        /// </summary>
        private void SelectCMObjectProperty(string devicePath, string property)
        {
            // In value-form mode the tree was already pruned by HideUnsupportedValueNodes, and
            // there is no type filter.
            if (!IsValueFormSelectionMode() && HasTypeFilter())
            {
                this.HideUnsupportedNodes(mNodeTreeView.Nodes[0], _typeFilter);
            }
            if (devicePath != null && mNodeTreeView.Nodes.Count > 0)
            {
                FindNextNode(mNodeTreeView.Nodes[0], devicePath.Split('\\'), 0);
            }
            deviceTreeView_AfterSelect(null, null);
            if (comboBoxType.Items.Count > 0)
            {
                comboBoxType.SelectedIndex = 0;

                for (int i = 0; i < comboBoxType.Items.Count; i++)
                {
                    var itemValue = comboBoxType.Items[i];
                    if (itemValue is ValueControlTypeInfo valueControl)
                    {
                        if (!HasTypeFilter() && valueControl.ValueName == property)
                        {
                            comboBoxType.SelectedIndex = i;
                            break;
                        }
                        else if (HasTypeFilter() && (valueControl.ValueName + " (" + valueControl.Name + ")") == (property + " (" + _typeFilter.Name + ")"))
                        {
                            comboBoxType.SelectedIndex = i;
                            break;
                        }
                    }
                    else if (HasTypeFilter() && (itemValue.ToString()) == (_typeFilter.Name + " (" + property + ")"))
                    {
                        comboBoxType.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Post-order pruning. Children are visited from the last index down, so removing one does
        /// not shift the ones still to be visited. A node is removed only if it is a leaf and its
        /// host lacks the type. A parent whose children were all removed becomes a leaf and is
        /// tested in turn. For example, in A &gt; B, if B is dropped and A is also incompatible, A
        /// goes too.
        /// </summary>
        public void HideUnsupportedNodes(TreeNode treeNode, Type compatibleType)
        {
            if (compatibleType == null)
            {
                return;
            }
            for (int i = treeNode.Nodes.Count - 1; i >= 0; i--)
            {
                var child = treeNode.Nodes[i];
                HideUnsupportedNodes(child, compatibleType);
            }

            if (!TreeNodeContainsCompatibleType((NodeHost)treeNode.Tag, compatibleType) && treeNode.Nodes.Count == 0)
                treeNode.Remove();
        }

        /// <summary>
        /// Same pruning pattern as HideUnsupportedNodes, keeping only nodes that may offer a
        /// value-form control or that still have kept children.
        /// </summary>
        public void HideUnsupportedValueNodes(TreeNode treeNode)
        {
            for (int i = treeNode.Nodes.Count - 1; i >= 0; i--)
            {
                var child = treeNode.Nodes[i];
                HideUnsupportedValueNodes(child);
            }

            if (!TreeNodeContainsValueFormControl((NodeHost)treeNode.Tag) && treeNode.Nodes.Count == 0)
                treeNode.Remove();
        }

        /// <summary>
        /// Same pruning pattern, keeping only nodes with at least one function that
        /// FunctionControlIsSelectable accepts.
        /// </summary>
        public void HideUnsupportedFunctionNodes(TreeNode treeNode)
        {
            for (int i = treeNode.Nodes.Count - 1; i >= 0; i--)
            {
                var child = treeNode.Nodes[i];
                HideUnsupportedFunctionNodes(child);
            }

            if (!TreeNodeContainsSelectableFunction((NodeHost)treeNode.Tag) && treeNode.Nodes.Count == 0)
                treeNode.Remove();
        }

        /// <summary>
        /// A broad first check per node type. It is true if any non-hidden value maps to an
        /// integer, double or variable-group control, or if the type lists one of the two variable
        /// group controls. The result is cached by type string. The exact check per control happens
        /// later in UpdateSelected.
        /// </summary>
        public bool TreeNodeContainsValueFormControl(NodeHost cmoh)
        {
            string typeString = cmoh.NodeObject.TypeString;
            if (_nodeTypeMayOfferValueForm.TryGetValue(typeString, out bool cached))
            {
                return cached;
            }

            var nodeType = cmoh.NodeTypeInfo;
            bool mayOffer = nodeType.NodeValues.Exists(value =>
                !value.GetCustomAttribute<NodeValueAttribute>(true).Hidden && MayOfferValueForm(NodeTypeInfoControls.GetValueControlType(value.PropertyType))) ||
                nodeType.GetAvailableControls().Exists(uiType =>
                    uiType.Type == "RenriLia.Tasks.Controls.VariableGroup.IntegerGroup, RenriLia.Tasks" ||
                    uiType.Type == "RenriLia.Tasks.Controls.VariableGroup.DoubleGroup, RenriLia.Tasks");
            _nodeTypeMayOfferValueForm[typeString] = mayOffer;
            return mayOffer;
        }

        /// <summary>
        /// A prefix test on the control type string. Null never qualifies.
        /// </summary>
        private static bool MayOfferValueForm(string controlType)
        {
            return controlType != null && (controlType.StartsWith("TelvaZo.Controls.Integer") ||
                controlType.StartsWith("TelvaZo.Controls.Double") ||
                controlType.StartsWith("RenriLia.Tasks.Controls.VariableGroup"));
        }

        /// <summary>
        /// The prefix test runs first, so most controls are rejected without being built. The rest
        /// are built against a throwaway PanelNode and inspected. Group editors are built on every
        /// call and are not cached. Any exception counts as unsupported.
        /// </summary>
        private bool ValueControlSupportsValueForm(NodeHost host, ValueControlTypeInfo valueControl)
        {
            if (valueControl?.Type == null)
            {
                return false;
            }

            bool groupEditor = valueControl.Type.StartsWith("RenriLia.Tasks.Controls.VariableGroup");
            if (!groupEditor &&
                !valueControl.Type.StartsWith("TelvaZo.Controls.Integer") &&
                !valueControl.Type.StartsWith("TelvaZo.Controls.Double"))
            {
                return false;
            }

            try
            {
                if (groupEditor)
                {
                    var control = TelvaZo.Helpers.ControlBuilder.GetValueControl(host, valueControl.ValueName, new PanelNode());
                    return ControlSupportsValueForm(control);
                }

                // Controls built from the same control type, value type and template are treated
                // as equal in the cache, so only the first one is built.
                var key = (valueControl.Type, host.NodeObject.GetValueData(valueControl.ValueName)?.ValueType,
                    host.GetValueData(valueControl.ValueName)?.Template);
                if (_valueFormSupportCache.TryGetValue(key, out bool cached))
                {
                    return cached;
                }
                var builtControl = TelvaZo.Helpers.ControlBuilder.GetValueControl(host, valueControl.ValueName, new PanelNode());
                bool supported = ControlSupportsValueForm(builtControl);
                _valueFormSupportCache[key] = supported;
                return supported;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Only the two variable group control types can qualify. Building such a control can
        /// throw, and a throw counts as unsupported.
        /// </summary>
        private static bool ControlTypeSupportsValueForm(NodeHost host, ControlTypeInfo controlType)
        {
            if (!IsVariableGroupControlType(controlType))
            {
                return false;
            }

            try
            {
                var control = TelvaZo.Helpers.ControlBuilder.GetControl(host, controlType, host.Path, host.Name,
                    ControlTextEnum.MemberName, new PanelNode(), false);
                return ControlSupportsValueForm(control);
            }
            catch
            {
                return false;
            }
        }

        private static bool IsVariableGroupControlType(ControlTypeInfo controlType)
        {
            return controlType.Type == "RenriLia.Tasks.Controls.VariableGroup.IntegerGroup, RenriLia.Tasks" ||
                controlType.Type == "RenriLia.Tasks.Controls.VariableGroup.DoubleGroup, RenriLia.Tasks";
        }

        private static bool ControlSupportsValueForm(ControlBase control)
        {
            // Integer accepts UpDownSetter, SliderSetter, ModeSetter and SliderForm. Double below
            // accepts the same set except ModeSetter.
            if (control is Integer integer)
            {
                return integer.ControlType == IntControlType.UpDownSetter ||
                    integer.ControlType == IntControlType.SliderSetter ||
                    integer.ControlType == IntControlType.ModeSetter ||
                    integer.ControlType == IntControlType.SliderForm;
            }
            if (control is TelvaZo.Controls.Double number)
            {
                return number.ControlType == DoubleControlType.UpDownSetter ||
                    number.ControlType == DoubleControlType.SliderSetter ||
                    number.ControlType == DoubleControlType.SliderForm;
            }
            return GroupControlSupportsValueForm(control);
        }

        /// <summary>
        /// Reads GroupType and ControlType by reflection, because the group control's class is not
        /// referenced here. ControlType is converted to int, and the allowed set depends on the
        /// group type. Any other group type, or a missing ControlType, gives false.
        /// </summary>
        private static bool GroupControlSupportsValueForm(ControlBase control)
        {
            if (control.UIControlType != "RenriLia.Tasks.Controls.VariableGroupControl")
            {
                return false;
            }

            string groupType = control.GetType().GetProperty("GroupType")?.GetValue(control)?.ToString();
            object controlTypeValue = control.GetType().GetProperty("ControlType")?.GetValue(control);
            if (controlTypeValue == null)
            {
                return false;
            }

            int controlType = Convert.ToInt32(controlTypeValue);
            return groupType switch
            {
                "Integer" => controlType == 1 || controlType == 2 || controlType == 3 || controlType == 5,
                "Double" => controlType == 1 || controlType == 4 || controlType == 5,
                _ => false
            };
        }

        /// <summary>
        /// Converts the UI type to its type string and asks the namespace browser whether the
        /// node's object type supports it.
        /// </summary>
        public bool TreeNodeContainsCompatibleType(NodeHost cmoh, Type compatibleType)
        {
            string type = Reflector.GetTypeString(compatibleType);
            return NamespaceBrowser.ObjectSupportsControlType(cmoh.NodeObject.TypeString, type);
        }

        /// <summary>
        /// True as soon as one function control of the node passes FunctionControlIsSelectable. A
        /// host without type info gives false.
        /// </summary>
        private bool TreeNodeContainsSelectableFunction(NodeHost host)
        {
            if (host?.NodeTypeInfo == null)
            {
                return false;
            }

            foreach (var functionControl in host.NodeTypeInfo.GetFunctionControls())
            {
                if (FunctionControlIsSelectable(host, functionControl))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Without the parameterless restriction, every function control is accepted. Otherwise the
        /// first node function that matches the control decides. Its MethodInfo parameter count is
        /// used when present, and its Parameters array when not. A null array counts as not
        /// parameterless.
        /// </summary>
        private bool FunctionControlIsSelectable(NodeHost host, FunctionControlTypeInfo functionControl)
        {
            if (!_parameterlessFunctionsOnly)
            {
                return true;
            }

            if (host?.NodeTypeInfo?.NodeFunctions == null || functionControl == null)
            {
                return false;
            }

            foreach (NodeFunctionInfo function in host.NodeTypeInfo.NodeFunctions)
            {
                if (!NodeFunctionMatchesControl(function, functionControl))
                {
                    continue;
                }

                if (function.MethodInfo != null)
                {
                    return function.MethodInfo.GetParameters().Length == 0;
                }

                return function.Parameters != null && function.Parameters.Length == 0;
            }

            return false;
        }

        /// <summary>
        /// Tries five pairs of names. Matches rejects empty and null names, so two missing names
        /// never count as a match.
        /// </summary>
        private static bool NodeFunctionMatchesControl(NodeFunctionInfo function, FunctionControlTypeInfo functionControl)
        {
            if (function == null || functionControl == null)
            {
                return false;
            }

            return Matches(function.Name, functionControl.FunctionName) ||
                Matches(function.MethodInfo?.Name, functionControl.FunctionName) ||
                Matches(function.DisplayName, functionControl.DisplayName) ||
                Matches(function.DisplayName, functionControl.FunctionName) ||
                Matches(function.MethodInfo?.Name, functionControl.Name);
        }

        private static bool FunctionControlMatchesName(FunctionControlTypeInfo functionControl, string functionName)
        {
            if (functionControl == null)
            {
                return false;
            }

            return Matches(functionControl.FunctionName, functionName) ||
                Matches(functionControl.Name, functionName) ||
                Matches(functionControl.DisplayName, functionName);
        }

        /// <summary>
        /// Ordinal and case-sensitive. Empty or null on either side gives false.
        /// </summary>
        private static bool Matches(string left, string right)
        {
            return !String.IsNullOrEmpty(left) && !String.IsNullOrEmpty(right) && String.Equals(left, right, StringComparison.Ordinal);
        }

        /// <summary>
        /// Depth-first walk matching one path segment per tree level. Reaching the last segment
        /// selects that node and stops the search. A segment that is not found returns false with
        /// the selection unchanged.
        /// </summary>
        private bool FindNextNode(TreeNode dhMain, string[] pathStrings, int level)
        {
            foreach (TreeNode child in dhMain.Nodes)
            {
                if (child.Text == pathStrings[level])
                {
                    if (level == pathStrings.Length - 1 && child.Text == pathStrings[level])
                    {
                        mNodeTreeView.SelectedNode = child;
                        return true;
                    }
                    level++;
                    if (FindNextNode(child, pathStrings, level))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Buttons and combo are disabled first, so an empty selection leaves nothing actionable.
        /// UpdateSelected enables them again when controls exist.
        /// </summary>
        private void deviceTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            buttonAddPlus.Enabled = buttonAdd.Enabled = false;
            comboBoxType.Enabled = false;
            if (mNodeTreeView.SelectedNode == null)
            {
                return;
            }
            var cm = (NodeHost)mNodeTreeView.SelectedNode.Tag;
            UpdateSelected(cm);
        }

        /// <summary>
        /// Stores the node path for the next opening, then keeps only the controls the mode allows.
        /// In function mode it keeps selectable function controls. In value-form mode it keeps
        /// controls that pass the value-form check. In same-type mode it keeps value controls of
        /// the filter type. In the remaining modes it keeps any control whose type equals the
        /// filter, when one is set.
        /// </summary>
        private void UpdateSelected(NodeHost selObj)
        {
            mTargetHost = selObj;
            AppDataStorage.SetData("AddUILastPath", mTargetHost.Path);
            this.ObjectPath = mTargetHost.Path;
            var availableControls = TelvaZo.Helpers.ControlBuilder.GetNodeControls(mTargetHost, !mEditMode);
            var valid = availableControls.Count > 0;
            buttonAddPlus.Enabled = buttonAdd.Enabled = valid;
            comboBoxType.Items.Clear();
            // While a faulty reference is being edited, the list stays empty. The else branch
            // below then clears the flag, so the next node the user picks lists normally.
            if (valid && !mEditReferenceError)
            {
                comboBoxType.DisplayMember = "";
                foreach (var c in availableControls)
                {
                    if (IsFunctionReferenceSelectionMode())
                    {
                        if (c is not FunctionControlTypeInfo functionControl)
                        {
                            continue;
                        }

                        if (!FunctionControlIsSelectable(mTargetHost, functionControl))
                        {
                            continue;
                        }
                    }
                    else if (IsValueFormSelectionMode())
                    {
                        if (c is ValueControlTypeInfo valueControl)
                        {
                            if (!ValueControlSupportsValueForm(mTargetHost, valueControl))
                            {
                                continue;
                            }
                        }
                        else if (!ControlTypeSupportsValueForm(mTargetHost, c))
                        {
                            continue;
                        }
                    }
                    else if (_selectionMode == AddUISelectionMode.EditValueReferenceSameType)
                    {
                        if (!(c is ValueControlTypeInfo) || (HasTypeFilter() && c.Type != Reflector.GetTypeString(_typeFilter)))
                        {
                            continue;
                        }
                    }
                    else if (HasTypeFilter() && c.Type != Reflector.GetTypeString(_typeFilter))
                    {
                        continue;
                    }
                    comboBoxType.Items.Add(c);
                }
            }

            // Tries to restore the last chosen control type by comparing display text, with the
            // first entry as the fallback. Setting SelectedIndex raises SelectedIndexChanged,
            // which builds CurrentUI.
            if (comboBoxType.Items.Count > 0)
            {
                comboBoxType.Enabled = true;
                string prevType = (string)AppDataStorage.GetData("AddUILastType", comboBoxType.Items[0].ToString());
                comboBoxType.SelectedIndex = 0;

                for (int i = 0; i < comboBoxType.Items.Count; i++)
                {
                    if (comboBoxType.Items[i].ToString() == prevType)
                    {
                        comboBoxType.SelectedIndex = i;
                        break;
                    }
                }
            }
            else
            {
                comboBoxType.Enabled = false;
                buttonAdd.Enabled = buttonAddPlus.Enabled = false;
                comboBoxType.Text = "No user interfaces found.";
                mEditReferenceError = false;
            }
        }

        /// <summary>
        /// Builds CurrentUI for the chosen entry. The caption text is the host name for a value
        /// called Value, the value name for other values, the function name for functions, and
        /// otherwise the host name. For example, a "Value" entry on node Pump1 is captioned Pump1.
        /// A build failure is shown in a message box and CurrentUI is left unchanged.
        /// </summary>
        private void comboBoxTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxType.SelectedItem != null)
            {
                buttonAdd.Enabled = buttonAddPlus.Enabled = true;

                try
                {
                    ControlTypeInfo type = (ControlTypeInfo)comboBoxType.SelectedItem;
                    this.SelectedType = type;
                    string path = "";
                    string alternateText = "";
                    ControlTextEnum textType = ControlTextEnum.Empty;
                    if (type is ValueControlTypeInfo valueControl)
                    {
                        if (valueControl.ValueName == "Value" && this.mTargetHost != null)
                        {
                            alternateText = this.mTargetHost.Name;
                        }
                        else
                        {
                            alternateText = valueControl.ValueName;
                        }
                        textType = ControlTextEnum.MemberName;
                    }
                    else if (type is FunctionControlTypeInfo functionControl)
                    {
                        alternateText = functionControl.FunctionName;
                        textType = ControlTextEnum.MemberName;
                    }

                    if (this.mTargetHost != null)
                    {
                        path = this.mTargetHost.Path;
                        if (String.IsNullOrEmpty(alternateText))
                        {
                            alternateText = this.mTargetHost.Name;
                        }
                    }
                    AppDataStorage.SetData("AddUILastType", comboBoxType.SelectedItem.ToString());
                    var control = TelvaZo.Helpers.ControlBuilder.GetControl(mHost, type, path, alternateText, textType, null, true);
                    CurrentUI = control;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "Error creating user interface: " + Environment.NewLine + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                // With nothing selected in the General Control group, SelectedType is built with
                // no path and initialised against the parent control.
                if (mGroup == AddUIGroup.Other)
                {
                    var node = TelvaZo.Helpers.ControlBuilder.GetControl(mHost, SelectedType, "", "", ControlTextEnum.ObjectName, null, true);
                    node.Init(mHost, (HostObject)mParent);
                    CurrentUI = node;
                    buttonAdd.Enabled = buttonAddPlus.Enabled = true;
                }
                else
                {
                    buttonAdd.Enabled = buttonAddPlus.Enabled = true;
                }
            }
        }

        private void AddUI_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves the window bounds, which ApplyFormBounds restores in Init.
            BOSConfig.Editors.Common.Config.Helpers.AppDataStorage.SaveFormBounds(this);
        }

        /// <summary>
        /// After the values dialog closes, the preview is built again from the current combo entry
        /// so it reflects the edited values.
        /// </summary>
        private void buttonEditValues_Click(object sender, EventArgs e)
        {
            ValueSettingForm form = new ValueSettingForm(mTargetHost);
            form.ShowNodeValues(null);

            form.ShowDialog();
            this.comboBoxTypes_SelectedIndexChanged(null, null);
        }

        /// <summary>
        /// When adding, a double click acts as Add+ and keeps the dialog open. In edit modes it
        /// acts as Add and closes. Each only runs if its button is enabled.
        /// </summary>
        private void mNodeTreeView_DoubleClick(object sender, EventArgs e)
        {
            if (!mEditMode)
            {
                if (buttonAddPlus.Enabled)
                {
                    ButtonAddPlus_Click(sender, e);
                }
            }
            else
            {
                if (buttonAdd.Enabled)
                {
                    ButtonAdd_Click(sender, e);
                }
            }
        }

        /// <summary>
        /// Navigates the main configuration to the selected node and closes with Cancel, so the
        /// caller adds nothing.
        /// </summary>
        private void buttonSource_Click(object sender, EventArgs e)
        {
            if (this.mNodeTreeView.SelectedNode == null)
            {
                return;
            }
            var cmoh = this.mNodeTreeView.SelectedNode.Tag; 
            mConfig.SelectNode(((NodeHost)cmoh).Path);
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Adds the control and rebuilds CurrentUI from the current combo entry, ready for the next
        /// add, while the dialog stays open. It does nothing in edit modes.
        /// </summary>
        private void ButtonAddPlus_Click(object sender, EventArgs e)
        {
            try
            {
                if (!mEditMode)
                {
                    mThemeEditorWeb.AddControlAsync(CurrentUI);
                    this.comboBoxTypes_SelectedIndexChanged(null, null);
                }
            }
            catch
            {
                MessageBox.Show("Error adding control.");
            }
        }


        /// <summary>
        /// In edit modes nothing is added here. The caller reads the selection after the dialog
        /// returns OK.
        /// </summary>
        private void ButtonAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (!mEditMode)
                {
                    mThemeEditorWeb.AddControlAsync(CurrentUI);
                }
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch
            {
                MessageBox.Show("Error adding control.");
            }

        }

        /// <summary>
        /// Holding Ctrl or Shift while the form loads confirms the current selection straight away,
        /// if Add is enabled.
        /// </summary>
        private void AddUI_Load(object sender, EventArgs e)
        {
            if (Control.ModifierKeys.HasFlag(Keys.Control) || Control.ModifierKeys.HasFlag(Keys.Shift))
            {
                if (buttonAdd.Enabled)
                {
                    ButtonAdd_Click(sender, e);
                }
            }
        }

        /// <summary>
        /// Chosen by the public entry methods. It controls tree pruning in SetVisibility and the
        /// combo filtering in UpdateSelected.
        /// </summary>
        private enum AddUISelectionMode
        {
            Normal,
            EditObjectReference,
            EditValueReferenceSameType,
            EditValueReferenceValueForm,
            SelectFunctionReference
        }

    }
}
