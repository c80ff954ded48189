/*
 * Tests the configurator against a running test server. Each test starts a fresh TestServer and
 * ConfiguratorUi and logs in as admin. It drives controls on the UI thread through ui.Invoke, then
 * checks the server's node tree directly. Actions that open a modal form or message are posted
 * with BeginInvoke instead, because Invoke would block until the form closed; the test thread then
 * waits for the form or dialog and answers it. Private controls are reached by field name through
 * Field<T>, and private handlers through reflection. Changes meant to persist are checked again
 * after server.Restart.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BOSCommon.Client.Panels;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Common.Config.Forms;
using BOSConfig.Editors.Common.Config.Media;
using DorroFen.Helpers;
using GSMModemStub;
using RenriLia.Tasks.Messaging;
using Xunit;

namespace Config.Tests
{
    /// <summary>
    /// The configurator's jobs through the real MainForm and ConfigPanel (a Windows Forms
    /// message loop on an STA thread, under Xvfb) against a server started on a temporary data
    /// folder: connect, log in, show the tree, add, set, rename, delete (each kept by the server
    /// over a restart) and show live values.
    /// </summary>
    public class ConfiguratorTests
    {
        /// <summary>
        /// Used only for the hand-made profile in Login_NoServer. That login never takes place,
        /// because no server listens on that port.
        /// </summary>
        private const string AdminPassword = "Pass";

        [Fact]
        public void Start_ShowsTheConnectionScreen()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                // Before any login, the connection panel must be both in the form's Controls and
                // visible.
                Assert.True(ui.Invoke(() => ui.Form.ConnectionPanel != null && ui.Form.Controls.Contains(ui.Form.ConnectionPanel) && ui.Form.ConnectionPanel.Visible));
                Assert.NotNull(ui.Invoke(() => ui.Form.ConnectionPanel.SelectedProfile));
                Assert.Null(ui.Invoke(() => ui.Form.ConfigPanel));
            }
        }

        [Fact]
        public void Login_WrongPassword_IsRefusedWithTheMessage()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                // Connect returns the panel even though the login will fail. WaitForDialog returns
                // the text of the error shown.
                ConfigPanel panel = ui.Connect(server, BOSServer.DefaultTree.AdminUserName, "wrong");
                string message = ui.WaitForDialog("the login error");

                Assert.Equal("Wrong username or password.", message);
                Assert.Equal(ConnectionStatusFormState.ErrorLogin, panel.ConnectionState);
                // After the refusal, the form removes the config panel and puts the connection
                // panel back.
                ui.WaitUntil(() => ui.Form.ConfigPanel == null && ui.Form.Controls.Contains(ui.Form.ConnectionPanel), "the connection screen again");
            }
        }

        [Fact]
        public void Login_NoServer_ReportsTheConnectionError()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                // UnusedPort is a port the server does not listen on. The profile's Name "Nobody"
                // reappears in the error message.
                var profile = new BOSCommon.Client.Data.ConnectionProfile { Name = "Nobody", Address = "127.0.0.1", Port = server.UnusedPort, UserName = "admin", Password = AdminPassword };
                ui.Invoke(() => ui.Form.ConnectionPanel.Connect(profile));
                string message = ui.WaitForDialog("the connection error");

                Assert.Equal("Error connecting to server Nobody.", message);
                ui.WaitUntil(() => ui.Form.ConfigPanel == null, "the connection screen again");
            }
        }

        [Fact]
        public void Login_Administrator_ShowsBuildingAndItsChildren()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                string[] children = ui.Invoke(() =>
                {
                    // The tree has a single top node for Building.
                    TreeNode root = panel.TreeView.Nodes[0];
                    Assert.Equal("Building", root.Text);
                    return root.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                });
                Assert.Contains("General", children);
                Assert.Contains("Devices", children);
                Assert.Contains("Areas", children);
                // Both sides are sorted before comparing. The tree must list exactly the server's
                // children, with none missing and none extra, in any order.
                Assert.Equal(server.Root.GetChildren().Select(h => h.Name).OrderBy(x => x), children.OrderBy(x => x));
            }
        }

        [Fact]
        public void AddNode_ThroughTheAddForm_ReachesTheServer_AndSurvivesARestart()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(server);
                ui.Invoke(() =>
                {
                    panel.TreeView.SelectPath("Areas");
                    // The form gets the selected Areas host as the parent of the new node.
                    var form = new AddNodeForm(false, panel.TreeView, panel.SelectedHost);
                    form.Show(panel);
                    ListView types = Field<ListView>(form, "listView1");
                    // Single throws unless exactly one listed type has this type string in its
                    // Tag's NodeTypeInfo.
                    ListViewItem area = types.Items.Cast<ListViewItem>().Single(i => ((NodeTypeInfo)i.Tag).Type == "DorroFen.Area, DorroFen");
                    area.Selected = true;
                    form.deviceName.Text = "Kitchen";
                    Field<Button>(form, "okButton").PerformClick();
                });

                // Reading the configurator's own copy shows that the add has come back from the
                // server.
                ui.WaitUntil(() => panel.Configuration.GetNode(@"Areas\Kitchen") != null, "the new node in the configurator");
                // The name now taken: a warning, and the form stays open for another name.
                AddNodeForm again = ui.Invoke(() =>
                {
                    var form = new AddNodeForm(false, panel.TreeView, panel.Configuration.GetNode("Areas"));
                    form.Show(panel);
                    form.deviceName.Text = "Kitchen";
                    return form;
                });
                // Posted because the duplicate name raises a modal warning. The test thread reads
                // that warning next.
                ui.Form.BeginInvoke((Action)(() => Field<Button>(again, "okButton").PerformClick()));
                Assert.Equal("An object with that name already exists in the configuration.", ui.WaitForDialog("the name's warning"));
                Assert.True(ui.Invoke(() => !again.IsDisposed && again.Visible));
                // The ?. turns a missing node into null, so the assertion fails instead of
                // throwing.
                Assert.Equal("DorroFen.Area, DorroFen", server.Root.GetNode(@"Areas\Kitchen")?.NodeObject.TypeString);
                // Adding a node also selects it in the tree.
                Assert.Equal(@"Areas\Kitchen", ui.Invoke(() => panel.SelectedHost.Path));

                server.Restart();
                Assert.Equal("DorroFen.Area, DorroFen", server.Root.GetNode(@"Areas\Kitchen")?.NodeObject.TypeString);
            }
        }

        [Fact]
        public void ChangeSetting_InTheSettingsGrid_ABooleanWithItsCheckBox_ReachesTheServer_AndSurvivesARestart()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(server);
                // Read before the toggle, so the check below works whatever the default is.
                bool before = (bool)server.Root.GetSetting("KeepBackupsOnServer");

                ui.Invoke(() => SettingsGridUi.Toggle(panel, "Building", "KeepBackupsOnServer"));

                // ui.Invoke returns only after Toggle has finished, so the server already has the
                // new value.
                Assert.Equal(!before, (bool)server.Root.GetSetting("KeepBackupsOnServer"));
                server.Restart();
                Assert.Equal(!before, (bool)server.Root.GetSetting("KeepBackupsOnServer"));
            }
        }

        [Fact]
        public void EditingTextInTheGrid_ReachesTheServerWhenEnterIsPressed_APasswordShownMasked()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(server);
                int backups = (int)server.Root.GetSetting("BackupsToKeep");

                // For example, 5 backups makes "6" the text typed.
                ui.Invoke(() => SettingsGridUi.TypeIn(panel, "Building", "BackupsToKeep", (backups + 1).ToString()));

                // Messaging's SMTP Password (a PasswordField, shown once e-mail is on) is masked in its cell.
                ui.Invoke(() => SettingsGridUi.Toggle(panel, @"General\Messaging", "EnableEmail"));
                // Only possible after EnableEmail is on, which the line above does.
                ui.Invoke(() => SettingsGridUi.TypeIn(panel, @"General\Messaging", "SMTPPassword", "secret"));
                Assert.Equal("secret", server.Root.GetNode(@"General\Messaging").GetSetting("SMTPPassword"));
                // Goes through the grid's private view and its text box, by field name, to the
                // edit box. A PasswordChar of '*' means typed text is hidden.
                Assert.Equal('*', ui.Invoke(() => Field<TextBox>(Field<Control>(Field<Control>(panel.SettingsGrid, "property_grid_view"), "grid_textbox"), "textbox").PasswordChar));

                // Checked last, to show the earlier edit still holds after the Messaging edits.
                Assert.Equal(backups + 1, (int)server.Root.GetSetting("BackupsToKeep"));
            }
        }

        [Fact]
        public void CallFunctionSetting_AsksItsQuestion_AndNoCallsNothing()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                // Opening the Reboot setting's editor asks the question. Answer clicks "No" and
                // returns the question text.
                SettingsGridUi.OpenEditor(ui, panel, "Building", "Reboot");
                Assert.Equal("Are you sure you want to reboot the server?", SystemScreens.Answer(ui, "No"));

                // The reboot would take the server down first (RebootServer sets ConfigurationLoading at once).
                ui.Invoke(() => panel.SettingsGrid.Refresh());
                // Refreshing the grid and then finding ConfigurationLoading false shows the reboot
                // was never called.
                Assert.False(server.Main.Server.ConfigurationLoading);
            }
        }

        [Fact]
        public void Functions_ListTheNodesOwn_ShowAFailure_AndCallOneWithTheTextTypedInItsParameter()
        {
            // Building's Speed Test measures against a cloud no one listens for.
            Environment.SetEnvironmentVariable("BOS_CLOUD_URL", "http://127.0.0.1:" + BOSServer.Tests.TestDataFolder.FreePort() + "/");
            try
            {
                using (var server = new TestServer())
                using (var modem = new GSMModemStubServer())
                using (var ui = new ConfiguratorUi())
                {
                    // Sets up an incoming message "Heating" that matches the text "Heating ON".
                    // Messaging's COM port is pointed at the modem stub, and GSM is turned on
                    // last.
                    NodeHost messaging = server.Root.MessagesHost;
                    NodeHost incoming = messaging.AddSubnode("Heating", new IncomingMessage());
                    incoming.SetSetting("Text", "Heating ON", false);
                    incoming.SetSetting("AddressBook", new Addresses(), false);
                    messaging.SetSetting("COMPort", modem.SlavePath, false);
                    messaging.SetSetting("EnableGSM", true);
                    // Wait for the modem connection before the stub sends the SMS.
                    ui.WaitUntil(() => (bool)messaging.GetValue("Connected"), "the modem connected");
                    modem.ReceiveSms("+15550100123", "Heating ON");
                    // Once the message is received, a reply has a sender to go to.
                    ui.WaitUntil(() => (string)messaging.GetValue("LastIncomingMessage") == "Heating ON", "the SMS received");
                    ConfigPanel panel = ui.ConnectAsAdmin(server);

                    // Posted because the failed speed test shows a dialog. Only the presence of
                    // some error text is checked.
                    ui.Form.BeginInvoke((Action)(() => CallFunction(panel, "Building", "Speed Test", null)));
                    Assert.NotEmpty(ui.WaitForDialog("the speed test's error"));

                    // The message's hidden SendSMSReply is not listed; the reply goes with the text typed.
                    Assert.Equal(new[] { "Send Reply" }, ui.Invoke(() => CallFunction(panel, incoming.Path, "Send Reply", "The heating is on.")));
                    // Waits up to 30000 ms for the stub to record an outgoing SMS.
                    Assert.True(modem.SentSms.TryTake(out (string Number, string Text) sms, 30000), "no reply sent");
                    // The reply goes to the sender's number and carries the text typed into the
                    // parameter.
                    Assert.Equal(("+15550100123", "The heating is on."), sms);
                    // The function panel's result box reports the call.
                    Assert.Equal("Send Reply: done.", ui.Invoke(() => Field<TextBox>(panel.FunctionPanel, "mResult").Text));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("BOS_CLOUD_URL", null);
            }
        }

        [Fact]
        public void UsersPlaySound_WithTheSoundPickedInItsEditor_ReachesTheServer()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                // A sound node on the server for the editor to offer.
                server.Root.GetNode(@"General\Files\Sounds").AddSubnode("Bell.mp3", new DorroFen.MediaFile.SoundFile());
                var admin = (DorroFen.User)server.Root.GetNode(@"General\Users\Admin").NodeObject;
                // One second earlier, so that an action stamped in the same second as the call is
                // not missed by the GetClientActions filter.
                DateTime before = DateTime.Now.AddSeconds(-1);
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                // The Play Sound parameter's "..." button opens SoundsEditor, where the sound is picked.
                ui.Form.BeginInvoke((Action)(() =>
                {
                    panel.TreeView.SelectPath(@"General\Users");
                    Field<ToolStripMenuItem>(panel.TreeView, "toolStripMenuItemFunctions").PerformClick();
                    Field<ListView>(panel.FunctionPanel, "mFunctions").Items.Cast<ListViewItem>().Single(i => i.Text == "Play Sound").Selected = true;
                    // The parameter control found under the name "0" has a "..." button, which
                    // opens SoundsEditor modally; that is why the whole block is posted.
                    Field<Button>(panel.FunctionPanel.Controls.Find("0", true).Single(), "mButton").PerformClick();
                }));
                ui.WaitUntil(() => ProgramEditorTests.OpenForm<SoundsEditor>() != null, "the sound picker");
                ui.Invoke(() =>
                {
                    // Picks the sound by its path in the selector's tree, then accepts the form.
                    Field<NodeTreeView>(Field<SoundSelector>(ProgramEditorTests.OpenForm<SoundsEditor>(), "mSelector"), "imageTreeView1").SelectPath(@"General\Files\Sounds\Bell.mp3");
                    ProgramEditorTests.OpenForm<SoundsEditor>().AcceptButton.PerformClick();
                });
                // Wait until the chosen sound's name has reached the parameter's text box, before
                // pressing Call.
                ui.WaitUntil(() => ui.Invoke(() => Field<TextBox>(panel.FunctionPanel.Controls.Find("0", true).Single(), "mText").Text) == "Bell.mp3", "the sound in the parameter");
                ui.Invoke(() => Field<Button>(panel.FunctionPanel, "mCall").PerformClick());

                // The server records a PlaySound action for the admin user, naming the chosen
                // sound.
                ui.WaitUntil(() => admin.GetClientActions(before, "").Any(a => (a.Action as BOSCommon.Client.Actions.PlaySound)?.Sound == "Bell.mp3"), "the sound played for the user on the server");
            }
        }

        /// <summary>Shows the node's functions from the tree's Functions item, types the text into the function's parameter (when given) and presses Call; returns the functions listed.</summary>
        private static string[] CallFunction(ConfigPanel panel, string path, string function, string text)
        {
            panel.TreeView.SelectPath(path);
            Field<ToolStripMenuItem>(panel.TreeView, "toolStripMenuItemFunctions").PerformClick();
            ListView list = Field<ListView>(panel.FunctionPanel, "mFunctions");
            // Taken before one is selected, so the caller gets every function the panel lists.
            // That lets it check that hidden functions are absent.
            string[] listed = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
            // Single throws unless exactly one function has this name.
            list.Items.Cast<ListViewItem>().Single(i => i.Text == function).Selected = true;
            if (text != null)
            {
                TextBox box = Field<TextBox>(panel.FunctionPanel.Controls.Find("0", true).Single(), "mText");
                box.Text = text;
                // Setting Text does not raise key events. Calling the protected OnKeyDown with
                // Enter delivers the keypress a user would make in the parameter box.
                typeof(TextBox).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { new KeyEventArgs(Keys.Enter) });
            }

            // Pressed after the parameter is filled, so the call uses the typed text.
            Field<Button>(panel.FunctionPanel, "mCall").PerformClick();
            return listed;
        }

        [Fact]
        public void SettingsGrid_ACategoryLabelledAsARow_ListsItsRows_AndTheNextNodeIsShownByCategory()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                // Modbus's Error Handling setting stands in a category of its own name.
                server.Root.GetNode("Devices").AddSubnode("Modbus", new RenriLia.Modbus.Modbus());
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                // ShowSettings shows the node's settings in the grid, and Items lists its rows by
                // property name.
                string[] rows = ui.Invoke(() => SettingsGridUi.Items(SettingsGridUi.ShowSettings(panel, @"Devices\Modbus")).Select(i => i.PropertyDescriptor.Name).ToArray());
                Assert.Contains("ErrorHandling", rows);
                Assert.Contains("CSVImport", rows);

                // Shows a different node right after Modbus.
                GridItem first = ui.Invoke(() => SettingsGridUi.Items(SettingsGridUi.ShowSettings(panel, "Building")).First());
                // The first row's parent is a category, so the grid is back in categorized view
                // for Building.
                Assert.Equal(GridItemType.Category, ui.Invoke(() => first.Parent.GridItemType));
            }
        }

        [Fact]
        public void ChangeSetting_RefusedByItsValidator_ShowsTheMessage_AndLeavesTheServerAlone()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(server);
                int before = (int)server.Root.GetSetting("BackupsToKeep");

                // Posted because the validator's message is modal. 99 is above the allowed 50.
                ui.Form.BeginInvoke((Action)(() => SettingsGridUi.TypeIn(panel, "Building", "BackupsToKeep", "99")));
                string message = ui.WaitForDialog("the validator's message");

                Assert.Equal("Please enter a number of backups between 1 and 50.", message);
                // The refused value changed neither the server nor the configurator's copy.
                Assert.Equal(before, (int)server.Root.GetSetting("BackupsToKeep"));
                Assert.Equal(before, ui.Invoke(() => (int)panel.Configuration.GetSetting("BackupsToKeep")));
            }
        }

        [Fact]
        public void RenameNode_InTheTree_ReachesTheServer_AndSurvivesARestart()
        {
            using (var server = new TestServer())
            {
                // A user: a node with settings, so the settings grid shows its path.
                server.Root.UsersHost.AddSubnode("Hall", new DorroFen.User());
                // The UI starts after the user is added, so the tree already contains Hall.
                using (var ui = new ConfiguratorUi())
                {
                    ConfigPanel panel = ui.ConnectAsAdmin(server);
                    ui.Invoke(() =>
                    {
                        // The settings of the node and those below it, in the All Settings tab.
                        Field<TabControl>(panel, "mTabs").SelectedTab = Field<TabPage>(panel, "mAllSettingsPage");
                        panel.TreeView.SelectPath(@"General\Users\Hall");
                        // The tree's own label edit: the edit box takes the new name, ending the edit renames.
                        panel.TreeView.RenameNode();
                        // The tree's label editor is its only TextBox child. Single fails if it is
                        // absent.
                        TextBox box = panel.TreeView.Controls.OfType<TextBox>().Single();
                        box.Text = "Lobby";
                        // false means the edit is committed, not cancelled, so the rename happens.
                        panel.TreeView.SelectedNode.EndEdit(false);
                        Assert.Equal("Lobby", panel.TreeView.SelectedNode.Text);
                        // The settings table shows the new path.
                        DataGridView grid = Field<DataGridView>(panel.SettingPanel, "dgvObjects");
                        Assert.NotEmpty(grid.Rows);
                        // The first cell of every row holds a setting's path. Each must now start
                        // with the new node's path.
                        Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.StartsWith(@"General\Users\Lobby", (string)r.Cells[0].Value));
                    });

                    // Checked on the server after Invoke has returned.
                    Assert.Null(server.Root.GetNode(@"General\Users\Hall"));
                    Assert.NotNull(server.Root.GetNode(@"General\Users\Lobby"));
                }

                // Restart runs after the UI is disposed, and reads the configuration back from
                // storage.
                server.Restart();
                Assert.NotNull(server.Root.GetNode(@"General\Users\Lobby"));
                Assert.Null(server.Root.GetNode(@"General\Users\Hall"));
            }
        }

        [Fact]
        public void DeleteNode_InTheTree_ReachesTheServer_AndSurvivesARestart()
        {
            using (var server = new TestServer())
            {
                server.Root.GetNode("Areas").AddSubnode("Garage", new DorroFen.Area());
                using (var ui = new ConfiguratorUi())
                {
                    ConfigPanel panel = ui.ConnectAsAdmin(server);
                    ui.Invoke(() =>
                    {
                        panel.TreeView.SelectPath(@"Areas\Garage");
                        // No confirmation needs answering: Invoke returns with the node already
                        // gone.
                        panel.TreeView.DeleteNode();
                    });

                    // Gone from the configurator's copy, then from the server.
                    Assert.Null(ui.Invoke(() => panel.Configuration.GetNode(@"Areas\Garage")));
                    Assert.Null(server.Root.GetNode(@"Areas\Garage"));
                }

                server.Restart();
                Assert.Null(server.Root.GetNode(@"Areas\Garage"));
            }
        }

        [Fact]
        public void Tree_ANodeAddedOnTheServerWhileBuildingIsShown_AppearsInTheTree()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(server);
                ui.Invoke(() => SettingsGridUi.ShowSettings(panel, "Building"));
                // ShowSettings selected Building, the top node, whose Parent is null.
                Assert.Null(ui.Invoke(() => panel.TreeView.SelectedNode.Parent));

                // Building's subtree changed on the server: the tree takes the nodes below the top node again.
                server.Root.GetNode("Areas").AddSubnode("Garage", new DorroFen.Area());
                // Polled, because the change reaches the tree from the server and not through any
                // UI action.
                ui.WaitUntil(() => ui.Invoke(() => panel.TreeView.GetNodeWithPath(@"Areas\Garage")) != null, "the new node in the tree");
            }
        }

        [Fact]
        public void ValuesPanel_ShowsLiveValues()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(server);
                // Shows the values of the whole configuration from its root.
                ui.Invoke(() => panel.ShowValueSettings(panel.Configuration));
                // Starts false, so the change below can be seen.
                Assert.Equal(false, ShownValue(ui, panel, "RemoteSupportActivated"));

                server.Root.SetValue("RemoteSupportActivated", true);

                // The limit is raised to 15 while the pushed value reaches the grid.
                ui.WaitUntil(() => Equals(ShownValue(ui, panel, "RemoteSupportActivated"), true), "the new value in the values panel", 15);
            }
        }

        [Fact]
        public void ValuesPanel_AValueSetInTheValueForm_StaysWhenTheCellsEditingEnds()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(server);
                ui.Invoke(() => panel.ShowValueSettings(panel.Configuration));

                // The value's cell clicked (it is edited at once), then its right-click Value form sets the value.
                DataGridView grid = null;
                NodeValueData value = ui.Invoke(() =>
                {
                    grid = Field<DataGridView>(panel.ValuePanel, "dgvObjects");
                    DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => ((NodeValueData)r.Tag).Name == "RemoteSupportActivated");
                    // Making the Value cell current puts it into edit mode at once, as asserted
                    // below.
                    grid.CurrentCell = row.Cells[grid.Columns.IndexOf(Field<DataGridViewColumn>(panel.ValuePanel, "Value"))];
                    return (NodeValueData)row.Tag;
                });
                Assert.True(ui.Invoke(() => grid.IsCurrentCellInEditMode));
                // SetValue is private. Reflection calls it, and the call is posted because it
                // opens SetValueForm modally.
                ui.Form.BeginInvoke((Action)(() => typeof(ValueSettingPanel).GetMethod("SetValue", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel.ValuePanel, new object[] { value })));
                ui.WaitUntil(() => ProgramEditorTests.OpenForm<SetValueForm>() != null, "the Value form");
                ui.Invoke(() =>
                {
                    Field<GenericValueEditor>(ProgramEditorTests.OpenForm<SetValueForm>(), "mEditor").Value = true;
                    ProgramEditorTests.OpenForm<SetValueForm>().AcceptButton.PerformClick();
                });
                ui.WaitUntil(() => Equals(server.Root.GetValue("RemoteSupportActivated"), true), "the value on the server");

                // A click outside the grid (another node) ends the editing: the cell keeps the value set, nothing old is sent back.
                ui.Invoke(() => grid.EndEdit());
                // Ending the edit did not send the cell's old value back over the value set
                // through the form.
                Assert.Equal(true, server.Root.GetValue("RemoteSupportActivated"));
            }
        }

        [Fact]
        public void ValuesPanel_UnitsEditedForTwoSelectedValues_ReachEachValueOnTheServer()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(server);
                ui.Invoke(() => panel.ShowValueSettings(panel.Configuration));

                // Two rows selected, the right-click Unit form edits the first and its units go to each row's own value.
                DataGridViewRow first = ui.Invoke(() =>
                {
                    DataGridView grid = Field<DataGridView>(panel.ValuePanel, "dgvObjects");
                    // Rows keep their grid order, so rows[0] is whichever of the two comes first.
                    DataGridViewRow[] rows = grid.Rows.Cast<DataGridViewRow>().Where(r => ((NodeValueData)r.Tag).Name is "CPUUsage" or "MemoryUsage").ToArray();
                    grid.ClearSelection();
                    Array.ForEach(rows, r => r.Cells[1].Selected = true);
                    return rows[0];
                });
                // EditValue is private and opens ValueDataEditor modally, so it is called through
                // reflection in a posted call, with the first row.
                ui.Form.BeginInvoke((Action)(() => typeof(ValueSettingPanel).GetMethod("EditValue", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel.ValuePanel, new object[] { first })));
                ui.WaitUntil(() => ProgramEditorTests.OpenForm<ValueDataEditor>() != null, "the Unit form");
                ui.Invoke(() =>
                {
                    // Sets the unit in the editor's first row, second column. The OK button is
                    // found by a recursive search, wherever it is nested.
                    Field<DataGridView>(ProgramEditorTests.OpenForm<ValueDataEditor>(), "mGrid").Rows[0].Cells[1].Value = "pct";
                    ((Button)ProgramEditorTests.OpenForm<ValueDataEditor>().Controls.Find("okButton", true)[0]).PerformClick();
                });

                // Each selected value must get the unit "pct", not only the row the editor was
                // opened for. The test waits up to 10.
                ui.WaitUntil(() => new[] { "CPUUsage", "MemoryUsage" }.All(v => Equals(server.Root.GetValueSetting(v, "Unit"), "pct")), "the unit of each value on the server", 10);
            }
        }

        /// <summary>The value the values grid shows for the value name.</summary>
        private static object ShownValue(ConfiguratorUi ui, ConfigPanel panel, string name)
        {
            return ui.Invoke(() =>
            {
                DataGridView grid = Field<DataGridView>(panel.ValuePanel, "dgvObjects");
                // First throws if no row's Tag carries this name.
                DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => ((NodeValueData)r.Tag).Name == name);
                // The Value column's index comes from the panel's column field, not a fixed
                // number.
                return row.Cells[grid.Columns.IndexOf(Field<DataGridViewColumn>(panel.ValuePanel, "Value"))].Value;
            });
        }

        private static T Field<T>(object owner, string name)
        {
            // Looks the field up on the object's runtime type, public or not. A private field
            // declared on a base class is not found. A missing name returns null from GetField, so
            // GetValue throws. A field of another type fails the cast.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        [Fact]
        public void DorroFenPanels_MediaPanelAndUserStripShownAndLicenceReadFromTheServerIsNotValid()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(server);
                ui.Invoke(() => panel.TreeView.SelectPath(@"General\Files"));
                // Selecting Files swaps the node panel to the media panel; the test waits for
                // that.
                ui.WaitUntil(() => panel.NodePanel is DorroFen.Config.MediaPanel, "DorroFen's media panel");
                ui.Invoke(() => panel.TreeView.SelectPath(@"General\Users\Admin"));
                // Selecting a user shows the user strip.
                ui.WaitUntil(() => panel.NodeStrip is DorroFen.Config.UserStrip, "DorroFen's user strip");

                // The licence editor the Building's License setting names; its form reads the licence on the server.
                Assert.Equal(typeof(DorroFen.Config.LicenseEditor), BOSCommon.Config.ConfigEditorTypes.Find("General.Config.LicenseEditor"));
                object shown = ui.Invoke(() =>
                {
                    // The using disposes the form once the object it shows has been read.
                    using (var form = new DorroFen.Config.LicenseForm())
                    {
                        form.LoadPanel(panel.Configuration);
                        form.Show();
                        return form.Controls.OfType<PropertyGrid>().Single().SelectedObject;
                    }
                });

                // The licence the form read from the test server is a License2 whose status is
                // Invalid.
                Assert.Equal(BOSCloud.Enums.License2Status.Invalid, Assert.IsType<BOSCloud.Data.License2>(shown).LicenseStatus);
                // The config panel reports the same invalid licence.
                Assert.True(panel.LicenseNotValid);
            }
        }
    }
}
