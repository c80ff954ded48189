/*
 * Edits a tree of task commands rooted in one TaskCommandHolderBase, showing it in a TreeView
 * where each node's Tag holds its command and the node's Index equals that command's position in
 * the parent holder's CommandList. LoadControl or ShowCommands store the config, host and root
 * holder, and ShowList rebuilds the whole tree through PopulateSubNodes. Toolbar buttons and
 * context-menu items, wired in the designer partial, share the Add, Edit, Delete, Up, Down, Copy,
 * Paste and Cut handlers. Each handler changes the command list and the tree nodes in step so the
 * two stay aligned. An Else sits as the sibling directly after its If, and delete, move, copy and
 * paste treat such a pair as one unit. Changes are bracketed by OnBeforeNodeEdited and
 * OnAfterNodeEdited, and EnableButtonsAndContextMenuStripItems recomputes which actions are
 * allowed whenever the selection or focus changes.
 */
using BOSCommon.Config.Interfaces;
using BOSCommon.Interfaces;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.Properties;
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using BOSCommon.Helpers;
using BOSCommon.Node.Common;
using RenriLia.Tasks.TaskCommands;
using BOSCommon.Node.Object;
using System.Collections.Generic;
using BOSCommon.Node.Attributes;

namespace RenriLia.Tasks.Config.TaskCommandEditors
{
    public partial class CommandTreeEditor : BOSCommon.Config.Interfaces.ConfigControlBase
    {
        #region Fields
        /// <summary>
        /// Configuration handed to every command editor dialog opened from AddCommand and
        /// EditComm_Click.
        /// </summary>
        private IConfig mConfig;
        /// <summary>
        /// Host passed to each command's Init and to its editor; set by ShowCommands before any
        /// handler can use it.
        /// </summary>
        private NodeHost mHost;
        /// <summary>
        /// Root holder whose CommandList is shown under the single level-0 "Start" node.
        /// </summary>
        private TaskCommandHolderBase mIfCommand;
        #endregion

        #region Constructor
        /// <summary>
        /// The clipboard format name is set before the controls exist, so copy, paste and button
        /// enabling all agree on it from the first event.
        /// </summary>
        public CommandTreeEditor()
        {
            this.ClipboardIdentifier = "CMCommands";
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Format name under which copied commands are put on the Windows clipboard; editors using
        /// a different value cannot see each other's copied data.
        /// </summary>
        public string ClipboardIdentifier { get; set; }
        public override bool Docked
        {
            get
            {
                // Reports the control as docked to the framework in every case.
                return true;
            }
        }
        #endregion

        #region Config Editor
        /// <summary>
        /// Framework entry point; value.Value must be a TaskCommandHolderBase, otherwise the cast
        /// throws InvalidCastException before anything is shown.
        /// </summary>
        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);
            ShowCommands(configuration, (TaskCommandHolderBase)value.Value, selectedObject);
        }

        /// <summary>
        /// Stores the three references used by every later handler and then rebuilds the tree, so
        /// it must run before the user can act on the control.
        /// </summary>
        public void ShowCommands(IConfig config, TaskCommandHolderBase ifCommand, NodeHost icmObject)
        {
            mConfig = config;
            mHost = icmObject;
            mIfCommand = ifCommand;
            ShowList();
        }

        /// <summary>
        /// Rebuilds from scratch: a single "Start" node tagged with the root holder, then all
        /// descendants, then everything is expanded, the root is reselected and the action states
        /// are recomputed.
        /// </summary>
        private void ShowList()
        {
            treeView1.Nodes.Clear();

            TreeNode rootNode = new TreeNode("Start") { Tag = mIfCommand };
            treeView1.Nodes.Add(rootNode);
            PopulateSubNodes(rootNode, mIfCommand);

            treeView1.ExpandAll();
            // Selects the node whose Tag equals mIfCommand, which is the "Start" node itself, so
            // Add and Paste start out targeting the root.
            SelectNodeWithObject(mIfCommand);
            EnableButtonsAndContextMenuStripItems();
        }

        /// <summary>
        /// Adds one child per command in list order, so node Index matches list position; a command
        /// that is itself a holder is recursed into, nesting its own children to any depth.
        /// </summary>
        public void PopulateSubNodes(TreeNode node, TaskCommandHolderBase ifCommand)
        {
            foreach (var command in ifCommand.CommandList)
            {
                TreeNode childNode = new TreeNode(command.ToString()) { Tag = command };
                node.Nodes.Add(childNode);

                TaskCommandHolderBase childCommand = command as TaskCommandHolderBase;
                if (childCommand != null)
                {
                    PopulateSubNodes(childNode, childCommand);
                }
                // Nodes whose ToString text contains "[Error]" get a light coral background; this
                // check runs only for nodes built here, not for nodes added later by insert, edit
                // or paste.
                if (childNode.Text.Contains("[Error]"))
                {
                    childNode.BackColor = Color.LightCoral;
                }
            }
        }

        /// <summary>
        /// ShowList already clears and selects the root; selecting slectedObj afterwards moves the
        /// selection to its node, and if no node matches, the root stays selected.
        /// </summary>
        public void RefreshList(object slectedObj)
        {
            treeView1.Nodes.Clear();
            ShowList();
            SelectNodeWithObject(slectedObj);
        }

        /// <summary>
        /// Builds a command from its type name through the type's own assembly, which needs a
        /// public parameterless constructor, then runs Init with the host. A command with an editor
        /// type is shown in that editor modally, and any result other than OK drops it without
        /// touching the list or tree; a command with no editor type is inserted at once.
        /// </summary>
        void AddCommand(Type commandType)
        {
            TaskCommandBase newCommand = (TaskCommandBase)commandType.Assembly.CreateInstance(commandType.ToString());
            newCommand.Init(mHost, null);

            if (newCommand.ConfigEditorType != null)
            {
                // The editor type name is resolved with Type.GetType and cast both to
                // ICommandEditor and to Form, so an editor class must be both.
                ICommandEditor flyout = (ICommandEditor)System.Activator.CreateInstance(Type.GetType(newCommand.ConfigEditorType));
                flyout.Edit(newCommand, mConfig, mHost);
                ((Form)flyout).ShowDialog(ParentForm);
                if (((Form)flyout).DialogResult != DialogResult.OK)
                {
                    return;
                }
            }

            // Only commands that survived the dialog reach this bracket, so listeners are notified
            // just for real insertions.
            OnBeforeNodeEdited();

            InsertCommand(newCommand);

            OnAfterNodeEdited();
        }



        /// <summary>
        /// Placement rules: with a holder selected, an ordinary command is appended as its last
        /// child, while an Else becomes the holder's next sibling, which is how it attaches to an
        /// If. With a plain command selected, the new one goes directly after it in the parent.
        /// Nothing is inserted when no node is selected.
        /// </summary>
        void InsertCommand(TaskCommandBase command)
        {
            if (treeView1.SelectedNode != null)
            {
                var selectedNodeTag = (treeView1.SelectedNode.Tag as TaskCommandHolderBase);
                if (selectedNodeTag != null)
                {
                    // An Else is never nested inside the If; it is inserted after it in the If's
                    // parent list so the If/Else adjacency rule holds.
                    if (command is TaskCommands.Else)
                    {

                        // Only one Else per If: with a parent list [If, Else, Delay] and the If at
                        // index 0, node 1 is already an Else, so the insert is refused with a
                        // warning.
                        if ((treeView1.SelectedNode.Parent.Nodes.Count > (treeView1.SelectedNode.Index + 1)) && (treeView1.SelectedNode.Parent.Nodes[treeView1.SelectedNode.Index + 1].Tag is TaskCommands.Else))
                        {
                            System.Windows.Forms.MessageBox.Show(this, "If command already contains Else statement.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                        // Init runs again here so the node text below reflects the host before
                        // ToString is called.
                        command.Init(mHost, null);
                        ((TaskCommandHolderBase)treeView1.SelectedNode.Parent.Tag).CommandList.Insert(treeView1.SelectedNode.Index + 1, command);
                        TreeNode ifNode = new TreeNode(command.ToString()) { Tag = command };
                        treeView1.SelectedNode.Parent.Nodes.Insert(treeView1.SelectedNode.Index + 1, ifNode);
                        treeView1.SelectedNode.Parent.Expand();
                        ifNode.Expand();
                    }
                    else
                    {
                        // Appending with Add on both the list and the nodes keeps the last child
                        // and the last list entry the same command.
                        command.Init(mHost, null);
                        selectedNodeTag.CommandList.Add(command);
                        TreeNode ifNode = new TreeNode(command.ToString()) { Tag = command };
                        treeView1.SelectedNode.Nodes.Add(ifNode);
                        treeView1.SelectedNode.Expand();
                        ifNode.Expand();
                    }
                }
                else if (treeView1.SelectedNode.Parent.Tag is TaskCommandHolderBase)
                {
                    // Inserting at Index + 1 in both collections keeps them aligned; for example,
                    // with Delay selected at index 2, the new command lands at 3 and later
                    // commands shift up by one.
                    command.Init(mHost, null);
                    ((TaskCommandHolderBase)treeView1.SelectedNode.Parent.Tag).CommandList.Insert(treeView1.SelectedNode.Index + 1, command);
                    TreeNode ifNode = new TreeNode(command.ToString()) { Tag = command };
                    treeView1.SelectedNode.Parent.Nodes.Insert(treeView1.SelectedNode.Index + 1, ifNode);
                    treeView1.SelectedNode.Parent.Expand();
                    treeView1.SelectedNode.Expand();
                    ifNode.Expand();
                }
            }

        }

        #endregion

        #region Config Editor Events

        /// <summary>
        /// Opens the selected command's editor modally and then, whatever the dialog result, runs
        /// Init again and refreshes the node text. Level-0 "Start" is only expanded, never edited,
        /// and commands without an editor type are left unchanged.
        /// </summary>
        private void EditComm_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode.Tag != null)
            {
                treeView1.SelectedNode.Expand();
            }
            // Level > 0 excludes the root holder, whose node stands for the whole list rather than
            // a single editable command.
            if (treeView1.SelectedNode.Tag != null && treeView1.SelectedNode.Level > 0)
            {
                var currentCommand = (TaskCommandBase)treeView1.SelectedNode.Tag;
                if (currentCommand.ConfigEditorType != null)
                {
                    OnBeforeNodeEdited();
                    ICommandEditor flyout = (ICommandEditor)System.Activator.CreateInstance(Type.GetType(currentCommand.ConfigEditorType));
                    flyout.Edit(currentCommand, mConfig, mHost);
                    ((Form)flyout).ShowDialog(ParentForm);
                    // Init runs again after the dialog so ToString reflects the edited settings;
                    // the "[Error]" background is not re-evaluated here.
                    currentCommand.Init(mHost, null);
                    treeView1.SelectedNode.Text = currentCommand.ToString();
                    OnAfterNodeEdited();
                }
            }
        }

        private void DeleteComm_Click(object sender, EventArgs e)
        {
            // The root has no parent, so it can never be deleted; deleting any other node removes
            // it from its parent holder's list.
            if (treeView1.SelectedNode?.Parent?.Tag != null)
            {
                OnBeforeNodeEdited();

                var myTag = treeView1.SelectedNode.Parent.Tag;

                if (myTag is TaskCommandHolderBase)
                {
                    TaskCommandBase tempCommand = (TaskCommandBase)treeView1.SelectedNode.Tag;
                    if (treeView1.SelectedNode.Parent.Nodes.Count > (treeView1.SelectedNode.Index + 1) && (treeView1.SelectedNode.Parent.Nodes[treeView1.SelectedNode.Index + 1].Tag is TaskCommands.Else))
                    {
                        // RemoveAt is called twice at the same index because the Else shifts into
                        // the removed command's slot: [Delay, If, Else, Log] with If at 1 becomes
                        // [Delay, Else, Log] and then [Delay, Log].
                        int nodeIndex = treeView1.SelectedNode.Index;
                        ((TaskCommandHolderBase)myTag).CommandList.RemoveAt(nodeIndex); //cmd
                        ((TaskCommandHolderBase)myTag).CommandList.RemoveAt(nodeIndex); //else cmd
                        treeView1.SelectedNode.Remove();
                        treeView1.SelectedNode.Parent.Nodes[treeView1.SelectedNode.Index].Remove();
                    }
                    else
                    {
                        ((TaskCommandHolderBase)myTag).CommandList.Remove(tempCommand);
                        // Removal by reference, so the list entry and the node removed are the
                        // same command.
                        treeView1.SelectedNode.Remove();
                    }

                }
                OnAfterNodeEdited();
            }
        }

        /// <summary>
        /// Moves the selected command one step up within its parent. Index 0 and Else nodes stay
        /// put. An If with a trailing Else moves as a pair, and a command moving above an If/Else
        /// pair jumps over both, so no pair is ever split.
        /// </summary>
        private void UpComm_Click(object sender, EventArgs e)
        {
            try
            {
                if (treeView1.SelectedNode?.Parent?.Tag is TaskCommandHolderBase)
                {
                    var commandHolderBase = (TaskCommandHolderBase)treeView1.SelectedNode.Parent.Tag;
                    int index = treeView1.SelectedNode.Index;

                    // Up is a no-op for the first child.
                    if (index > 0)  //means not 1st in list
                    {
                        OnBeforeNodeEdited();

                        var selectedCommand = commandHolderBase.CommandList[index];

                        // An Else never moves on its own; it only travels with its If.
                        if (selectedCommand is TaskCommands.Else)
                        {
                            return;
                        }


                        // The node is captured before removal so the same TreeNode object, with
                        // its subtree, can be reinserted.
                        var selectedNode = treeView1.SelectedNode.Parent.Nodes[index];
                        var parentNode = treeView1.SelectedNode.Parent;

                        // The entry just above decides the jump: one step normally, two when it is
                        // the Else that closes a pair.
                        var commandBefore = commandHolderBase.CommandList[index - 1];

                        // Pair case: the selected If has an Else directly after it, so both
                        // entries must move together.
                        if ((selectedCommand is TaskCommands.If) && (index < commandHolderBase.CommandList.Count - 1) && treeView1.SelectedNode.Parent.Nodes[index + 1].Tag is TaskCommands.Else)
                        {
                            var commandAfter = commandHolderBase.CommandList[index + 1];
                            var nodeAfter = treeView1.SelectedNode.Parent.Nodes[index + 1];


                            if (commandBefore is TaskCommands.Else)
                            {
                                // Jumping a whole pair: [If, Else, If2, Else2] with If2 at 2
                                // becomes [If, Else] after two removals, then [If2, If, Else],
                                // then [If2, Else2, If, Else].
                                commandHolderBase.CommandList.RemoveAt(index);
                                commandHolderBase.CommandList.RemoveAt(index);
                                commandHolderBase.CommandList.Insert(index - 2, selectedCommand);
                                commandHolderBase.CommandList.Insert(index - 1, commandAfter);

                                parentNode.Nodes.RemoveAt(index);
                                parentNode.Nodes.RemoveAt(index);

                                parentNode.Nodes.Insert(index - 2, selectedNode);
                                parentNode.Nodes.Insert(index - 1, nodeAfter);
                                treeView1.SelectedNode = selectedNode;

                            }
                            else
                            {
                                // Simple pair move: [A, If, Else] with If at 1 becomes [A], then
                                // [If, A], then [If, Else, A].
                                commandHolderBase.CommandList.RemoveAt(index);
                                commandHolderBase.CommandList.RemoveAt(index);
                                commandHolderBase.CommandList.Insert(index - 1, selectedCommand);
                                commandHolderBase.CommandList.Insert(index, commandAfter);

                                parentNode.Nodes.RemoveAt(index);
                                parentNode.Nodes.RemoveAt(index);

                                parentNode.Nodes.Insert(index - 1, selectedNode);
                                parentNode.Nodes.Insert(index, nodeAfter);
                                treeView1.SelectedNode = selectedNode;


                            }
                        }
                        else if (commandBefore is TaskCommands.Else && index > 1)
                        {
                            // A single command above a pair jumps both entries: [If, Else, Log]
                            // with Log at 2 becomes [Log, If, Else].
                            commandHolderBase.CommandList.RemoveAt(index);
                            commandHolderBase.CommandList.Insert(index - 2, selectedCommand);

                            parentNode.Nodes.RemoveAt(index);

                            parentNode.Nodes.Insert(index - 2, selectedNode);
                            treeView1.SelectedNode = selectedNode;

                        }
                        else
                        {
                            // Plain swap with the entry before it, applied identically to the list
                            // and the nodes.
                            commandHolderBase.CommandList.RemoveAt(index);
                            commandHolderBase.CommandList.Insert(index - 1, selectedCommand);

                            parentNode.Nodes.RemoveAt(index);
                            parentNode.Nodes.Insert(index - 1, selectedNode);
                            // Removing the node from Nodes can move the TreeView selection, so the
                            // moved node is selected again explicitly.
                            treeView1.SelectedNode = selectedNode;


                        }

                        OnAfterNodeEdited();

                    }
                }
            }
            catch (Exception ex)
            {

                // Any failure during the move is reported with message, inner exception and stack
                // trace, without rethrowing.
                MessageBox.Show("Error: " + ex.Message + ex.InnerException + ex.StackTrace);
            }

        }

        /// <summary>
        /// Mirror of Up: the last child and Else nodes stay put, a command with a trailing Else
        /// moves as a pair, and a command moving below a pair jumps over both.
        /// </summary>
        private void DownComm_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode?.Parent?.Tag is TaskCommandHolderBase)
            {
                var commandHolderBase = (TaskCommandHolderBase)treeView1.SelectedNode.Parent.Tag;
                int index = treeView1.SelectedNode.Index;

                // Down is a no-op for the last child.
                if (index < commandHolderBase.CommandList.Count - 1)  //means not last in list
                {
                    OnBeforeNodeEdited();

                    var selectedCommand = commandHolderBase.CommandList[index];

                    if (selectedCommand is TaskCommands.Else)
                    {
                        return;
                    }

                    var selectedNode = treeView1.SelectedNode.Parent.Nodes[index];
                    var parentNode = treeView1.SelectedNode.Parent;

                    var commandAfter = commandHolderBase.CommandList[index + 1];
                    var nodeAfter = treeView1.SelectedNode.Parent.Nodes[index + 1];

                    // Pair case with at least one entry after the pair. The offset becomes 2 when
                    // the entry after the next one is an Else. [If, Else, If2, Else2]: offset 2,
                    // giving [If2, Else2, If, Else]. [If, Else, Log]: offset 1, giving [Log, If,
                    // Else].
                    if ((commandAfter is TaskCommands.Else) && index < commandHolderBase.CommandList.Count - 2)
                    {
                        int elseIndexOffset = 1;
                        if (index + 3 < commandHolderBase.CommandList.Count)
                        {
                            if (commandHolderBase.CommandList[index + 3] is TaskCommands.Else)
                                elseIndexOffset++;
                        }

                        commandHolderBase.CommandList.RemoveAt(index);
                        commandHolderBase.CommandList.RemoveAt(index);
                        commandHolderBase.CommandList.Insert(index + elseIndexOffset, selectedCommand);
                        commandHolderBase.CommandList.Insert(index + elseIndexOffset + 1, commandAfter);

                        parentNode.Nodes.RemoveAt(index);
                        parentNode.Nodes.RemoveAt(index);
                        parentNode.Nodes.Insert(index + elseIndexOffset, selectedNode);
                        parentNode.Nodes.Insert(index + elseIndexOffset + 1, nodeAfter);
                        treeView1.SelectedNode = selectedNode;



                    }
                    else
                    {
                        // Here the next entry can only be an Else when the pair is already last,
                        // so it stays where it is.
                        if ((commandAfter is TaskCommands.Else) && index < commandHolderBase.CommandList.Count - 1)
                        {
                            return;
                        }
                        else if ((commandAfter is TaskCommands.If) && index < commandHolderBase.CommandList.Count - 2 && treeView1.SelectedNode.Parent.Nodes[index + 2].Tag is TaskCommands.Else)
                        {
                            // A single command below a pair jumps both entries: [Log, If, Else]
                            // with Log at 0 becomes [If, Else, Log].
                            commandHolderBase.CommandList.RemoveAt(index);
                            commandHolderBase.CommandList.Insert(index + 2, selectedCommand);

                            parentNode.Nodes.RemoveAt(index);
                            parentNode.Nodes.Insert(index + 2, selectedNode);
                            treeView1.SelectedNode = selectedNode;
                        }
                        else
                        {
                            // Plain swap with the following entry in both collections.
                            commandHolderBase.CommandList.RemoveAt(index);
                            commandHolderBase.CommandList.Insert(index + 1, selectedCommand);

                            parentNode.Nodes.RemoveAt(index);
                            parentNode.Nodes.Insert(index + 1, selectedNode);
                            treeView1.SelectedNode = selectedNode;

                        }
                    }

                    OnAfterNodeEdited();
                }
            }



        }

        /// <summary>
        /// Puts the selected command on the clipboard under ClipboardIdentifier as a clone made
        /// through ByteArrayUtil. When an Else follows it, a two-element object array holding the
        /// command and the Else clone is stored instead; OnNodePaste tells these two shapes apart.
        /// </summary>
        private void OnNodeCopy(object sender, EventArgs e)
        {
            try
            {
                IDataObject lDataObject = new DataObject();
                var selectedCmdClone = (TaskCommandBase)ByteArrayUtil.GetObjectClone(treeView1.SelectedNode.Tag);

                if (treeView1.SelectedNode.Parent.Nodes.Count > (treeView1.SelectedNode.Index + 1) && (treeView1.SelectedNode.Parent.Nodes[treeView1.SelectedNode.Index + 1].Tag is TaskCommands.Else))
                {
                    var elseCommandClone = (TaskCommandBase)ByteArrayUtil.GetObjectClone(treeView1.SelectedNode.Parent.Nodes[treeView1.SelectedNode.Index + 1].Tag);
                    // Order matters: index 0 is the command and index 1 its Else, which is how the
                    // paste handler unpacks the array.
                    lDataObject.SetData(ClipboardIdentifier, false, new object[] { selectedCmdClone, elseCommandClone });
                    System.Windows.Forms.Clipboard.SetDataObject(lDataObject);
                    // Recomputes the action states so Paste becomes available as soon as the
                    // clipboard holds data.
                    EnableButtonsAndContextMenuStripItems();
                }
                else
                {
                    // A single command, including a lone Else, is stored without an array.
                    lDataObject.SetData(ClipboardIdentifier, false, selectedCmdClone);
                    System.Windows.Forms.Clipboard.SetDataObject(lDataObject);
                    EnableButtonsAndContextMenuStripItems();
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Pastes clipboard content relative to the selection: a selected holder receives it as
        /// appended children, any other node gets it inserted directly after itself in the parent.
        /// A lone Else is accepted only right after an If that has no Else yet.
        /// </summary>
        private void OnNodePaste(object sender, EventArgs e)
        {
            try
            {
                IDataObject lDataObject = System.Windows.Forms.Clipboard.GetDataObject();
                // Does nothing without a selection or without data stored under
                // ClipboardIdentifier.
                if (lDataObject.GetDataPresent(ClipboardIdentifier) && treeView1.SelectedNode != null)
                {
                    OnBeforeNodeEdited();

                    // A selected holder, including the root, receives pasted commands as its last
                    // children.
                    if (treeView1.SelectedNode.Tag is TaskCommandHolderBase)
                    {
                        // The payload is cloned again through the same helper used by copy before
                        // it is inserted.
                        var dataObject = ByteArrayUtil.GetObjectClone(lDataObject.GetData(ClipboardIdentifier));

                        if (dataObject is TaskCommands.Else)
                        {
                            var elseCommand = (TaskCommandBase)dataObject;

                            // Only an If can take a pasted Else, and the Else goes after it as a
                            // sibling, not inside it.
                            if (treeView1.SelectedNode.Tag is TaskCommands.If)
                            {
                                if (treeView1.SelectedNode.Parent.Nodes.Count > (treeView1.SelectedNode.Index + 1) && (treeView1.SelectedNode.Parent.Nodes[treeView1.SelectedNode.Index + 1].Tag is TaskCommands.Else))
                                {
                                    System.Windows.Forms.MessageBox.Show(this, "If command already contains Else statement.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    return;
                                }

                                ((TaskCommandHolderBase)treeView1.SelectedNode.Parent.Tag).CommandList.Insert(treeView1.SelectedNode.Index + 1, elseCommand);
                                // Init runs before ToString so the new node text reflects the
                                // host.
                                elseCommand.Init(mHost, null);
                                var elseNode = new TreeNode(elseCommand.ToString()) { Tag = elseCommand };
                                treeView1.SelectedNode.Parent.Nodes.Insert(treeView1.SelectedNode.Index + 1, elseNode);

                                // A pasted Else that is itself a holder brings its nested
                                // commands, which get nodes here.
                                TaskCommandHolderBase childCommand = elseCommand as TaskCommandHolderBase;
                                if (childCommand != null)
                                {
                                    PopulateSubNodes(elseNode, childCommand);
                                }
                                treeView1.ExpandAll();
                            }
                            else
                            {
                                MessageBox.Show(this, "Else can only be added to If statement.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        }
                        else if (dataObject is object[])
                        {
                            // An If/Else pair is appended in order, so the Else stays directly
                            // after its If.
                            var commandItemsArray = ((object[])dataObject);
                            var ifCommand = (TaskCommandBase)commandItemsArray[0];
                            var elseCommand = (TaskCommandBase)commandItemsArray[1];



                            ((TaskCommandHolderBase)treeView1.SelectedNode.Tag).CommandList.Add(ifCommand);
                            ((TaskCommandHolderBase)treeView1.SelectedNode.Tag).CommandList.Add(elseCommand);
                            ifCommand.Init(mHost, null);
                            elseCommand.Init(mHost, null);
                            var selectedNode = new TreeNode(ifCommand.ToString()) { Tag = ifCommand };
                            treeView1.SelectedNode.Nodes.Add(selectedNode);
                            var elseNode = new TreeNode(elseCommand.ToString()) { Tag = elseCommand };
                            treeView1.SelectedNode.Nodes.Add(elseNode);


                            TaskCommandHolderBase childCommandIf = ifCommand as TaskCommandHolderBase;
                            if (childCommandIf != null)
                            {
                                PopulateSubNodes(selectedNode, childCommandIf);
                            }

                            TaskCommandHolderBase childCommandElse = elseCommand as TaskCommandHolderBase;
                            if (childCommandElse != null)
                            {
                                PopulateSubNodes(elseNode, childCommandElse);
                            }
                            treeView1.ExpandAll();

                        }
                        else if (dataObject is TaskCommandBase)  //if normal commands in data are to be pasted
                        {
                            // A single command is appended, with its nested nodes rebuilt if it is
                            // a holder.
                            var ifCommand = (TaskCommandBase)dataObject;
                            ((TaskCommandHolderBase)treeView1.SelectedNode.Tag).CommandList.Add(ifCommand);
                            ifCommand.Init(mHost, null);
                            var selectedNode = new TreeNode(ifCommand.ToString()) { Tag = ifCommand };
                            treeView1.SelectedNode.Nodes.Add(selectedNode);

                            TaskCommandHolderBase childCommand = ifCommand as TaskCommandHolderBase;
                            if (childCommand != null)
                            {
                                PopulateSubNodes(selectedNode, childCommand);
                            }
                            treeView1.ExpandAll();

                        }

                    }
                    else if (treeView1.SelectedNode.Parent.Tag is TaskCommandHolderBase)
                    {
                        // With a plain command selected, pasted content goes right after it in the
                        // parent's list.
                        var dataObject = ByteArrayUtil.GetObjectClone(lDataObject.GetData(ClipboardIdentifier));

                        // A lone Else cannot follow a plain command, since that would detach it
                        // from any If.
                        if (dataObject is TaskCommands.Else)
                        {
                            MessageBox.Show(this, "Else can only be added to If statement.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                        else if (dataObject is object[])
                        {

                            // The pair lands at Index + 1 and Index + 2; for example, with the
                            // selection at 3, the If goes to 4 and its Else to 5.
                            var commandItemsArray = ((object[])dataObject);
                            var ifCommand = (TaskCommandBase)commandItemsArray[0];
                            var elseCommand = (TaskCommandBase)commandItemsArray[1];


                            ((TaskCommandHolderBase)treeView1.SelectedNode.Parent.Tag).CommandList.Insert(treeView1.SelectedNode.Index + 1, ifCommand);
                            ((TaskCommandHolderBase)treeView1.SelectedNode.Parent.Tag).CommandList.Insert(treeView1.SelectedNode.Index + 2, elseCommand);
                            ifCommand.Init(mHost, null);
                            elseCommand.Init(mHost, null);
                            var selectedNode = new TreeNode(ifCommand.ToString()) { Tag = ifCommand };
                            treeView1.SelectedNode.Parent.Nodes.Insert(treeView1.SelectedNode.Index + 1, selectedNode);
                            var elseNode = new TreeNode(elseCommand.ToString()) { Tag = elseCommand };
                            treeView1.SelectedNode.Parent.Nodes.Insert(treeView1.SelectedNode.Index + 2, elseNode);


                            TaskCommandHolderBase childCommandIf = ifCommand as TaskCommandHolderBase;
                            if (childCommandIf != null)
                            {
                                PopulateSubNodes(selectedNode, childCommandIf);
                            }

                            TaskCommandHolderBase childCommandElse = elseCommand as TaskCommandHolderBase;
                            if (childCommandElse != null)
                            {
                                PopulateSubNodes(elseNode, childCommandElse);
                            }
                            treeView1.ExpandAll();




                        }
                        else  //if normal commands in data are to be pasted
                        {
                            // Any other payload is cast to TaskCommandBase; an exception from that
                            // cast is caught and reported below.
                            var ifCommand = (TaskCommandBase)dataObject;
                            ((TaskCommandHolderBase)treeView1.SelectedNode.Parent.Tag).CommandList.Insert(treeView1.SelectedNode.Index + 1, ifCommand);
                            ifCommand.Init(mHost, null);
                            var selectedNode = new TreeNode(ifCommand.ToString()) { Tag = ifCommand };
                            treeView1.SelectedNode.Parent.Nodes.Insert(treeView1.SelectedNode.Index + 1, selectedNode);

                            TaskCommandHolderBase childCommand = ifCommand as TaskCommandHolderBase;
                            if (childCommand != null)
                            {
                                PopulateSubNodes(selectedNode, childCommand);
                            }
                            treeView1.ExpandAll();


                        }
                    }
                    OnAfterNodeEdited();
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Cut is copy followed by delete of the same selection. OnNodeCopy catches its own errors,
        /// so the delete runs even when copying failed.
        /// </summary>
        private void OnNodeCut(object sender, EventArgs e)
        {
            OnNodeCopy(this, null);
            DeleteComm_Click(this, null);
        }

        #endregion

        #region Config Editor Methods
        /// <summary>
        /// Starts by disabling all sixteen toolbar and context-menu actions, then enables them per
        /// selection. Add and Paste need a command in the selected node's Tag, and Paste also needs
        /// clipboard data. Edit, Move, Delete, Copy and Cut need a non-root node, and Else nodes
        /// cannot be moved. With nothing selected, everything stays disabled.
        /// </summary>
        private void EnableButtonsAndContextMenuStripItems()
        {
            toolStripButtonAdd.Enabled = false;
            toolStripButtonEdit.Enabled = false;
            toolStripButtonUp.Enabled = false;
            toolStripButtonDown.Enabled = false;
            toolStripButtonDelete.Enabled = false;
            toolStripButtonCut.Enabled = false;
            toolStripButtonCopy.Enabled = false;
            toolStripButtonPaste.Enabled = false;
            ToolStripMenuItemSvgAdd.Enabled = false;
            ToolStripMenuItemSvgEdit.Enabled = false;
            ToolStripMenuItemSvgUp.Enabled = false;
            ToolStripMenuItemSvgDown.Enabled = false;
            ToolStripMenuItemSvgDelete.Enabled = false;
            ToolStripMenuItemSvgCut.Enabled = false;
            ToolStripMenuItemSvgCopy.Enabled = false;
            ToolStripMenuItemSvgPaste.Enabled = false;

            if (treeView1.SelectedNode != null)
            {
                // Else can be added only below an If that is not the root, because inserting an
                // Else uses the selected node's parent holder.
                if (treeView1.SelectedNode.Tag is TaskCommands.If && treeView1.SelectedNode.Level >= 1)
                {
                    elseToolStripMenuItemSvg.Enabled = true;
                    elseToolStripMenuItemSvg1.Enabled = true;
                }
                else
                {
                    elseToolStripMenuItemSvg.Enabled = false;
                    elseToolStripMenuItemSvg1.Enabled = false;
                }

                if (treeView1.SelectedNode.Tag is TaskCommandBase)
                {
                    toolStripButtonAdd.Enabled = true;
                    ToolStripMenuItemSvgAdd.Enabled = true;

                    // GetDataObject can return null, which is checked before asking whether the
                    // custom format is present.
                    IDataObject lDataObject = System.Windows.Forms.Clipboard.GetDataObject();
                    if (lDataObject != null && lDataObject.GetDataPresent(ClipboardIdentifier))
                    {
                        toolStripButtonPaste.Enabled = ToolStripMenuItemSvgPaste.Enabled = true;
                    }
                    else
                    {
                        toolStripButtonPaste.Enabled = ToolStripMenuItemSvgPaste.Enabled = false;
                    }
                }
                else
                {
                    toolStripButtonAdd.Enabled = false;
                    toolStripButtonPaste.Enabled = false;
                    ToolStripMenuItemSvgAdd.Enabled = false;
                    ToolStripMenuItemSvgPaste.Enabled = false;
                }
                // The root stands for the whole list and has no parent list, so it cannot be
                // moved, deleted, cut, copied or edited.
                if (treeView1.SelectedNode.Parent == null)
                {
                    toolStripButtonUp.Enabled = false;
                    toolStripButtonDown.Enabled = false;
                    toolStripButtonDelete.Enabled = false;
                    toolStripButtonCut.Enabled = false;
                    ToolStripMenuItemSvgUp.Enabled = false;
                    ToolStripMenuItemSvgDown.Enabled = false;
                    ToolStripMenuItemSvgDelete.Enabled = false;
                    ToolStripMenuItemSvgCut.Enabled = false;
                }
                else
                {
                    toolStripButtonEdit.Enabled = true;
                    toolStripButtonUp.Enabled = true;
                    toolStripButtonDown.Enabled = true;
                    toolStripButtonDelete.Enabled = true;
                    toolStripButtonCopy.Enabled = true;
                    toolStripButtonCut.Enabled = true;
                    ToolStripMenuItemSvgEdit.Enabled = true;
                    ToolStripMenuItemSvgUp.Enabled = true;
                    ToolStripMenuItemSvgDown.Enabled = true;
                    ToolStripMenuItemSvgDelete.Enabled = true;
                    ToolStripMenuItemSvgCopy.Enabled = true;
                    ToolStripMenuItemSvgCut.Enabled = true;
                }
                // Applied after the general enabling so an Else never gets Up or Down, matching
                // the move handlers that refuse it.
                if (treeView1.SelectedNode.Tag is TaskCommands.Else)
                {
                    toolStripButtonUp.Enabled = false;
                    toolStripButtonDown.Enabled = false;
                }

            }
        }

        /// <summary>
        /// Depth-first search using Equals on each Tag; every match is selected and expanded in
        /// turn, so with several matches the last one in depth-first order ends up selected.
        /// </summary>
        public void SelectSubNodeWithObject(TreeNode node, object obj)
        {
            if (node.Tag != null && node.Tag.Equals(obj))
            {
                treeView1.SelectedNode = node;
                treeView1.SelectedNode.Expand();
            }

            foreach (TreeNode subNode in node.Nodes)
            {
                SelectSubNodeWithObject(subNode, obj);
            }
        }

        public void SelectNodeWithObject(object obj)
        {
            // Searches from every top-level node; after ShowList that is only the "Start" node.
            foreach (TreeNode node in treeView1.Nodes)
            {
                SelectSubNodeWithObject(node, obj);
            }
        }


        #endregion

        #region Main GUI Events
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Recomputed on every selection change, so the enabled actions always describe the
            // current node.
            EnableButtonsAndContextMenuStripItems();
        }

        private void treeView1_Enter(object sender, EventArgs e)
        {
            // Also recomputed on focus, because the clipboard may have changed while another
            // control had focus.
            EnableButtonsAndContextMenuStripItems();
        }
        #endregion

        #region Context Menu Events       
        private void setValueToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            // Each add handler only passes a command type to AddCommand; toolbar and context-menu
            // items share these handlers through the designer wiring.
            AddCommand(typeof(TaskCommands.SetValue));
        }

        private void runToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            AddCommand(typeof(TaskCommands.Run));
        }

        private void ifToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            AddCommand(typeof(TaskCommands.If));
        }

        private void elseToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            // Reachable only while an If below the root is selected, since those menu items are
            // disabled otherwise.
            AddCommand(typeof(TaskCommands.Else));
        }
        private void logMessageToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            AddCommand(typeof(TaskCommands.LogMessage));
        }
        private void CommentToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            AddCommand(typeof(TaskCommands.Comment));
        }
        private void delayToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            AddCommand(typeof(TaskCommands.Delay));
        }
        #endregion

        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Selects the node on any mouse click, right clicks included, so the context menu acts
            // on the node that was clicked.
            treeView1.SelectedNode = e.Node;
        }

        private void treeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Double-click edits whatever node is selected, which the click handler has just set
            // to the clicked node.
            EditComm_Click(null, null);
        }

        private void httpRequestToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            AddCommand(typeof(TaskCommands.HttpRequest));
        }

        private void runProgramToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            // Both "Run Program" items are plain ToolStripMenuItem controls, yet they share this
            // handler with the rest of the add menu.
            AddCommand(typeof(TaskCommands.RunProgram));
        }

        private void wakeUpOnLANToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            AddCommand(typeof(TaskCommands.WakeUpOnLAN));
        }

        private void exitToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            // Exit and Restart are added like any other command, through the type-based creation
            // and optional editor dialog in AddCommand.
            AddCommand(typeof(TaskCommands.Exit));
        }

        private void restartToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            AddCommand(typeof(TaskCommands.Restart));
        }
    }
}
