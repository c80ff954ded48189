/*
 * Reads and edits a device's association groups, with Value as the state all the parsers share.
 * Configuration sends a groupings request. That reply creates one AssociationGroupInfo per group,
 * numbered from 1, and requests each group's members. Each group report fills that group's node
 * list, possibly across several frames. Once Value reports itself complete, the info is handed to
 * the node and the class is marked configured.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BOSCommon.Helpers.Serialization;
using RenriLia.Zwave.Common;
using RenriLia.Zwave.Commands.Management.Settings;

namespace RenriLia.Zwave.Commands.Management
{
    [Serializable]
    public class Association : CommandClassInternal
    {
        #region Public Constructor

        public Association()
            : base()
        {
            // Starts with an empty AssociationInfo so the report parsers can write into Value
            // without checking it for null.
            Value = new AssociationInfo();
        }

        public Association(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            // Reads the key written by GetObjectData; both must use the same "Value" name.
            Value = (AssociationInfo)SerCheck.GetValue(info, "Value", typeof(AssociationInfo));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            base.GetObjectData(info, ctxt);
            info.AddValue("Value", Value);
        }

        #endregion

        #region Public Properties

        public override byte CommandClassId => (byte)CommandClasses.ASSOCIATION;

        public AssociationInfo Value
        {
            get { return mValue; }
            set { mValue = value; OnPropertyChanged("Value"); }
        }

        #endregion Public Properties

        #region Overriden Methods

        public override void ConfigureCommandClass()
        {
            // OnGroupingsReport is the handler for this request, and it sends all later group
            // requests.
            GetCommand(AssociationCmd.GroupingsGet, AssociationCmd.GroupingsReport, OnGroupingsReport);
        }

        public void GetGroup(int groupId)
        {
            // The payload is one group byte, so group IDs above 255 are truncated by the cast.
            GetCommand(AssociationCmd.Get, AssociationCmd.Report, OnReport, new[] { (byte)groupId });
        }

        public void AddAssociation(byte nodeid, byte groupId)
        {
            // The payload puts the group first and the node second, in the same order as Remove.
            SetCommand(AssociationCmd.Set, new[] { groupId, nodeid });
        }

        public void RemoveAssociation(byte nodeid, byte groupId)
        {
            SetCommand(AssociationCmd.Remove, new[] { groupId, nodeid });
        }

        public override void OnStatusReceived(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return;
            }

            // Byte 0 is the command identifier, and the two checks test different values, so at
            // most one parser runs.
            if (data[0] == (byte)AssociationCmd.GroupingsReport)
            {
                OnGroupingsReport(data);
            }

            if (data[0] == (byte)AssociationCmd.Report)
            {
                OnReport(data);
            }
        }

        #endregion Overriden Methods

        #region Event Handler Methods

        private enum AssociationCmd
        {
            Set = 0x01,
            Get = 0x02,
            Report = 0x03,
            Remove = 0x04,
            GroupingsGet = 0x05,
            GroupingsReport = 0x06,
        }

        private bool OnGroupingsReport(byte[] data)
        {
            if (data == null || data.Length < 2)
            {
                return false;
            }

            // Byte 1 is the group count; 3 creates groups 1, 2 and 3 and sends three Get requests,
            // replacing any earlier group list.
            Value.NumberOfGroups = data[1];
            Value.Groups = new List<AssociationGroupInfo>();
            for (int i = 0; i < Value.NumberOfGroups; i++)
            {
                var groupInfo = new AssociationGroupInfo(i + 1);
                Value.Groups.Add(groupInfo);
                GetGroup(groupInfo.ID);
            }
            return true;
        }

        private bool OnReport(byte[] data)
        {
            if (data == null || data.Length < 2)
            {
                return false;
            }

            int groupId = data[1];
            // Group IDs are 1-based, so ID n maps to list index n - 1.
            if (Value.Groups == null || groupId < 1 || groupId > Value.Groups.Count)
            {
                return false;
            }

            AssociationGroupInfo agi = Value.Groups[groupId - 1];
            if (agi == null)
            {
                return false;
            }
            // Bytes 2 and 3 hold the maximum associations and the reports still to follow; a
            // shorter report marks the group complete with no nodes.
            if (data.Length > 3)
            {
                int maxNodes = data[2];
                int reportsLeft = data[3];

                agi.MaxAssociations = maxNodes;
                if (maxNodes != 0)
                {
                    if (data.Length > 4)
                    {
                        // Node IDs start at byte 4: 03 02 05 00 07 09 gives group 2, maximum 5, no
                        // further reports and nodes 7 and 9. NumberOfAssocs counts only this
                        // frame's nodes.
                        int nodeCount = data.Length - 4;
                        agi.NumberOfAssocs = nodeCount;
                        // A zero counter means the previous frame ended a sequence, so the list
                        // starts fresh; otherwise nodes are appended. The counter sits on Value,
                        // not per group.
                        if (Value.LastNumOfReportsToFollow == 0)
                        {
                            agi.NodeItemList.Clear();
                        }

                        for (int d = 0; d < nodeCount; d++)
                        {
                            agi.NodeItemList.Add(new NodeItem(data[d + 4], 0));
                        }
                        Value.LastNumOfReportsToFollow = reportsLeft;
                        if (reportsLeft == 0)
                        {
                            agi.Complete = true;
                        }
                    }
                    else
                    {
                        agi.NodeItemList = new List<NodeItem>();
                        agi.Complete = true;
                    }
                }
                else
                {
                    agi.NodeItemList = new List<NodeItem>();
                    agi.Complete = true;
                }
            }
            else
            {
                agi.NodeItemList = new List<NodeItem>();
                agi.Complete = true;
            }

            // The report is accepted either way, but the hand-off waits until Value is complete.
            if (!Value.IsComplete)
            {
                return true;
            }

            Node.AssocValue = Value;
            SetConfigured();
            return true;
        }

        #endregion Event Handler Methods

        #region Fields

        private AssociationInfo mValue;

        #endregion Fields
    } 
}
