/*
 * Holds association state gathered from multi-channel association reports, saved through
 * ISerializable under three keys that the constructor reads back in the same order. IsComplete
 * tells the command class when every group has reported. ManufacturerSpecificData is a separate
 * holder for three ids.
 */
namespace RenriLia.Zwave.Commands.Management.Settings
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.Serialization;

	using BOSCommon.Helpers.Serialization;

	[Serializable]
	public class AssociationInfo : ISerializable
	{
		#region Constructors
		public AssociationInfo()
		{
		}

		public AssociationInfo(SerializationInfo info, StreamingContext context)
		{
			// An exception stops reading at that key, leaving it and later members at their
			// defaults, with Groups as the empty list from its initializer.
			try
			{
				NumberOfGroups = (int)SerCheck.GetValue(info, "NumberOfGroups", typeof(int));
				LastNumOfReportsToFollow = (int)SerCheck.GetValue(info, "LastNumOfReportsToFollow", typeof(int));
				Groups = (List<AssociationGroupInfo>)SerCheck.GetValue(info, "Groups", typeof(List<AssociationGroupInfo>));
			}
			catch (Exception)
			{
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Method to implement the ISerializable interface
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("NumberOfGroups", NumberOfGroups);
			info.AddValue("LastNumOfReportsToFollow", LastNumOfReportsToFollow);
			info.AddValue("Groups", Groups);
		}
		#endregion

		#region Properties
		public int NumberOfGroups
		{
			get;
			set;
		}

		/// <summary>
		/// Further reports still expected for the group being parsed; zero means the next report
		/// starts a fresh member list.
		/// </summary>
		public int LastNumOfReportsToFollow
		{
			get;
			set;
		}

		public List<AssociationGroupInfo> Groups
		{
			get;
			set;
		} = [];

		public bool IsComplete
		{
			get
			{
				// An empty list gives false, so having no groups never counts as complete.
				if (Groups.Count > 0)
					return Groups.All(x => x.Complete);

				return false;
			}
		}
		#endregion

		#region ToString
		public override string ToString()
		{
			return NumberOfGroups.ToString();
		}
		#endregion
	}

	[Serializable]
	public class ManufacturerSpecificData
	{
		public int ManufacturerId { get; set; }

		public int ProductType { get; set; }

		public int ProductID { get; set; }

		#region ToString
		public override string ToString()
		{
			return ManufacturerId + " " + ProductType + " " + ProductID;
		}
		#endregion
	}
}
