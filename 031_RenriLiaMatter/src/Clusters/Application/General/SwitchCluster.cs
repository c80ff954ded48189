/*
 * Tracks a Matter switch's configuration and its most recent interaction for the node UI. Fixed
 * facts, such as the position count and the multi-press limit, arrive as attributes through
 * SetAttributeCore. Presses, releases and latch changes arrive as events through HandleEvent.
 * HandleEvent reads each payload and rewrites LastEvent and LastEventPosition, and, depending on
 * the event, IsPressed and PressCount. Which values the UI shows depends on the FeatureMap bits,
 * read through SupportedFeatures and exposed as the SupportsMomentarySwitch and SupportsMultiPress
 * filter flags.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Events.Switch;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.General;

[Serializable()]
public class SwitchCluster : ClusterBase
{
    /// <summary>
    /// Event-driven state: LastEventPosition, PressCount and IsPressed change only in HandleEvent.
    /// </summary>
    private byte lastEventPosition;
    private byte pressCount;
    private bool isPressed;
    /// <summary>
    /// Attribute-driven state: these change only in SetAttributeCore.
    /// </summary>
    private byte numberOfPositions;
    private byte currentPosition;
    private byte multiPressMax;

    private Features SupportedFeatures => (Features)FeatureMap;

    /// <summary>
    /// Shows "None" until the first event with a readable payload arrives.
    /// </summary>
    private string lastEvent = "None";

    public SwitchCluster(List<AttributeValueObject> attributeValueObjects) : base((ClusterId)0b00111011, "Switch", attributeValueObjects)
    {
    }

    public SwitchCluster() : base()
    {
    }

    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 2;

    [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
    public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

    [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Application;

    [NodeSetting(DisplayName = "Switch Type", ReadOnly = true, Description = "Type of switch (Latching or Momentary)")]
    public string SwitchType
    {
        get
        {
            // LS is tested before MS. A FeatureMap of 0x3 reports "Latching", 0x12 reports
            // "Momentary", and 0x20 alone reports "Unknown".
            if (SupportedFeatures.HasFlag(Features.LS))
            {
                return "Latching";
            }
            else if (SupportedFeatures.HasFlag(Features.MS))
            {
                return "Momentary";
            }
            else
            {
                return "Unknown";
            }
        }
    }

    [NodeSetting(Hidden = true)]
    public bool SupportsMomentarySwitch => SupportedFeatures.HasFlag(Features.MS);

    [NodeSetting(Hidden = true)]
    public bool SupportsMultiPress => SupportedFeatures.HasFlag(Features.MSM);

    [NodeValue(DisplayName = "Last Event", ReadOnly = true, Description = "Last switch event that occurred")]
    public string LastEvent
    {
        get => lastEvent;
        set
        {
            lastEvent = value;
            OnPropertyChanged(nameof(LastEvent));
        }
    }

    [NodeValue(DisplayName = "Last Event Position", ReadOnly = true, Description = "Position of the switch when the last event occurred", Template = "Label")]
    public byte LastEventPosition
    {
        get => lastEventPosition;
        set
        {
            lastEventPosition = value;
            OnPropertyChanged(nameof(LastEventPosition));
        }
    }

    /// <summary>
    /// Only the two multi-press events write this, so between sequences it keeps the last count.
    /// </summary>
    [NodeValue(DisplayName = "Press Count", ReadOnly = true, Description = "Number of presses in the last multi-press sequence", FilterPropertyName = nameof(SupportsMultiPress), FilterPropertyValue = true, Template = "Label")]
    public byte PressCount
    {
        get => pressCount;
        set
        {
            pressCount = value;
            OnPropertyChanged(nameof(PressCount));
        }
    }

    /// <summary>
    /// Set true only by InitialPress. It is cleared by ShortRelease, LongRelease and
    /// MultiPressComplete, and LongPress and MultiPressOngoing leave it alone.
    /// </summary>
    [NodeValue(DisplayName = "Is Pressed", ReadOnly = true, Description = "Indicates if the switch is currently pressed (for momentary switches)", FilterPropertyName = nameof(SupportsMomentarySwitch), FilterPropertyValue = true, Template = "Label")]
    public bool IsPressed
    {
        get => isPressed;
        set
        {
            isPressed = value;
            OnPropertyChanged(nameof(IsPressed));
        }
    }

    [NodeSetting(DisplayName = "Number of Positions", ReadOnly = true, Description = "Total number of positions for a latching switch, or 2 for a momentary switch")]
    public byte NumberOfPositions
    {
        get => numberOfPositions;
        set
        {
            numberOfPositions = value;
            OnPropertyChanged(nameof(NumberOfPositions));
        }
    }

    /// <summary>
    /// Updated only by attribute reports. Events update LastEventPosition instead.
    /// </summary>
    [NodeValue(DisplayName = "Current Position", ReadOnly = true, Description = "Current switch position (0 to NumberOfPositions-1)", Template = "Label")]
    public byte CurrentPosition
    {
        get => currentPosition;
        set
        {
            currentPosition = value;
            OnPropertyChanged(nameof(CurrentPosition));
        }
    }

    [NodeSetting(DisplayName = "Multi Press Max", ReadOnly = true, Description = "Maximum number of presses the switch can detect for multi-press", FilterPropertyName = nameof(SupportsMultiPress), FilterPropertyValue = true)]
    public byte MultiPressMax
    {
        get => multiPressMax;
        set
        {
            multiPressMax = value;
            OnPropertyChanged(nameof(MultiPressMax));
        }
    }

    #region Attributes and events.

    /// <summary>
    /// Implicit ids 0 to 2, in declaration order, are compared with incoming attribute ids.
    /// </summary>
    private enum AttributeId
    {
        NumberOfPositions,
        CurrentPosition,
        MultiPressMax,
    }

    #region Event

    /// <summary>
    /// Implicit ids 0 to 6, in declaration order. Reordering members would send payloads to the
    /// wrong event type.
    /// </summary>
    private enum EventId
    {
        SwitchLatched,
        InitialPress,
        LongPress,
        ShortRelease,
        LongRelease,
        MultiPressOngoing,
        MultiPressComplete,
    }

    /// <summary>
    /// Each case reads the payload into its event model and updates the shown state. If the payload
    /// cannot be read as that model, the case breaks and nothing changes. Only an unknown id
    /// throws.
    /// </summary>
    public override void HandleEvent(uint eventId, JToken data)
    {
        switch ((EventId)eventId)
        {
            case EventId.SwitchLatched:
                // A null result ends the case with break and leaves the previous event on display.
                SwitchLatchedEvent? switchLatchedEvent = data.To<SwitchLatchedEvent>();
                if (switchLatchedEvent is not null)
                {
                    LastEvent = "Latched";
                    LastEventPosition = switchLatchedEvent.NewPosition;
                    // Each value goes through its setter and is then also passed to
                    // ForcePropertyChange; every event case repeats this pair for each property it
                    // touches.
                    ForcePropertyChange(nameof(LastEvent));
                    ForcePropertyChange(nameof(LastEventPosition));
                    return;
                }
                break;
            case EventId.InitialPress:
                InitialPressEvent? initialPressEvent = data.To<InitialPressEvent>();
                // For example, InitialPress with NewPosition 1 shows "Initial Press" at position 1
                // with IsPressed true. A following ShortRelease with PreviousPosition 1 keeps
                // position 1 and sets IsPressed back to false.
                if (initialPressEvent is not null)
                {
                    LastEvent = "Initial Press";
                    LastEventPosition = initialPressEvent.NewPosition;
                    IsPressed = true;
                    ForcePropertyChange(nameof(LastEvent));
                    ForcePropertyChange(nameof(LastEventPosition));
                    ForcePropertyChange(nameof(IsPressed));
                    return;
                }
                break;
            case EventId.LongPress:
                LongPressEvent? longPressEvent = data.To<LongPressEvent>();
                if (longPressEvent is not null)
                {
                    LastEvent = "Long Press";
                    LastEventPosition = longPressEvent.NewPosition;
                    ForcePropertyChange(nameof(LastEvent));
                    ForcePropertyChange(nameof(LastEventPosition));
                    return;
                }
                break;
            case EventId.ShortRelease:
                ShortReleaseEvent? shortReleaseEvent = data.To<ShortReleaseEvent>();
                if (shortReleaseEvent is not null)
                {
                    LastEvent = "Short Release";
                    // Release events carry PreviousPosition rather than NewPosition, so the shown
                    // position is where the switch was before release.
                    LastEventPosition = shortReleaseEvent.PreviousPosition;
                    IsPressed = false;
                    ForcePropertyChange(nameof(LastEvent));
                    ForcePropertyChange(nameof(LastEventPosition));
                    ForcePropertyChange(nameof(IsPressed));
                    return;
                }
                break;
            case EventId.LongRelease:
                LongReleaseEvent? longReleaseEvent = data.To<LongReleaseEvent>();
                if (longReleaseEvent is not null)
                {
                    LastEvent = "Long Release";
                    LastEventPosition = longReleaseEvent.PreviousPosition;
                    IsPressed = false;
                    ForcePropertyChange(nameof(LastEvent));
                    ForcePropertyChange(nameof(LastEventPosition));
                    ForcePropertyChange(nameof(IsPressed));
                    return;
                }
                break;
            case EventId.MultiPressOngoing:
                MultiPressOngoingEvent? multiPressOngoingEvent = data.To<MultiPressOngoingEvent>();
                if (multiPressOngoingEvent is not null)
                {
                    LastEvent = "Multi Press Ongoing";
                    LastEventPosition = multiPressOngoingEvent.NewPosition;
                    // Updated on each ongoing notification, so a triple press would show 1, then
                    // 2, then 3 before completion.
                    PressCount = multiPressOngoingEvent.CurrentNumberOfPressesCounted;
                    ForcePropertyChange(nameof(LastEvent));
                    ForcePropertyChange(nameof(LastEventPosition));
                    ForcePropertyChange(nameof(PressCount));
                    return;
                }
                break;
            case EventId.MultiPressComplete:
                MultiPressCompleteEvent? multiPressCompleteEvent = data.To<MultiPressCompleteEvent>();
                if (multiPressCompleteEvent is not null)
                {
                    LastEvent = "Multi Press Complete";
                    LastEventPosition = multiPressCompleteEvent.PreviousPosition;
                    // Takes the final total for the sequence and, unlike MultiPressOngoing, also
                    // clears IsPressed.
                    PressCount = multiPressCompleteEvent.TotalNumberOfPressesCounted;
                    IsPressed = false;
                    ForcePropertyChange(nameof(LastEvent));
                    ForcePropertyChange(nameof(LastEventPosition));
                    ForcePropertyChange(nameof(PressCount));
                    ForcePropertyChange(nameof(IsPressed));
                    return;
                }
                break;
            default:
                // Ids above 6 throw rather than being ignored.
                throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");

        }
    }

    #endregion

    /// <summary>
    /// Convert.ToByte turns a null value into 0 and throws OverflowException for values above 255,
    /// so an out-of-range report leaves the property unchanged.
    /// </summary>
    protected override void SetAttributeCore(uint attributeId, object value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.NumberOfPositions:
                NumberOfPositions = Convert.ToByte(value);
                break;
            case AttributeId.CurrentPosition:
                CurrentPosition = Convert.ToByte(value);
                break;
            case AttributeId.MultiPressMax:
                MultiPressMax = Convert.ToByte(value);
                break;
            default:
                throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }
    }

    #endregion

    /// <summary>
    /// Bit values matched against FeatureMap. SwitchType reads only LS and MS, and the two Supports
    /// properties read MS and MSM.
    /// </summary>
    [Flags()]
    private enum Features
    {
        [Description("Latching Switch")]
        LS = 0b0000_0001,
        [Description("Momentary Switch")]
        MS = 0b0000_0010,
        [Description("Momentary Switch Release")]
        MSR = 0b0000_0100,
        [Description("Momentary Switch Long Press")]
        MSL = 0b0000_1000,
        [Description("Momentary Switch Multi Press")]
        MSM = 0b0001_0000,
        [Description("Action Switch")]
        AS = 0b0010_0000,
    }
}
