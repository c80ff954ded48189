/*
 * Runs programs in a started server and checks how triggers, command lists and the run state
 * behave. Most tests fill a Program's TriggerList and CommandList before Reload, then look the
 * nodes up again by name and drive them by setting variable values. Others change triggers or
 * commands on a live server through RunningServer.SetAsConfigurator, or call Run, AbortSync and
 * StartTreeAsync directly. Checks wait on node values with RunningServer.WaitFor and use a short
 * timeout under Assert.False to show that something did not happen. The SMS test connects the
 * messaging host to a GSMModemStubServer through its SlavePath and feeds in messages with
 * ReceiveSms.
 */
using System.Linq;
using BOSCommon.Node.Common;
using GSMModemStubServer = GSMModemStub.GSMModemStubServer;
using RenriLia.Tasks;
using RenriLia.Tasks.Messaging;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.TaskCommands;
using RenriLia.Tasks.TaskTriggers;
using Xunit;
using IntegerVariable = RenriLia.Tasks.Variable.Integer;
using BooleanVariable = RenriLia.Tasks.Variable.Boolean;

namespace Tasks.Tests
{
    /// <summary>
    /// A program whose trigger watches a variable runs its command tree (set value, delay,
    /// if/else) in the started server when the variable changes.
    /// </summary>
    public class ProgramTests
    {
        [Fact]
        public void TriggerOnVariable_RunsSetValueDelayAndIfElse()
        {
            using (var server = new RunningServer())
            {
                NodeHost input = server.Tasks.AddSubnode("Input", new IntegerVariable());
                NodeHost step = server.Tasks.AddSubnode("Step", new IntegerVariable());
                NodeHost big = server.Tasks.AddSubnode("Big", new BooleanVariable());
                NodeHost small = server.Tasks.AddSubnode("Small", new BooleanVariable());
                NodeHost programHost = server.Tasks.AddSubnode("Program", new Program());

                var program = (Program)programHost.NodeObject;
                // ValueChanged makes any change of Input, whatever the new value, start the
                // program.
                program.Triggers.TriggerList.Add(new IfTrigger
                {
                    Reference = RunningServer.ValueOf(input),
                    Condition = IfTrigger.ConditionTypes.ValueChanged,
                });

                // Step = 1, wait 1 s, Step = 2; then if Input > 5: Big = true, else Small = true.
                var condition = new If { Reference = RunningServer.ValueOf(input), Condition = If.ConditionTypes.IsGreaterThan, Value = 5 };
                // The Else added right after this If in the same command list is the branch taken
                // when the If's condition is false.
                condition.CommandList.Add(new SetValue { Reference = RunningServer.ValueOf(big), Value = true });
                var otherwise = new Else();
                otherwise.CommandList.Add(new SetValue { Reference = RunningServer.ValueOf(small), Value = true });
                program.Commands.CommandList.Add(new SetValue { Reference = RunningServer.ValueOf(step), Value = 1 });
                // One second between the two assignments leaves a window in which Step reads 1.
                program.Commands.CommandList.Add(new Delay { Time = 1, DelayInterval = DelayIntervalEnum.Seconds });
                program.Commands.CommandList.Add(new SetValue { Reference = RunningServer.ValueOf(step), Value = 2 });
                program.Commands.CommandList.Add(condition);
                program.Commands.CommandList.Add(otherwise);

                server.Reload();
                // Every node is looked up again after Reload, and only these new hosts are read
                // and written below.
                input = server.Tasks.GetNode("Input", true);
                step = server.Tasks.GetNode("Step", true);
                big = server.Tasks.GetNode("Big", true);
                small = server.Tasks.GetNode("Small", true);
                // Before any trigger, the integer variable holds 0.
                Assert.Equal(0, (int)step.GetValue("Value"));

                // 7 is a change of Input, so the trigger fires, and 7 is above 5, so the If branch
                // sets Big.
                input.SetValue("Value", 7);

                // The delay holds the second assignment back.
                Assert.True(RunningServer.WaitFor(() => (int)step.GetValue("Value") == 1));
                Assert.Equal(1, (int)step.GetValue("Value"));
                Assert.True(RunningServer.WaitFor(() => (int)step.GetValue("Value") == 2));
                Assert.True(RunningServer.WaitFor(() => (bool)big.GetValue("Value")));
                // Small is checked right after Big turns true, and the Else must not have set it.
                Assert.False((bool)small.GetValue("Value"));

                // The else branch runs when the condition fails.
                Assert.True(RunningServer.WaitFor(() => !((Program)server.Tasks.GetNode("Program", true).NodeObject).Running));
                // 3 is not above 5, so this run takes the Else and sets Small.
                input.SetValue("Value", 3);
                Assert.True(RunningServer.WaitFor(() => (bool)small.GetValue("Value")));
            }
        }

        [Fact]
        public void AddedThroughTheConfigurator_KeepsTheValuesItWasSent()
        {
            using (var server = new RunningServer())
            {
                // Value is set true before the variable is sent, so the check below shows that the
                // configurator path keeps it instead of resetting it.
                var variable = new BooleanVariable();
                variable.Value = true;
                NodeHost flag = RunningServer.AddAsConfigurator(server.Tasks, "Flag", variable);
                NodeHost timer = RunningServer.AddAsConfigurator(server.Tasks, "Timer", new Timer());
                NodeHost program = RunningServer.AddAsConfigurator(server.Tasks, "Program", new Program());

                // The Timer and Program were sent as newly constructed. The expected Enabled flags
                // and the one-minute PresetTime are therefore the values those objects were
                // created with.
                Assert.True((bool)flag.GetValue("Value"));
                Assert.True((bool)timer.GetValue("Enabled"));
                Assert.Equal(System.TimeSpan.FromMinutes(1), (System.TimeSpan)timer.GetValue("PresetTime"));
                Assert.True((bool)program.GetValue("Enabled"));
            }
        }

        [Fact]
        public void TriggersAndCommandsSetOnTheRunningServer_TakeEffectAtOnce()
        {
            using (var server = new RunningServer())
            {
                NodeHost input = server.Tasks.AddSubnode("Input", new IntegerVariable());
                NodeHost output = server.Tasks.AddSubnode("Output", new IntegerVariable());
                NodeHost program = server.Tasks.AddSubnode("Program", new Program());

                // An If with no condition set is sent as the program's whole Commands value and
                // holds the SetValue.
                var triggers = new Triggers();
                triggers.TriggerList.Add(new IfTrigger { Reference = RunningServer.ValueOf(input), Condition = IfTrigger.ConditionTypes.ValueChanged });
                var commands = new If();
                commands.CommandList.Add(new SetValue { Reference = RunningServer.ValueOf(output), Value = 42 });
                // Both properties go through SetAsConfigurator with no Reload afterwards, so the
                // running server must apply them itself.
                RunningServer.SetAsConfigurator(program, "Triggers", triggers);
                RunningServer.SetAsConfigurator(program, "Commands", commands);

                // The restart after the change runs in the background (on the thread pool, slow to grow while every test
                // assembly starts at once); the program reacts once it is done.
                Assert.True(RunningServer.WaitFor(() =>
                {
                    // Input goes up by one on every attempt, so each try is a new ValueChanged.
                    // Each try waits 500 ms for Output to reach 42 before the outer 30 s wait
                    // tries again.
                    input.SetValue("Value", (int)input.GetValue("Value") + 1);
                    return RunningServer.WaitFor(() => (int)output.GetValue("Value") == 42, 500);
                }, 30000));
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task TriggersChangedWhileRunning_RunItOnTheNewTriggerOnly()
        {
            using (var server = new RunningServer())
            {
                NodeHost old = server.Tasks.AddSubnode("Old", new IntegerVariable());
                NodeHost input = server.Tasks.AddSubnode("Input", new IntegerVariable());
                NodeHost program = server.Tasks.AddSubnode("Program", new Program());
                // The first trigger watches Old. StartTreeAsync is awaited so the program is
                // running on it before the counter is attached.
                RunningServer.SetAsConfigurator(program, "Triggers", new Triggers { TriggerList = { new IfTrigger { Reference = RunningServer.ValueOf(old), Condition = IfTrigger.ConditionTypes.ValueChanged } } });
                await program.StartTreeAsync();
                int runs = 0;
                // The handler counts only changes of this program's Running property whose new
                // value is true, which is one per started run. Every other change adds 0.
                server.Root.NodePropertyChanged += (sender, e) => runs += e.Node == program && e.PropertyName == "Running" && (bool)program.GetValue("Running") ? 1 : 0;

                // Stopped on the old trigger, the program lets go of it; started on the new one.
                RunningServer.SetAsConfigurator(program, "Triggers", new Triggers { TriggerList = { new IfTrigger { Reference = RunningServer.ValueOf(input), Condition = IfTrigger.ConditionTypes.ValueChanged } } });
                // After this second StartTreeAsync only Input is watched, so of the two changes
                // below just one may start a run.
                await program.StartTreeAsync();
                old.SetValue("Value", 1);
                input.SetValue("Value", 1);
                Assert.True(RunningServer.WaitFor(() => runs == 1));
                // No second run within 1000 ms shows that the change of Old started nothing.
                Assert.False(RunningServer.WaitFor(() => runs > 1, 1000));
            }
        }

        [Fact]
        public void RunByAnotherTask_IsAbortedByAbortSync()
        {
            using (var server = new RunningServer())
            {
                // No trigger is added, so the program runs only through the explicit Run call
                // below.
                var program = (Program)server.Tasks.AddSubnode("Program", new Program()).NodeObject;
                // A 30 s delay keeps the run going long enough to be aborted well before it would
                // end.
                program.Commands.CommandList.Add(new Delay { Time = 30, DelayInterval = DelayIntervalEnum.Seconds });

                server.Reload();
                program = (Program)server.Tasks.GetNode("Program", true).NodeObject;

                // Run executes the commands on the calling task's thread.
                System.Threading.Tasks.Task run = System.Threading.Tasks.Task.Run(() => program.Run());
                // Running is set on another thread, so it is polled.
                Assert.True(RunningServer.WaitFor(() => program.Running));

                program.AbortSync();
                // Running is read once with no wait, so AbortSync must return only after the run
                // has stopped. The Task.Run task must then finish within 5 s.
                Assert.False(program.Running);
                Assert.True(run.Wait(5000));
            }
        }

        [Fact]
        public void Trigger_WithoutChange_DoesNotRun()
        {
            using (var server = new RunningServer())
            {
                NodeHost input = server.Tasks.AddSubnode("Input", new IntegerVariable());
                NodeHost output = server.Tasks.AddSubnode("Output", new IntegerVariable());
                var program = (Program)server.Tasks.AddSubnode("Program", new Program()).NodeObject;
                // IsGreaterThan with 10 ties the trigger to the value itself, not to a change
                // alone.
                program.Triggers.TriggerList.Add(new IfTrigger { Reference = RunningServer.ValueOf(input), Condition = IfTrigger.ConditionTypes.IsGreaterThan, Value = 10 });
                program.Commands.CommandList.Add(new SetValue { Reference = RunningServer.ValueOf(output), Value = 42 });

                server.Reload();
                input = server.Tasks.GetNode("Input", true);
                output = server.Tasks.GetNode("Output", true);

                input.SetValue("Value", 4);
                // 4 changes Input but is not above 10, so Output must stay 0 for the whole 1.5 s.
                Assert.False(RunningServer.WaitFor(() => (int)output.GetValue("Value") == 42, 1500));

                // 11 is above 10, so the program now runs and sets Output to 42.
                input.SetValue("Value", 11);
                Assert.True(RunningServer.WaitFor(() => (int)output.GetValue("Value") == 42));
            }
        }

        [Fact]
        public void IncomingSms_FromAnyNumberWhileFromIsEmpty_RunsTheProgramForEachMessage()
        {
            using (var modem = new GSMModemStubServer())
            using (var server = new RunningServer())
            {
                NodeHost messaging = server.Root.MessagesHost;
                messaging.SetSetting("COMPort", modem.SlavePath, false);
                // GSM is switched on after the port has been pointed at the modem's SlavePath.
                messaging.SetSetting("EnableGSM", true);
                // A new message whose text is not set yet matches nothing and keeps no other from the SMS.
                messaging.AddSubnode("Unset", new IncomingMessage());
                NodeHost sms = messaging.AddSubnode("Heating", new IncomingMessage());
                // Text is stored with capitals, while the SMS below arrives in lower case, and the
                // test expects the two to match.
                sms.SetSetting("Text", "Heating ON");
                // As a tree saved while a new node's From was null holds it.
                sms.SetSetting("AddressBook", null);
                NodeHost flag = server.Tasks.AddSubnode("Flag", new BooleanVariable());
                var program = (Program)server.Tasks.AddSubnode("Program", new Program()).NodeObject;
                // The trigger fires when Heating's MessageReceived equals true, not on every
                // change of it.
                program.Triggers.TriggerList.Add(new IfTrigger { Reference = RunningServer.ValueOf(sms, "MessageReceived"), Condition = IfTrigger.ConditionTypes.Equals, Value = true });
                program.Commands.CommandList.Add(new SetValue { Reference = RunningServer.ValueOf(flag), Value = true });

                server.Reload();
                flag = server.Tasks.GetNode("Flag", true);
                // Nothing is sent until the messaging host reports Connected, with up to 30 s for
                // the modem link.
                Assert.True(RunningServer.WaitFor(() => (bool)server.Root.MessagesHost.GetValue("Connected"), 30000), "modem not connected");

                // AllowRetrigger is off: the second message runs the program only if Message Received fell back to false.
                for (int i = 0; i < 2; i++)
                {
                    // Flag is reset before each SMS, so a true Flag after the send can only come
                    // from this message's run.
                    flag.SetValue("Value", false);
                    // The sender's number is in no address book. With AddressBook null, a message
                    // from any number is expected to match.
                    modem.ReceiveSms("+15550100999", "heating on");
                    Assert.True(RunningServer.WaitFor(() => (bool)flag.GetValue("Value"), 30000), "the program did not run for SMS " + (i + 1));
                }
            }
        }
    }
}
