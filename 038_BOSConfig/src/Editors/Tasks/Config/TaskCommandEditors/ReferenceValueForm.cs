using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Common.Config.Helpers;

namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
    /// <summary>
    /// A dialog that edits a reference to a node's value (PropertySelector) and a value of that
    /// value's type (ValueEditor), with the rows a form adds below them. OK writes the input to the
    /// edited object through Accept, which may refuse it; Cancel leaves the object as it was.
    /// </summary>
    public abstract class ReferenceValueForm : Form
    {
        protected readonly PropertySelector Selector = new PropertySelector { Dock = DockStyle.Fill, Name = "propertySelector" };
        protected readonly GenericValueEditor ValueEditor = new GenericValueEditor { Dock = DockStyle.Fill, Height = 24, Name = "gvEditor" };
        private readonly TableLayoutPanel mFields = new TableLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, ColumnCount = 2, Name = "fields" };

        protected ReferenceValueForm(string title)
        {
            Name = GetType().Name;
            Text = title;
            ClientSize = new Size(460, 540);
            ShowIcon = false;
            ShowInTaskbar = false;
            Padding = new Padding(8);
            mFields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            mFields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            Controls.Add(Selector);
            Controls.Add(mFields);
            Button ok = DialogButtons.Add(this);
            ok.DialogResult = DialogResult.None;
            ok.Click += (s, e) =>
            {
                if (Accept())
                {
                    DialogResult = DialogResult.OK;
                }
            };
            Selector.ValueSelected += OnReferenceSelected;
        }

        /// <summary>Adds a row below the value tree: a label (a text, or a control such as a radio button) and its input.</summary>
        protected void AddRow(object label, Control control)
        {
            Control caption = label as Control ?? new Label { Text = (string)label, AutoSize = true, Anchor = AnchorStyles.Left };
            caption.AutoSize = true;
            control.Dock = DockStyle.Fill;
            mFields.Controls.Add(caption, 0, mFields.RowCount);
            mFields.Controls.Add(control, 1, mFields.RowCount);
            mFields.RowCount++;
        }

        /// <summary>Shows the reference picked (the filter decides which values are offered) and the value.</summary>
        protected void ShowReference(IConfig config, NodeHost parentTask, ValueReference reference, ShowFilter filter, object value)
        {
            Selector.ShowData(config, parentTask, reference, filter);
            ValueEditor.ShowValue(Selector.ValueReference.ConvertValue(value), Selector.ValueReference.PropertyType);
        }

        /// <summary>Checks the input and writes it to the edited object; false keeps the dialog open.</summary>
        protected abstract bool Accept();

        /// <summary>A value is picked; else the user is told so.</summary>
        protected bool CheckReference()
        {
            return Check(Selector.ValueReference?.PropertyType != null, "Field Property was not set.");
        }

        protected bool Check(bool condition, string message)
        {
            if (!condition)
            {
                MessageBox.Show(this, message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return condition;
        }

        private void OnReferenceSelected(ValueReference reference)
        {
            // The value typed so far is kept where it reads as the picked value's type; else the
            // picked value's current value is offered.
            Type type = reference?.PropertyType;
            object value = reference?.ConvertValue(ValueEditor.Value);
            ValueEditor.ShowValue(type != null && type.IsInstanceOfType(value) ? value : reference?.Value, type);
        }
    }
}
