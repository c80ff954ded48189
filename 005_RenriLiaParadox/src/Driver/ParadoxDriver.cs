/*
 * Drives a security panel over a serial port using ASCII lines that end in a carriage return. Each
 * outgoing command is a two-letter code, usually followed by a zero-padded three-digit number, and
 * is queued as a ParadoxQueueItem. GetReadItems supplies a status poll for every configured
 * partition and zone. Incoming bytes are split into lines by the LineParser set in Start.
 * ParseReceivedData then picks a branch by each line's prefix and forwards the numbers and text to
 * the matching Partition or Zone objects held by the Paradox device. A line that parses without an
 * exception also acknowledges the last sent ParadoxQueueItem, whatever its content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Parsers;
using BOSCommon.Log.Data;
using RenriLia.Paradox.Driver.Common;

namespace RenriLia.Paradox.Driver
{
    public sealed class ParadoxDriver : BOSSerialClient
    {
        /// <summary>
        /// The device configuration passed to the constructor; it supplies the serial port settings
        /// and owns the Partition and Zone lists that every handler below searches.
        /// </summary>
        private readonly Paradox mDevice;

        public IEnumerable<Partition> Partitions => mDevice.Partitions;

        public IEnumerable<Zone> Zones => mDevice.Zones;

        /// <summary>
        /// Asks the base client to show debug traffic as hex.
        /// </summary>
        public override DebugType DebugEncoding => DebugType.Hex;

        public override int ReadDelay => 100;

        /// <summary>
        /// Turns on the base client's cyclical reads; GetReadItems supplies the poll items for
        /// them.
        /// </summary>
        public override bool CyclicalRead => true;

        public ParadoxDriver(Paradox device)
            : base(device, device.COMPort, device.BaudRate)
        {
            mDevice = device;
        }

        public override void Start()
        {
            // Splits incoming bytes at 0x0D, the carriage return that ParadoxQueueItem appends to
            // each outgoing command, so replies are handled as whole lines.
            Parser = new LineParser(new byte[] { 0x0D });

            // No handshake is sent; the link is reported as up as soon as the parser is in place.
            ConnectionEstablished();
        }

        public override void Stop()
        {
            
        }

        public override void OnReceive(byte[] data)
        {
            ParseReceivedData(data);
        }


        /// <summary>
        /// Decodes one received line with Encoding.Default, trims surrounding whitespace, then
        /// dispatches on the leading letters. The checks run in order, so the first matching prefix
        /// wins. UL and PGM replies marked &amp;ok are accepted with no action, but matching them
        /// still stops the later branches from testing the line. AA, AQ and AD replies that carry
        /// neither marker match no branch.
        /// </summary>
        private void ParseReceivedData(byte[] received)
        {
            string data = Encoding.Default.GetString(received).Trim();

            // Command replies are told apart by an &ok or &fail marker anywhere in the line;
            // failures are logged as received text before any branch runs.
            bool BOT300Ok = data.Contains("&ok");
            bool BOT300Fail = data.Contains("&fail");
            if (BOT300Fail)
            {
                mDevice.WriteDebug(DebugLogSourceType.Receive, data);
            }

            if (data.StartsWith("RA"))
            {
                // Fixed layout: two command letters, a three-digit number at index 2 to 4, then
                // the status text from index 5. For example, a line starting RA001 gives partition
                // 1. A number field that is not all digits makes int.Parse throw, and the
                // acknowledgement at the end is then not reached.
                string partitionNo = data.Substring(2, 3);
                string partitionStatus = data.Substring(5);

                OnPartitionStatus((int.Parse(partitionNo)), partitionStatus);
            }
            else if (data.StartsWith("RZ"))
            {
                string zoneNo = data.Substring(2, 3);
                string zoneStatus = data.Substring(5);

                OnZoneStatus((int.Parse(zoneNo)), zoneStatus);
            }
            else if (data.StartsWith("ZL"))
            {
                string zoneNo = data.Substring(2, 3);
                string description = data.Substring(5);

                OnZoneLabel((int.Parse(zoneNo)), description);
            }
            else if (data.StartsWith("AL"))
            {
                string partitionNo = data.Substring(2, 3);
                string description = data.Substring(5);

                OnPartitionLabel((int.Parse(partitionNo)), description);
            }
            else if (data.StartsWith("UL") && BOT300Ok)
            {
            }
            else if ((data.StartsWith("AA") || data.StartsWith("AQ")) && BOT300Ok)
            {
                // Arm (AA) and quick arm (AQ) replies both go to OnPartitionArm when marked &ok.
                // The same prefixes marked &fail go to OnArmFail below. In both cases only the
                // three digits after the prefix are read.
                string partitionId = data.Substring(2, 3);
              

                OnPartitionArm((int.Parse(partitionId)));
            }
            else if ((data.StartsWith("AA") || data.StartsWith("AQ")) && BOT300Fail)
            {
                string partitionId = data.Substring(2, 3);
               

              OnArmFail((int.Parse(partitionId)));
            }
            else if (data.StartsWith("AD") && BOT300Ok)
            {
                // Disarm replies follow the same &ok and &fail split as arming.
                string partitionId = data.Substring(2, 3);
               

                OnPartitionDisarm((int.Parse(partitionId)));
            }
            else if (data.StartsWith("AD") && BOT300Fail)
            {
                string partitionId = data.Substring(2, 3);
               

                OnDisarmFail((int.Parse(partitionId)));
            }
            else if (data.StartsWith("PGM") && BOT300Ok)
            {
            }
            else if (data.StartsWith("G"))
            {
                // Event lines use fixed columns: group at index 1 to 3, event at 5 to 7 and area
                // at 9 to 11, with the characters at index 4 and 8 skipped. For example, digits
                // 012, 034 and 005 in those columns give group 12, event 34 and area 5. The group
                // number is cast straight to EventGroup, so a value with no named member still
                // passes through.
                Data.EventGroup eventGroup = (Data.EventGroup)int.Parse(data.Substring(1, 3));
                int eventNumber = int.Parse(data.Substring(5, 3));
                int areaNumber = int.Parse(data.Substring(9, 3));
                // The event is logged first and then broadcast to every partition and zone.
                LogMessage(eventGroup, eventNumber, areaNumber);

                OnSystemEvent(eventGroup, eventNumber, areaNumber);
            }

            // Runs for every line that reached this point, recognised or not, so any reply
            // acknowledges the item held in LastPacket.
            if (LastPacket is ParadoxQueueItem item)
                item.CheckResponse(data);
        }


        /// <summary>
        /// Builds a readable log line for an event. The switch decides what the event number means
        /// for this group: either a user, keyswitch, door, zone or other index, or a value cast to
        /// a group-specific enum so that its member name is printed. Groups not listed leave logMsg
        /// empty, and nothing is written. A cast value with no matching enum member prints as its
        /// number.
        /// </summary>
        private void LogMessage(Data.EventGroup eventGroup, int eventNumber, int areaNumber)
        {
            string logMsg = "";
            switch (eventGroup)
            {
                case Data.EventGroup.UserCodeEnteredOnKeypad:
                case Data.EventGroup.ArmingWithMaster:
                case Data.EventGroup.ArmingWithUserCode:
                case Data.EventGroup.DisarmWithMaster:
                case Data.EventGroup.DisarmWithUserCode:
                case Data.EventGroup.DisarmAfterAlarmWithMaster:
                case Data.EventGroup.DisarmAfterAlarmWithUserCode:
                case Data.EventGroup.AlarmCancelledWithMaster:
                case Data.EventGroup.AlarmCancelledWithUserCode:
                case Data.EventGroup.EarlyToDisarmByUser:
                case Data.EventGroup.LateToDisarmByUser:
                case Data.EventGroup.DuressAlarmByUser:
                case Data.EventGroup.EarlyToArmByUser:
                case Data.EventGroup.LateToArmByUser:
                case Data.EventGroup.AccessGrantedToUser:
                case Data.EventGroup.AccessDeniedToUser:
                    logMsg = $"{eventGroup} User Code: {eventNumber}";
                    break;
                case Data.EventGroup.ArmingWithKeySwitch:
                case Data.EventGroup.DisarmWithKeyswitch:
                case Data.EventGroup.DisarmAfterAlarmWithKeyswitch:
                case Data.EventGroup.AlarmCanceledWithKeyswitch:
                    logMsg = $"{eventGroup} Keyswitch Number: {eventNumber}";
                    break;
                case Data.EventGroup.RequestToExit:
                case Data.EventGroup.AccessDenied:
                case Data.EventGroup.DoorLeftOpenAlarm:
                case Data.EventGroup.DoorForcedAlarm:
                case Data.EventGroup.DoorLeftOpenRestore:
                case Data.EventGroup.DoorForceOpenRestore:
                case Data.EventGroup.IntelizoneTriggered:
                    logMsg = $"{eventGroup} Door Number: {eventNumber}";
                    break;
                case Data.EventGroup.SpecialTamper:
                    logMsg = $"{eventGroup} Keypad Lockout: {eventNumber}";
                    break;
                case Data.EventGroup.BypassProgrammingAccess:
                    // Event number 0 means one-touch bypass programming; any other number is a
                    // user code.
                    logMsg = eventNumber == 0 ? $"{eventGroup} One-Touch Bypass Programming" : $"{eventGroup} User Code: {eventNumber}";
                    break;
                case Data.EventGroup.FailToCommunicateOnTelephoneNumber:
                    logMsg = $"{eventGroup} Telephone Number: {eventNumber}";
                    break;
                case Data.EventGroup.UtilityKey:
                    logMsg = $"{eventGroup} Utility Key: {eventNumber}";
                    break;
                case Data.EventGroup.ModuleManuallyRemovedFromCombus:
                    logMsg = $"{eventGroup} Module: {eventNumber}";
                    break;
                case Data.EventGroup.UserAccessOnDoor:
                    logMsg = $"{(Data.NonReportableEvent)eventNumber}";
                    break;
                case Data.EventGroup.NonReportableEvent:
                    logMsg = $"{(Data.EventGroup)eventNumber}";
                    break;
                case Data.EventGroup.SpecialArming:
                    logMsg = $"{(Data.SpecialArming)eventNumber} ";
                    break;
                case Data.EventGroup.SpecialDisarmEvents:
                    logMsg = $"{(Data.SpecialDisarmEvents)eventNumber}";
                    break;
                case Data.EventGroup.SpecialAlarm:
                    logMsg = $"{(Data.SpecialAlarm)eventNumber}";
                    break;
                case Data.EventGroup.TroubleEvent:
                    logMsg = $"{(Data.TroubleEvent)eventNumber}";
                    break;
                case Data.EventGroup.TroubleRestore:
                    logMsg = $"{(Data.TroubleRestore)eventNumber}";
                    break;
                case Data.EventGroup.ModuleTrouble:
                    logMsg = $"{(Data.ModuleTrouble)eventNumber}";
                    break;
                case Data.EventGroup.ModuleTroubleRestore:
                    logMsg = $"{(Data.ModuleTroubleRestore)eventNumber}";
                    break;
                case Data.EventGroup.SpecialEvents:
                    logMsg = $"{(Data.SpecialEvents)eventNumber}";
                    break;
                case Data.EventGroup.ZoneOk:
                case Data.EventGroup.ZoneOpen:
                case Data.EventGroup.ZoneTampered:
                case Data.EventGroup.ZoneInFireLoopTrouble:
                case Data.EventGroup.TxDelayZoneAlarm:
                case Data.EventGroup.ZoneBypassed:
                case Data.EventGroup.ZoneInAlarm:
                case Data.EventGroup.FireAlarm:
                case Data.EventGroup.ZoneAlarmRestore:
                case Data.EventGroup.FireAlarmRestore:
                case Data.EventGroup.ZoneShutdown:
                case Data.EventGroup.ZoneTamper:
                case Data.EventGroup.ZoneTamperRestore:
                case Data.EventGroup.LowBatteryOnZone:
                case Data.EventGroup.ZoneSupervisionTrouble:
                case Data.EventGroup.LowBatteryOnZoneRestored:
                case Data.EventGroup.ZoneSupervisionTroubleRestored:
                    logMsg = $"{eventGroup} Zone {eventNumber}";
                    break;
                case Data.EventGroup.NewModuleAssignedOnCombus:
                    logMsg = $"{eventGroup} ID {eventNumber}";
                    break;
                case Data.EventGroup.Status1:
                    logMsg = $"{eventGroup} {(Data.Status1)eventNumber}";
                    break;
                case Data.EventGroup.Status2:
                    logMsg = $"{eventGroup} {(Data.Status2)eventNumber}";
                    break;
                case Data.EventGroup.Status3:
                    logMsg = $"{eventGroup} {(Data.Status3)eventNumber}";
                    break;
            }
            // Each written entry is prefixed with the area number taken from the event line.
            if (logMsg != "")
                mDevice.WriteDebug(DebugLogSourceType.Receive, $"Area {areaNumber} {logMsg}");
        }
        /// <summary>
        /// Builds a fresh poll list on each call: one RA status request per partition, then one RZ
        /// request per zone, each number zero-padded to three digits. For example, partition 7
        /// becomes RA007. The Cast types the list as QueueItem so that the zone items can be
        /// appended to it. With no partitions and no zones, the list is empty.
        /// </summary>
        public override List<QueueItem> GetReadItems()
        {
            var readItems = Partitions
                .Select(part => $"RA{part.PartitionNumber:000}")
                .Select(data => new ParadoxQueueItem("GetAreaStatus", data))
                .Cast<QueueItem>()
                .ToList();

            readItems.AddRange(
                Zones
                    .Select(zone => $"RZ{zone.ZoneNumber:000}")
                    .Select(data => new ParadoxQueueItem("GetZoneStatus", data)));

            return readItems;
        }

        /// <summary>
        /// Each command sender formats the id with at least three digits: 5 becomes VO005, and
        /// values over 999 keep all their digits. It only queues the command; the reply is handled
        /// in ParseReceivedData.
        /// </summary>
        public void OpenVirtualInput(int inputId)
        {
            var data = $"VO{inputId:000}";
            Enqueue(new ParadoxQueueItem("OpenVirtualInput", data));
        }
        public void CloseVirtualInput(int inputId)
        {
            var data = $"VC{inputId:000}";
            Enqueue(new ParadoxQueueItem("CloseVirtualInput", data));
        }
        public void GetZoneLabel(int zoneId)
        {
            var data = $"ZL{zoneId:000}";
            Enqueue(new ParadoxQueueItem("GetZoneLabel", data));
        }
        public void GetPartitionLabel(int areaId)
        {
            var data = $"AL{areaId:000}";
            Enqueue(new ParadoxQueueItem("GetAreaLabel", data));
        }
        public void GetUserLabel(int userId)
        {
            var data = $"UL{userId:000}";
            Enqueue(new ParadoxQueueItem("GetUserLabel", data));
        }
        /// <summary>
        /// The code is padded with spaces to six characters, and longer codes are kept whole. The
        /// arm type is inserted as the single character whose code is its enum value. For area 2
        /// and code 1234, the line is AA002, then the type character, then 1234 followed by two
        /// spaces.
        /// </summary>
        public void ArmPartition(int areaId, Data.ArmType armType, string armCode)
        {
            armCode = armCode.PadRight(6);
            string data = $"AA{areaId:000}{(char)armType}{armCode}";
            Enqueue(new ParadoxQueueItem("ArmArea", data));
        }

        /// <summary>
        /// Quick arm sends the arm type but no user code.
        /// </summary>
        public void QuickArmPartition(int areaId, Data.ArmType armType)
        {
            var data = $"AQ{areaId:000}{(char)armType}";
            Enqueue(new ParadoxQueueItem("QuickArmArea", data));
        }
        /// <summary>
        /// The code is appended as given, without padding.
        /// </summary>
        public void DisarmPartition(int areaId, string armCode)
        {
            var data = $"AD{areaId:000}{armCode}";
            Enqueue(new ParadoxQueueItem("DisarmArea", data));
        }

  
        public void EmergencyPanic(int areaId)
        {
            var data = $"PE{areaId:000}";
            Enqueue(new ParadoxQueueItem("EmergencyPanic", data));
        }

        public void MedicalPanic(int areaId)
        {
            var data = $"PM{areaId:000}";
            Enqueue(new ParadoxQueueItem("MedicalPanic", data));
        }

        public void FirePanic(int areaId)
        {
            var data = $"PF{areaId:000}";
            Enqueue(new ParadoxQueueItem("FirePanic", data));
        }
        public void SmokeReset(int areaId)
        {
            var data = $"SR{areaId:000}";
            Enqueue(new ParadoxQueueItem("SmokeReset", data));
        }
        public void UtilityKey(int keyId)
        {
            var data = $"UK{keyId:000}";
            Enqueue(new ParadoxQueueItem("UtilityKey", data));
        }

        /// <summary>
        /// Each handler below looks up objects by number. Every object with a matching number is
        /// called, and a number with no match is ignored.
        /// </summary>
        internal void OnZoneStatus(int zoneId, string data)
        {
            foreach (var zone in Zones.Where(x => x.ZoneNumber == zoneId))
            {
                zone.OnStatusRequest(zoneId, data);
            }
        }
        /// <summary>
        /// The label text from the reply becomes the new name of the zone's host.
        /// </summary>
        internal void OnZoneLabel(int zoneId, string data)
        {
            foreach (var zone in Zones.Where(x => x.ZoneNumber == zoneId))
            {
                zone.Host.Rename(data);
            }
        }
        /// <summary>
        /// The label text from the reply becomes the new name of the partition's host.
        /// </summary>
        internal void OnPartitionLabel(int partitionId, string data)
        {
            foreach (var partition in Partitions.Where(x => x.PartitionNumber == partitionId))
            {
                partition.Host.Rename(data);
            }
        }
        internal void OnPartitionStatus(int partitionId, string data)
        {
            foreach (var partition in Partitions.Where(x => x.PartitionNumber == partitionId))
            {
                partition.OnStatusRequest(partitionId, data);
            }
        }

        internal void OnPartitionArm(int partitionId)
        {
            foreach (var partition in Partitions.Where(x => x.PartitionNumber == partitionId))
            {
                partition.OnArmed();
            }
        }
        internal void OnPartitionDisarm(int partitionId)
        {
            foreach (var partition in Partitions.Where(x => x.PartitionNumber == partitionId))
            {
                partition.OnDisarmed();
            }
        }
        internal void OnSmokeReset(int partitionId)
        {
            foreach (var partition in Partitions.Where(x => x.PartitionNumber == partitionId))
            {
                partition.OnDisarmed();
            }
        }
        /// <summary>
        /// Unlike the other handlers, this one does not filter by area: every partition and zone
        /// receives the event and decides for itself whether it applies.
        /// </summary>
        internal void OnSystemEvent(Data.EventGroup eventGroup, int eventNumber, int areaNumber)
        {
            foreach (var partition in Partitions)
            {
                partition.OnSystemEventReceived(eventGroup, eventNumber, areaNumber);
            }
            foreach (var zone in Zones)
            {
                zone.OnSystemEventReceived(eventGroup, eventNumber, areaNumber);
            }
        }
        /// <summary>
        /// Arm failure and disarm failure both reach the partition as the same OnFail call.
        /// </summary>
        internal void OnArmFail(int partitionId)
        {
            foreach (var partition in Partitions.Where(x => x.PartitionNumber == partitionId))
            {
                partition.OnFail();
            }
        }
        internal void OnDisarmFail(int partitionId)
        {
            foreach (var partition in Partitions.Where(x => x.PartitionNumber == partitionId))
            {
                partition.OnFail();
            }
        }
    }
}
