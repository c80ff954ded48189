/*
 * Extends the platform driver contract with a method that sends a BasicQueueItem.
 */
using RenriLia.Basic.Common;

namespace RenriLia.Basic.Driver.Common
{
    internal interface IBasicDriver : BOSCommon.Drivers.Common.IDriver
    {
        void SendCommand(BasicQueueItem messageToEmitter);
    }
}
