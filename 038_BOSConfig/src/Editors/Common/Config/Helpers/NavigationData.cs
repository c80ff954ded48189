namespace BOSConfig.Editors.Common.Config.Helpers
{
    /// <summary>One step of the tree's navigation history: the node left and the node selected.</summary>
    public class NavigationData
    {
        public NavigationData(string previousPath, string currentPath)
        {
            PreviousPath = previousPath;
            CurrentPath = currentPath;
        }

        public string PreviousPath { get; }

        public string CurrentPath { get; }
    }
}
