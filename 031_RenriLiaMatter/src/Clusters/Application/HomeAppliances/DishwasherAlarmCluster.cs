using BOSCommon.Drivers.Matter;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Models.Bitmaps.DishwasherAlarm;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;
using BOSCommon.Node.Attributes;

namespace RenriLia.Matter.Clusters.Application.HomeAppliances
{
	/// <summary>
	/// Indicates an alarm condition specific to a dishwasher.
	/// </summary>
	[Serializable]
	public class DishwasherAlarmCluster : AlarmBaseCluster<AlarmBitmap>
	{
		public DishwasherAlarmCluster() : base()
		{

		}

		public DishwasherAlarmCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.DishwasherAlarm, "Dishwasher Alarm", attributeValueObjects)
		{

		}

		/// <summary>
		/// The Matter cluster revision the BOS driver currently supports.
		/// </summary>
		[NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
		public override ushort BOSSupportedClusterRevision
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// Gets whether water inflow has failed.
		/// </summary>
		[NodeValue(DisplayName = "Alarm: Inflow Error", ReadOnly = true, Description = "Water inflow to the dishwasher has failed", Template = "Alert")]
		public bool IsInflowError
		{
			get
			{
				// Each alert is worked out from State on every read and is not stored, so it is
				// correct only when the change is raised in OnStateChanged.
				return State.HasFlag(AlarmBitmap.InflowError);
			}
		}

		/// <summary>
		/// Gets whether the dishwasher has failed to drain.
		/// </summary>
		[NodeValue(DisplayName = "Alarm: Drain Error", ReadOnly = true, Description = "The dishwasher has failed to drain", Template = "Alert")]
		public bool IsDrainError
		{
			get
			{
				return State.HasFlag(AlarmBitmap.DrainError);
			}
		}

		/// <summary>
		/// Gets whether the dishwasher door is not closed correctly.
		/// </summary>
		[NodeValue(DisplayName = "Alarm: Door Error", ReadOnly = true, Description = "The dishwasher door is not closed correctly", Template = "Alert")]
		public bool IsDoorError
		{
			get
			{
				return State.HasFlag(AlarmBitmap.DoorError);
			}
		}

		/// <summary>
		/// Gets whether the water temperature is below the required range.
		/// </summary>
		[NodeValue(DisplayName = "Alarm: Temperature Too Low", ReadOnly = true, Description = "The water temperature is below the required range", Template = "Alert")]
		public bool IsTempTooLow
		{
			get
			{
				return State.HasFlag(AlarmBitmap.TempTooLow);
			}
		}

		/// <summary>
		/// Gets whether the water temperature is above the required range.
		/// </summary>
		[NodeValue(DisplayName = "Alarm: Temperature Too High", ReadOnly = true, Description = "The water temperature is above the required range", Template = "Alert")]
		public bool IsTempTooHigh
		{
			get
			{
				return State.HasFlag(AlarmBitmap.TempTooHigh);
			}
		}

		/// <summary>
		/// Gets whether the water level is incorrect.
		/// </summary>
		[NodeValue(DisplayName = "Alarm: Water Level Error", ReadOnly = true, Description = "The water level in the dishwasher is incorrect", Template = "Alert")]
		public bool IsWaterLevelError
		{
			get
			{
				return State.HasFlag(AlarmBitmap.WaterLevelError);
			}
		}

		/// <summary>
		/// The base calls this after State changes. A new alarm property must be added here too, or
		/// its alert stays stale in the views.
		/// </summary>
		protected override void OnStateChanged()
		{
			ForcePropertyChange(nameof(IsInflowError));
			ForcePropertyChange(nameof(IsDrainError));
			ForcePropertyChange(nameof(IsDoorError));
			ForcePropertyChange(nameof(IsTempTooLow));
			ForcePropertyChange(nameof(IsTempTooHigh));
			ForcePropertyChange(nameof(IsWaterLevelError));
		}
	}
}
