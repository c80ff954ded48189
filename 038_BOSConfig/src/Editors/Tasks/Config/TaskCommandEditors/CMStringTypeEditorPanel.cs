/*
 * An embedded editor for a CMString setting. LoadControl reads the CMString from
 * NewObjectState.Value, fills the text box, and fills the reference list. Text is written back to
 * that CMString when the text box or the panel loses focus. References are written back when the
 * list editor raises its change event. Each write-back sits between OnBeforeNodeEdited and
 * OnAfterNodeEdited. A flag set by mouse events decides whether wheel scrolling may pass to the
 * parent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BOSCommon;
using BOSCommon.Helpers;
using BOSCommon.ValueTypes;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.Interfaces;

namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
    public partial class CMStringTypeEditorPanel : ConfigControlBase
    {
        /// <summary>
        /// Set to true by a mouse down on the text box and to false when the mouse leaves it.
        /// </summary>
        private bool mAllowListScroll;

        public override bool Docked => true;

        public CMStringTypeEditorPanel()
        {
            InitializeComponent();
        }

        public List<BOSCommon.References.ValueReference> References =>
            propertyReferenceListEditorReportedProperties.CMObjectReferenceList;

        public override void LoadControl(BOSCommon.Interfaces.IConfig config,
            BOSCommon.Node.Common.NodeHost? selectedObject, BOSCommon.Node.Attributes.NodeSettingData? value)
        {
            base.LoadControl(config, selectedObject, value);
            // NewObjectState is read only after base.LoadControl, so the base call must come
            // first. The cast expects the setting's value to be a CMString.
            var cmstring = (CMString)NewObjectState.Value;
            textBox1.Text = cmstring.Text ?? "";
            cmstring.References ??= new List<BOSCommon.References.ValueReference>();

            propertyReferenceListEditorReportedProperties.ShowCMObjectReferences(
                config, (List<BOSCommon.References.ValueReference>)ByteArrayUtil.GetObjectClone(cmstring.References),
                selectedObject,
                null, BOSCommon.Helpers.ShowFilter.Instances);

            // Every call to LoadControl attaches these handlers, and it does so after the initial
            // text and list are shown.
            propertyReferenceListEditorReportedProperties.CMObjectReferenceListChanged += propertyReferenceListEditorReportedProperties_CMObjectReferenceListChanged;
            textBox1.MouseWheel += textBox1_MouseWheel;
            textBox1.MouseDown += textBox1_MouseDown;
            textBox1.MouseLeave += textBox1_MouseLeave;
        }

        void propertyReferenceListEditorReportedProperties_CMObjectReferenceListChanged(List<BOSCommon.References.ValueReference> newPropertyList)
        {
            // Uses the same before/after bracketing as textBox1_Leave around the change to the
            // CMString.
            OnBeforeNodeEdited();
            ((CMString)NewObjectState.Value).References = newPropertyList;
            OnAfterNodeEdited();
        }

        void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                ((TextBox)sender)?.SelectAll();
                e.Handled = true;
            }
        }

        private void textBox1_Leave(object sender, EventArgs e)
        {
            // This handler is wired to the Leave event of both the text box and the panel. Typed
            // text reaches the CMString only here, not on each keystroke.
            OnBeforeNodeEdited();
            ((CMString)NewObjectState.Value).Text = textBox1.Text;
            OnAfterNodeEdited();
        }

        /// <summary>
        /// Left empty because text is committed in textBox1_Leave.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
        }

        private void textBox1_MouseDown(object? sender, MouseEventArgs e)
        {
            mAllowListScroll = true;
            // Gives the text box focus when it is clicked, and turns on wheel forwarding.
            textBox1.Focus();
        }

        private void textBox1_MouseLeave(object? sender, EventArgs e)
        {
            mAllowListScroll = false;
        }

        private void textBox1_MouseWheel(object? sender, MouseEventArgs e)
        {
            // Passes the flag on, and ScrollParentIfNeeded decides whether the parent scrolls.
            ScrollParent.ScrollParentIfNeeded(this, mAllowListScroll, e);
        }
    }
}
