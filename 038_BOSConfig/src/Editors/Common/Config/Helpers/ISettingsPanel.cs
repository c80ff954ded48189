namespace BOSConfig.Editors.Common.Config.Helpers
{
    /// <summary>A settings grid whose editing cells report an edited value.</summary>
    public interface ISettingsPanel
    {
        /// <summary>The value of the cell was edited.</summary>
        void CellChanged(int columnIndex, int rowIndex);
    }
}
