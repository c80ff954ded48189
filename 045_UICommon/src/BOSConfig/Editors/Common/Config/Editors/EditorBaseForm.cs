using System;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using System.ComponentModel;
using System.Drawing.Design;

namespace BOSConfig.Editors.Common.Config.Editors
{
    /// <summary>
    /// A <see cref="System.Drawing.Design.UITypeEditor"/> class extended with BOSconfig's awareness.
    /// </summary>
    /// <remarks>
    /// The edited value is handed to <see cref="LoadForm(object)"/>, which opens the form.
    /// </remarks>
    public abstract class EditorBaseForm : EditorBase
    {
        /// <summary>
        /// This method will be called when the value is edited.
        /// </summary>
        /// <remarks>
        /// Before the call, the BOSConfig's <see cref="BOSCommon.Node.Common.NodeHost"/>
        /// and the edited property are stored in Host and Property.
        /// </remarks>
        /// <param name="value">
        /// The value being edited.
        /// </param>
        public abstract object LoadForm(object value);

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext? context) => UITypeEditorEditStyle.Modal;

        public override object? EditValue(ITypeDescriptorContext? context, IServiceProvider? provider, object? value)
        {
            // Without a context, Host and Property keep whatever the previous edit stored, since
            // they are never cleared.
            if (context != null)
            {
                Host = context.GetHostFromContext();
                Property = context.PropertyDescriptor;
            }

            // Whatever LoadForm returns becomes the new property value; a null input is passed
            // straight through.
            return LoadForm(value!);
        }
    }
}
