/*
 * Drives node addition. Start and Stop switch the driver's add mode, and OnReceive reacts to the
 * status byte at index 5. A slave or controller frame records the new node's id and its
 * command-class bytes in fields, and those fields survive until Done. At Done the procedure
 * finishes and the node, created if unknown, is asked for protocol info with those classes.
 * ControllerChange inherits this handling.
 */
using System;
using System.Collections.Generic;
using RenriLia.Zwave.Common;
using RenriLia.Zwave;
using RenriLia.Zwave.Driver.Enums;
using BOSCommon.Helpers;

namespace RenriLia.Zwave.Procedures
{
    public class Inclusion : ProcedureBase
    {
        public override string ProcedureName
        {
            get
            {
                return "Inclusion";
            }
        }

        List<byte> mClasses;
        byte mNodeID;
        public Inclusion(Zwave device) : base(device)
        {

        }
        public override void Start()
        {
            Driver.AddNodeToNetwork(true);
        }
        public override void Stop()
        {
            Driver.AddNodeToNetwork(false);
        }
        public override void OnReceive(byte[] data)
        {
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
                ResetProcedureTimer(30000);
                if (data.Length < 8)
                    return;
                var newNodeID = data[6];
                // Index 7 is a length byte; the class bytes start at index 11, and there are
                // length minus 3 of them. For length 5, end is 13 and bytes 11 and 12 are taken.
                // Math.Min stops at the frame end, and a length below 3 yields no classes.
                var length = data[7];
                var classes = new List<byte>();
                int end = Math.Min(11 + length - 3, data.Length);
                for (int i = 11; i < end; i++)
                {
                    classes.Add(data[i]);
                }
                mNodeID = newNodeID;
                mClasses = classes;
            }
            else if (status == NodeStatuses.ProtocolDone)
            {
                StopProcedureTimer();
                // ProtocolDone only switches add mode off; the new node is handled when Done
                // arrives.
                Stop();
            }
            else if (status == NodeStatuses.Done)
            {
                StopProcedureTimer();
                ProcedureFinished();
                if (mNodeID != 0 && mClasses != null)
                    Device.FindOrCreateNode(mNodeID).GetNodeProtocolInfo(mClasses.ToArray());
            }
            else if (status == NodeStatuses.Failed)
            {
                StopProcedureTimer();
                Stop();
            }
        }
    }
}
