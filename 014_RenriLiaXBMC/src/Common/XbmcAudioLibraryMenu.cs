using System;

namespace RenriLia.XBMC.Common
{
    /// <summary>
    /// Represents a menu for browsing audio library
    /// </summary>
    [Serializable]
    public class XbmcAudioLibraryMenu
    {
        /// <summary>
        /// Set only in the constructor and never changed after.
        /// </summary>
        private string label;

        /// <summary>
        /// Gets the type of object e.g. XbmcFile
        /// </summary>
        public string ObjectType
        {
            // A fixed literal, so it stays the same if the class is renamed.
            get { return "XbmcAudioLibraryMenu"; }
        }

        /// <summary>
        /// Gets the display label.
        /// </summary>
        public string Label
        {
            get { return label; }
        }

        /// <summary>
        /// Creates a new XBMC audio library menu instance
        /// </summary>
        /// <param name="label">The displayed label</param>
        public XbmcAudioLibraryMenu(string label)
        {
            this.label = label;
        }

        /// <summary>
        /// Returns the label
        /// </summary>
        public override string ToString()
        {
            // Returns null when the menu was built with a null label.
            return label;
        }
    }
}
