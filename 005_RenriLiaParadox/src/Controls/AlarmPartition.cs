/*
 * A serializable user control for operating an alarm partition that exposes four appearance
 * settings. Each setting's setter raises a property-change notification. OnCreate sets the
 * defaults when the control is created. OnInit then limits the values read from the bound object
 * to Status, StatusName and Connected. ResetStyle returns only the two colors to empty. Flat and
 * ShowEmergencyButtons keep whatever they were set to.
 */
using System;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.References;
using RenriLia.Paradox;
using System.Runtime.Serialization;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;
using System.Drawing;
using Color = BOSCommon.Drawing.Color;
using Font = BOSCommon.Drawing.Font;
using Point = BOSCommon.Drawing.Point;
using Size = BOSCommon.Drawing.Size;

namespace RenriLia.Paradox.Controls;

[Serializable]
[ControlInfo(DisplayName = "Alarm Partition",
    Info = "Control for operating an alarm system's partition. Partition can be disarmed or armed in stay or away modes. Partition is disarmed by keying in a valid access code using the numeric keyboard and pressing the disarm button. Keypad entries are cleared by pressing the C button.",
    Icon = "AlarmPartition.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
public class AlarmPartition : NodeControlBase
{
    public AlarmPartition() { }
    /// <summary>
    /// Serialization constructor; the base class restores the saved state, and OnCreate is not
    /// called from here.
    /// </summary>
    public AlarmPartition(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

    /// <summary>
    /// base.OnCreate runs first, so every value assigned below replaces whatever the base set for
    /// the same properties.
    /// </summary>
    protected override void OnCreate()
    {
        base.OnCreate();
        Location = new Point(0, 0);
        Size = new Size(300, 300);
        // Both colors start empty, and ResetStyle later restores exactly these two empty values.
        BackgroundColor = Color.Empty;
        ButtonColor = Color.Empty;
        Flat = true;
        ShowEmergencyButtons = true;
    }
    
    #region Properties

    /// <summary>
    /// Hidden, client-only setting that reports the control's full type name as a fixed string.
    /// </summary>
    [SettingInfo(Hidden = true, ClientOnly = true)]
    public override string UIControlType => "RenriLia.Paradox.Controls.AlarmPartition";
    
    private bool mFlat;

    /// <summary>
    /// The setter raises OnPropertyChanged on every assignment, even when the new value equals the
    /// old one; the three settings below behave the same way.
    /// </summary>
    [SettingInfo(DisplayName = "Flat", Category = "Visual Appearance", Description = "Hide shades.")]
    public bool Flat
    {
        get => mFlat;
        set
        {
            mFlat = value;
            OnPropertyChanged(nameof(Flat));
        }
    }


    private Color mBackgroundColor;

    [SettingInfo(DisplayName = "Background Color", Category = "Visual Appearance",
        Description = "Background color of the control.")]
    public Color BackgroundColor
    {
        get => mBackgroundColor;
        set
        {
            mBackgroundColor = value;
            OnPropertyChanged(nameof(BackgroundColor));
        }
    }

    private Color mButtonColor;
    
    [SettingInfo(DisplayName = "Button Color", Category = "Visual Appearance",
        Description = "Color of keypad buttons.")]
    public Color ButtonColor
    {
        get => mButtonColor;
        set
        {
            mButtonColor = value;
            OnPropertyChanged(nameof(ButtonColor));
        }
    }

    private bool mShowEmergencyButtons;
    
    /// <summary>
    /// The display name ends with a trailing space, which is shown as written.
    /// </summary>
    [SettingInfo(DisplayName = "Show Emergency Buttons ", Category = "Visual Appearance",
        Description = "Enables or disables emergency buttons.")]
    public bool ShowEmergencyButtons
    {
        get => mShowEmergencyButtons;
        set
        {
            mShowEmergencyButtons = value;
            OnPropertyChanged(nameof(ShowEmergencyButtons));
        }
    }
    #endregion

    /// <summary>
    /// CMObject is not declared in this class; its read list is replaced after base initialization,
    /// so these three names are what this control requests.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        CMObject.ReadValues = ["Status", "StatusName", "Connected"];
    }

    /// <summary>
    /// Only the colors are reset; Flat and ShowEmergencyButtons are appearance settings too but are
    /// left as they are.
    /// </summary>
    public override void ResetStyle()
    {
        BackgroundColor = Color.Empty;
        ButtonColor = Color.Empty;
    }
}
