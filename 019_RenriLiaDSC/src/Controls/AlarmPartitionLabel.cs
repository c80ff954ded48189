/*
 * Defines a small control that shows an alarm partition object's state values and carries a link
 * to a panel with more detail. It derives from ButtonBase, but ButtonSettable returns false, and
 * it implements IObjectControl by forwarding Host to the inherited property. OnCreate sets a 60 by
 * 60 size, a TextValue.svg image, Roundness 0 and new reference objects. OnInit then has the
 * object reference read Status, StatusName and Connected.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using TelvaZo.Common;
using TelvaZo.References;

namespace RenriLia.DSC.Controls
{
    [Serializable, ControlInfo(DisplayName = "Alarm Partition Label", Info = "Control for displaying RenriLia.DSC.Devices.AlarmPartition's state values.", Icon = "AlarmPartitionLabel.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class AlarmPartitionLabel : ButtonBase, IObjectControl
    {
        /// <summary>
        /// OnCreate replaces both references with new instances, so they are non-null after
        /// creation unless a setter is later given null.
        /// </summary>
        ThemePanelReference _PanelLink;
        ThemeObjectReference _CMObject;

        public AlarmPartitionLabel() : base() { }
        protected AlarmPartitionLabel(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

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

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get
            {
                return ("RenriLia.DSC.Controls.AlarmPartitionLabel");
            }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonSettable
        {
            get
            {
                // Always false here, overriding the ButtonBase value.
                return false;
            }
        }

        /// <summary>
        /// The type filter lists three node types, so the link may point to a PanelNode, MainNode
        /// or SubPanel.
        /// </summary>
        [SettingInfo(DisplayName = "Panel Link", Category = "Settings", Description = "Path to target panel containing detailed alarm information.", ObjectReferenceTypeFilter = "TelvaZo.Nodes.PanelNode, TelvaZo;TelvaZo.Nodes.MainNode, TelvaZo;TelvaZo.Nodes.SubPanel, TelvaZo")]
        public ThemePanelReference PanelLink
        {
            get
            {
                return _PanelLink;
            }
            set
            {
                _PanelLink = value;

                OnPropertyChanged(nameof(PanelLink));
            }
        }

        [SettingInfo(DisplayName = "Object", Description = "Object controlled by this user control.", OldSerName = "ObjectValue")]
        public ThemeObjectReference CMObject
        {
            get
            {
                return _CMObject;
            }
            set
            {
                _CMObject = value;

                OnPropertyChanged(nameof(CMObject));
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // CMObject is a settable property that can hold null; when it is null, no read values
            // are requested and initialization still finishes.
            if (CMObject != null)
            {
                CMObject.ReadValues = ["Status", "StatusName", "Connected"];
            }
        }

        /// <summary>
        /// Explicit interface implementation whose getter and setter go straight to the inherited
        /// Host, so the class and interface views share one value.
        /// </summary>
        NodeHost IObjectControl.Host
        {
            get
            {
                return Host;
            }
            set
            {
                Host = value;
            }
        }
    }
}
