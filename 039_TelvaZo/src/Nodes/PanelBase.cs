/*
 * Defines the shared base for theme panel nodes: a list of child theme controls, layout settings
 * for either automatic grid placement or free placement, appearance images, and a set of
 * references that become property updates for clients. OnCreate fills in defaults, HostInit
 * numbers the direct children, and OnInit sets Text from the host's name. When MasterPanel is set,
 * OnInit empties this panel's own Controls, and GetPanel hands back the referenced panel instead.
 * References collected through RegisterReference are read by GetValueUpdates each time the
 * client-only ValueUpdates property is read. Setters raise change notifications, and TitleText
 * skips the notification when the value does not change.
 */
using BOSCommon;
using BOSCommon.Node.Common;
using BOSCommon.Drawing;
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Object.Attributes;
using BOSCommon.Obsolete;
using BOSCommon.References;
using BOSCommon.References.Common;
using BOSCommon.Client.Actions;
using TelvaZo.Helpers;
using TelvaZo.References;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.ComponentModel;

namespace TelvaZo.Nodes;

[Serializable]
public abstract class PanelBase : NodeBase, IThemePanel, IThemeContainer, IThemeControl, ISerializable, IConvertSettings
{
    private int _rows;
    private string _titleText;
    private IThemeControl _holder;
    private string _name;
    private ThemePanelCloneReference _masterPanel;
    private PositioningTypes _positioningType;
    private bool _disableZoom;
    private double _columnWidthHeightRatio;
    private int _spacing;
    private Point _location;
    private Size _size;
    private List<IThemeControl> _controls;
    private ImageReference _image;
    private BOSCommon.Drawing.Color _backgroundColor;
    private ImageReference _backgroundImage;
    private ImageReference _layoutImage;
    private string _text;
    private ThemeColors _themeColors;
    private bool _controlChanges;
    /// <summary>
    /// Starts as an empty list, so WatchNodes is not null before OnCreate runs.
    /// </summary>
    private List<string> _watchNodes = new List<string>();
    /// <summary>
    /// Defaults to true, and OnCreate does not change it.
    /// </summary>
    private bool _navigationBarVisible = true;

    /// <summary>
    /// Filled by RegisterReference and emptied again in HostInit, so it only holds references
    /// registered since the last host initialisation.
    /// </summary>
    public List<ReferenceBase> References = new List<ReferenceBase>();

    [Browsable(false)]
    public string UIControlType => "TelvaZo.Nodes.PanelNodeControl";

    [JsonIgnore]
    public IThemeControl Holder
    {
        get => _holder;
        set
        {
            _holder = value;
            OnPropertyChanged(nameof(Holder));
        }
    }

    /// <summary>
    /// The panel's ID is fixed at "0" and the setter discards the value. Child IDs are built as
    /// "0.N", so GetControlByID("0") returns the panel itself.
    /// </summary>
    public string ID
    {
        get => "0";
        set => OnPropertyChanged("ID");
    }

    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            OnPropertyChanged(nameof(Name));
        }
    }

    public void UpdateTemplate()
    {
    }

    [NodeSetting(DisplayName = "Clone", Category = "\t\t\t\t\t\t\t\t\t\t\t\tTemplate", Description = "Link to the master panel. All contents of master panel are cloned and copied to this panel.", ObjectReferenceTypeFilter = "TelvaZo.Nodes.PanelNode, TelvaZo;TelvaZo.Nodes.SubPanel, TelvaZo")]
    public ThemePanelCloneReference MasterPanel
    {
        get => _masterPanel;
        set
        {
            _masterPanel = value;
            OnPropertyChanged(nameof(MasterPanel));
        }
    }

    [NodeSetting(DisplayName = "Positioning", Description = "Use automatic or free positioning.")]
    public PositioningTypes PositioningType
    {
        get => _positioningType;
        set
        {
            _positioningType = value;
            OnPropertyChanged(nameof(PositioningType));
        }
    }

    [NodeSetting(DisplayName = "Disable Zoom", Description = "If true, zooming is disabled.", FilterPropertyName = nameof(PositioningType), FilterPropertyValue = PositioningTypes.Free)]
    public bool DisableZoom
    {
        get => _disableZoom;
        set
        {
            _disableZoom = value;
            OnPropertyChanged(nameof(DisableZoom));
        }
    }

    [NodeSetting(DisplayName = "Rows", Description = "Number of rows in the panel node.", FilterPropertyName = nameof(PositioningType), FilterPropertyValue = PositioningTypes.Automatic)]
    public int Rows
    {
        get => _rows;
        set
        {
            // Values below 1 are clamped: 0 or -3 both store 1.
            _rows = value >= 1 ? value : 1;
            OnPropertyChanged(nameof(Rows));
        }
    }

    [NodeSetting(DisplayName = "Column Width Height Ratio", Description = "Column with to height ratio. The panel columns are resized according to this value.", FilterPropertyName = nameof(PositioningType), FilterPropertyValue = PositioningTypes.Automatic)]
    public double ColumnWidthHeightRatio
    {
        get => _columnWidthHeightRatio;
        set
        {
            _columnWidthHeightRatio = value;
            OnPropertyChanged(nameof(ColumnWidthHeightRatio));
        }
    }

    [NodeSetting(DisplayName = "Spacing", Description = "Space (in pixels) between panel's child controls.", FilterPropertyName = nameof(PositioningType), FilterPropertyValue = PositioningTypes.Automatic)]
    public int Spacing
    {
        get => _spacing;
        set
        {
            _spacing = value;
            OnPropertyChanged(nameof(Spacing));
        }
    }

    [NodeSetting(DisplayName = "Location", Description = "Control's location.", FilterPropertyName = nameof(PositioningType), FilterPropertyValue = PositioningTypes.Free)]
    public Point Location
    {
        get => _location;
        set
        {
            _location = value;
            OnPropertyChanged(nameof(Location));
        }
    }

    [NodeSetting(DisplayName = "Size", Description = "Control's size.", FilterPropertyName = nameof(PositioningType), FilterPropertyValue = PositioningTypes.Free)]
    public Size Size
    {
        get => _size;
        set
        {
            _size = value;
            OnPropertyChanged(nameof(Size));
        }
    }

    [NodeSetting(DisplayName = "Controls", Description = "Control collection.")]
    public List<IThemeControl> Controls
    {
        get => _controls;
        set
        {
            _controls = value;
            // AllControls just returns Controls, so listeners of either name are told when the
            // list object is replaced.
            OnPropertyChanged(nameof(AllControls));
            OnPropertyChanged(nameof(Controls));
        }
    }

    [JsonIgnore]
    public List<IThemeControl> AllControls => Controls;

    [NodeSetting(DisplayName = "Image", Category = "\t\t\t\tAppearance", Description = "Image that represents the panel. Image will be displayed on navigation menus.")]
    public ImageReference Image
    {
        get => _image;
        set
        {
            _image = value;
            OnPropertyChanged(nameof(Image));
        }
    }

    [SettingInfo(ClientOnly = true)]
    public List<PropertyUpdateClass> ValueUpdates => GetValueUpdates();

    [JsonIgnore]
    public List<string> WatchNodes
    {
        get => _watchNodes;
        set
        {
            _watchNodes = value;
            OnPropertyChanged(nameof(WatchNodes));
        }
    }

    [NodeSetting(DisplayName = "Background Color", Category = "\t\t\t\tAppearance", Description = "Panel's background color.")]
    public BOSCommon.Drawing.Color BackgroundColor
    {
        get => _backgroundColor;
        set
        {
            _backgroundColor = value;
            OnPropertyChanged(nameof(BackgroundColor));
        }
    }

    [NodeSetting(DisplayName = "Background Image", Category = "\t\t\t\tAppearance", Description = "Panel's background image.")]
    public ImageReference BackgroundImage
    {
        get => _backgroundImage;
        set
        {
            _backgroundImage = value;
            OnPropertyChanged(nameof(BackgroundImage));
        }
    }

    [NodeSetting(DisplayName = "Navigation Bar", Category = "\t\t\t\tAppearance", Description = "Hiding the bottom navigation bar provides a cleaner look, especially on smaller screens.")]
    public bool NavigationBarVisible
    {
        get => _navigationBarVisible;
        set
        {
            _navigationBarVisible = value;
            OnPropertyChanged(nameof(NavigationBarVisible));
        }
    }

    [NodeSetting(DisplayName = "Layout Background", Category = "\t\t\t\tAppearance", Description = "Panel's layout image. Shown only when using Free PositioningType.", FilterPropertyName = nameof(PositioningType), FilterPropertyValue = PositioningTypes.Free)]
    public ImageReference LayoutImage
    {
        get => _layoutImage;
        set
        {
            _layoutImage = value;
            OnPropertyChanged(nameof(LayoutImage));
        }
    }

    [NodeSetting(Hidden = true, Translate = true)]
    public virtual string Text
    {
        get => _text;
        set
        {
            _text = value;
            // ShownTitle defaults to Text, so its listeners are notified too.
            OnPropertyChanged(nameof(ShownTitle));
            OnPropertyChanged(nameof(Text));
        }
    }

    [NodeSetting(Hidden = true, Translate = true)]
    public virtual string TitleText
    {
        get => _titleText;
        set
        {
            // Compares against the getter, so an override of TitleText decides what counts as
            // unchanged.
            if (TitleText == value)
            {
                return;
            }

            _titleText = value;
            OnPropertyChanged(nameof(TitleText));
        }
    }

    [NodeSetting(Hidden = true)]
    public ThemeColors ThemeColors
    {
        get => _themeColors;
        set
        {
            _themeColors = value;
            OnPropertyChanged(nameof(ThemeColors));
        }
    }

    [NodeValue(Hidden = true)]
    public bool ControlChanges
    {
        get => _controlChanges;
        set
        {
            _controlChanges = value;
            OnPropertyChanged(nameof(ControlChanges));
        }
    }

    protected PanelBase()
    {
    }

    protected PanelBase(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        Location = new Point(0, 0);
        Size = new Size(1280, 720);
        Rows = 1;
        // Only Image keeps a value that is already present. Every other setting below is
        // overwritten with its default.
        if (Image == null)
        {
            Image = new ImageReference("Common\\Room.svg");
        }

        BackgroundImage = new ImageReference("Backgrounds\\Background.jpg");
        // An empty reference rather than null, so code reading LayoutImage gets an object.
        LayoutImage = new ImageReference("");
        BackgroundColor = new BOSCommon.Drawing.Color("Background");
        ColumnWidthHeightRatio = 0.67;
        Controls = new List<IThemeControl>();
        PositioningType = PositioningTypes.Automatic;
        MasterPanel = new ThemePanelCloneReference();
        WatchNodes = new List<string>();
        Spacing = 10;
        Text = "";
        TitleText = "";
    }

    public override void HostInit()
    {
        try
        {
            // Emptied before the base HostInit runs, so references are registered again during the
            // new initialisation.
            References = new List<ReferenceBase>();
            foreach (IThemeControl control in Controls)
            {
                // Each direct child is numbered by its position, for example the third control
                // gets "0.2". If Controls is null, the exception is swallowed and base.HostInit
                // still runs.
                control.ID = 0.ToString() + "." + Controls.IndexOf(control).ToString();
            }
        }
        catch (Exception)
        {
        }

        base.HostInit();
    }

    protected override void OnInit()
    {
        base.OnInit();
        Text = base.Host.Name;
        // A cloned panel drops its own children. The content comes from the master panel through
        // GetPanel.
        if (!MasterPanel.Empty)
        {
            Controls = new List<IThemeControl>();
        }
    }

    protected virtual string ShownTitle => Text;

    public PanelBase GetPanel()
    {
        PanelBase panelBase;
        if (!MasterPanel.Empty)
        {
            // The setting's type filter limits the reference to PanelNode and SubPanel, which this
            // cast relies on.
            panelBase = (PanelBase)MasterPanel.ReferencedHost.NodeObject;
        }
        else
        {
            panelBase = this;
        }

        var shownTitle = ShownTitle;
        // Writes the field directly, so no TitleText notification is raised on the chosen panel.
        // For example, a clone whose shown title is "Kitchen" sets its master's _titleText to
        // "Kitchen".
        if (panelBase._titleText != shownTitle)
        {
            panelBase._titleText = shownTitle;
        }

        return panelBase;
    }

    public void UpdateIds()
    {
        foreach (IThemeControl control in Controls)
        {
            // Uses the same "0.N" scheme as HostInit, then lets nested containers number their own
            // children.
            control.ID = 0.ToString() + "." + Controls.IndexOf(control).ToString();
            if (control is IThemeContainer container)
            {
                container.UpdateIds();
            }
        }
    }

    public IThemeControl GetControlByID(string controlId)
    {
        if (controlId == ID)
            return this;
        if (Controls == null)
            return null;
        // Depth-first search: a direct child is checked before its descendants, and the first
        // match wins.
        foreach (var control in Controls)
        {
            if (control.ID == controlId)
                return control;
            if (control is not IThemeContainer themeContainer)
                continue;
            var byId = themeContainer.GetControlByID(controlId);
            if (byId != null)
                return byId;
        }

        return null;
    }

    /// <summary>
    /// The controls of a Controls list taken back from the node's setting get the panel's node
    /// again (a control's Host is not serialized).
    /// </summary>
    public void RefreshNodeSettings()
    {
        foreach (IThemeControl control in Controls)
        {
            control.Host = Host;
        }
    }

    public void RegisterReference(ReferenceBase value) => this.References.Add(value);

    public List<PropertyUpdateClass> GetValueUpdates()
    {
        var list = new List<PropertyUpdateClass>();
        // Without a host, no values can be read, so an empty list is returned.
        if (Host == null)
            return list;
        foreach (var reference in this.References)
            GetReference(list, reference);
        return list;
    }

    public void GetReference(List<PropertyUpdateClass> list, ReferenceBase value)
    {
        // A non-empty value reference adds exactly one entry carrying its stored value. The type
        // string is null when PropertyType is null.
        if (value is ThemeValueReference themeValueReference && !themeValueReference.Empty)
        {
            list.Add(new PropertyUpdateClass(themeValueReference.ObjectName, themeValueReference.PropertyName, themeValueReference.Value, themeValueReference.PropertyType?.ToString()));
            return;
        }

        // Any other reference type, or an empty one, or an object reference without a resolved
        // host, adds nothing.
        if (value is not ThemeObjectReference referencedValue || referencedValue.Empty)
        {
            return;
        }

        if (referencedValue.ReferencedHost == null)
        {
            return;
        }

        if (value is ThemeObjectReference referencedValue1 && referencedValue1.ReferencedHost != null)
        {
            AddThemeObjectReferences(list, referencedValue1);
        }
    }

    private void AddThemeObjectReferences(List<PropertyUpdateClass> list, ThemeObjectReference objeRef)
    {
        // If ReadValues names specific values, only those are sent. Otherwise every node value of
        // the referenced node is sent, each under the reference's ObjectName.
        if (objeRef.ReadValues.Count > 0)
        {
            foreach (string s in objeRef.ReadValues)
            {
                list.Add(new PropertyUpdateClass(objeRef.ObjectName, s, objeRef.ReferencedHost.GetValue(s), objeRef.ReferencedHost.GetValueType(s)?.ToString()));
            }
        }
        else
        {
            foreach (NodeValueData nodeValue in objeRef.ReferencedHost.NodeObject.NodeValues)
            {
                list.Add(new PropertyUpdateClass(objeRef.ObjectName, nodeValue.Name, objeRef.ReferencedHost.GetValue(nodeValue.Name), objeRef.ReferencedHost.GetValueType(nodeValue.Name)?.ToString()));
            }
        }
    }

    public override void Rename()
    {
        // Keeps Text in step with the host's new name.
        Text = base.Host.Name;
    }

    /// <summary>
    /// Forwards to the MainNode found among the host's ancestors.
    /// </summary>
    public void PlaySound(PlaySound sound)
    {
        ((MainNode)base.Host.GetParentObject(typeof(MainNode))).PlaySound(sound);
    }

    /// <summary>
    /// Forwards to the MainNode found among the host's ancestors.
    /// </summary>
    public void SpeakText(BOSCommon.ValueTypes.CMString text)
    {
        ((MainNode)base.Host.GetParentObject(typeof(MainNode))).SpeakText(text);
    }

    /// <summary>
    /// Adjusts stored settings in place before they are applied, and returns the same list.
    /// </summary>
    public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
    {
        foreach (NodeSettingData set in input)
        {
            // Maps the setting name "CoulmnWidthHeightRatio" onto ColumnWidthHeightRatio, so its
            // stored value reaches that property.
            if (set.Name == "CoulmnWidthHeightRatio")
            {
                set.Name = "ColumnWidthHeightRatio";
            }

            // Plain string paths for the three image settings are wrapped in ImageReference to
            // match the property types.
            if (set.Name == "Image" && set.Value is string s)
            {
                set.Value = new BOSCommon.References.ImageReference(s);
            }

            if (set.Name == "BackgroundImage" && set.Value is string s2)
            {
                set.Value = new BOSCommon.References.ImageReference(s2);
            }

            if (set.Name == "LayoutImage" && set.Value is string s3)
            {
                set.Value = new BOSCommon.References.ImageReference(s3);
            }
        }

        return input;
    }

    public void UpdateTemplates()
    {
        foreach (IThemeControl control in Controls)
        {
            // The panel's own UpdateTemplate does nothing. Here each child updates itself, and
            // containers recurse into their own children.
            control.UpdateTemplate();
            if (control is IThemeContainer container)
            {
                container.UpdateTemplates();
            }
        }
    }

    [NodeFunction(Description = "Resets All Styles")]
    public virtual void ResetStyle()
    {
        BackgroundColor = new BOSCommon.Drawing.Color("Background");
        // Clears the background image to an empty reference, unlike OnCreate, which sets a default
        // background picture. Then each direct child resets its own style.
        BackgroundImage = new ImageReference("");
        foreach (IThemeControl control in Controls)
        {
            control.ResetStyle();
        }
    }

    [NodeFunction(DisplayName = "Reload Panel")]
    public virtual void ReloadPanel()
    {
        // Blocks the caller until the node has fully stopped, and only then starts it again.
        base.Host.NodeStopAsync().GetAwaiter().GetResult();
        base.Host.NodeStartAsync().GetAwaiter().GetResult();
    }

    /// <summary>
    /// Explicit interface implementation that maps IThemeControl.Host onto the node's own Host.
    /// </summary>
    NodeHost IThemeControl.Host
    {
        get => base.Host;
        set => base.Host = value;
    }
}
