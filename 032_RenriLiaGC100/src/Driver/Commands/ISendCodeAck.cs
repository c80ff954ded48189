/*
 * Callback that receives the state object attached to a sent code.
 */
using RenriLia.GC100.Driver.Common;

namespace RenriLia.GC100.Driver.Commands
{
    public interface ISendCodeAck
    {
        void AckReceived(object stateAfterComplete);
    }
}
