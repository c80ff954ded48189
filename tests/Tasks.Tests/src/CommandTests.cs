/*
 * Tests task-engine pieces directly, without a server: trigger and If condition checks, the abort
 * path of a Delay, a Restart that loops a command list, grouped math operations, and a signed bit
 * field read. The Delay test runs the list on a worker thread and aborts it from the test thread.
 * The Restart test uses a small counting command that stops the loop from inside the list on its
 * third run.
 */
using System;
using System.Collections.Generic;
using BOSCommon.Node.Common;
using RenriLia.Tasks;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.MathCommands;
using RenriLia.Tasks.TaskCommands;
using RenriLia.Tasks.TaskTriggers;
using Xunit;

namespace Tasks.Tests
{
    /// <summary>
    /// Trigger conditions, command branches and error paths, without a server.
    /// </summary>
    public class CommandTests
    {
        /// <summary>
        /// Each case gives the value, the value it is compared with, and the expected result. Equal
        /// pairs check the inclusive operators against the strict ones.
        /// </summary>
        [Theory]
        [InlineData(IfTrigger.ConditionTypes.Equals, 5, 5, true)]
        [InlineData(IfTrigger.ConditionTypes.Equals, 5, 6, false)]
        [InlineData(IfTrigger.ConditionTypes.Differs, 5, 6, true)]
        [InlineData(IfTrigger.ConditionTypes.IsGreaterThan, 6, 5, true)]
        [InlineData(IfTrigger.ConditionTypes.IsGreaterThan, 5, 5, false)]
        [InlineData(IfTrigger.ConditionTypes.EqualsOrIsGreaterThan, 5, 5, true)]
        [InlineData(IfTrigger.ConditionTypes.IsSmallerThan, 4, 5, true)]
        [InlineData(IfTrigger.ConditionTypes.EqualsOrIsSmallerThan, 6, 5, false)]
        public void TriggerCondition(IfTrigger.ConditionTypes condition, int value, int compareTo, bool expected)
        {
            Assert.Equal(expected, IfTrigger.CheckCondition(value, condition, compareTo));
        }

        [Fact]
        public void TriggerCondition_NullIsFalse_BooleansCompare()
        {
            // A null value fails even Equals, so it is never equal to anything.
            Assert.False(IfTrigger.CheckCondition(null, IfTrigger.ConditionTypes.Equals, 1));
            Assert.True(IfTrigger.CheckCondition(true, IfTrigger.ConditionTypes.Equals, true));
            // If has its own CheckCondition. Here it compares a double with an int: 2.5 > 2 is
            // true, and 2.5 < 2 is false.
            Assert.True(If.CheckCondition(2.5, If.ConditionTypes.IsGreaterThan, 2));
            Assert.False(If.CheckCondition(2.5, If.ConditionTypes.IsSmallerThan, 2));
        }

        [Fact]
        public void Delay_Abort_EndsTheWaitAndAbortsTheList()
        {
            // A 30-second wait is far longer than the test allows, so only the abort can end it in
            // time.
            var delay = new Delay { Time = 30, DelayInterval = DelayIntervalEnum.Seconds };
            var list = new If();
            list.CommandList.Add(delay);
            ExecuteResult result = ExecuteResult.Continue;
            var worker = new System.Threading.Thread(() => result = list.ExecuteWithoutConditions());
            DateTime start = DateTime.UtcNow;
            worker.Start();
            // The pause lets the worker reach the Delay before Abort is called.
            System.Threading.Thread.Sleep(200);

            list.Abort();
            Assert.True(worker.Join(5000));
            Assert.Equal(ExecuteResult.Abort, result);
            // Ending well under 10 seconds, against a 30-second delay, shows the wait was cut
            // short rather than completed.
            Assert.True(DateTime.UtcNow - start < TimeSpan.FromSeconds(10));
        }

        [Fact]
        public void Restart_RunsTheListAgainUntilAborted()
        {
            // With Time 0, Restart starts the list again without waiting.
            var restart = new Restart { Time = 0 };
            var list = new If();
            int runs = 0;
            // The third run sets IsAborting on the Restart, so the Restart ends the loop with
            // Abort instead of restarting.
            list.CommandList.Add(new Counting(() => { if (++runs == 3) { restart.IsAborting = true; } }));
            list.CommandList.Add(restart);

            Assert.Equal(ExecuteResult.Abort, list.ExecuteWithoutConditions());
            Assert.Equal(3, runs);
        }

        [Fact]
        public void MathList_GroupHeadWithSubOperations_KeepsItsOwnSign()
        {
            // 10 - (2 + 3) * 2 = 0: the subtraction heads a group that a multiplication follows.
            var group = new MathOperation { OperationType = MathOpertionTypes.Subtraction };
            group.SubOperations.Add(new MathOperation { ConstantFactor = 2 });
            group.SubOperations.Add(new MathOperation { ConstantFactor = 3 });
            var operations = new List<MathOperation>
            {
                new MathOperation { ConstantFactor = 10 },
                group,
                new MathOperation { OperationType = MathOpertionTypes.Multiplication, ConstantFactor = 2 },
            };

            // The group evaluates to 5, is multiplied by 2 to give 10, and 10 - 10 = 0. If the
            // group lost its minus sign, the result would not be 0. Equality is checked to 6
            // decimal places.
            Assert.Equal(0, MathOperation.CalculateList(0, operations), 6);
        }

        [Theory]
        [InlineData(0x0E, -2)]
        [InlineData(0x05, 5)]
        public void BitConverterValue_Signed_ReadsTwosComplement(byte bits, int expected)
        {
            // Bits 0 to 3 form a 4-bit signed field. 0x0E is 1110, which reads as -2 in two's
            // complement, and 0x05 is 0101, which reads as 5.
            var value = new BitConverterValue { StartBit = 0, StopBit = 3, Signed = true };
            // The value is hosted under a BitConverter root, as it would be in a tree, before it
            // receives data.
            NodeHost.CreateRoot("Bits", new RenriLia.Tasks.BitConverter(), null, null).AddSubnode("Low", value);

            // Only the first byte carries bits, and the other three bytes are zero.
            value.ValueChanged(new byte[] { bits, 0, 0, 0 });

            Assert.Equal(expected, value.Value);
        }

        /// <summary>A command that runs an action each time the list reaches it.</summary>
        private class Counting : TaskCommandBase
        {
            private readonly Action mAction;

            public Counting(Action action)
            {
                mAction = action;
            }

            public override string ConfigEditorType => null;

            /// <summary>
            /// Returns Continue so the list goes on to the next command, here the Restart.
            /// </summary>
            public override ExecuteResult Execute()
            {
                mAction();
                return ExecuteResult.Continue;
            }
        }
    }
}
