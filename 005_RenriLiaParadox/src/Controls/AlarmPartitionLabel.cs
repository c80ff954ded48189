/*
 * A button-derived control that displays a partition's state values. It is bound to an object
 * through CMObject and can point to a detail panel through PanelLink. OnCreate gives it a 60 by 60
 * size, a text-value image and fresh empty theme references. OnInit later sets the bound object's
 * read list to the same three values used by AlarmPartition. Button presses cannot set a value,
 * because ButtonSettable is fixed to false. The Host property required by IObjectControl is
 * forwarded explicitly to the base class.
 */
using System;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using System.Runtime.Serialization;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using TelvaZo;
using TelvaZo.Common;
using TelvaZo.References;
using System.Drawing;
using Font = BOSCommon.Drawing.Font;
using Point = BOSCommon.Drawing.Point;
using Rectangle = BOSCommon.Drawing.Rectangle;
using Size = BOSCommon.Drawing.Size;

namespace RenriLia.Paradox.Controls;

[Serializable]
[ControlInfo(DisplayName = "Alarm Partition Label",
    Info = "Control for displaying RenriLia.Paradox.Devices.AlarmPartition's state values.", Icon = "AlarmPartitionLabel.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo" )]
public class AlarmPartitionLabel : ButtonBase, IObjectControl
{
    public AlarmPartitionLabel() { }

    /// <summary>
    /// Protected serialization constructor, so outside code can build instances only through the
    /// public parameterless one.
    /// </summary>
    protected AlarmPartitionLabel(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

    /// <summary>
    /// New reference objects are assigned here, so CMObject and PanelLink are non-null right after
    /// creation.
    /// </summary>
    protected override void OnCreate()
    {
        base.OnCreate();
        Location = new Point(0, 0);
        Size = new Size(60, 60);
        Image = new ImageReference("TextValue.svg");
        PanelLink = new ThemePanelReference();
        CMObject = new ThemeObjectReference();
        Roundness = 0;
    }
    
    #region Properties
    
    [SettingInfo(Hidden = true, ClientOnly = true)]
    public override string UIControlType => "RenriLia.Paradox.Controls.AlarmPartitionLabel";

    /// <summary>
    /// Fixed to false and hidden from the settings list.
    /// </summary>
    [SettingInfo(Hidden = true, ClientOnly = true)]
    public override bool ButtonSettable => false;

    private ThemePanelReference mPanelLink;
    
    /// <summary>
    /// The reference filter allows only the three node types listed, separated by semicolons.
    /// </summary>
    [SettingInfo(DisplayName = "Panel Link", Category = "Settings",
        Description = "Path to target panel containing detailed alarm information.",
        ObjectReferenceTypeFilter = "TelvaZo.Nodes.PanelNode, TelvaZo;TelvaZo.Nodes.MainNode, TelvaZo;TelvaZo.Nodes.SubPanel, TelvaZo")]
    public ThemePanelReference PanelLink
    {
        get => mPanelLink;
        set
        {
            mPanelLink = value;
            OnPropertyChanged(nameof(PanelLink));
        }
    }
    private ThemeObjectReference mCMObject;

    /// <summary>
    /// Same notify-on-every-set pattern as PanelLink; assigning null is accepted.
    /// </summary>
    [SettingInfo(DisplayName = "Object", Description = "Object controlled by this user control.", OldSerName = "ObjectValue")]
    public ThemeObjectReference CMObject
    {
        get => mCMObject;
        set
        {
            mCMObject = value;
            OnPropertyChanged(nameof(CMObject));
        }
    }
    #endregion

    protected override void OnInit()
    {
        base.OnInit();
        // Guarded because the setter accepts null; without a bound object no read list is set.
        if (CMObject != null)
            CMObject.ReadValues = ["Status", "StatusName", "Connected"];
    }

    /// <summary>
    /// Explicit interface implementation: reads and writes through IObjectControl reach the same
    /// base Host the button itself uses.
    /// </summary>
    NodeHost IObjectControl.Host
    {
        get => base.Host;
        set => base.Host = value;
    }
}
