/*
 * Provides a modal dialog for viewing and editing a Z-Wave node's association groups, with one tab
 * per group. Each tab holds a MultiAssociationGroup control. The type editor opens the dialog from
 * a settings grid and returns the dialog's AssociationInfo. The form registers itself with the
 * host's config, and PropertyChanged replaces the displayed data whenever an association value
 * arrives. Group controls send commands back through CallFunction to the NodeHost. The
 * MultiChannel flag decides which property name the form listens for and is passed with every
 * command.
 */
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSCommon.Node.Common;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace BOSConfig.Editors.Devices.Zwave
{
    public class MultiAssociationForm : Form, BOSCommon.Interfaces.ISubnodeManager
    {
        public NodeHost Host { get; }
        /// <summary>
        /// Holds the last value given to AssociationRefresh. The type editor returns it when the
        /// dialog closes, so it is the initial value unless a later update replaced it.
        /// </summary>
        public RenriLia.Zwave.Commands.Management.Settings.AssociationInfo AssociationInfo = null;

        /// <summary>False: the node's plain associations (its Associations setting), without end points.</summary>
        public bool MultiChannel { get; }

        /// <summary>
        /// multiChannel defaults to true, so the type editor always opens the multichannel variant.
        /// With false, the title changes from the designer's "Multichannel Associations" to
        /// "Associations".
        /// </summary>
        public MultiAssociationForm(NodeHost node, RenriLia.Zwave.Commands.Management.Settings.AssociationInfo associationInfo, bool multiChannel = true)
        {
            this.InitializeComponent();
            this.Host = node;
            this.MultiChannel = multiChannel;
            this.Text = multiChannel ? this.Text : "Associations";
            // Registration happens before the first refresh, so this form is already registered
            // when the initial data is drawn.
            this.Host.Config.RegisterSubnodeManager(this);
            this.AssociationRefresh(associationInfo);
        }

        private void AssociationRefresh(RenriLia.Zwave.Commands.Management.Settings.AssociationInfo info)
        {
            // Example: three tabs and three groups means each tab's control is updated in place.
            // Four groups, or a null info, clears every tab and rebuilds; a null info leaves no
            // tabs at all.
            if ((info?.Groups != null) && (info.Groups.Count == this.multiAssocTabControl.TabPages.Count))
            {
                // the number of tabs and groups are the same so just need to update the displayed data
                for (int i = 0; i < info.Groups.Count; i++)
                {
                    // The cast below relies on ShowAssocGroupTabs putting the
                    // MultiAssociationGroup as each tab's first control.
                    if (this.multiAssocTabControl.TabPages.Count > i)
                    {
                        ((MultiAssociationGroup)this.multiAssocTabControl.TabPages[i].Controls[0]).EditValue(info.Groups[i]);
                    }
                }
            }
            else
            {
                this.multiAssocTabControl.TabPages.Clear();
                this.ShowAssocGroupTabs(info);
            }

            // Stored even when null, so a null update makes the type editor return null.
            this.AssociationInfo = info;
        }

        private void ShowAssocGroupTabs(RenriLia.Zwave.Commands.Management.Settings.AssociationInfo ai)
        {
            if (ai?.Groups != null)
            {
                foreach (var group in ai.Groups)
                {
                    TabPage tp = new TabPage("Group " + group.ID);
                    MultiAssociationGroup ag = new MultiAssociationGroup();
                    // ShowData must run before EditValue, because EditValue reads the node and
                    // group id that ShowData stores.
                    ag.ShowData(this.Host, this, group);
                    ag.EditValue(group);
                    ag.Dock = DockStyle.Fill;
                    tp.BackColor = Color.White;
                    tp.Controls.Add(ag);
                    this.multiAssocTabControl.TabPages.Add(tp);
                }
            }
        }

        internal void CallFunction(string name, object[] objects)
        {
            this.Host.CallFunction(name, objects);
        }

        public void PropertyChanged(string objectName, string propertyName, object value)
        {
            // Multichannel forms accept only "MultiAssocValue" and plain forms only "AssocValue".
            // The value must be an AssociationInfo or null, or the cast throws.
            if (propertyName == (this.MultiChannel ? "MultiAssocValue" : "AssocValue"))
            {
                this.AssociationRefresh((RenriLia.Zwave.Commands.Management.Settings.AssociationInfo)value);
            }
            if (propertyName == "StatusString")
            {
                this.labelStatus.Text = (string)value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.multiAssocTabControl = new TabControl();
            this.labelStatus = new Label();
            this.SuspendLayout();
            // 
            // multiAssocTabControl
            // 
            this.multiAssocTabControl.Dock = DockStyle.Fill;
            this.multiAssocTabControl.Location = new Point(10, 10);
            this.multiAssocTabControl.Name = "multiAssocTabControl";
            this.multiAssocTabControl.SelectedIndex = 0;
            this.multiAssocTabControl.Size = new Size(401, 309);
            this.multiAssocTabControl.TabIndex = 0;
            // 
            // labelStatus
            // 
            this.labelStatus.Dock = DockStyle.Bottom;
            this.labelStatus.Location = new Point(10, 319);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new Size(401, 25);
            this.labelStatus.TabIndex = 27;
            this.labelStatus.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // MultiAssociationForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(421, 354);
            this.Controls.Add(this.multiAssocTabControl);
            this.Controls.Add(this.labelStatus);
            this.Name = "MultiAssociationForm";
            this.Padding = new Padding(10);
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Multichannel Associations";
            this.ResumeLayout(false);
        }

        private IContainer components;
        private TabControl multiAssocTabControl;
        private Label labelStatus;
    }

    // Class to implelment the settings value editor for multilevel Associations
    class MultiAssociationTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // context.Instance must be a SettingsInfoGridAdapter for the host lookup to work.
            var host = ((SettingsInfoGridAdapter)context.Instance).Host;
            var associationInfo = (RenriLia.Zwave.Commands.Management.Settings.AssociationInfo)value;

            using MultiAssociationForm multiAssociationForm = new MultiAssociationForm(host, associationInfo);
            multiAssociationForm.ShowDialog();
            // The form is disposed after this line, but the returned object is only a field read
            // and stays usable.
            return multiAssociationForm.AssociationInfo;
        }
    }
}
