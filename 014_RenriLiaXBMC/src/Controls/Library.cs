/*
 * Defines a serializable UI control that a designer can place inside a frame or panel node to
 * operate a media-center library. OnCreate seeds the default size, position, colors and image.
 * Every property setter stores its value and then raises a property-change notification. OnInit
 * reloads the three hidden Enable flags from CMObject settings and tells the object to read the
 * connection state and the directory result. ResetStyle clears only the background and button
 * colors.
 */
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using TelvaZo.Common;
using System;
using System.Runtime.Serialization;

namespace RenriLia.XBMC.Controls
{
    /// <summary>
    /// The attributes register the control for the designer, and Parents lists the two container
    /// types it may be placed in.
    /// </summary>
    [Serializable]
    [ControlInfo(DisplayName = "Library",
        Info = "Control for operating the XBMC library.",
        Icon = "XBMC.svg",
        Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class Library : NodeControlBase
    {
        private ImageReference mImage;
        private Color mBackgroundColor;
        private Color mButtonColor;
        private Color mListItemColor;
        private bool mEnablePowerOn;
        private bool mEnablePowerOff;
        private bool mEnableVideo;

        public Library()
        {
            
        }

        /// <summary>
        /// Deserialization constructor; it does nothing beyond forwarding to the base constructor.
        /// </summary>
        public Library(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            Size = new Size(300, 300);
            Location = new Point(0, 0);
            // Colors start as Color.Empty, which is the same value ResetStyle later restores for
            // the background and button.
            BackgroundColor = Color.Empty;
            ButtonColor = Color.Empty;
            ListItemColor = Color.Empty;
            // The default image is a path reference whose file name matches the Icon in
            // ControlInfo.
            Image = new ImageReference("AV\\XBMC.svg");
        }

        /// <summary>
        /// Names the client-side control type as a string; the setting is hidden and client-only.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType => "RenriLia.XBMC.Controls.LibraryControl";

        
        /// <summary>
        /// Each setter here assigns without comparing to the old value, so assigning an equal value
        /// still raises OnPropertyChanged.
        /// </summary>
        [SettingInfo(DisplayName = "Image", Category = "\t\t\t\tAppearance", Description = "Image representing off value.")]
        public ImageReference Image
        {
            get { return mImage; }
            set
            {
                mImage = value;
                OnPropertyChanged(nameof(Image));
            }
        }

        [SettingInfo(DisplayName = "Background Color", Category = "\t\t\t\tAppearance", Description = "Background color of the control.")]
        public Color BackgroundColor
        {
            get { return mBackgroundColor; }
            set
            {
                mBackgroundColor = value;
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        [SettingInfo(DisplayName = "Button Color", Category = "\t\t\t\tAppearance", Description = "Button color.")]
        public Color ButtonColor
        {
            get { return mButtonColor; }
            set
            {
                mButtonColor = value;
                OnPropertyChanged(nameof(ButtonColor));
            }
        }

        [SettingInfo(DisplayName = "List Item Color", Category = "\t\t\t\tAppearance", Description = "Color of list and text boxes.")]
        public Color ListItemColor
        {
            get { return mListItemColor; }
            set
            {
                mListItemColor = value;
                OnPropertyChanged(nameof(ListItemColor));
            }
        }

        /// <summary>
        /// The three Enable flags are hidden, client-only settings, and OnInit overwrites them from
        /// CMObject settings.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly=true)]
        public bool EnablePowerOn
        {
            get { return mEnablePowerOn; }
            set
            {
                mEnablePowerOn = value;
                OnPropertyChanged(nameof(EnablePowerOn));
            }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public bool EnablePowerOff
        {
            get { return mEnablePowerOff; }
            set
            {
                mEnablePowerOff = value;
                OnPropertyChanged(nameof(EnablePowerOff));
            }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public bool EnableVideo
        {
            get { return mEnableVideo; }
            set
            {
                mEnableVideo = value;
                OnPropertyChanged(nameof(EnableVideo));
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            // The current flag is passed with each setting name, and the returned object is cast
            // to bool; anything other than a boxed bool makes the cast throw.
            EnablePowerOn = (bool)CMObject.GetSetting("EnablePowerOn", EnablePowerOn);
            EnablePowerOff = (bool)CMObject.GetSetting("EnablePowerOff", EnablePowerOff);
            EnableVideo = (bool)CMObject.GetSetting("EnableVideo", EnableVideo);

            // GetDirectoryResult is the name XbmcHttpClient passes to ForcePropertyChange after a
            // Files.GetDirectory call, so listing it here lets the control receive directory
            // listings.
            CMObject.ReadValues =
            [
                "Connected",
                "GetDirectoryResult"
            ];
        }

        /// <summary>
        /// ListItemColor and Image keep their current values here.
        /// </summary>
        public override void ResetStyle()
        {
            BackgroundColor = Color.Empty;
            ButtonColor = Color.Empty;
        }
    }
}
