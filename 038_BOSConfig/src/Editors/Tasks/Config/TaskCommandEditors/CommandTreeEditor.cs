/*
 * Edits a tree of task commands in a WinForms TreeView. Holders hold the commands in their
 * CommandList, and each holder's child nodes follow that list in the same order. LoadControl or
 * ShowCommands stores the config, host and root holder and rebuilds the tree. The toolbar and
 * context-menu handlers then change a CommandList and the matching node collection with the same
 * index operations, so a node's Index stays equal to its command's list position. An Else always
 * sits as the sibling right after its If, and moving, copying, cutting and deleting keep the pair
 * together. Button enabling is recomputed on every selection change and whenever the tree gets
 * focus.
 */
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Node.Attributes;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.Interfaces;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.TaskCommands;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BOSCommon.Helpers;
using BOSCommon.Node.Object;

namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
    public partial class CommandTreeEditor : ConfigControlBase
    {
        /// <summary>
        /// Configuration passed to every command editor dialog; set by ShowCommands.
        /// </summary>
        private IConfig _config;
        /// <summary>
        /// Host passed to each command's Init and to the editor dialogs, so every inserted or
        /// pasted command is initialised against the same host.
        /// </summary>
        private NodeHost _host;
        /// <summary>
        /// True only between a mouse press inside the tree and the pointer leaving it; passed to
        /// ScrollParent on each wheel event.
        /// </summary>
        private bool _allowListScroll = false;
        /// <summary>
        /// Root holder shown as the "Start" node; its CommandList is the top level of the tree.
        /// </summary>
        private TaskCommandHolderBase _ifCommand = null;

        public override bool Docked => true;

        public CommandTreeEditor()
        {
            // Clipboard format name. Copy writes under it, while paste and button enabling look
            // only for it, so only data stored under the same identifier is ever pasted.
            ClipboardIdentifier = "CMCommands";
            InitializeComponent();
        }

        /// <summary>
        /// Hidden keeps the Forms designer from writing this property into InitializeComponent, so
        /// the constructor's value stays unless code replaces it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ClipboardIdentifier { get; set; }

        /// <summary>
        /// value.Value must be a TaskCommandHolderBase; any other type fails the cast before the
        /// tree is built. The three mouse handlers that drive wheel forwarding are attached after
        /// the tree is shown.
        /// </summary>
        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);
            ShowCommands(configuration, (TaskCommandHolderBase)value.Value, selectedObject);
            treeView1.MouseWheel += new MouseEventHandler(treeView1_MouseWheel);
            treeView1.MouseDown += new MouseEventHandler(treeView1_MouseDown);
            treeView1.MouseLeave += new EventHandler(treeView1_MouseLeave);
        }

        /// <summary>
        /// Replaces the stored config, host and root holder, then rebuilds the whole tree. Any
        /// previous selection is lost, and the root node ends up selected.
        /// </summary>
        public void ShowCommands(IConfig config, TaskCommandHolderBase ifCommand, NodeHost icmObject)
        {
            _config = config;
            _host = icmObject;
            _ifCommand = ifCommand;

            ShowList();
        }

        /// <summary>
        /// Full rebuild: a "Start" root tagged with the root holder, children added depth first,
        /// everything expanded, root selected, buttons refreshed. ExpandAll keeps every level
        /// visible, since the designer hides the plus/minus glyphs and root lines.
        /// </summary>
        private void ShowList()
        {
            treeView1.Nodes.Clear();
            TreeNode root = new TreeNode("Start");
            root.Tag = _ifCommand;
            treeView1.Nodes.Add(root);

            // Add child nodes
            PopulateSubNodes(root, _ifCommand);

            treeView1.ExpandAll();
            // The root holder is the Start node's tag, so this selects Start and fires
            // AfterSelect, which refreshes the buttons again.
            SelectNodeWithObject(_ifCommand);
            EnableButtonsAndContextMenuStripItems();
        }

        /// <summary>
        /// Adds one node per command in CommandList order, with the command as the Tag and its
        /// ToString as the text, and recurses into nested holders. That ordering is the index
        /// alignment that insert, delete, up and down rely on. An empty list adds nothing. Paste
        /// also uses this method to build the subtree of a pasted holder.
        /// </summary>
        public void PopulateSubNodes(TreeNode node, TaskCommandHolderBase ifCommand)
        {
            foreach (TaskCommandBase c in ifCommand.CommandList)
            {
                TreeNode newNode = new TreeNode(c.ToString());
                newNode.Tag = c;
                node.Nodes.Add(newNode);

                if (c is TaskCommandHolderBase)
                {
                    PopulateSubNodes(newNode, (TaskCommandHolderBase)c);
                }

                // Check if there is error while parsing this node
                if (newNode.Text.Contains("[Error]"))
                {
                    // A command whose ToString contains "[Error]" is highlighted. The check runs
                    // after its own subtree has been added.
                    newNode.BackColor = System.Drawing.Color.LightCoral;
                }
            }
        }

        /// <summary>
        /// ShowList first selects the root. The node whose tag Equals slectedObj then replaces that
        /// selection, and if no node matches, Start stays selected.
        /// </summary>
        public void RefreshList(object slectedObj)
        {
            treeView1.Nodes.Clear();
            ShowList();
            SelectNodeWithObject(slectedObj);
        }

        /// <summary>
        /// Builds the command from its full type name via Assembly.CreateInstance, which needs a
        /// public parameterless constructor, then runs Init with the host. If the command names an
        /// editor type, the dialog must close with OK or the method returns: nothing is inserted
        /// and no edit notifications fire. A command without an editor type is inserted at once.
        /// </summary>
        private void AddCommand(Type commandType)
        {
            // Create instance
            TaskCommandBase tc = (TaskCommandBase)commandType.Assembly.CreateInstance(commandType.ToString());
            tc.Init(_host, null);
            if (tc.ConfigEditorType != null)
            {
                // The editor type is looked up as "BOSConfig.Editors." plus the command's
                // ConfigEditorType in the BOSConfig assembly. If the name does not resolve,
                // Type.GetType returns null and Activator.CreateInstance throws
                // ArgumentNullException.
                ICommandEditor dialog = (ICommandEditor)Activator.CreateInstance(Type.GetType("BOSConfig.Editors." + tc.ConfigEditorType + ", BOSConfig, Version=2.0.0.0, Culture=neutral, PublicKeyToken=null"));
                dialog.Edit(tc, _config, _host);
                ((Form)dialog).ShowDialog(ParentForm);
                if (((Form)dialog).DialogResult != DialogResult.OK)
                    return;
            }

            // The before/after notifications wrap only the actual insertion, not the dialog.
            OnBeforeNodeEdited();

            InsertCommand(tc);

            OnAfterNodeEdited();
        }

        /// <summary>
        /// Places a new command relative to the selection and updates the list and the tree at the
        /// same index. With no selection, nothing happens.
        /// </summary>
        private void InsertCommand(TaskCommandBase command)
        {
            if (treeView1.SelectedNode != null)
            {
                TaskCommandHolderBase parent = treeView1.SelectedNode.Tag as TaskCommandHolderBase;

                if (parent != null)
                {
                    // If object being inserted is else command, insert it right after IF command
                    if (command is RenriLia.Tasks.TaskCommands.Else)
                    {
                        // An Else becomes the sibling right after the selected If, not its child.
                        // The Else menu item is enabled only for an If below the root, so Parent
                        // exists here. If the next sibling is already an Else, the insert is
                        // refused.
                        if (treeView1.SelectedNode.Parent.Nodes.Count > treeView1.SelectedNode.Index + 1 && treeView1.SelectedNode.Parent.Nodes[treeView1.SelectedNode.Index + 1].Tag is RenriLia.Tasks.TaskCommands.Else)
                        {
                            MessageBox.Show(this, "If command already contains Else statement.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }

                        command.Init(_host, null);
                        ((TaskCommandHolderBase)treeView1.SelectedNode.Parent.Tag).CommandList.Insert(treeView1.SelectedNode.Index + 1, command);
                        TreeNode newNode = new TreeNode(command.ToString());
                        newNode.Tag = command;
                        // Same index in list and tree keeps them aligned. Example: an If at index
                        // 2 gets its Else at index 3 in both.
                        treeView1.SelectedNode.Parent.Nodes.Insert(treeView1.SelectedNode.Index + 1, newNode);

                        treeView1.SelectedNode.Parent.Expand();
                        newNode.Expand();
                    }
                    else
                    {
                        // Inserting into command that accepts subcommands
                        command.Init(_host, null);
                        // Any other command is appended as the last child of the selected holder.
                        // Example: a holder with 3 children receives the new command at index 3.
                        parent.CommandList.Add(command);
                        TreeNode newNode = new TreeNode(command.ToString());
                        newNode.Tag = command;
                        treeView1.SelectedNode.Nodes.Add(newNode);

                        treeView1.SelectedNode.Expand();
                        newNode.Expand();
                    }
                }
                else if (treeView1.SelectedNode.Parent.Tag is TaskCommandHolderBase)
                {
                    // A plain, non-holder command is selected: the new command goes right after it
                    // among its siblings. Example: selected at index 1, new command at index 2.
                    command.Init(_host, null);
                    ((TaskCommandHolderBase)treeView1.SelectedNode.Parent.Tag).CommandList.Insert(treeView1.SelectedNode.Index + 1, command);
                    TreeNode newNode = new TreeNode(command.ToString());
                    newNode.Tag = command;
                    treeView1.SelectedNode.Parent.Nodes.Insert(treeView1.SelectedNode.Index + 1, newNode);

                    treeView1.SelectedNode.Parent.Expand();
                    treeView1.SelectedNode.Expand();
                    newNode.Expand();
                }
            }
        }

        /// <summary>
        /// Opens the command's editor dialog for the selected node. The Start node (Level 0) is
        /// never edited, and a command with no editor type is left unchanged.
        /// </summary>
        private void EditComm_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode.Tag != null)
            {
                treeView1.SelectedNode.Expand();
            }
            if (treeView1.SelectedNode.Tag != null && treeView1.SelectedNode.Level > 0)
            {
                TaskCommandBase command = (TaskCommandBase)treeView1.SelectedNode.Tag;

                if (command.ConfigEditorType != null)
                {
                    OnBeforeNodeEdited();

                    // With no assembly name given, Type.GetType searches only the calling assembly
                    // and the core library.
                    ICommandEditor dialog = (ICommandEditor)Activator.CreateInstance(Type.GetType("BOSConfig.Editors." + command.ConfigEditorType));
                    dialog.Edit(command, _config, _host);
                    ((Form)dialog).ShowDialog(ParentForm);

                    // These run whatever the dialog result was, so the node text always reflects
                    // the command's state after the dialog. Only this node's text is refreshed;
                    // its child nodes are not rebuilt.
                    command.Init(_host, null);
                    treeView1.SelectedNode.Text = command.ToString();

                    OnAfterNodeEdited();
                }
            }
        }

        /// <summary>
        /// The root has no Parent, so it can never be deleted. OnBeforeNodeEdited fires for any
        /// node whose parent has a tag.
        /// </summary>
        private void DeleteComm_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode?.Parent?.Tag != null)
            {
                OnBeforeNodeEdited();

                if (treeView1.SelectedNode.Parent.Tag is TaskCommandHolderBase)
                {
                    TaskCommandHolderBase parent = (TaskCommandHolderBase)treeView1.SelectedNode.Parent.Tag;

                    TaskCommandBase command = (TaskCommandBase)treeView1.SelectedNode.Tag;

                    // If comand is IF delete it AND successive commands (Else statement if they exist)
                    if (treeView1.SelectedNode.Parent.Nodes.Count > treeView1.SelectedNode.Index + 1 && treeView1.SelectedNode.Parent.Nodes[treeView1.SelectedNode.Index + 1].Tag is RenriLia.Tasks.TaskCommands.Else)
                    {
                        // An If followed by an Else is removed together with it. Calling
                        // RemoveAt(i) twice works because the first removal shifts the Else into
                        // index i. Example: [A, If, Else, B] with i=1 becomes [A, Else, B], then
                        // [A, B].
                        int i = treeView1.SelectedNode.Index;

                        parent.CommandList.RemoveAt(i);
                        parent.CommandList.RemoveAt(i);
                        treeView1.SelectedNode.Remove();
                        treeView1.SelectedNode.Parent.Nodes[treeView1.SelectedNode.Index].Remove();
                    }
                    else
                    {
                        // Remove compares with Equals and removes the first matching entry.
                        parent.CommandList.Remove(command);
                        treeView1.SelectedNode.Remove();
                    }
                }

                OnAfterNodeEdited();
            }
        }

        /// <summary>
        /// Moves the selected command one step up within its parent while keeping If/Else pairs
        /// adjacent. Nodes whose parent is not a holder, and the first item, are ignored.
        /// </summary>
        private void UpComm_Click(object sender, EventArgs e)
        {
            try
            {
                if (treeView1.SelectedNode?.Parent?.Tag is TaskCommandHolderBase)
                {
                    TaskCommandHolderBase parent = (TaskCommandHolderBase)treeView1.SelectedNode.Parent.Tag;
                    int i = treeView1.SelectedNode.Index;

                    if (i > 0)
                    {
                        OnBeforeNodeEdited();

                        // An Else never moves by itself, only together with its If, so the method
                        // returns here.
                        TaskCommandBase command = parent.CommandList[i];
                        // If command is else do not change position.
                        if (command is RenriLia.Tasks.TaskCommands.Else)
                            return;

                        // Both nodes are captured before any removal, because the removals shift
                        // the indices.
                        TreeNode curNode = treeView1.SelectedNode.Parent.Nodes[i];
                        TreeNode parentNode = treeView1.SelectedNode.Parent;

                        TaskCommandBase aboveCommand = parent.CommandList[i - 1];

                        // If if ELSE structure detected and its swaped with some other command ELSE must be moved alongside if statement!
                        if (command is RenriLia.Tasks.TaskCommands.If && i < parent.CommandList.Count - 1 && treeView1.SelectedNode.Parent.Nodes[i + 1].Tag is RenriLia.Tasks.TaskCommands.Else)
                        {
                            // The selected If has an Else after it, so both move as one block.
                            TaskCommandBase elseCommand = parent.CommandList[i + 1];
                            TreeNode elseNode = treeView1.SelectedNode.Parent.Nodes[i + 1];

                            // The item above is the Else of another pair, so this pair jumps over
                            // that whole pair. Example: [If1, Else1, If2, Else2], i=2: removing
                            // gives [If1, Else1]; inserting If2 at 0 and Else2 at 1 gives [If2,
                            // Else2, If1, Else1].
                            if (aboveCommand is RenriLia.Tasks.TaskCommands.Else)
                            {
                                // First Remove objects from list so we can insert them in next step
                                parent.CommandList.RemoveAt(i);
                                parent.CommandList.RemoveAt(i);

                                // Insert two object down in order
                                parent.CommandList.Insert(i - 2, command);
                                parent.CommandList.Insert(i - 1, elseCommand);

                                // First Remove objects from list so we can insert them in next step
                                parentNode.Nodes.RemoveAt(i);
                                parentNode.Nodes.RemoveAt(i);

                                // Insert two object down in order
                                parentNode.Nodes.Insert(i - 2, curNode);
                                parentNode.Nodes.Insert(i - 1, elseNode);

                                // Reselecting the moved node lets repeated Up presses keep acting
                                // on the same command.
                                treeView1.SelectedNode = curNode;
                            }
                            else
                            {
                                // First Remove objects from list so we can insert them in next step
                                parent.CommandList.RemoveAt(i);
                                // Plain case, where the item above is a single command. Example:
                                // [A, If, Else], i=1: removing gives [A]; inserting If at 0 and
                                // Else at 1 gives [If, Else, A].
                                parent.CommandList.RemoveAt(i);

                                // Insert two object down in order
                                parent.CommandList.Insert(i - 1, command);
                                parent.CommandList.Insert(i, elseCommand);

                                // First Remove objects from list so we can insert them in next step
                                parentNode.Nodes.RemoveAt(i);
                                parentNode.Nodes.RemoveAt(i);

                                // Insert two object down in order
                                parentNode.Nodes.Insert(i - 1, curNode);
                                parentNode.Nodes.Insert(i, elseNode);
                                treeView1.SelectedNode = curNode;
                            }
                        }
                        else
                        {
                            // A single command directly below a pair's Else goes above the whole
                            // pair, so If and Else stay together; i>1 leaves room for that If.
                            // Example: [If, Else, C], i=2 becomes [C, If, Else].
                            if (aboveCommand is RenriLia.Tasks.TaskCommands.Else && i > 1)
                            {
                                // First Remove object from list so we can insert them in next step
                                parent.CommandList.RemoveAt(i);
                                // If command is going to be place above else, skip else to previous if statement so they stick together
                                parent.CommandList.Insert(i - 2, command);

                                // First Remove object from list so we can insert them in next step
                                parentNode.Nodes.RemoveAt(i);
                                // If command is going to be place above else, skip else to previous if statement so they stick together
                                parentNode.Nodes.Insert(i - 2, curNode);
                                treeView1.SelectedNode = curNode;
                            }
                            else
                            {
                                // Regular swap
                                parent.CommandList.RemoveAt(i);
                                // Regular swap. Example: [A, B], i=1 becomes [B, A].
                                parent.CommandList.Insert(i - 1, command);

                                parentNode.Nodes.RemoveAt(i);
                                parentNode.Nodes.Insert(i - 1, curNode);
                                treeView1.SelectedNode = curNode;
                            }
                        }
                        // Reached only after a move has been made. The Else check above returns
                        // before this point.
                        OnAfterNodeEdited();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the move is shown with its message, inner exception and stack
                // trace instead of leaving the click handler.
                System.Windows.Forms.MessageBox.Show("Error: " + ex.Message + ex.InnerException + ex.StackTrace);
            }
        }

        /// <summary>
        /// Moves the selected command one step down while keeping If/Else pairs adjacent. The last
        /// item cannot move.
        /// </summary>
        private void DownComm_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode?.Parent?.Tag is TaskCommandHolderBase)
            {
                TaskCommandHolderBase parent = (TaskCommandHolderBase)treeView1.SelectedNode.Parent.Tag;
                int i = treeView1.SelectedNode.Index;

                if (i < parent.CommandList.Count - 1)
                {
                    OnBeforeNodeEdited();

                    // As with Up, an Else is moved only together with its If.
                    TaskCommandBase command = parent.CommandList[i];
                    // If command is else do not change position.
                    if (command is RenriLia.Tasks.TaskCommands.Else)
                        return;

                    TreeNode curNode = treeView1.SelectedNode.Parent.Nodes[i];
                    TreeNode parentNode = treeView1.SelectedNode.Parent;

                    TaskCommandBase belowCommand = parent.CommandList[i + 1];
                    TreeNode belowNode = treeView1.SelectedNode.Parent.Nodes[i + 1];

                    // The item below is an Else, so the selected command is an If with its pair,
                    // and at least one item follows the pair. j is how far the pair's start moves.
                    if (belowCommand is RenriLia.Tasks.TaskCommands.Else && i < parent.CommandList.Count - 2)
                    {
                        int j = 1;
                        // If if-else block is followed by another if-else, increment by 2 else move by one
                        if (i + 3 < parent.CommandList.Count && parent.CommandList[i + 3] is RenriLia.Tasks.TaskCommands.Else)
                        {
                            // The next item after this pair starts another pair, so jump over both
                            // of its entries. Example: [If1, Else1, If2, Else2], i=0: the list
                            // becomes [If2, Else2], then If1 goes to 2 and Else1 to 3. With j=1,
                            // [If, Else, C] becomes [C, If, Else].
                            j++;
                        }
                        // First Remove object from list so we can insert them in next step
                        parent.CommandList.RemoveAt(i);
                        parent.CommandList.RemoveAt(i);
                        parent.CommandList.Insert(i + j, command);
                        parent.CommandList.Insert(i + j + 1, belowCommand);

                        // First Remove object from list so we can insert them in next step
                        parentNode.Nodes.RemoveAt(i);
                        parentNode.Nodes.RemoveAt(i);
                        parentNode.Nodes.Insert(i + j, curNode);
                        parentNode.Nodes.Insert(i + j + 1, belowNode);
                        treeView1.SelectedNode = curNode;
                    }
                    else
                    {
                        // Reaching here with an Else below means the pair is already last (i ==
                        // Count-2), so nothing moves. A single command just above an If/Else pair
                        // moves past the whole pair. Example: [A, If, Else], i=0 becomes [If,
                        // Else, A].
                        if (belowCommand is RenriLia.Tasks.TaskCommands.Else && i < parent.CommandList.Count - 1)
                        {
                            // if if-else structure is last don't do anything.
                            return;
                        }
                        else if (belowCommand is RenriLia.Tasks.TaskCommands.If && i < parent.CommandList.Count - 2 && treeView1.SelectedNode.Parent.Nodes[i + 2].Tag is RenriLia.Tasks.TaskCommands.Else)
                        {
                            // First Remove object from list so we can insert them in next step
                            parent.CommandList.RemoveAt(i);
                            // Place command after if else statement
                            parent.CommandList.Insert(i + 2, command);

                            // First Remove object from list so we can insert them in next step
                            parentNode.Nodes.RemoveAt(i);
                            // Place command after if else statement
                            parentNode.Nodes.Insert(i + 2, curNode);
                            treeView1.SelectedNode = curNode;
                        }
                        // Regular swap
                        else
                        {
                            // Regular swap. Example: [A, B], i=0 becomes [B, A].
                            parent.CommandList.RemoveAt(i);
                            parent.CommandList.Insert(i + 1, command);

                            parentNode.Nodes.RemoveAt(i);
                            parentNode.Nodes.Insert(i + 1, curNode);
                            treeView1.SelectedNode = curNode;
                        }
                    }

                    OnAfterNodeEdited();
                }
            }
        }

        /// <summary>
        /// Puts the selected command on the clipboard under ClipboardIdentifier. Copy is enabled
        /// only for nodes below the root, so the selected node has a Parent.
        /// </summary>
        private void OnNodeCopy(object sender, EventArgs e)
        {
            try
            {
                IDataObject clipboardData = new DataObject();
                // The clipboard receives what ByteArrayUtil.GetObjectClone returns for the
                // selected tag, not the tag itself.
                TaskCommandBase command = (TaskCommandBase)ByteArrayUtil.GetObjectClone(treeView1.SelectedNode.Tag);

                // If copied object is if command, also copy it's peer else statemen
                if (treeView1.SelectedNode.Parent.Nodes.Count > treeView1.SelectedNode.Index + 1 && treeView1.SelectedNode.Parent.Nodes[treeView1.SelectedNode.Index + 1].Tag is RenriLia.Tasks.TaskCommands.Else)
                {
                    // An If with its Else is stored as object[] { If, Else }. Paste recognises
                    // that array shape and restores both in order.
                    TaskCommandBase elseCommand = (TaskCommandBase)ByteArrayUtil.GetObjectClone(treeView1.SelectedNode.Parent.Nodes[treeView1.SelectedNode.Index + 1].Tag);
                    clipboardData.SetData(ClipboardIdentifier, false, new object[] { command, elseCommand });
                    // SetDataObject without the copy flag keeps the data only while the
                    // application is running.
                    Clipboard.SetDataObject(clipboardData);

                    // Refreshes the buttons so Paste becomes enabled straight away.
                    this.EnableButtonsAndContextMenuStripItems();
                }
                else
                {
                    clipboardData.SetData(ClipboardIdentifier, false, command);
                    Clipboard.SetDataObject(clipboardData);

                    this.EnableButtonsAndContextMenuStripItems();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Pastes the clipboard content under ClipboardIdentifier. When the selection is a holder,
        /// the content goes inside it at the end. Otherwise it goes right after the selected
        /// command.
        /// </summary>
        private void OnNodePaste(object sender, EventArgs e)
        {
            try
            {
                IDataObject clipboardData = Clipboard.GetDataObject();
                // Without data in the custom format or without a selection, nothing happens and no
                // notifications fire.
                if (clipboardData.GetDataPresent(ClipboardIdentifier) && treeView1.SelectedNode != null)
                {
                    this.OnBeforeNodeEdited();

                    // A selected holder, including an If, receives pasted commands as its last
                    // children, not as siblings.
                    if (treeView1.SelectedNode.Tag is TaskCommandHolderBase)
                    {
                        object copiedData = ByteArrayUtil.GetObjectClone(clipboardData.GetData(ClipboardIdentifier));
                        // If copied command is else it can only to attached to if statemnt parent (paste peer of if statement)
                        if (copiedData is RenriLia.Tasks.TaskCommands.Else)
                        {
                            TaskCommandBase commandToPaste = (TaskCommandBase)copiedData;
                            // A pasted Else is accepted only beside a selected If, as its next
                            // sibling. A second Else for the same If is refused.
                            if (treeView1.SelectedNode.Tag is RenriLia.Tasks.TaskCommands.If)
                            {
                                // Check to see if parent already contains else command
                                if (treeView1.SelectedNode.Parent.Nodes.Count > treeView1.SelectedNode.Index + 1 && treeView1.SelectedNode.Parent.Nodes[treeView1.SelectedNode.Index + 1].Tag is RenriLia.Tasks.TaskCommands.Else)
                                {
                                    MessageBox.Show(this, "If command already contains Else statement.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return;
                                }
                                // Add to parent (insert under if)
                                ((TaskCommandHolderBase)treeView1.SelectedNode.Parent.Tag).CommandList.Insert(treeView1.SelectedNode.Index + 1, commandToPaste);

                                // Init runs with this editor's host after the command is already
                                // in the list.
                                commandToPaste.Init(_host, null);
                                TreeNode newNode = new TreeNode(commandToPaste.ToString());
                                newNode.Tag = commandToPaste;
                                treeView1.SelectedNode.Parent.Nodes.Insert(treeView1.SelectedNode.Index + 1, newNode);

                                // If copied data is holdder also ff copy it sub commands
                                if (commandToPaste is TaskCommandHolderBase)
                                {
                                    // The new node starts empty, so the pasted holder's own
                                    // CommandList is turned into child nodes here.
                                    PopulateSubNodes(newNode, (TaskCommandHolderBase)commandToPaste);
                                }
                                this.treeView1.ExpandAll();
                            }
                            else
                            {
                                // Else command can only be attached as a peer to an IF statement
                                MessageBox.Show(this, "Else can only be added to If statement.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                        else if (copiedData is object[])
                        {
                            // If copied data is object[] that means that atleast two object are copied (case of copying if statement with else)
                            object[] objects = (object[])copiedData;
                            // Restores a copied If/Else pair as the holder's last two children,
                            // first the If and then the Else.
                            TaskCommandBase primaryCommand = (TaskCommandBase)objects[0];
                            TaskCommandBase secondaryCommand = (TaskCommandBase)objects[1];
                            TaskCommandHolderBase parent = ((TaskCommandHolderBase)treeView1.SelectedNode.Tag);

                            parent.CommandList.Add(primaryCommand);
                            parent.CommandList.Add(secondaryCommand);

                            primaryCommand.Init(_host, null);
                            secondaryCommand.Init(_host, null);

                            TreeNode newNode = new TreeNode(primaryCommand.ToString());
                            newNode.Tag = primaryCommand;
                            treeView1.SelectedNode.Nodes.Add(newNode);
                            TreeNode elseNode = new TreeNode(secondaryCommand.ToString());
                            elseNode.Tag = secondaryCommand;
                            treeView1.SelectedNode.Nodes.Add(elseNode);

                            // If command is holder also copy it's sub commands
                            if (primaryCommand is TaskCommandHolderBase)
                            {
                                PopulateSubNodes(newNode, (TaskCommandHolderBase)primaryCommand);
                            }
                            if (secondaryCommand is TaskCommandHolderBase)
                            {
                                PopulateSubNodes(elseNode, (TaskCommandHolderBase)secondaryCommand);
                            }

                            this.treeView1.ExpandAll();
                        }
                        else if (copiedData is TaskCommandBase)
                        {
                            // A single pasted command is appended as the holder's last child.
                            TaskCommandBase commandToPaste = (TaskCommandBase)copiedData;

                            // Add to parent
                            ((TaskCommandHolderBase)treeView1.SelectedNode.Tag).CommandList.Add(commandToPaste);

                            commandToPaste.Init(_host, null);
                            TreeNode newNode = new TreeNode(commandToPaste.ToString());
                            newNode.Tag = commandToPaste;
                            treeView1.SelectedNode.Nodes.Add(newNode);

                            // If copied data is holdder also ff copy it sub commands
                            if (commandToPaste is TaskCommandHolderBase)
                            {
                                PopulateSubNodes(newNode, (TaskCommandHolderBase)commandToPaste);
                            }
                            this.treeView1.ExpandAll();
                        }
                    }
                    else if (treeView1.SelectedNode.Parent.Tag is TaskCommandHolderBase)
                    {
                        // The selection is a plain command, so pasted content goes right after it
                        // in its parent.
                        object copiedData = ByteArrayUtil.GetObjectClone(clipboardData.GetData(ClipboardIdentifier));
                        // If copied command is else it can only to attached to if statemnt parent (paste peer of if statement)
                        if (copiedData is RenriLia.Tasks.TaskCommands.Else)
                        {
                            // A lone Else cannot follow a plain command.
                            MessageBox.Show(this, "Else can only be added to If statement.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        else if (copiedData is object[])
                        {
                            // If copied data is object[] that means that atleast two object are copied (case of copying if statement with else)
                            object[] objects = (object[])copiedData;
                            TaskCommandBase primaryCommand = (TaskCommandBase)objects[0];
                            TaskCommandBase secondaryCommand = (TaskCommandBase)objects[1];
                            TaskCommandHolderBase parent = ((TaskCommandHolderBase)treeView1.SelectedNode.Parent.Tag);


                            // The pair goes directly after the selection. Example: selection at
                            // index 0 gives the If at 1 and the Else at 2, the same in the tree.
                            parent.CommandList.Insert(treeView1.SelectedNode.Index + 1, primaryCommand);
                            parent.CommandList.Insert(treeView1.SelectedNode.Index + 2, secondaryCommand);

                            primaryCommand.Init(_host, null);
                            secondaryCommand.Init(_host, null);

                            TreeNode newNode = new TreeNode(primaryCommand.ToString());
                            newNode.Tag = primaryCommand;
                            treeView1.SelectedNode.Parent.Nodes.Insert(treeView1.SelectedNode.Index + 1, newNode);
                            TreeNode elseNode = new TreeNode(secondaryCommand.ToString());
                            elseNode.Tag = secondaryCommand;
                            treeView1.SelectedNode.Parent.Nodes.Insert(treeView1.SelectedNode.Index + 2, elseNode);

                            // If command is holder also copy it's sub commands
                            if (primaryCommand is TaskCommandHolderBase)
                            {
                                PopulateSubNodes(newNode, (TaskCommandHolderBase)primaryCommand);
                            }
                            if (secondaryCommand is TaskCommandHolderBase)
                            {
                                PopulateSubNodes(elseNode, (TaskCommandHolderBase)secondaryCommand);
                            }

                            this.treeView1.ExpandAll();
                        }
                        else
                        {
                            // Any other object in this format must be a TaskCommandBase; otherwise
                            // the cast throws and the catch below reports it.
                            TaskCommandBase commandToPaste = (TaskCommandBase)copiedData;

                            // Add to parent (insert under this node)
                            ((TaskCommandHolderBase)treeView1.SelectedNode.Parent.Tag).CommandList.Insert(treeView1.SelectedNode.Index + 1, commandToPaste);

                            commandToPaste.Init(_host, null);
                            TreeNode newNode = new TreeNode(commandToPaste.ToString());
                            newNode.Tag = commandToPaste;
                            treeView1.SelectedNode.Parent.Nodes.Insert(treeView1.SelectedNode.Index + 1, newNode);

                            // If copied data is holdder also ff copy it sub commands
                            if (commandToPaste is TaskCommandHolderBase)
                            {
                                PopulateSubNodes(newNode, (TaskCommandHolderBase)commandToPaste);
                            }
                            this.treeView1.ExpandAll();
                        }
                    }
                    OnAfterNodeEdited();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Copy followed by delete. Both treat an If and its following Else as one unit, so cutting
        /// an If moves the pair. The handlers ignore their arguments.
        /// </summary>
        private void OnNodeCut(object sender, EventArgs e)
        {
            OnNodeCopy(this, null);
            DeleteComm_Click(this, null);
        }

        private void EnableButtonsAndContextMenuStripItems()
        {
            // Default: disable all buttons and menu strip items
            this.toolStripButtonAdd.Enabled = false;
            // Everything starts disabled, so only the conditions below switch items on.
            this.toolStripButtonEdit.Enabled = false;
            this.toolStripButtonUp.Enabled = false;
            this.toolStripButtonDown.Enabled = false;
            this.toolStripButtonDelete.Enabled = false;
            this.toolStripButtonCut.Enabled = false;
            this.toolStripButtonCopy.Enabled = false;
            this.toolStripButtonPaste.Enabled = false;

            this.ToolStripMenuItemSvgAdd.Enabled = false;
            this.ToolStripMenuItemSvgEdit.Enabled = false;
            this.ToolStripMenuItemSvgUp.Enabled = false;
            this.ToolStripMenuItemSvgDown.Enabled = false;
            this.ToolStripMenuItemSvgDelete.Enabled = false;
            this.ToolStripMenuItemSvgCut.Enabled = false;
            this.ToolStripMenuItemSvgCopy.Enabled = false;
            this.ToolStripMenuItemSvgPaste.Enabled = false;

            if (this.treeView1.SelectedNode != null)
            {
                // IF and ELSE cant be on root level
                if (this.treeView1.SelectedNode.Tag is RenriLia.Tasks.TaskCommands.If && this.treeView1.SelectedNode.Level >= 1)
                {
                    // The Else entries in both Add menus are enabled only when an If below the
                    // root is selected. That is what guarantees an Else insert has a parent to go
                    // into.
                    this.elseToolStripMenuItemSvg.Enabled = true;
                    this.elseToolStripMenuItemSvg1.Enabled = true;
                }
                else
                {
                    this.elseToolStripMenuItemSvg.Enabled = false;
                    this.elseToolStripMenuItemSvg1.Enabled = false;
                }

                // Add and Paste need a command-tagged node, and Paste also needs data in the
                // custom format. GetDataObject can return null, which counts as nothing to paste.
                if (this.treeView1.SelectedNode.Tag is TaskCommandBase)
                {
                    this.toolStripButtonAdd.Enabled = true;
                    this.ToolStripMenuItemSvgAdd.Enabled = true;
                    IDataObject clipboardData = Clipboard.GetDataObject();
                    if (clipboardData != null && clipboardData.GetDataPresent(ClipboardIdentifier))
                    {
                        this.toolStripButtonPaste.Enabled = this.ToolStripMenuItemSvgPaste.Enabled = true;
                    }
                    else
                    {
                        this.toolStripButtonPaste.Enabled = this.ToolStripMenuItemSvgPaste.Enabled = false;
                    }
                }
                else
                {
                    this.toolStripButtonAdd.Enabled = false;
                    this.toolStripButtonPaste.Enabled = false;
                    this.ToolStripMenuItemSvgAdd.Enabled = false;
                    this.ToolStripMenuItemSvgPaste.Enabled = false;
                }

                // The Start root cannot be moved, deleted or cut. Edit and Copy also stay off
                // because of the defaults above.
                if (this.treeView1.SelectedNode.Parent == null)
                {
                    this.toolStripButtonUp.Enabled = false;
                    this.toolStripButtonDown.Enabled = false;
                    this.toolStripButtonDelete.Enabled = false;
                    this.toolStripButtonCut.Enabled = false;
                    this.ToolStripMenuItemSvgUp.Enabled = false;
                    this.ToolStripMenuItemSvgDown.Enabled = false;
                    this.ToolStripMenuItemSvgDelete.Enabled = false;
                    this.ToolStripMenuItemSvgCut.Enabled = false;
                }
                else
                {
                    // Every non-root node gets these, even the first and last siblings. The
                    // Up/Down handlers check the boundaries themselves.
                    this.toolStripButtonEdit.Enabled = true;
                    this.toolStripButtonUp.Enabled = true;
                    this.toolStripButtonDown.Enabled = true;
                    this.toolStripButtonDelete.Enabled = true;
                    this.toolStripButtonCopy.Enabled = true;
                    this.toolStripButtonCut.Enabled = true;
                    this.ToolStripMenuItemSvgEdit.Enabled = true;
                    this.ToolStripMenuItemSvgUp.Enabled = true;
                    this.ToolStripMenuItemSvgDown.Enabled = true;
                    this.ToolStripMenuItemSvgDelete.Enabled = true;
                    this.ToolStripMenuItemSvgCopy.Enabled = true;
                    this.ToolStripMenuItemSvgCut.Enabled = true;
                }

                // Only the toolbar Up/Down are turned off for an Else. The context-menu items stay
                // enabled, and their handlers return early for an Else.
                if (this.treeView1.SelectedNode.Tag is RenriLia.Tasks.TaskCommands.Else)
                {
                    this.toolStripButtonUp.Enabled = false;
                    this.toolStripButtonDown.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Depth-first search that selects and expands every node whose tag Equals obj. It keeps
        /// searching after a match, so the last match in tree order ends up selected. If nothing
        /// matches, the selection is left unchanged.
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

        /// <summary>
        /// Starts from the top-level nodes, which is just the Start node once ShowList has run.
        /// </summary>
        public void SelectNodeWithObject(object obj)
        {
            foreach (TreeNode node in treeView1.Nodes)
            {
                SelectSubNodeWithObject(node, obj);
            }
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            EnableButtonsAndContextMenuStripItems();
        }

        /// <summary>
        /// Re-checking on focus picks up clipboard changes made while the tree was not focused,
        /// which AfterSelect alone would not notice.
        /// </summary>
        private void treeView1_Enter(object sender, EventArgs e)
        {
            EnableButtonsAndContextMenuStripItems();
        }

        /// <summary>
        /// The toolbar Add dropdown and the context-menu Add submenu share these handlers. Each
        /// handler passes one command type to AddCommand.
        /// </summary>
        private void setValueToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            this.AddCommand(typeof(SetValue));
        }

        private void runToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            this.AddCommand(typeof(Run));
        }

        private void ifToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            this.AddCommand(typeof(RenriLia.Tasks.TaskCommands.If));
        }

        private void elseToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            // Enabled only when an If is selected; InsertCommand places the Else as the If's next
            // sibling.
            this.AddCommand(typeof(RenriLia.Tasks.TaskCommands.Else));
        }

        private void logMessageToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            this.AddCommand(typeof(RenriLia.Tasks.TaskCommands.LogMessage));
        }

        private void CommentToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            this.AddCommand(typeof(RenriLia.Tasks.TaskCommands.Comment));
        }

        private void delayToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            this.AddCommand(typeof(RenriLia.Tasks.TaskCommands.Delay));
        }

        /// <summary>
        /// A TreeView does not select a node on right-click by itself. Selecting on every click
        /// makes the context menu act on the clicked node.
        /// </summary>
        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            this.treeView1.SelectedNode = e.Node;
        }

        private void treeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Edits the node selected by the click that came before. The null arguments are not
            // used by EditComm_Click.
            EditComm_Click(null, null);
        }

        private void httpRequestToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            this.AddCommand(typeof(RenriLia.Tasks.TaskCommands.HttpRequest));
        }

        private void runProgramToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            this.AddCommand(typeof(RenriLia.Tasks.TaskCommands.RunProgram));
        }

        private void wakeUpOnLANToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            this.AddCommand(typeof(RenriLia.Tasks.TaskCommands.WakeUpOnLAN));
        }

        private void exitToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            this.AddCommand(typeof(RenriLia.Tasks.TaskCommands.Exit));
        }

        private void restartToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            this.AddCommand(typeof(RenriLia.Tasks.TaskCommands.Restart));
        }

        private void treeView1_MouseDown(object sender, MouseEventArgs e)
        {
            // Wheel forwarding is allowed only after the user has pressed inside the tree, and
            // focus moves to the tree so keyboard shortcuts reach it.
            _allowListScroll = true;
            treeView1.Focus();
        }

        private void treeView1_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the tree turns the flag off again until the next press.
            _allowListScroll = false;
        }

        private void treeView1_MouseWheel(object sender, MouseEventArgs e)
        {
            // Every wheel event is passed on together with the current flag, and ScrollParent
            // decides what to scroll.
            ScrollParent.ScrollParentIfNeeded(this, _allowListScroll, e);
        }
    }
}
