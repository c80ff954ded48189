/*
 * Drives node removal. Start and Stop switch the driver's remove mode on or off. OnReceive reads
 * the status byte at index 5 of each frame, shows its description as the procedure status, and
 * then moves the procedure timer or the procedure along.
 */
using RenriLia.Zwave.Driver.Enums;
using RenriLia.Zwave;
using RenriLia.Zwave.Common;
using BOSCommon.Helpers;

namespace RenriLia.Zwave.Procedures
{
    public class Exclusion : ProcedureBase
    {
        public override string ProcedureName
        {
            get
            {
                return "Exclusion";
            }
        }
        public Exclusion(Zwave device) : base(device)
        {
        }
        public override void Start()
        {
            Driver.RemoveNodeFromNetwork(true);
        }
        public override void Stop()
        {
            Driver.RemoveNodeFromNetwork(false);
        }
        public override void OnReceive(byte[] data)
        {
            // Frames shorter than six bytes carry no status byte and are ignored.
            if (data == null || data.Length < 6)
                return;

            var status = (NodeStatuses)data[5];

            UpdateProcedureStatus(EnumHelper.GetEnumDescription(status));
            if (status == NodeStatuses.LearnReady)
            {
                StartProcedureTimer();
            }
            else if (status == NodeStatuses.NodeFound)
            {
                ResetProcedureTimer(30000);
            }
            else if (status == NodeStatuses.AddingRemovingSlave || status == NodeStatuses.AddingRemovingController)
            {
                StopProcedureTimer();
                // The removed node's id sits at index 6; without that byte only the timer stops.
                if (data.Length < 7)
                    return;
                Driver.RemoveReceived(data[6]);
            }
            else if (status == NodeStatuses.Done)
            {
                StopProcedureTimer();
                ProcedureFinished();
            }
            else if (status == NodeStatuses.Failed)
            {
                // Failure stops the timer and switches remove mode off through Stop.
                StopProcedureTimer();
                Stop();
            }
        }
    }
}
