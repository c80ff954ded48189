/*
 * Queue entry pairing the command bytes with the Command that produced them and an optional state
 * node and value; after sending it notifies the Command first, then the state node.
 */
using BOSCommon.Drivers.Common;
using RenriLia.Basic.Commands;
using RenriLia.Basic.Common;
using System.Threading.Tasks;

namespace RenriLia.Basic.Driver.Common
{
    public class BasicQueueItem : QueueItem
    {
        public Command Command;
        public IStateNode StateObject;
        public object StateValue;

        public BasicQueueItem(string name, byte[] data)
        {
            Name = name;
            Data = data;
        }

        public override async Task OnSentAsync()
        {
            Command.OnCommandSent();
            StateObject?.OnCommandSent(StateValue);

            await base.OnSentAsync();
        }
    }
}
