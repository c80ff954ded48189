/*
 * Asks one node to refresh its neighbor list and follows the status byte at offset 5 across
 * several replies, handing the NetworkHeal procedure on when the update ends.
 */
using System;
using System.Threading.Tasks;
using RenriLia.Zwave.Driver.Common;
using RenriLia.Zwave.Procedures;

namespace RenriLia.Zwave.Driver.Commands
{
    public class RequestNodeNeighborUpdate : ZwaveQueueItemNode
    {
        private readonly NetworkHeal mHeal;

        public sealed override byte Command { get { return (byte)MessageSerialType.RequestNodeNeighborUpdate; } }
        public override double ResponseTimeout { get { return 30*1000; } } // 30s

        public RequestNodeNeighborUpdate(Node node, NetworkHeal heal)
            : base(node)
        {
            mHeal = heal;
            Data = CreateRequestBytes(Command, new[] {NodeId}, 255);
        }

        public override async Task CheckResponseAsync(byte[] data)
        {
            var mPos = 5; // Callback
            // Started only logs and keeps the item waiting for a later reply. Failed and Done both
            // resume, and any value other than these three is ignored.
            if (data[mPos] == (byte)NeighborUpdateStatus.Started)
            {
                ZwaveDriver.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Network, "Neighbor update started",data);

            }
            else if (data[mPos] == (byte)NeighborUpdateStatus.Failed)
            {
                ZwaveDriver.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Network, "Neighbor update failed",data);
                mHeal?.Process();
                await ResumeAsync();
            }
            else if (data[mPos] == (byte)NeighborUpdateStatus.Done)
            {
                ZwaveDriver.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Network, "Neighbor update done",data);
                // On success the heal is passed to Node.GetRoutingInfo instead of receiving a
                // Process call here.
                Node.GetRoutingInfo(mHeal);
                await ResumeAsync();
            }

        }

        /// <summary>
        /// A timeout, bounded by the 30 s ResponseTimeout, still calls Process on the heal, as the
        /// Failed status does.
        /// </summary>
        public override async Task OnResponseTimeoutAsync()
        {
            await base.OnResponseTimeoutAsync();
            mHeal?.Process();
        }
    }
}
