/*
 * ThemeColors groups nine named theme colors as serializable settings. The constructor that takes
 * a NodeHost creates each color from a fixed name and then calls Init on every one with that host.
 * The parameterless constructor leaves all nine properties null. The serialization constructor
 * leaves restoring them to the base class.
 */
using System;
using System.IO.Compression;
using System.Security.Cryptography.X509Certificates;

using BOSCommon.Helpers.Namespace;

using BOSCommon.Node.Common;
using BOSCommon.Node.Interfaces;
using BOSCommon.Node.Object;
using BOSCommon.Data;
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using BOSCommon.Helpers;
using BOSCommon.References;
using System.Drawing;

namespace TelvaZo.Helpers
{
    [Serializable()]
    public class ThemeColors : GenericObject
    {
        #region Designer Interface

        public ThemeColors()
        {
        }

        /// <summary>
        /// Deserialization constructor. Protected, so only the serialization machinery or derived
        /// classes call it.
        /// </summary>
        protected ThemeColors(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Works in two passes: first each color is created from its name, then each is initialized
        /// with the host. A new color property needs both a construction line and an Init call
        /// here.
        /// </summary>
        public ThemeColors(NodeHost host)
        {
            MenuColor = new BOSCommon.Drawing.Color("Menu");
            LeftMenuColor = new BOSCommon.Drawing.Color("Menu Button");
            SelectedTextColor = new BOSCommon.Drawing.Color("Menu Selection");

            FormsColor = new BOSCommon.Drawing.Color("Form");
            FormsButtonColor = new BOSCommon.Drawing.Color("Form Button");
            FormsLabelColor = new BOSCommon.Drawing.Color("Form Label");

            FrameColor = new BOSCommon.Drawing.Color("Frame");
            ButtonColor = new BOSCommon.Drawing.Color("Button");
            LabelColor = new BOSCommon.Drawing.Color("Label");

            // Each color is initialized with the supplied host, and null is passed as the second
            // argument.
            MenuColor.Init(host, null);
            LeftMenuColor.Init(host, null);
            SelectedTextColor.Init(host, null);

            FormsColor.Init(host, null);
            FormsButtonColor.Init(host, null);
            FormsLabelColor.Init(host, null);

            FrameColor.Init(host, null);
            ButtonColor.Init(host, null);
            LabelColor.Init(host, null);
        }

        #endregion

        /// <summary>
        /// Plain auto-properties. Unlike the control settings, they raise no change notification
        /// when assigned.
        /// </summary>
        [SettingInfo()]
        public BOSCommon.Drawing.Color MenuColor { get; set; }

        [SettingInfo()]
        public BOSCommon.Drawing.Color LeftMenuColor { get; set; }

        [SettingInfo()]
        public BOSCommon.Drawing.Color FormsColor { get; set; }

        [SettingInfo()]
        public BOSCommon.Drawing.Color FormsButtonColor { get; set; }

        [SettingInfo()]
        public BOSCommon.Drawing.Color FormsLabelColor { get; set; }

        [SettingInfo()]
        public BOSCommon.Drawing.Color SelectedTextColor { get; set; }

        [SettingInfo()]
        public BOSCommon.Drawing.Color FrameColor { get; set; }

        [SettingInfo()]
        public BOSCommon.Drawing.Color ButtonColor { get; set; }

        [SettingInfo()]
        public BOSCommon.Drawing.Color LabelColor { get; set; }
    }
}
