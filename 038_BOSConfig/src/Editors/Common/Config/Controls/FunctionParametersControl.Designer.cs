using BOSCommon.Node.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BOSConfig.Editors.Common.Config.Controls
{
    public class FunctionParametersControl : UserControl
    {
        private List<object>? mParameters;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer? components = null;

        public FunctionParametersControl()
        {
            InitializeComponent();
        }

        public void ShowData(ParameterTypeInfo[] refe, List<object> parameters)
        {
            mParameters = parameters;
            Controls.Clear();

            List<Control> _controls = [];

            for (int i = 0; i < parameters.Count && i < refe.Length; i++)
            {
                Label l = new()
                {
                    Dock = DockStyle.Top,
                    Text = refe[i].Name + ":",
                    AutoSize = true
                };
                _controls.Add(l);

                GenericValueEditor gve = new()
                {
                    EditedType = parameters[i].GetType(),
                    Value = parameters[i],
                    Dock = DockStyle.Top,
                    Name = i.ToString()
                };
                if (gve.Editor is not null)
                    gve.DisableTextBox();

                gve.ValueChanged += gve_ValueChanged;

                _controls.Add(gve);
            }

            int maxHeight = 0;
            _controls.Reverse();
            foreach (Control c in _controls)
            {
                maxHeight += c.Height;
                Controls.Add(c);
            }
            Height = maxHeight;
        }

        private void gve_ValueChanged(object? sender, EventArgs e)
        {
            int idx = Convert.ToInt32(((GenericValueEditor)sender!).Name);
            mParameters![idx] = ((GenericValueEditor)sender!).Value;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components is not null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // FunctionParametersControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "FunctionParametersControl";
            Size = new Size(395, 149);
            ResumeLayout(false);
        }

        #endregion
    }
}
