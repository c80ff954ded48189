/*
 * Edits a schedule command of type SetValue in a dialog. The user picks a writable property in the
 * property selector, and its type drives the value editor. OK checks the property, value and
 * display name, then copies the editor's value into the command. Edit must run after construction
 * and before the form is shown, because it fills the controls and sets the command that every
 * handler uses.
 */
namespace BOSConfig.Editors.Tasks.Config.ScheduleCommandEditors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using BOSCommon.Helpers;
    using BOSCommon.Interfaces;
    using BOSCommon.Node.Common;
    using BOSCommon.References;
    using BOSConfig.Editors.Common.Config.Controls;
    using BOSConfig.Editors.Tasks.Config.TaskCommandEditors;
    using RenriLia.Tasks.Common;
    using RenriLia.Tasks.Common.Schedule;

    public class ScheduleSetFixedValueForm : Form
    {
        /// <summary>
        /// Command being edited, set by Edit; reference and display name are written to it as soon
        /// as a property is chosen, and the value only when OK succeeds.
        /// </summary>
        private SetValue mSetValue;
        /// <summary>
        /// Its Path is compared with a chosen reference's ObjectName; a match disables the editor
        /// and OK.
        /// </summary>
        private NodeHost mHost;

        private System.ComponentModel.IContainer components;
        private Button buttonOk;
        private Button buttonCancel;
        private Label label5;
        private GenericValueEditor gvEditor;
        private PropertySelector propertySelector1;
        private Panel panel1;
        private Panel panel2;
        private SceduleCommandParametersControl sceduleCommandParametersControl1;

        public ScheduleSetFixedValueForm( NodeHost host )
        {
            this.mHost = host;
            this.InitializeComponent();
        }

        public void Edit( ScheduleCommandBase editedCommand, IConfig config, NodeHost parentTask, List<String> displayNames )
        {
            this.sceduleCommandParametersControl1.DisplayData( editedCommand, displayNames );
            // Throws InvalidCastException if the command is not a SetValue.
            this.mSetValue = (SetValue)editedCommand;
            this.propertySelector1.ShowData( config, parentTask, this.mSetValue.Reference, ShowFilter.WritableValue, null );
            this.gvEditor.ShowValue( this.mSetValue.Value, this.mSetValue.Reference?.PropertyType );
            // Subscribed after the initial display, so the handler only reacts to selections that
            // come afterwards.
            this.propertySelector1.ValueSelected += this.OnValueSelected;
        }

        /// <summary>
        /// Clearing the selection also clears the display name and shows the value with no type.
        /// </summary>
        private void OnValueSelected( ValueReference reference )
        {
            var oldReference = this.mSetValue.Reference;

            this.mSetValue.Reference = reference;

            // False when nothing is chosen or the chosen object is this host's own path.
            bool enableEditor = reference is not null && this.mHost.Path != reference.ObjectName;
            
            this.gvEditor.Enabled = enableEditor;
            this.buttonOk.Enabled = enableEditor;

            if (reference is null)
            {
                this.mSetValue.DisplayName = null;
                this.gvEditor.ShowValue( this.mSetValue.Value, null );
            }
            else
            {
                this.mSetValue.DisplayName = reference.ReferencedHost.Name;
                this.sceduleCommandParametersControl1.SetText( this.mSetValue.DisplayName );

                var valueType = this.mSetValue.Value?.GetType();
                bool sameType = valueType == reference.PropertyType;
                // Two different numeric types count as matching; for example, a stored int 5 and a
                // double property keep 5.
                if (!sameType && valueType is not null && reference.PropertyType is not null && ConversionHelpers.NumericValueTypes.Contains( valueType ) && ConversionHelpers.NumericValueTypes.Contains( reference.PropertyType ))
                {
                    sameType = true;
                }

                // The stored value is kept only when the object and property are unchanged, the
                // value is non-null and the types match; otherwise it is replaced by the
                // property's current value.
                if (oldReference is null || (oldReference.ObjectName != reference.ObjectName || oldReference.PropertyName != reference.PropertyName) || this.mSetValue.Value is null || !sameType)
                {
                    this.mSetValue.Value = reference.Value;
                }

                this.gvEditor.ShowValue( this.mSetValue.Value, reference.PropertyType );
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Checks run in order, and each failure shows a message and leaves the dialog open with
        /// the command's value unchanged.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            if (this.mSetValue.Reference is null)
            {
                MessageBox.Show( this, "Field Property was not set.", "", MessageBoxButtons.OK, MessageBoxIcon.Error );
                return;
            }

            if (this.gvEditor.Value is null)
            {
                MessageBox.Show( this, "Field Value was not set.", "", MessageBoxButtons.OK, MessageBoxIcon.Error );
                return;
            }

            if (String.IsNullOrEmpty( this.mSetValue.DisplayName ))
            {
                MessageBox.Show( this, "Field Display name was not set.", "", MessageBoxButtons.OK, MessageBoxIcon.Error );
                return;
            }

            // The editor's value is copied into the command only after the name check passes.
            if (this.sceduleCommandParametersControl1.VerifyCorrectName())
            {
                this.mSetValue.Value = this.gvEditor.Value;
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
        }

        private void propertySelector1_OnDeviceTreeviewDoubleClicked( object sender, TreeNodeMouseClickEventArgs e )
        {
            // A double-click in the device tree runs the same validation as OK, but only while OK is enabled.
            if (this.buttonOk.Enabled)
            {
                // The event arguments are passed as null; buttonOk_Click does not read them.
                this.buttonOk_Click( this, null );
            }
        }

        protected override void Dispose( bool disposing )
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Bottom-docked controls added later sit lower, so OK/Cancel are at the very bottom, the
        /// parameter control above them, then the value panel, and the selector fills the rest.
        /// Enter triggers OK and Escape triggers Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.StringConverter stringConverter1 = new System.ComponentModel.StringConverter();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.label5 = new Label();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.gvEditor = new GenericValueEditor();
            this.propertySelector1 = new PropertySelector();
            this.sceduleCommandParametersControl1 = new SceduleCommandParametersControl();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOk.Location = new System.Drawing.Point( 330, 12 );
            this.buttonOk.Margin = new Padding( 4, 3, 4, 3 );
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size( 93, 40 );
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler( this.buttonOk_Click );
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonCancel.Location = new System.Drawing.Point( 230, 12 );
            this.buttonCancel.Margin = new Padding( 4, 3, 4, 3 );
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size( 93, 40 );
            this.buttonCancel.TabIndex = 0;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler( this.buttonCancel_Click );
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Dock = DockStyle.Top;
            this.label5.Location = new System.Drawing.Point( 0, 0 );
            this.label5.Margin = new Padding( 4, 0, 4, 0 );
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size( 38, 15 );
            this.label5.TabIndex = 10;
            this.label5.Text = "Value:";
            // 
            // panel1
            // 
            this.panel1.Controls.Add( this.buttonCancel );
            this.panel1.Controls.Add( this.buttonOk );
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point( 12, 474 );
            this.panel1.Margin = new Padding( 4, 3, 4, 3 );
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size( 424, 52 );
            this.panel1.TabIndex = 2;
            // 
            // panel2
            // 
            this.panel2.Controls.Add( this.gvEditor );
            this.panel2.Controls.Add( this.label5 );
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point( 12, 376 );
            this.panel2.Margin = new Padding( 4, 3, 4, 3 );
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size( 424, 50 );
            this.panel2.TabIndex = 1;
            // 
            // gvEditor
            // 
            this.gvEditor.Converter = stringConverter1;
            this.gvEditor.Dock = DockStyle.Top;
            this.gvEditor.LocalizeBooleans = false;
            this.gvEditor.Location = new System.Drawing.Point( 0, 15 );
            this.gvEditor.Margin = new Padding( 4, 3, 4, 3 );
            this.gvEditor.Name = "gvEditor";
            this.gvEditor.Size = new System.Drawing.Size( 424, 23 );
            this.gvEditor.TabIndex = 0;
            // 
            // propertySelector1
            // 
            this.propertySelector1.Dock = DockStyle.Fill;
            this.propertySelector1.Location = new System.Drawing.Point( 12, 12 );
            this.propertySelector1.Margin = new Padding( 5, 3, 5, 3 );
            this.propertySelector1.Name = "propertySelector1";
            this.propertySelector1.Size = new System.Drawing.Size( 424, 364 );
            this.propertySelector1.TabIndex = 0;
            this.propertySelector1.OnDeviceTreeviewDoubleClicked += new TreeNodeMouseClickEventHandler( this.propertySelector1_OnDeviceTreeviewDoubleClicked );
            // 
            // sceduleCommandParametersControl1
            // 
            this.sceduleCommandParametersControl1.Dock = DockStyle.Bottom;
            this.sceduleCommandParametersControl1.Location = new System.Drawing.Point( 12, 426 );
            this.sceduleCommandParametersControl1.Margin = new Padding( 5, 3, 5, 3 );
            this.sceduleCommandParametersControl1.Name = "sceduleCommandParametersControl1";
            this.sceduleCommandParametersControl1.Size = new System.Drawing.Size( 424, 48 );
            this.sceduleCommandParametersControl1.TabIndex = 1;
            // 
            // ScheduleSetFixedValueForm
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF( 7F, 15F );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size( 448, 538 );
            this.Controls.Add( this.propertySelector1 );
            this.Controls.Add( this.panel2 );
            this.Controls.Add( this.sceduleCommandParametersControl1 );
            this.Controls.Add( this.panel1 );
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Margin = new Padding( 4, 3, 4, 3 );
            this.Name = "ScheduleSetFixedValueForm";
            this.Padding = new Padding( 12 );
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Schedule Fixed Value";
            this.panel1.ResumeLayout( false );
            this.panel2.ResumeLayout( false );
            this.panel2.PerformLayout();
            this.ResumeLayout( false );
        }
    }
}
