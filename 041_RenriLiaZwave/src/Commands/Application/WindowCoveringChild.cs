/*
 * Represents one Window Covering parameter of a device as its own node: WindowCovering's
 * supported-report handler creates one per set mask bit and fills in ParameterID and Version.
 * OnInit restores the saved parameter, duration and value, then sends a Get. Get and poll answers,
 * plus unsolicited Report frames for the same parameter, end in OnReport, which stores the level
 * and duration. Writing Value sends a Set, while the Up and Down buttons start or stop a level
 * change. Levels are mapped at this edge: the device's 99 is shown as 100, and 100 is sent as 99.
 */
using System.Runtime.Serialization;
using BOSCommon.Data.Converters;
using BOSCommon.Node.Attributes;
using RenriLia.Zwave.Common;
using System.ComponentModel;

namespace RenriLia.Zwave.Commands.Application;

[Serializable]
[NodeInfo(Icon = "DeviceInteger.svg", DisplayName = "Window Covering Parameter", Info = "Window Covering parameter representation.", PreventDelete = true)]
public class WindowCoveringChild : CommandClassValueSet
{
    #region Enums

    /// <summary>
    /// Command numbers of the Window Covering class; this node sends Get, Set, StartLevelChange and
    /// StopLevelChange and handles Report.
    /// </summary>
    private enum WindowCoveringCmd
    {
        SupportedGet = 0x01,
        SupportedReport = 0x02,
        Get = 0x03,
        Report = 0x04,
        Set = 0x05,
        StartLevelChange = 0x06,
        StopLevelChange = 0x07
    }

    private enum Direction
    {
        Up,
        Down
    }

    /// <summary>
    /// Values start at 0 and follow declaration order, because WindowCovering casts each mask bit
    /// index straight to this enum and uses the Description as the subnode id; e.g. bit 1 of the
    /// first mask byte gives OutLeft_…_Position, named "OutLeft Position".
    /// </summary>
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum ParameterIDs : int
    {
        [Description("OutLeft Movement")] OutboundHorizontal_OutLeft_RightLeft_Movement,
        [Description("OutLeft Position")] OutboundHorizontal_OutLeft_RightLeft_Position,
        [Description("OutRight Movement")] OutboundHorizontal_OutRight_RightLeft_Movement,
        [Description("OutRight Position")] OutboundHorizontal_OutRight_RightLeft_Position,
        [Description("InLeft Movement")] InboundHorizontal_InLeft_RightLeft_Movement,
        [Description("InLeft Position")] InboundHorizontal_InLeft_RightLeft_Position,
        [Description("InRight Movement")] InboundHorizontal_InRight_RightLeft_Movement,
        [Description("InRight Position")] InboundHorizontal_InRight_RightLeft_Position,
        [Description("InRightLeft Movement")] InboundHorizontal_InRightLeft_RightLeft_Movement,
        [Description("InRightLeft Position")] InboundHorizontal_InRightLeft_RightLeft_Position,
        [Description("VerticalSlats Movement")] AngleControlVerticalSlats_VerticalAngle_RightLeft_Movement,
        [Description("VerticalSlats Position")] AngleControlVerticalSlats_VerticalAngle_RightLeft_Position,
        [Description("OutBottom Movement")] OutboundVertical_OutBottom_UpDown_Movement,
        [Description("OutBottom Position")] OutboundVertical_OutBottom_UpDown_Position,
        [Description("OutTop Movement")] OutboundVertical_OutTop_UpDown_Movement,
        [Description("OutTop Position")] OutboundVertical_OutTop_UpDown_Position,
        [Description("InBottom Movement")] InboundVertical_InBottom_UpDown_Movement,
        [Description("InBottom Position")] InboundVertical_InBottom_UpDown_Position,
        [Description("InTop Movement")] InboundVertical_InTop_UpDown_Movement,
        [Description("InTop Position)")] InboundVertical_InTop_UpDown_Position,
        [Description("InTopBottom Movement")] InboundVertical_InTopBottom_UpDown_Movement,
        [Description("InTopBottom Position")] InboundVertical_InTopBottom_UpDown_Position,
        [Description("HorizontalSlats Movement")] AngleHorizontalSlats_UpDown_Movement,
        [Description("HorizontalSlats Position")] AngleHorizontalSlats_UpDown_Position
    }

    #endregion

    #region Members

    /// <summary>
    /// Its byte value is the parameter field of every Get, Set and level-change frame this node
    /// sends.
    /// </summary>
    private ParameterIDs mParameterID;
    private byte mValue;
    private byte mDuration;

    #endregion

    #region Constructors

    public WindowCoveringChild()
    {
    }

    public WindowCoveringChild(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    #endregion

    #region Properties
    [NodeSetting(DisplayName = "Parameter ID", Category = "Settings", Description = "Parameter for which the status is requested.", ReadOnly = true)]
    public ParameterIDs ParameterID
    {
        get => mParameterID;
        set
        {
            mParameterID = value;
            OnPropertyChanged(nameof(ParameterID));
        }
    }

    /// <summary>
    /// Same class id as the WindowCovering parent node.
    /// </summary>
    public override byte CommandClassId => 0x6A;

    [NodeValue(DisplayName = "Value", Description = "Value")]
    public byte Value
    {
        get => mValue;
        set
        {
            // With setter actions disabled the new level is only stored and announced; when
            // enabled it is also sent to the device through SetValue.
            if (!PropertiesSetterActionEnabled)
            {
                mValue = value;
                OnPropertyChanged(nameof(Value));
                return;
            }
            mValue = value;
            OnPropertyChanged(nameof(Value));

            SetValue(value);
        }
    }

    [NodeValue(DisplayName = "Duration", Description = "Time needed to reach the Target Value at the actual transition rate. The Duration is defined as the interval from start of the transition until the Target Value is reached.", Hidden = true)]
    public byte Duration
    {
        get => mDuration;
        set
        {
            mDuration = value;
            OnPropertyChanged(nameof(Duration));
        }
    }

    [NodeValue(DisplayName = "Up", Description = "Increase current level.", Template = "Up")]
    public bool Up
    {
        // Reads as false, so it acts as a momentary button: writing true starts an upward level
        // change, writing false stops it.
        get => false;
        set
        {
            if (PropertiesSetterActionEnabled)
            {
                if (value) { StartLevelChange(Direction.Up); }
                else { StopLevelChange(); }
            }

            // The change notification is raised whether or not a command was sent.
            OnPropertyChanged("Up");
        }
    }

    [NodeValue(DisplayName = "Down", Description = "Decrease current level.", Template = "Down")]
    public bool Down
    {
        get => false;
        set
        {
            if (PropertiesSetterActionEnabled)
            {
                if (value) { StartLevelChange(Direction.Down); }
                else { StopLevelChange(); }
            }

            OnPropertyChanged(nameof(Down));
        }
    }
    #endregion

    #region Override Methods
    protected override void OnInit()
    {
        base.OnInit();

        // Restored before RequestValue below, since the Get frame carries the parameter ID.
        ParameterID = (ParameterIDs)Host.GetSavedValue(nameof(ParameterID), ParameterID);
        Duration = (byte)Host.GetSavedValue(nameof(Duration), Duration);
        // Written to the field rather than the property so that restoring a saved level never
        // sends a Set.
        mValue = (byte)Host.GetSavedValue(nameof(Value), Value);
        RequestValue();
    }

    public override void RequestValue()
    {
        // The Get payload is just the parameter ID; the matching Report is routed to OnReport.
        GetCommand(WindowCoveringCmd.Get, WindowCoveringCmd.Report, OnReport, new byte[] { (byte)ParameterID });
    }

    public override void PollValue()
    {
        // Same frame and handler as RequestValue, sent through the polling path instead.
        PollCommand(WindowCoveringCmd.Get, WindowCoveringCmd.Report, OnReport, new byte[] { (byte)ParameterID });
    }

    public override void OnStatusReceived(byte[] data)
    {
        // data[0] is the command and data[1] the parameter ID; frames for any other parameter are
        // ignored here.
        if (data[1] != (byte)ParameterID) { return; }

        // Only command 4, the Report, is handled.
        if (4 == data[0])
        {
            OnReport(data);
        }
    }

    private bool OnReport(byte[] data)
    {
        // Report layout used here: data[2] is the current level and data[4] the duration.
        var value = data[2];
        var targetValue = data[3];
        var duration = data[4];

        // The device's top level 99 is shown as 100; e.g. 99 becomes 100, while 50 stays 50.
        mValue = value == 99 ? (byte)100 : value;
        Duration = duration;
        // The level went into the field directly, so the change is announced explicitly.
        Host.ForcePropertyChange(nameof(Value));

        SetConfigured();
        return true;
    }

    private void SetValue(int value)
    {
        // Inverse of the Report mapping: 100 from the user goes out as 99.
        value = value == 100 ? 99 : value;

        // Payload is 0x01, the parameter ID, the level and the stored Duration; e.g. level 100 on
        // parameter 13 with duration 0 gives 01 0D 63 00.
        var data = new byte[] { 0x01, (byte)ParameterID, (byte)value, Duration };

        SetValue(WindowCoveringCmd.Set, data, value);
    }

    /// <summary>
    /// Only byte values are taken; anything else leaves Value unchanged.
    /// </summary>
    protected override void UpdateValue(object value)
    {
        if (value is byte b)
        {
            var v = b;
            v = v == 99 ? (byte)100 : v;
            mValue = v;
            Host.ForcePropertyChange(nameof(Value));
        }
    }

    private void StartLevelChange(Direction direction)
    {
        // Bit 0x40 Up=0, Down=1 direction
        // Bit 0x20 Unused
        // Bit 0x18 Null (reserved for future use [window covering up/down - related])
        // Bit 0x07 Unused

        var directionValue = direction == Direction.Down ? 1 : 0;
        // The direction sits in bit 6, so Down gives 0x40 and Up 0x00; the parameter ID and
        // Duration follow.
        var data = new byte[] { (byte)(directionValue << 6), (byte)ParameterID, Duration };
        SetCommand(WindowCoveringCmd.StartLevelChange, data);
    }

    private void StopLevelChange()
    {
        // Stopping only needs the parameter ID.
        var data = new byte[] { (byte)ParameterID };
        SetCommand(WindowCoveringCmd.StopLevelChange, data);
    }

    #endregion
}
