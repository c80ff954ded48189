namespace BOSConfig.Editors.Common.Config.Helpers
{
    /// <summary>The OK and Cancel buttons at the bottom of the configurator's small dialogs.</summary>
    public static class DialogButtons
    {
        /// <summary>Adds the buttons to the form (Enter: OK, Esc: Cancel) and returns the OK button.</summary>
        public static Button Add(Form form, string okText = "OK")
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "cancelButton" };
            var ok = new Button { Text = okText, DialogResult = DialogResult.OK, Name = "okButton" };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            form.Controls.Add(buttons);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.StartPosition = FormStartPosition.CenterParent;
            return ok;
        }
    }
}
