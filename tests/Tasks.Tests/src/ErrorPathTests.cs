/*
 * Checks that nodes and commands built with missing, empty or disabled parts either start normally
 * or do nothing, without an exception reaching the test. Most tests add nodes to a RunningServer's
 * Tasks tree and call Reload. They then look the nodes up again by name, and read and write state
 * only through those hosts. Timed checks go through RunningServer.WaitFor. It is used both to wait
 * for a state and, with a short timeout under Assert.False, to show that a state never arrives.
 * The mail test also runs an SmtpStubServer next to the server and reads what it received.
 */
using System;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSCommon.ValueTypes;
using DorroFen;
using DorroFen.Helpers;
using RenriLia.Tasks;
using RenriLia.Tasks.Messaging;
using RenriLia.Tasks.TaskCommands;
using RenriLia.Tasks.TaskTriggers;
using ReceivedMail = SmtpStub.ReceivedMail;
using SmtpStubServer = SmtpStub.SmtpStubServer;
using Xunit;
using IntegerVariable = RenriLia.Tasks.Variable.Integer;

namespace Tasks.Tests
{
    /// <summary>
    /// Nodes and commands with missing or wrong parts do not stop the server or their program.
    /// </summary>
    public class ErrorPathTests
    {
        [Fact]
        public void ParserString_IsCreatedAndStartedByTheServer()
        {
            using (var server = new RunningServer())
            {
                // The type is looked up by assembly-qualified name with throwOnError true, so a
                // missing type fails the test here instead of giving null. CreateInstance with
                // nonPublic true allows a non-public constructor.
                Type type = Type.GetType("RenriLia.Tasks.Parsers.String, RenriLia.Tasks", true);
                NodeHost parser = server.Tasks.AddSubnode("Text", (NodeBase)Activator.CreateInstance(type, true));

                server.Reload();
                parser = server.Tasks.GetNode("Text", true);
                Assert.NotNull(parser);
                // Started is polled rather than read once, because the node may start after Reload
                // returns. A new parser with no input must expose an empty string, not null, as
                // its Value.
                Assert.True(RunningServer.WaitFor(() => parser.Started));
                Assert.Equal(string.Empty, parser.GetValue("Value"));
            }
        }

        [Fact]
        public void DisabledProgram_IgnoresItsTrigger()
        {
            using (var server = new RunningServer())
            {
                NodeHost input = server.Tasks.AddSubnode("Input", new IntegerVariable());
                NodeHost output = server.Tasks.AddSubnode("Output", new IntegerVariable());
                var program = (Program)server.Tasks.AddSubnode("Program", new Program()).NodeObject;
                // The program is disabled before Reload, so the trigger below is wired up but must
                // never start it.
                program.Enabled = false;
                program.Triggers.TriggerList.Add(new IfTrigger { Reference = RunningServer.ValueOf(input), Condition = IfTrigger.ConditionTypes.ValueChanged });
                program.Commands.CommandList.Add(new SetValue { Reference = RunningServer.ValueOf(output), Value = 1 });

                server.Reload();
                server.Tasks.GetNode("Input", true).SetValue("Value", 5);
                // WaitFor gets 1500 ms and is expected to fail: Output staying at its default for
                // that long is taken as proof that the trigger was ignored.
                Assert.False(RunningServer.WaitFor(() => (int)server.Tasks.GetNode("Output", true).GetValue("Value") == 1, 1500));
            }
        }

        [Fact]
        public void EmptyReferences_DoNotBreakCommands()
        {
            // A ValueReference with nothing set points at no node. The If must then evaluate to
            // false instead of throwing, and CheckCondition with a null value gives the same
            // result.
            var condition = new If { Reference = new ValueReference(), Condition = If.ConditionTypes.Equals, Value = 1 };
            Assert.False(condition.EvaluateCondition());
            Assert.False(If.CheckCondition(null, If.ConditionTypes.Equals, 1));
            // A Delay told to read its time from a reference, with no reference set, still returns
            // Continue, so the program's next command runs.
            Assert.Equal(RenriLia.Tasks.Common.ExecuteResult.Continue, new Delay { UseReference = true }.Execute());
            Assert.Null(new ValueReference().Value);
            // A FunctionReference with a function name but no object returns null for null
            // arguments rather than throwing.
            Assert.Null(new FunctionReference { FunctionName = "Run" }.ExecuteFunction(null));
        }

        [Fact]
        public void LoggerWithoutInput_StartsAndReturnsNoRows()
        {
            using (var server = new RunningServer())
            {
                // The AnalogLog is added with no input configured at all.
                server.Tasks.AddSubnode("EmptyLog", new AnalogLog());
                server.Reload();
                NodeHost logger = server.Tasks.GetNode("EmptyLog", true);
                Assert.True(RunningServer.WaitFor(() => logger.Started));
                // GetLogData gets a default LogFilter. The result is cast to IList for
                // Assert.Empty, so both null and an exception would fail the test.
                Assert.Empty((System.Collections.IList)logger.CallFunction("GetLogData", new BOSCommon.Log.Filters.LogFilter()));
            }
        }

        [Fact]
        public void UserRemovedFromTheTree_LeavesAMessagesRecipients_AndTheMailGoesToTheOthers_AlsoAfterARestart()
        {
            using (var smtp = new SmtpStubServer())
            using (var server = new RunningServer())
            {
                smtp.Start();
                NodeHost messaging = server.Root.MessagesHost;
                // Email is turned on and pointed at the local SmtpStubServer's port with TLS off,
                // so every send can be seen in smtp.Messages.
                foreach (var setting in new (string, object)[] { ("EnableEmail", true), ("SMTPServer", "127.0.0.1"), ("SMTPPort", smtp.Port), ("UseTLS", false), ("MailFrom", "bos@example.com") })
                {
                    messaging.SetSetting(setting.Item1, setting.Item2);
                }

                var recipients = new Addresses();
                foreach (string name in new[] { "Ada", "Bob" })
                {
                    server.Root.UsersHost.AddSubnode(name, new User()).SetSetting("EmailAddress", name.ToLowerInvariant() + "@example.com");
                    // Recipients name their users by object path under General\Users. The test
                    // relies on that path to tie the address book to the user nodes.
                    recipients.Persons.Add(new Person { ObjectName = @"General\Users\" + name, Name = name });
                }

                NodeHost message = messaging.AddSubnode("Alarm", new OutgoingMessage());
                message.SetSetting("MessageType", OutgoingMessageType.Email);
                message.SetSetting("Subject", new CMString("Garage"));
                message.SetSetting("AddressBook", recipients);
                server.Reload();

                // Removing Ada after Reload must prune her from the message's address book at
                // once, leaving a string form of just Bob.
                server.Root.UsersHost.GetNode("Ada", true).Remove();
                Assert.Equal("Bob", server.Root.GetNode(message.Path).GetSetting("AddressBook").ToString());
                // The second Reload shows that the pruned address book is what the server kept,
                // not only the state in memory.
                server.Reload();
                server.Root.GetNode(message.Path).CallFunction("Send");

                // The first TryTake waits up to 30 s. A second TryTake with 2 s must then find
                // nothing, so exactly one mail went out, to Bob only.
                Assert.True(smtp.Messages.TryTake(out ReceivedMail mail, 30000), "no mail reached the SMTP stand-in");
                Assert.Equal("bob@example.com", mail.To);
                Assert.False(smtp.Messages.TryTake(out _, 2000), "a mail to the removed user");
            }
        }
    }
}
