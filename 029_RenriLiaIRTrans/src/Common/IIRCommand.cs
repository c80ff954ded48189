/*
 * Declares the acknowledgement and incoming-command callbacks that IR command nodes implement.
 */
namespace RenriLia.IRTrans.Common
{
    public interface IIRCommand
    {
        void AckReceived(object stateAfterComplete);
        void CommandReceived(string command);
    }
}
