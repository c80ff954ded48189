using BOSCommon;
using BOSCommon.Drawing;
using BOSCommon.Helpers;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using TelvaZo.Common;
using TelvaZo.References;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RenriLia.XBMC.Controls;

/// <summary>
/// Page for displaying and zapping XBMC audio and video playlists.
/// </summary>
[Serializable]
[ControlInfo(DisplayName = "Playlist", Info = "Control for operating the XBMC playlist.", Icon = "XBMC.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
public class Playlist : NodeControlBase
{
    private ImageReference image;
    private Color backgroundColor;
    private Color buttonColor;
    private Color listItemColor;
    private bool enablePowerOn;
    private bool enablePowerOff;
    private bool enableVideo;

    public Playlist() { }

    public Playlist(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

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
        ListItemColor = Color.Empty;
        // The escaped path is AV\XBMC.svg. It is the fallback image when content has no thumbnail.
        Image = new ImageReference("AV\\XBMC.svg");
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
        get { return "RenriLia.XBMC.Controls.PlaylistControl"; }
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
    /// Gets or sets the color of the list items.
    /// </summary>
    [SettingInfo(DisplayName = "List Item Color", Category = "\t\t\t\tAppearance", Description = "Color of list and text boxes.")]
    public Color ListItemColor
    {
        get { return listItemColor; }
        set { listItemColor = value; OnPropertyChanged("ListItemColor"); }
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

        // Assigning replaces the whole list. All three playlist kinds are read, so any of them can
        // be shown.
        CMObject.ReadValues = ["Connected", "PlayerId", "PlayListPosition", "AudioPlaylist", "VideoPlaylist", "PicturesPlaylist"];
    }

    /// <summary>
    /// Resets XBMC control to default state.
    /// </summary>
    public override void ResetStyle()
    {
        // Only background and button colours are reset. ListItemColor keeps its value here,
        // although OnCreate also sets it to Color.Empty.
        BackgroundColor = Color.Empty;
        ButtonColor = Color.Empty;
    }

    #endregion
}
