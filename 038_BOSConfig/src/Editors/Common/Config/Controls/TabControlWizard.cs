namespace BOSConfig.Editors.Common.Config.Controls
{
    /// <summary>
    /// A tab control for wizards (the import forms): its tab headers are hidden, the pages are
    /// changed by the form's buttons through SelectedIndex.
    /// </summary>
    public class TabControlWizard : TabControl
    {
        public TabControlWizard()
        {
            Appearance = TabAppearance.FlatButtons;
            ItemSize = new Size(0, 1);
            SizeMode = TabSizeMode.Fixed;
        }
    }
}
