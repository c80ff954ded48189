/*
 * Picks users for Addresses settings through RecipientsForm, opened from the settings grid of a
 * shared TestServer. Pick opens the editor, checks the named users in the form's mUsers list,
 * presses OK and returns the names offered. Persons reads the server's Addresses list so the tests
 * can wait for the change. The tests cover an e-mail message whose mail is caught by an SMTP
 * server in the test, and a panel's Users. They also cover a call that accepts only users with a
 * number and at most two, an incoming message's sender, and a declined delete of a user a message
 * refers to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BOSCommon.Node.Common;
using BOSCommon.ValueTypes;
using BOSConfig;
using BOSConfig.Editors.General.Config.Messages;
using DorroFen.Helpers;
using RenriLia.Tasks.Messaging;
using SmtpStub;
using TelvaZo.Nodes;
using UICommon.Controls;
using Xunit;
using static Config.Tests.ProgramEditorTests;
using static Config.Tests.SettingEditorTests;

namespace Config.Tests
{
    /// <summary>The users of an Addresses setting (008's messages and call, 039's panels) picked in RecipientsForm from the settings grid, against a started server.</summary>
    public class RecipientsEditorTests : IClassFixture<TestServer>
    {
        /// <summary>
        /// Shared by all tests, so users added in one test remain; each test uses its own user
        /// names.
        /// </summary>
        private readonly TestServer mServer;

        public RecipientsEditorTests(TestServer server)
        {
            mServer = server;
        }

        [Fact]
        public void MessageAndPanelUsers_PickedInTheEditor_ReachTheServer_AndTheMailGoesToThem()
        {
            using (var smtp = new SmtpStubServer())
            using (var ui = new ConfiguratorUi())
            {
                smtp.Start();
                NodeHost messaging = mServer.Root.MessagesHost;
                // Email is sent in plain SMTP, with TLS off, to the local server on its port.
                messaging.SetSetting("EnableEmail", true);
                messaging.SetSetting("SMTPServer", "127.0.0.1");
                messaging.SetSetting("SMTPPort", smtp.Port);
                messaging.SetSetting("UseTLS", false);
                messaging.SetSetting("MailFrom", "bos@example.com");
                foreach (string name in new[] { "Ada", "Bob", "Cy" })
                {
                    // Each address is the lower-cased user name at example.com, which the mail
                    // check below expects.
                    mServer.Root.UsersHost.AddSubnode(name, new DorroFen.User()).SetSetting("EmailAddress", name.ToLowerInvariant() + "@example.com");
                }

                NodeHost message = messaging.AddSubnode("Alarm", new OutgoingMessage());
                message.SetSetting("MessageType", OutgoingMessageType.Email);
                message.SetSetting("Subject", new CMString("Garage"));
                NodeHost page = mServer.Root.GetNode("Themes").AddSubnode("Home", new MainNode()).AddSubnode("Cellar", new PanelNode());
                ConfigPanel panel = ui.ConnectAsAdmin(mServer);

                Pick(ui, panel, message.Path, "AddressBook", "Ada", "Cy");
                // Waits until both entries exist and each resolves to a user node.
                ui.WaitUntil(() => Persons(message, "AddressBook").All(p => p.ReferencedHost != null) && Persons(message, "AddressBook").Count == 2, "the recipients on the server");
                Assert.Equal("Ada, Cy", message.GetSetting("AddressBook").ToString());
                // The configurator's copy must show the same text as the server.
                Assert.Equal("Ada, Cy", ui.Invoke(() => panel.Configuration.GetNode(message.Path).GetSetting("AddressBook").ToString()));
                Pick(ui, panel, page.Path, "Users", "Bob", "Cy");
                ui.WaitUntil(() => Persons(page, "Users").Count == 2, "the panel's users on the server");
                // Users are stored as node paths under General\Users, in list order.
                Assert.Equal(new[] { @"General\Users\Bob", @"General\Users\Cy" }, Persons(page, "Users").Select(p => p.ObjectName));

                // The message goes to the two recipients picked, and to no one else.
                message.CallFunction("Send");
                var to = new List<string>();
                // Collects at most two mails, each waited for up to 30000 ms; a missing mail ends
                // the loop early, and the assert then fails.
                while (to.Count < 2 && smtp.Messages.TryTake(out ReceivedMail mail, 30000))
                {
                    to.Add(mail.To);
                }

                // The arrival order isn't fixed, so the addresses are sorted before comparing.
                Assert.Equal(new[] { "ada@example.com", "cy@example.com" }, to.OrderBy(t => t));
                // Any further mail within 2000 ms would mean a user who was not picked got one.
                Assert.False(smtp.Messages.TryTake(out _, 2000), "a mail to a user not picked");
            }
        }

        [Fact]
        public void CallRecipients_OnlyUsersWithANumber_AtMostTwo_ReachTheServer()
        {
            using (var ui = new ConfiguratorUi())
            {
                foreach (string name in new[] { "Dan", "Eve", "Fay" })
                {
                    // All three names have three letters, so all three users get the same number;
                    // the test only needs each of them to have one.
                    mServer.Root.UsersHost.AddSubnode(name, new DorroFen.User()).SetSetting("GSMNumber", "+1555010012" + name.Length);
                }

                // Added without a GSMNumber.
                mServer.Root.UsersHost.AddSubnode("Gus", new DorroFen.User());
                NodeHost call = mServer.Root.MessagesHost.AddSubnode("Call", new OutgoingCall());
                ConfigPanel panel = ui.ConnectAsAdmin(mServer);

                // Gus has no number to call; a third check is refused (the call's MaxChecks is two).
                Assert.Equal(new[] { "Dan", "Eve", "Fay" }, Pick(ui, panel, call.Path, "AddressBook", "Dan", "Eve", "Fay"));
                ui.WaitUntil(() => Persons(call, "AddressBook").Count == 2, "the call's recipients on the server");
                Assert.Equal("Dan, Eve", call.GetSetting("AddressBook").ToString());
            }
        }

        [Fact]
        public void IncomingMessageFrom_OfANewNode_OpensTheEditor_AndThePickedSenderReachesTheServer()
        {
            using (var ui = new ConfiguratorUi())
            {
                mServer.Root.UsersHost.AddSubnode("Hal", new DorroFen.User());
                NodeHost incoming = mServer.Root.MessagesHost.AddSubnode("Incoming", new IncomingMessage());
                ConfigPanel panel = ui.ConnectAsAdmin(mServer);

                // The node is new, with no senders set yet, and the editor still opens for it.
                Pick(ui, panel, incoming.Path, "AddressBook", "Hal");
                ui.WaitUntil(() => Persons(incoming, "AddressBook").Count == 1, "the sender on the server");
                Assert.Equal("Hal", incoming.GetSetting("AddressBook").ToString());
            }
        }

        [Fact]
        public void DeletingARecipient_InTheTree_AsksAboutItsMessage_AndNoKeepsTheUser()
        {
            using (var ui = new ConfiguratorUi())
            {
                NodeHost ivy = mServer.Root.UsersHost.AddSubnode("Ivy", new DorroFen.User());
                NodeHost message = mServer.Root.MessagesHost.AddSubnode("Leak", new OutgoingMessage());
                message.SetSetting("AddressBook", new Addresses { Persons = { new Person { ObjectName = ivy.Path } } });
                ConfigPanel panel = ui.ConnectAsAdmin(mServer);
                ui.Invoke(() =>
                {
                    panel.TreeView.SelectPath(ivy.Path);
                    // BeginInvoke queues the delete, so this Invoke returns before the modal
                    // question blocks the UI thread, and the test can then find and answer it.
                    panel.TreeView.BeginInvoke((Action)panel.TreeView.DeleteNode);
                });

                ui.WaitUntil(() => ui.Invoke(() => OpenForm<AdvancedMessageBox>()) != null, "the linked-objects question");
                // The question lists the linking node's path with the setting name in parentheses.
                Assert.Equal(message.Path + " (AddressBook)", ui.Invoke(() => OpenForm<AdvancedMessageBox>().Controls.OfType<TextBox>().Single().Text.Trim()));
                // The cancel button is the No answer, so the user must stay.
                ui.Invoke(() => OpenForm<AdvancedMessageBox>().CancelButton.PerformClick());
                ui.WaitUntil(() => ui.Invoke(() => OpenForm<AdvancedMessageBox>()) == null, "the question to close");
                // The user must remain both on the server and in the configurator's copy.
                Assert.NotNull(mServer.Root.GetNode(ivy.Path));
                Assert.NotNull(ui.Invoke(() => panel.Configuration.GetNode(ivy.Path)));
            }
        }

        /// <summary>Opens the setting's editor, checks the users named and presses OK; returns the users the form offered.</summary>
        private static string[] Pick(ConfiguratorUi ui, ConfigPanel panel, string path, string setting, params string[] users)
        {
            OpenEditor(ui, panel, path, setting);
            ui.WaitUntil(() => OpenForm<RecipientsForm>() != null, "the recipients form");
            return ui.Invoke(() =>
            {
                RecipientsForm form = OpenForm<RecipientsForm>();
                var list = Field<CheckedListBox>(form, "mUsers");
                // The offered names are read from the form's items in their display order, and the
                // checks below use indexes into the same order.
                string[] offered = list.Items.Cast<NodeHost>().Select(u => u.Name).ToArray();
                foreach (string user in users)
                {
                    // A user the form doesn't offer gives index -1, and SetItemChecked throws for
                    // it.
                    list.SetItemChecked(Array.IndexOf(offered, user), true);
                }

                // The accept runs inside the same Invoke, so the offered list is returned only
                // after the form has been committed.
                form.AcceptButton.PerformClick();
                return offered;
            });
        }

        private static List<Person> Persons(NodeHost host, string setting)
        {
            // Casts the server's setting; a setting that doesn't hold Addresses throws
            // InvalidCastException.
            return ((Addresses)host.GetSetting(setting)).Persons;
        }
    }
}
