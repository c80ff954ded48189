/*
 * Shows a dialog that lists the node types that can be added under a host node, grouped by
 * category, and adds the chosen type to the tree under a name the user enters. The constructor
 * filters the sub-objects from NamespaceBrowser by development flag, Docker support and whether
 * the host accepts controls or parsers, then preselects the type added last. Picking a tile
 * proposes a unique name, and DataChanged enables the add buttons. AddItem validates the name and
 * the single-instance rule, may ask for a file, then creates the node by reflection and hands it
 * to the tree. OK closes the dialog only after a successful add, while Add+ keeps it open.
 */
using BOSCommon.Helpers;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.NameSpace;
using BOSCommon.Object.Namespace;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Common.Config.Helpers;
using UICommon.Editors;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BOSConfig.Editors.Common.Config.Forms;

public class AddNodeForm : Form
{
    /// <summary>
    /// Path picked in the file dialog for types with FileLoadOnAdd; AddItem resets it to empty on
    /// every call and passes it to AddSubnode.
    /// </summary>
    public string? FileOpenPath;
    /// <summary>
    /// Type of the current list selection, set by the selection handler and read by AddItem for its
    /// checks.
    /// </summary>
    private NodeTypeInfo? currentType;
    private NodeHost? currentTemplate;
    /// <summary>
    /// True only when the last AddItem call actually created a node, so okButton_Clicked knows
    /// whether to close.
    /// </summary>
    private bool itemAdded;
    private readonly NodeHost mHost;
    private readonly NodeTreeView mTree;
    private Button addButton;
    private Button cancelButton;
    private Button okButton;
    private ComboBox comboBox1;
    public TextBox deviceName;
    private System.ComponentModel.Container? components;
    private Label label2;
    private Label labelInfo;
    private Label labelName;
    private ListView listView1;
    private Panel panel1;
    private Panel panelTemplates;
    private ToolStrip toolStrip2;
    private ToolStripButtonSvg toolStripButton3;

    public AddNodeForm(bool inDevelopment, NodeTreeView tree, NodeHost host)
    {
        InitializeComponent();
        mHost = host;
        mTree = tree;

        var devGroup = new ListViewGroup("Devices");
        ListViewGroup? controlGroup = null;
        ListViewGroup? parserGroup = null;
        // The Controls and Parsers groups exist only when the host node implements the matching
        // interface; a null group later makes every item of that category be skipped.
        if (host.NodeObject is IControlNode) controlGroup = new ListViewGroup("Controls");
        if (host.NodeObject is IParserNodeTag) parserGroup = new ListViewGroup("Parsers");
        var taskGroup = new ListViewGroup("Tasks");
        var varGroup = new ListViewGroup("Variables");
        var varDirectoryGroup = new ListViewGroup("Variable Groups");
        var themeVariableGroup = new ListViewGroup("Themes");
        // Null entries are groups the host does not support, so they are left out of the list
        // view.
        foreach (var group in new[] { devGroup, controlGroup, parserGroup, taskGroup, varGroup, varDirectoryGroup, themeVariableGroup })
            if (group != null)
                listView1.Groups.Add(group);

        // One image is appended per item, so each item's ImageIndex is the image count minus one
        // right after its image is added.
        listView1.LargeImageList = new ImageList();
        listView1.LargeImageList.ImageSize = new Size(36, 36);
        listView1.LargeImageList.ColorDepth = ColorDepth.Depth32Bit;

        listView1.HideSelection = false;

        // Type string that AddItem stored on the previous add, used below to preselect the same
        // type.
        var lastType = (string?)AppDataStorage.GetData("AddObjectLastType", "");

        AppDataStorage.ApplyFormBounds(this);

        var items = NamespaceBrowser.GetAvailableSubObjects(host).OrderBy(o => o.Name).ToList();

        // Anything but a true bool counts as no Docker support, including a missing main node or
        // value.
        var dockerSupported = (mHost.MainNode?.GetValue("DockerSupported") as bool?) == true;

        foreach (var info in items)
        {
            // Types still in development appear only when the caller passes inDevelopment.
            if (!inDevelopment && info.InDevelopment) continue;
            if (info.RequiresDocker && !dockerSupported) continue;

            //hide controls if its not a device
            if (info.Category == "Parsers" && parserGroup == null) continue;
            if (info.Category == "Controls" && controlGroup == null) continue;

            var item = listView1.Items.Add(new ListViewItem(info.DisplayName));
            item.Tag = info;

            listView1.LargeImageList.Images.Add(mHost.Config.GetIcon(info.Icon, 36));
            item.ImageIndex = listView1.LargeImageList.Images.Count - 1;

            // Categories not matched here, devices included, land in the Devices group.
            if (info.Category == "Controls")
                item.Group = controlGroup;
            else if (info.Category == "Parsers")
                item.Group = parserGroup;
            else if (info.Category == "Tasks")
                item.Group = taskGroup;
            else if (info.Category == "Variables")
                item.Group = varGroup;
            else if (info.Category == "Variable Groups")
                item.Group = varDirectoryGroup;
            else if (info.Category == "Themes")
                item.Group = themeVariableGroup;
            else
                item.Group = devGroup;


            // MultiSelect is off, so at most one matching item stays selected.
            if (lastType == info.Type)
                item.Selected = true;
        }

        // Falls back to the first item so a type is always selected when any exist; with no items
        // nothing is selected and both add buttons stay disabled.
        if (listView1.SelectedItems.Count == 0 && listView1.Items.Count > 0) listView1.Items[0].Selected = true;
    }

    /// <summary>
    /// Returns the NodeTypeInfo tagged on the first selected item, or null when nothing is selected
    /// or the tag is some other object.
    /// </summary>
    public NodeTypeInfo? SelectedType
    {
        get
        {
            if (listView1.SelectedItems.Count > 0)
            {
                var tag = listView1.SelectedItems[0].Tag;
                if (tag is NodeTypeInfo info) return info;
            }

            return null;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        deviceName = new TextBox();
        labelName = new Label();
        okButton = new Button();
        cancelButton = new Button();
        panel1 = new Panel();
        addButton = new Button();
        listView1 = new ListView();
        panelTemplates = new Panel();
        label2 = new Label();
        comboBox1 = new ComboBox();
        toolStrip2 = new ToolStrip();
        toolStripButton3 = new ToolStripButtonSvg();
        labelInfo = new Label();
        panel1.SuspendLayout();
        panelTemplates.SuspendLayout();
        toolStrip2.SuspendLayout();
        SuspendLayout();
        deviceName.Dock = DockStyle.Bottom;
        deviceName.Location = new Point(10, 577);
        deviceName.Name = "deviceName";
        deviceName.Size = new Size(1069, 23);
        deviceName.TabIndex = 2;
        deviceName.TextChanged += DataChanged;
        deviceName.Enter += deviceName_Enter;
        // 
        // labelName
        // 
        labelName.Dock = DockStyle.Bottom;
        labelName.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
        labelName.Location = new Point(10, 558);
        labelName.Name = "labelName";
        labelName.Size = new Size(1069, 19);
        labelName.TabIndex = 5;
        labelName.Text = "Name:";
        labelName.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // okButton
        // 
        okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        okButton.Enabled = false;
        okButton.FlatAppearance.BorderSize = 0;
        okButton.Location = new Point(979, 18);
        okButton.Name = "okButton";
        okButton.Size = new Size(90, 44);
        okButton.TabIndex = 3;
        okButton.Text = "Add";
        okButton.Click += okButton_Clicked;
        // 
        // cancelButton
        // 
        cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new Point(785, 18);
        cancelButton.Name = "cancelButton";
        cancelButton.Size = new Size(90, 44);
        cancelButton.TabIndex = 4;
        cancelButton.Text = "Close";
        // 
        // panel1
        // 
        panel1.Controls.Add(addButton);
        panel1.Controls.Add(cancelButton);
        panel1.Controls.Add(okButton);
        panel1.Dock = DockStyle.Bottom;
        panel1.Location = new Point(10, 646);
        panel1.Name = "panel1";
        panel1.Size = new Size(1069, 62);
        panel1.TabIndex = 59;
        // 
        // addButton
        // 
        addButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        addButton.Location = new Point(882, 18);
        addButton.Name = "addButton";
        addButton.Size = new Size(90, 44);
        addButton.TabIndex = 6;
        addButton.Text = "Add+";
        addButton.Click += addButton_Click;
        // 
        // listView1
        // 
        listView1.Dock = DockStyle.Fill;
        listView1.HeaderStyle = ColumnHeaderStyle.Nonclickable;
        listView1.Location = new Point(10, 35);
        listView1.MultiSelect = false;
        listView1.Name = "listView1";
        listView1.Size = new Size(1069, 493);
        listView1.Sorting = SortOrder.Ascending;
        listView1.TabIndex = 62;
        listView1.TileSize = new Size(120, 50);
        listView1.UseCompatibleStateImageBehavior = false;
        listView1.View = View.Tile;
        listView1.SelectedIndexChanged += deviceCombo_SelectedIndexChanged;
        listView1.Click += listView1_ItemActivate;
        listView1.DoubleClick += listView1_DoubleClick;
        listView1.KeyPress += listView1_KeyPress;
        // 
        // panelTemplates
        // 
        panelTemplates.Controls.Add(label2);
        panelTemplates.Controls.Add(comboBox1);
        panelTemplates.Dock = DockStyle.Bottom;
        panelTemplates.Location = new Point(10, 600);
        panelTemplates.Name = "panelTemplates";
        panelTemplates.Size = new Size(1069, 46);
        panelTemplates.TabIndex = 63;
        // 
        // label2
        // 
        label2.AutoSize = true;
        label2.Dock = DockStyle.Bottom;
        label2.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
        label2.Location = new Point(0, 9);
        label2.Name = "label2";
        label2.Size = new Size(52, 14);
        label2.TabIndex = 6;
        label2.Text = "Template:";
        label2.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // comboBox1
        // 
        comboBox1.Dock = DockStyle.Bottom;
        comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
        comboBox1.FormattingEnabled = true;
        comboBox1.Location = new Point(0, 23);
        comboBox1.Name = "comboBox1";
        comboBox1.Size = new Size(1069, 23);
        comboBox1.TabIndex = 7;
        comboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
        // 
        // toolStrip2
        // 
        toolStrip2.BackColor = SystemColors.Control;
        toolStrip2.GripStyle = ToolStripGripStyle.Hidden;
        toolStrip2.Items.AddRange(new ToolStripItem[]
        {
            toolStripButton3
        });
        toolStrip2.Location = new Point(10, 10);
        toolStrip2.Name = "toolStrip2";
        toolStrip2.RenderMode = ToolStripRenderMode.System;
        toolStrip2.Size = new Size(1069, 25);
        toolStrip2.TabIndex = 64;
        toolStrip2.Text = "toolStrip2";
        // 
        // toolStripButton3
        // 
        toolStripButton3.ImageSvg = "Help";
        toolStripButton3.ImageTransparentColor = Color.Magenta;
        toolStripButton3.Name = "toolStripButton3";
        toolStripButton3.Size = new Size(52, 22);
        toolStripButton3.Text = "Help";
        toolStripButton3.Click += buttonHelp_Click;
        // 
        // labelInfo
        // 
        labelInfo.Dock = DockStyle.Bottom;
        labelInfo.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
        labelInfo.Location = new Point(10, 528);
        labelInfo.Name = "labelInfo";
        labelInfo.Size = new Size(1069, 30);
        labelInfo.TabIndex = 67;
        labelInfo.TextAlign = ContentAlignment.TopCenter;
        labelInfo.Visible = false;
        // 
        // AddNodeForm
        // 
        AcceptButton = okButton;
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = cancelButton;
        ClientSize = new Size(1089, 718);
        Controls.Add(listView1);
        Controls.Add(labelInfo);
        Controls.Add(toolStrip2);
        Controls.Add(labelName);
        Controls.Add(deviceName);
        Controls.Add(panelTemplates);
        Controls.Add(panel1);
        FormBorderStyle = FormBorderStyle.SizableToolWindow;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "AddNodeForm";
        Padding = new Padding(10);
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "Add";
        FormClosing += AddNodeForm_FormClosing;
        panel1.ResumeLayout(false);
        panelTemplates.ResumeLayout(false);
        panelTemplates.PerformLayout();
        toolStrip2.ResumeLayout(false);
        toolStrip2.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Runs on every name edit and selection change; both add buttons are enabled only with a
    /// non-empty name and exactly one selected item.
    /// </summary>
    private void DataChanged(object sender, EventArgs e)
    {
        if (deviceName.Text != "" && listView1.SelectedItems.Count == 1)
            okButton.Enabled = addButton.Enabled = true;
        else
            okButton.Enabled = addButton.Enabled = false;
    }

    /// <summary>
    /// Also fires when the selection is cleared; then only the button state is refreshed. A new
    /// selection resets the template list and proposes a unique name from the type's display name.
    /// </summary>
    private void deviceCombo_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (listView1.SelectedItems.Count == 1 && listView1.SelectedItems[0].Tag is NodeTypeInfo info)
        {
            currentType = info;
            currentTemplate = null;

            labelInfo.Text = currentType.Info;
            listView1.SelectedItems[0].ToolTipText = currentType.Info;


            deviceName.Enabled = true;
            deviceName.Focus();


            comboBox1.Items.Clear();
            panelTemplates.Visible = false;
            // Setting Text raises TextChanged, so DataChanged also runs from here.
            deviceName.Text = ConfigurationValidators.GetUniqueName(mHost, currentType.DisplayName);
        }

        DataChanged(this, null);
    }

    public static int TypeComparer(Type a, Type b)
    {
        return string.Compare(a.Name, b.Name);
    }

    /// <summary>
    /// Adds without closing, then selects the name text so the next name typed replaces it.
    /// </summary>
    private void addButton_Click(object? sender, EventArgs e)
    {
        AddItem();
        deviceName.Focus();
        deviceName.SelectAll();
    }

    /// <summary>
    /// A failed validation or a cancelled file dialog leaves itemAdded false, so the dialog stays
    /// open.
    /// </summary>
    private void okButton_Clicked(object sender, EventArgs e)
    {
        AddItem();
        if (!itemAdded) return;
        DialogResult = DialogResult.OK;
        Close();
    }

    /// <summary>
    /// Checks run in order: optional file pick, empty or illegal name, duplicate name,
    /// single-instance rule; any failure returns before the node is created.
    /// </summary>
    private void AddItem()
    {
        FileOpenPath = "";
        itemAdded = false;
        if (currentType is { FileLoadOnAdd: true })
        {
            var openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = currentType.FileTypeFilter;
            // Cancelling the file dialog aborts the add; choosing a file replaces the name with a
            // unique one built from the file name, such as "plan.xml".
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                if (!string.IsNullOrEmpty(openFileDialog1.FileName))
                {
                    deviceName.Text =
                        ConfigurationValidators.GetUniqueName(mHost, Path.GetFileName(openFileDialog1.FileName));
                    FileOpenPath = openFileDialog1.FileName;
                }
            }
            else return;
        }

        if (deviceName.Text == string.Empty || ConfigurationValidators.CheckIfObjectContainsIllegalChars(deviceName.Text))
        {
            MessageBox.Show(this, "Name cannot be empty and cannot contain character '\\' or '~'.", "",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        if (ConfigurationValidators.CheckIfObjectAlreadyExists(mHost, deviceName.Text))
        {
            MessageBox.Show(this, "An object with that name already exists in the configuration.", "",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }


        if (currentType != null)
        {
            if (currentType.AllowOnlySingle)
            {
                // The single-instance check searches the whole tree from TopMostNode, not only
                // under the host.
                var exists = mHost.TopMostNode.GetDescendantsOfType(currentType.Type).Any();
                if (exists)
                {
                    MessageBox.Show(this, "Only one instance of '" + currentType.DisplayName + "' can be added.", "",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            // Stored before creation so the next dialog preselects this type.
            AppDataStorage.SetData("AddObjectLastType", currentType.Type);
            var name = deviceName.Text;
            // A node is created only when the template box has no selection (-1) or its first
            // entry (0); the box is cleared on every type selection, so it is normally -1 here.
            if (comboBox1.SelectedIndex < 1)
            {
                if (SelectedType != null)
                {
                    // Resolves the stored type name with Type.GetType and casts the created
                    // instance to NodeBase.
                    NodeBase node = (NodeBase)Reflector.CreateInstance(Type.GetType(SelectedType.Type));

                    mTree.AddSubnode(mHost, name, node, FileOpenPath);
                    itemAdded = true;
                }
            }
        }
    }

    /// <summary>
    /// The help topic is the type string, taken either from a NodeTypeInfo tag or from a NodeHost
    /// tag's node object.
    /// </summary>
    private void buttonHelp_Click(object sender, EventArgs e)
    {
        if (listView1.SelectedItems.Count == 1)
        {
            if (listView1.SelectedItems[0].Tag is NodeTypeInfo info)
                mHost.Config.ShowHelp(info.Type);
            else if (listView1.SelectedItems[0].Tag is NodeHost host)
                mHost.Config.ShowHelp(host.NodeObject.TypeString);
        }
    }

    /// <summary>
    /// Marks every key press as handled so the list gets no default key handling.
    /// </summary>
    private void listView1_KeyPress(object sender, KeyPressEventArgs e)
    {
        e.Handled = true;
    }

    /// <summary>
    /// A click on a tile moves focus to the name box so the user can type at once.
    /// </summary>
    private void listView1_ItemActivate(object sender, EventArgs e)
    {
        deviceName.Focus();
    }

    private void deviceName_Enter(object sender, EventArgs e)
    {
    }


    /// <summary>
    /// Index 0 is skipped; higher entries replace the name with the entry's text made unique.
    /// </summary>
    private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (comboBox1.SelectedIndex > 0)
        {
            deviceName.Text = ConfigurationValidators.GetUniqueName(mHost, comboBox1.SelectedItem.ToString());
            deviceName.Focus();
        }
    }

    /// <summary>
    /// Both add buttons share one enabled state, so a double-click adds and closes only when OK
    /// would.
    /// </summary>
    private void listView1_DoubleClick(object sender, EventArgs e)
    {
        if (addButton.Enabled)
            okButton_Clicked(sender, e);
    }

    /// <summary>
    /// Pairs with ApplyFormBounds in the constructor so the dialog reopens at the same size and
    /// place.
    /// </summary>
    private void AddNodeForm_FormClosing(object? sender, FormClosingEventArgs e)
    {
        AppDataStorage.SaveFormBounds(this);
    }
}
