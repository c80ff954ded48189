/*
 * Shows a MathOperation as read-only text and opens MathOperationForm to edit it. ShowData must
 * run first, because it stores the config, the task and the operation, and the Edit button handler
 * reads all three. Only when the dialog returns OK is the form's result adopted. It is then
 * announced through CalcualtionChanged and shown in the label.
 */
using System.ComponentModel;
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using RenriLia.Tasks.MathCommands;

namespace BOSConfig.Editors.Tasks.Config.MathCommandEditors;

public class MathOperationEditor : UserControl
{
    private IConfig? mConfig;
    private NodeHost? mTask;
    public delegate void CalculationChangedDelegate(MathOperation newCMObjectReference);

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer? components;

    public event CalculationChangedDelegate? CalcualtionChanged;

    /// <summary>
    /// Hidden keeps the designer from writing these run-time properties into InitializeComponent.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public MathOperation SelectedOperation { get; set; } = null!;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ShowFilter Filter { get; set; }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public List<string> DataTypes { get; set; } = null!;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool CanClear { get; set; }

    public MathOperationEditor()
    {
        InitializeComponent();
        CanClear = true;
    }

    public void ShowData(IConfig config, MathOperation cMObjectReference, NodeHost task)
    {
        mConfig = config;
        mTask = task;
        SelectedOperation = cMObjectReference;
        labelProperty.Text = SelectedOperation.ToString();
    }

    private void buttonSelectMovement_Click(object? sender, EventArgs e)
    {
        var editor = new MathOperationForm();
        var operation =
            (MathOperation)SelectedOperation.Clone();
        // Binds the clone's input property to the task passed to ShowData before the form opens.
        operation.InputProperty.Init(mTask, null);
        editor.Edit(operation, mConfig, mTask);
        if (editor.ShowDialog(ParentForm) == DialogResult.OK)
        {
            // Takes the form's Operation rather than the local clone, so whatever object the form
            // ends with becomes the selection.
            SelectedOperation = editor.Operation;
            CalcualtionChanged?.Invoke(SelectedOperation);
            labelProperty.Text = SelectedOperation.ToString();
        }
    }
    
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if(components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
        {
            labelProperty = new Label();
            panel1 = new Panel();
            buttonAdd = new Button();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // labelProperty
            // 
            labelProperty.BackColor = Color.WhiteSmoke;
            labelProperty.BorderStyle = BorderStyle.FixedSingle;
            labelProperty.Dock = DockStyle.Fill;
            labelProperty.Location = new Point(0, 0);
            labelProperty.Name = "labelProperty";
            labelProperty.Size = new Size(341, 30);
            labelProperty.TabIndex = 125;
            labelProperty.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            panel1.Controls.Add(buttonAdd);
            panel1.Dock = DockStyle.Right;
            panel1.Location = new Point(341, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(79, 30);
            panel1.TabIndex = 126;
            // 
            // buttonAdd
            // 
            buttonAdd.Dock = DockStyle.Right;
            buttonAdd.Location = new Point(4, 0);
            buttonAdd.Name = "buttonAdd";
            buttonAdd.Size = new Size(75, 30);
            buttonAdd.TabIndex = 1;
            buttonAdd.Text = "Edit";
            buttonAdd.UseVisualStyleBackColor = true;
            buttonAdd.Click += buttonSelectMovement_Click;
            // 
            // MathOperationEditor
            // 
            AllowDrop = true;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(labelProperty);
            Controls.Add(panel1);
            Name = "MathOperationEditor";
            Size = new Size(420, 30);
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion

        private Label labelProperty;
        private Panel panel1;
        private Button buttonAdd;
}
