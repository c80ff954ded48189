namespace BOSConfig.Editors.Common.Config.Controls
{
    /// <summary>The window a value editor's drop-down control is shown in (GenericValueEditor).</summary>
    public class DropDownForm : Form
    {
        public DropDownForm()
        {
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
        }
    }
}
