using BOSCommon;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using TelvaZo.Common;
using TelvaZo.References;
using System;
using System.Runtime.Serialization;

namespace RenriLia.XBMC.Controls;

/// <summary>
/// Control for operating the XBMC player.
/// </summary>
[Serializable]
[ControlInfo(DisplayName = "Now Playing", Info = "Control for operating the XBMC player.", Icon = "XBMC.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
public class NowPlaying : NodeControlBase
{
    private ImageReference image;
    private Color backgroundColor;
    private Color buttonColor;
    private bool enablePowerOn;
    private bool enablePowerOff;
    private bool enableVideo;
    private ThemePanelReference panelLink;

    public NowPlaying() { }

    public NowPlaying(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

    #region Property Change Methods

    /// <summary>
    /// Event which is fired at the creation of the control to initialize default values.
    /// </summary>
    protected override void OnCreate()
    {
        base.OnCreate();
        // Defaults for a newly placed control: 300 by 300 at the frame origin.
        this.Size = new Size(300, 300);
        Location = new Point(0, 0);
        BackgroundColor = Color.Empty;
        ButtonColor = Color.Empty;
        // The escaped path is AV\XBMC.svg. It is the fallback image when content has no thumbnail.
        Image = new ImageReference("AV\\XBMC.svg");
        // Starts as a new reference rather than null, so a freshly created control always has a
        // panel link object.
        PanelLink = new ThemePanelReference();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the string representation of the user control.
    /// </summary>
    [SettingInfo(Hidden = true, ClientOnly = true)]
    public override string UIControlType
    {
        // The type name is a plain string, so the compiler does not check it. It must stay in step
        // with the full name of the client control class.
        get { return "RenriLia.XBMC.Controls.NowPlayingControl"; }
    }

    /// <summary>
    /// Image displayed when content does not contain thumbnail.
    /// </summary>
    [SettingInfo(DisplayName = "Image", Category = "\t\t\t\tAppearance", Description = "Image representing off value.")]
    public ImageReference Image
    {
        get { return image; }
        set { image = value; OnPropertyChanged("Image"); }
    }

    /// <summary>
    /// Gets or sets the control background color.
    /// </summary>
    [SettingInfo(DisplayName = "Background Color", Category = "\t\t\t\tAppearance", Description = "Background color of the control.")]
    public Color BackgroundColor
    {
        get { return backgroundColor; }
        set { backgroundColor = value; OnPropertyChanged("BackgroundColor"); }
    }

    /// <summary>
    /// Gets or sets the color of the buttons.
    /// </summary>
    [SettingInfo(DisplayName = "Button Color", Category = "\t\t\t\tAppearance", Description = "Button color.")]
    public Color ButtonColor
    {
        get { return buttonColor; }
        set { buttonColor = value; OnPropertyChanged("ButtonColor"); }
    }

    /// <summary>
    /// Gets or sets the target panel containing detailed playing information.
    /// </summary>
    [SettingInfo(DisplayName = "Panel Link", Category = "Panel Link", Description = "Path to target panel containing detailed playing information.", ObjectReferenceTypeFilter = "TelvaZo.Nodes.PanelNode, TelvaZo;TelvaZo.Nodes.MainNode, TelvaZo;TelvaZo.Nodes.SubPanel, TelvaZo")]
    public ThemePanelReference PanelLink
    {
        get { return panelLink; }
        set { panelLink = value; OnPropertyChanged("PanelLink"); }
    }

    /// <summary>
    /// Gets or sets whether the media player supports standby action.
    /// <para/>This setting is intended to be adjusted by the XBMC service script on startup so as to prevent the client from performing a generic standby action.
    /// </summary>
    [SettingInfo(Hidden = true, ClientOnly = true)]
    public bool EnablePowerOn
    {
        // Hidden and client only. It is filled from the stored setting in OnInit, not edited by
        // the user.
        get { return enablePowerOn; }
        set { enablePowerOn = value; OnPropertyChanged("EnablePowerOn"); }
    }

    /// <summary>
    /// Gets or sets whether the media player supports power action.
    /// <para/>This setting is intended to be adjusted by the XBMC service script on startup so as to prevent the client from performing a generic power action.
    /// </summary>
    [SettingInfo(Hidden = true, ClientOnly = true)]
    public bool EnablePowerOff
    {
        get { return enablePowerOff; }
        set { enablePowerOff = value; OnPropertyChanged("EnablePowerOff"); }
    }

    /// <summary>
    /// Gets or sets whether the media player supports video content.
    /// </summary>
    [SettingInfo(Hidden = true, ClientOnly = true)]
    public bool EnableVideo
    {
        get { return enableVideo; }
        set { enableVideo = value; OnPropertyChanged("EnableVideo"); }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Event called after the control has been added to the system.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        // Each flag passes its current value as the fallback. The stored setting must be a bool,
        // because the unboxing cast throws for any other type.
        EnablePowerOn = (bool)CMObject.GetSetting("EnablePowerOn", EnablePowerOn);
        EnablePowerOff = (bool)CMObject.GetSetting("EnablePowerOff", EnablePowerOff);
        EnableVideo = (bool)CMObject.GetSetting("EnableVideo", EnableVideo);

        // Assigning replaces the whole list. A value needed by the client must be named here, or
        // it is not read for this control.
        CMObject.ReadValues = ["Connected", "PlayerId", "PlayerState", "Title", "Thumbnail", "Volume", "Mute", "Repeat", "Shuffle", "Speed", "Position", "Duration"];
    }

    /// <summary>
    /// Resets XBMC control to default state.
    /// </summary>
    public override void ResetStyle()
    {
        // Only the two colours are reset, to the same values OnCreate gives them. Image and panel
        // link keep their values.
        BackgroundColor = Color.Empty;
        ButtonColor = Color.Empty;
    }

    #endregion
}
