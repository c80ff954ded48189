namespace UICommon.Common
{
    /// <summary>
    /// A page the connection screen shows beside its server list (the program's settings, the
    /// about page); the implementing control is docked into the screen.
    /// </summary>
    public interface IConnectionPanelForm
    {
        /// <summary>Title of the page.</summary>
        string Title { get; }

        /// <summary>Called when the page is left: keeps what was edited.</summary>
        void SaveData();
    }
}
