/*
 * Defines a button-based label that shows a partition object's values and holds a link to a panel.
 * OnCreate gives a new label a 60 by 60 size, an image reference and fresh panel and object
 * references. OnInit then asks that object for the same three values as the keypad control. The
 * IObjectControl host is kept in the base class, so the interface and the button share one host.
 */
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using TelvaZo.Common;
using TelvaZo.References;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RenriLia.Satel.Controls
{
    [Serializable]
    [ControlInfo(DisplayName = "Alarm Partition Label",
    Info = "Control for displaying RenriLia.Satel.Devices.AlarmPartition's state values.",
    Icon = "AlarmPartitionLabel.svg",
    Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class AlarmPartitionLabel : ButtonBase, IObjectControl
    {
        public AlarmPartitionLabel() { }

        /// <summary>
        /// Protected deserialisation constructor that passes stored settings straight to the base
        /// class.
        /// </summary>
        protected AlarmPartitionLabel(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            Location = new Point(0, 0);
            Size = new Size(60, 60);
            Image = new ImageReference("TextValue.svg");
            // New reference objects rather than null, so a freshly created label always has a
            // PanelLink and a CMObject to edit.
            PanelLink = new ThemePanelReference();
            CMObject = new ThemeObjectReference();
            Roundness = 0;
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get { return "RenriLia.Satel.Controls.AlarmPartitionLabel"; }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonSettable
        {
            // Read-only and always false for this label.
            get { return false; }
        }

        private ThemePanelReference mPanelLink;
        [SettingInfo(DisplayName = "Panel Link", Category = "Settings", Description = "Path to target panel containing detailed alarm information.",
            ObjectReferenceTypeFilter = "TelvaZo.Nodes.PanelNode, TelvaZo;TelvaZo.Nodes.MainNode, TelvaZo;TelvaZo.Nodes.SubPanel, TelvaZo")]
        public ThemePanelReference PanelLink
        {
            get { return mPanelLink; }
            set
            {
                mPanelLink = value;
                OnPropertyChanged("PanelLink");
            }
        }

        private ThemeObjectReference mCMObject;
        [SettingInfo(DisplayName = "Object", Description = "Object controlled by this user control.", OldSerName = "ObjectValue")]
        public ThemeObjectReference CMObject
        {
            get { return mCMObject; }
            set
            {
                mCMObject = value;
                OnPropertyChanged("CMObject");
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            // CMObject can be null, for instance after its setter is given null; in that case no
            // read list is set.
            if (CMObject != null)
            {
                CMObject.ReadValues = new List<string>()
                {
                    "Status",
                    "StatusName",
                    "Connected"
                };
            }
        }

        /// <summary>
        /// Explicit interface member: reads and writes both go to base.Host, so there is one host
        /// value whichever way the control is reached.
        /// </summary>
        NodeHost IObjectControl.Host
        {
            get { return base.Host; }
            set { base.Host = value; }
        }
    }
}
