/*
 * Queue item for output switching; once acknowledged, it passes the requested active state to
 * every output it was given.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenriLia.Satel.Driver.Common
{
    public class SatelSetOutputsQueueItem : SatelQueueItem
    {
        private readonly List<Output> mOutputsToBeSet;
        private readonly bool mActive;

        public SatelSetOutputsQueueItem(string name, byte[] data, List<Output> outputsToBeSet, bool active) : base(name, data)
        {
            mOutputsToBeSet = outputsToBeSet;
            mActive = active;
        }

        public override async Task OnAckAsync()
        {
            // The base acknowledgement runs first; the outputs are then told in list order.
            await base.OnAckAsync();
            foreach (var output in mOutputsToBeSet)
                output.OnAckReceived(mActive);
        }
    }
}
