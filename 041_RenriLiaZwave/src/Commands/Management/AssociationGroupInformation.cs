/*
 * Queries a node's association group information: configuring sends an info get for group 0. The
 * info report, whether it answers that request or arrives through OnStatusReceived, walks the
 * reported group entries, asks for a group name and marks the class configured. Name reports take
 * the same two routes and are decoded into a string. The class counts as configured only once an
 * info report of at least two bytes has arrived.
 */
using RenriLia.Zwave.Common;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Zwave.Commands.Management
{
    [Serializable]
    public class AssociationGroupInformation : CommandClassInternal
    {
        public AssociationGroupInformation()
        {
        }
        public AssociationGroupInformation(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        ///  Enumeration for the Association Group Information Command Class
        /// </summary>
        private enum AssociationInfoCmd : int
        {
            /// <summary>
            /// These values are sent as request and expected-reply codes, and OnStatusReceived
            /// matches data[0] against the two report codes.
            /// </summary>
            GetName = 0x01,
            NameReport = 0x02,
            InfoGet = 0x03,
            InfoReport = 0x04,
            GetCommandList = 0x05,
            CommandListReport = 0x06,
        }

        /// <summary>
        /// Returns the Command Class Id
        /// </summary>
        public override byte CommandClassId { get { return 0x59; } }
        /// <summary>
        /// Parses the message buffer and updates the settings accordingly
        /// </summary>
        /// <param name="data">Message Buffer</param>

        public override void OnStatusReceived(byte[] data)
        {
            // Empty or missing buffers are dropped because data[0] holds the command code that
            // picks the handler; codes other than the two reports are ignored.
            if (data == null || data.Length == 0)
                return;

            switch (data[0])
            {
                case (int)AssociationInfoCmd.InfoReport:
                    OnInfoReport(data);
                    break;

                case (int)AssociationInfoCmd.NameReport:
                    OnNameReport(data);
                    break;
            }
        }

        public override void ConfigureCommandClass()
        {
            // Two parameter bytes follow the command: the flags byte and the group id, here group
            // 0.
            var parameters = new byte[2];
            parameters[0] = 0x40;// Flags
            parameters[1] = 0x00;// Group ID    

            GetCommand(AssociationInfoCmd.InfoGet, AssociationInfoCmd.InfoReport, OnInfoReport, parameters);
        }

        /// <summary>
        /// Gets the Supported Groups
        /// </summary>
        /// <param name="data">MessageBuffer</param>
        /// <returns>True when message received valid</returns>
        private bool OnInfoReport(byte[] data)
        {
            if (data == null || data.Length < 2)
                return false;

            // The group count is the low six bits of data[1]; for example 0x83 yields 3.
            int groupCount = data[1] & 0x3f;

            for (int groupId = 0; groupId < groupCount; groupId++)
            {
                // The start index advances by one per group: group 0 reads from data[2], group 1
                // from data[3].
                int index = groupId + 2;
                // Stops before any read would pass the end of the buffer, since the entry reads
                // reach index + 6.
                if (index + 6 >= data.Length)
                    break;
                byte reportGroup = data[index];
                byte nodeCount = data[index + 1];
                byte profile1 = data[index + 2];
                byte profile2 = data[index + 3];
                byte eventCode1 = data[index + 4];
                byte eventCode2 = data[index + 5];
                byte nameLen = data[index + 6];
            }

            // Get Group Name
            GetName(2);

            // Runs even when the loop breaks early; any info report of two or more bytes counts as
            // success.
            SetConfigured();
            return true;
        }

        /// <summary>
        /// Requests the name of an association group
        /// </summary>
        /// <param name="groupId">Group Id</param>
        private void GetName(int groupId)
        {
            // The group id is sent as a single byte, so ids above 255 wrap; the reply goes to
            // OnNameReport.
            GetCommand(AssociationInfoCmd.GetName, AssociationInfoCmd.NameReport, OnNameReport, [(byte)groupId]);
        }

        private bool OnNameReport(byte[] data)
        {
            // A name report needs the command byte, the group id and the name length.
            if (data == null || data.Length < 3)
                return false;

            int groupId = data[1];
            byte nameLen = data[2];
            string name = "";

            // Bytes from data[3] onward become one char each, stopping at nameLen or at the end of
            // the buffer, so a short buffer yields a shorter name rather than an exception.
            for (int i = 0; i < nameLen && i + 3 < data.Length; i++)
            {
                name += (char)data[i + 3];
            }

            return true;
        }
    }
}
