using BOSCommon.Interfaces;
using BOSConfig.Editors.Common.Config.Helpers;

namespace BOSConfig.Editors.Common.Config.Media
{
    /// <summary>Picks a sound of the configuration's sounds folder (General\Files\Sounds) in a SoundSelector; SelectedItem is its path below that folder.</summary>
    public class SoundsEditor : Form
    {
        private readonly SoundSelector mSelector = new SoundSelector { Dock = DockStyle.Fill, Name = "soundSelector" };

        public SoundsEditor()
        {
            Name = "SoundsEditor";
            Text = "Sounds";
            ClientSize = new Size(480, 420);
            Controls.Add(mSelector);
            DialogButtons.Add(this);
            mSelector.BitmapSelectorDoubleClick += (s, e) =>
            {
                DialogResult = DialogResult.OK;
                Close();
            };
        }

        /// <summary>The sound chosen; null when nothing is selected.</summary>
        public string SelectedItem => mSelector.SelectedItem;

        /// <summary>Shows the sounds of the session's configuration and selects the current one.</summary>
        public void ShowData(string currentSound, IConfig config)
        {
            mSelector.ShowData(currentSound, true, config);
        }
    }
}
