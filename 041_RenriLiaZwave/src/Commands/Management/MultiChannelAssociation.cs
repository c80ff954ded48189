/*
 * Builds the multi-channel association table for a node and stores it in the shared
 * AssociationInfo held in Value. A groupings report rebuilds Value.Groups and requests each group.
 * Each group report fills its group, possibly over several reports. Once every group is complete,
 * Value is copied to Node.MultiAssocValue and SetConfigured is called.
 */
namespace RenriLia.Zwave.Commands.Management
{
	using System;
	using System.Runtime.Serialization;

	using BOSCommon.Helpers.Serialization;
	using BOSCommon.Object.Attributes;

	using RenriLia.Zwave.Common;
	using RenriLia.Zwave.Commands.Management.Settings;

	[Serializable]
	public class MultiChannelAssociation : CommandClassInternal
	{
		#region Constants
		/// <summary>
		/// Separates plain node ids from node/channel pairs in a payload; OnReport splits incoming
		/// data on the same 0x00 byte.
		/// </summary>
		private const int MULTI_CHANNEL_ASSOCIATION_SET_MARKER = 0x00;
		#endregion

		#region Variables
		private AssociationInfo mValue;
		#endregion

		#region Constructors
		public MultiChannelAssociation()
		{
			Value = new AssociationInfo();
		}

		public MultiChannelAssociation(SerializationInfo info, StreamingContext ctxt)
			: base(info, ctxt)
		{
			Value = (AssociationInfo)SerCheck.GetValue(info, "Value", typeof(AssociationInfo));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
		{
			base.GetObjectData(info, ctxt);
			info.AddValue("Value", Value);
		}
		#endregion

		#region Enums
		private enum MultiChanneleAssociationCmd
		{
			Set = 0x01,
			Get = 0x02,
			Report = 0x03,
			Remove= 0x04,
			GroupingsGet= 0x05,
			GroupingsReport = 0x06,
		}
		#endregion

		#region Properties
		public override byte CommandClassId
		{
			get { return ((byte)ZWCommandClass.MultiChannelAssociation); } 
		}

		[SettingInfo]
		public AssociationInfo Value
		{
			get
			{
				return mValue;
			}
			set
			{
				mValue = value;
				OnPropertyChanged("Value");
			}
		}

		#endregion

		#region Methods

		public override void ConfigureCommandClass()
		{
			// Starts the chain: the groupings report triggers a Get for every group, and each of
			// those is answered through OnReport.
			GetCommand(
			   MultiChanneleAssociationCmd.GroupingsGet,
			   MultiChanneleAssociationCmd.GroupingsReport,
			   OnGroupingsReport);
		}

		public void GetGroup(int groupId)
		{
			GetCommand(
			   MultiChanneleAssociationCmd.Get,
			   MultiChanneleAssociationCmd.Report,
			   OnReport,
			   new[] { (byte)groupId });

		}

		public void AddAssociation(byte targetNode, byte group, byte channel)
		{
			// Example: node 12, group 2, channel 1 gives {2, 0x00, 12, 1}, which is an empty plain
			// node list followed by one node/channel pair.
			byte[] data = { group, MULTI_CHANNEL_ASSOCIATION_SET_MARKER, targetNode, channel };

			SetCommand(
			   MultiChanneleAssociationCmd.Set, data);
		}

		public void RemoveAssociation(byte nodeid, byte groupId, byte channel)
		{
			byte[] data = { groupId, MULTI_CHANNEL_ASSOCIATION_SET_MARKER, nodeid, channel };

			SetCommand(
			   MultiChanneleAssociationCmd.Remove, data);
		}

		public override void OnStatusReceived(byte[] data)
		{
			// data[0] holds the command id; any other command is ignored here.
			if ((byte)MultiChanneleAssociationCmd.GroupingsReport == data[0])
			{
				OnGroupingsReport(data);
			}
			else if ((byte)MultiChanneleAssociationCmd.Report == data[0])
			{
				OnReport(data);
			}
		}

		private bool OnGroupingsReport(byte[] data)
		{
			if (data.Length < 2)
				return false;

			Value.NumberOfGroups = data[1];

			// The list is replaced, not cleared, so groups from an earlier groupings report don't
			// linger; group ids start at 1 to match the groupId - 1 index in OnReport.
			Value.Groups = [];

			for (int i = 0; i < Value.NumberOfGroups; i++)
			{
				AssociationGroupInfo newInfo = new(i + 1);

				Value.Groups.Add(newInfo);

				GetGroup(newInfo.ID);
			}

			return true;
		}


		private bool OnReport(byte[] data)
		{
			// Response came too quick
			if (data.Length < 4)
				return false;

			int groupId = data[1];

			// Reports for a group that OnGroupingsReport did not create are dropped, since groupId
			// - 1 indexes Groups.
			if (groupId < 1 || Value.Groups == null || groupId > Value.Groups.Count)
				return false;

			int maxAssociations = data[2];
			int numOfReportsToFollow = data[3];
			AssociationGroupInfo agi = Value.Groups[groupId - 1];

			agi.MaxAssociations = maxAssociations;

			if (maxAssociations != 0)
			{
				if (data.Length > 4)
				{
					// This is the first reply
					if (Value.LastNumOfReportsToFollow == 0)
					{
						// A zero count left by the previous report means a new sequence, so old
						// members are dropped; later reports in the same sequence append to the
						// list.
						agi.NodeItemList.Clear();
					}

					bool pastMarker = false;

					// This command contains data about a speical association so don't parse until the special endpoint marker is passed
					for (int i = 0; i < data.Length - 4; i++)
					{
						// Example: payload bytes 7,8,0,9,2 yield (7,0) and (8,0), then the marker,
						// then (9,2); a lone trailing byte after the marker is skipped.
						if (data[i + 4] == 0x00)
						{
							pastMarker = true;
						}
						else if (!pastMarker)
						{
							agi.NodeItemList.Add(new NodeItem(data[i + 4], 0));
						}
						else if (i + 5 < data.Length) { 
							agi.NodeItemList.Add(new NodeItem(data[i + 4], data[i+5]));
							i++;
						}
					}

					// Remembered so the next report knows whether to append or start over.
					Value.LastNumOfReportsToFollow = numOfReportsToFollow;

					if (numOfReportsToFollow == 0)
						agi.Complete = true;
				}
				else
				{
					agi.NodeItemList = new();
					agi.Complete = true;
				}
			}
			else
			{
				agi.NodeItemList = new();
				agi.Complete = true;
			}

			// Partial results stay in Value but are not published until every group is Complete.
			if (!Value.IsComplete)
				return true;

			Node.MultiAssocValue = Value;
			SetConfigured();

			return true;
		}
		#endregion
	}
}
