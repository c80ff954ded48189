/*
 * Parameterless network update request. It does not override CheckResponseAsync, so its replies
 * get the base handling.
 */
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Driver.Commands
{
    public class RequestNetWorkUpdate : ZwaveQueueItem
    {
        public sealed override byte Command { get { return (byte)MessageSerialType.RequestNetworkUpdate; } }

        public RequestNetWorkUpdate()
        {

            Data = CreateRequestBytes(Command);
        }
    }
}
