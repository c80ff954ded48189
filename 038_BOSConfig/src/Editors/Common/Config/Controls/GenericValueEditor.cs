using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms.Design;
using BOSCommon.Config;
using BOSCommon.ValueTypes;

namespace BOSConfig.Editors.Common.Config.Controls
{
    /// <summary>
    /// Edits a value of any type (EditedType): a check box for booleans, a list for enums, else
    /// a text box whose text is converted with the type's TypeConverter; with an Editor (a
    /// UITypeEditor) the "..." button edits the value in that editor instead.
    /// </summary>
    public class GenericValueEditor : UserControl, IServiceProvider, IWindowsFormsEditorService
    {
        private readonly TextBox mText = new TextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None };
        private readonly CheckBox mCheck = new CheckBox { Dock = DockStyle.Fill, Visible = false };
        private readonly ComboBox mList = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList, Visible = false, FlatStyle = FlatStyle.Flat };
        private readonly Button mButton = new Button { Dock = DockStyle.Right, Width = 24, Text = "...", Visible = false, FlatStyle = FlatStyle.Flat };
        private object mValue;
        private Type mEditedType;
        private UITypeEditor mEditor;
        private bool mShowing;
        private Form mDropDown;

        public GenericValueEditor()
        {
            Controls.Add(mText);
            Controls.Add(mCheck);
            Controls.Add(mList);
            Controls.Add(mButton);
            mText.Leave += (s, e) => TakeText();
            mText.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    TakeText();
                }
            };
            mCheck.CheckedChanged += (s, e) => SetFromEditor(mCheck.Checked);
            mList.SelectedIndexChanged += (s, e) => SetFromEditor(mList.SelectedItem);
            mButton.Click += (s, e) => RunEditor();
        }

        public event EventHandler ValueChanged;

        /// <summary>Type of the values edited; null: the type of the value set. Its own editor (the type's [Editor]), if any, becomes Editor.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Type EditedType
        {
            get => mEditedType;
            set
            {
                mEditedType = value;
                Type editor = ConfigEditorTypes.Find(value?.GetCustomAttribute<BOSCommon.Object.Attributes.EditorAttribute>(true)?.Editor);
                mEditor = typeof(UITypeEditor).IsAssignableFrom(editor) ? (UITypeEditor)Activator.CreateInstance(editor) : null;
                ShowValue();
            }
        }

        /// <summary>The value's own editor, run by the "..." button.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UITypeEditor Editor
        {
            get => mEditor;
            set
            {
                mEditor = value;
                ShowValue();
            }
        }

        /// <summary>The value can be looked at only.</summary>
        public bool ReadOnly { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get => mValue;
            set
            {
                mValue = value;
                ShowValue();
            }
        }

        /// <summary>The converter of the text where the edited type has none of its own (one that reads no text).</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TypeConverter Converter { get; set; }

        /// <summary>Booleans in the user's words; they are a check box here, which shows no text.</summary>
        public bool LocalizeBooleans { get; set; } = true;

        /// <summary>Shows the value as one of the type (null: the value's own type).</summary>
        public void ShowValue(object value, Type type)
        {
            mEditedType = type;
            Value = value;
        }

        /// <summary>The text can't be typed in (the value comes from the editor only).</summary>
        public void TextBoxReadOnly(bool readOnly)
        {
            mText.ReadOnly = readOnly;
        }

        public void DisableTextBox()
        {
            TextBoxReadOnly(true);
        }

        protected virtual void OnValueChanged(EventArgs eventargs)
        {
            ValueChanged?.Invoke(this, eventargs);
        }

        private Type ValueType => Nullable.GetUnderlyingType(mEditedType ?? mValue?.GetType() ?? typeof(string)) ?? mEditedType ?? mValue?.GetType() ?? typeof(string);

        private void ShowValue()
        {
            mShowing = true;
            try
            {
                Type type = ValueType;
                bool isBool = type == typeof(bool) && mEditor == null;
                bool isEnum = type.IsEnum && mEditor == null;
                mCheck.Visible = isBool;
                mList.Visible = isEnum;
                mText.Visible = !isBool && !isEnum;
                mButton.Visible = mEditor != null;
                mCheck.Enabled = mList.Enabled = mButton.Enabled = !ReadOnly;
                mText.ReadOnly |= ReadOnly;
                if (isBool)
                {
                    mCheck.Checked = mValue is bool b && b;
                }
                else if (isEnum)
                {
                    mList.Items.Clear();
                    foreach (object item in Enum.GetValues(type))
                    {
                        mList.Items.Add(item);
                    }

                    mList.SelectedItem = mValue;
                }
                else
                {
                    mText.Text = mValue == null ? "" : TextConverter(type).ConvertToString(mValue) ?? mValue.ToString();
                }
            }
            finally
            {
                mShowing = false;
            }
        }

        /// <summary>Takes the typed text as the value (when it reads as the edited type).</summary>
        protected void TakeText()
        {
            if (ReadOnly || mText.ReadOnly || !mText.Visible)
            {
                return;
            }

            Type type = ValueType;
            object value;
            try
            {
                // A message text (CMString, a function's text parameter) takes the typed text as its text.
                value = type == typeof(string) || type == typeof(object) ? mText.Text : type == typeof(CMString) ? new CMString(mText.Text) : TextConverter(type).ConvertFromString(mText.Text);
            }
            catch (Exception)
            {
                // Text the type can't read keeps the last value.
                ShowValue();
                return;
            }

            SetFromEditor(value);
        }

        private TypeConverter TextConverter(Type type)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            return Converter != null && !converter.CanConvertFrom(typeof(string)) ? Converter : converter;
        }

        private void SetFromEditor(object value)
        {
            if (mShowing || Equals(value, mValue))
            {
                return;
            }

            mValue = value;
            OnValueChanged(EventArgs.Empty);
        }

        private void RunEditor()
        {
            object value = mEditor.EditValue(null, this, mValue);
            if (!mShowing && value != null && ReferenceEquals(value, mValue) && !(value is string || value is ValueType))
            {
                // An editor that changed the object in place hands the same one back (a boxed value handed back is unchanged).
                OnValueChanged(EventArgs.Empty);
            }
            else
            {
                SetFromEditor(value);
            }
            ShowValue();
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return serviceType == typeof(IWindowsFormsEditorService) ? this : null;
        }

        void IWindowsFormsEditorService.CloseDropDown()
        {
            mDropDown?.Close();
        }

        void IWindowsFormsEditorService.DropDownControl(Control control)
        {
            using (mDropDown = new DropDownForm { ClientSize = control.Size })
            {
                mDropDown.Location = PointToScreen(new Point(0, Height));
                control.Dock = DockStyle.Fill;
                mDropDown.Controls.Add(control);
                mDropDown.ShowDialog(this);
                mDropDown.Controls.Remove(control);
            }

            mDropDown = null;
        }

        DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
        {
            return dialog.ShowDialog(this);
        }
    }
}
