/*
 * Specialises AlarmBaseCluster with the refrigerator AlarmBitmap and adds one derived door-open
 * flag. The base class handles the alarm bitmap, and OnStateChanged is the hook that refreshes the
 * derived flag whenever State changes.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Bitmaps.RefrigeratorAlarm;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Application.HomeAppliances
{
    [Serializable]
    public class RefrigeratorAlarmCluster : AlarmBaseCluster<AlarmBitmap>
    {
        public RefrigeratorAlarmCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.RefrigeratorAlarm, "Refrigerator Alarm", attributeValueObjects) { }

        public RefrigeratorAlarmCluster() { }

        #region Properties

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        /// <summary>
        /// Computed from State on every read, so the property has no setter that could raise its
        /// own change notification.
        /// </summary>
        [NodeValue(DisplayName = "Alarm: Door Open", ReadOnly = true, Description = "The refrigerator door has been left open", Template = "Alert")]
        public bool IsDoorOpen => State.HasFlag(AlarmBitmap.DoorOpen);

        protected override void OnStateChanged()
        {
            // IsDoorOpen has no backing field, so without this forced notification listeners would
            // keep showing the old door state after the alarm bitmap changes.
            ForcePropertyChange(nameof(IsDoorOpen));
        }

        #endregion
    }
}
