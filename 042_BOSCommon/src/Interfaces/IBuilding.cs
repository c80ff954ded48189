namespace BOSCommon.Interfaces
{
    /// <summary>
    /// The root node of the configuration (DorroFen.Building) as the framework and the server
    /// drive it without referencing its assembly.
    /// </summary>
    public interface IBuilding
    {
        /// <summary>True after every node of the configuration was started.</summary>
        bool Started { get; }

        /// <summary>Sets Started once every node was started.</summary>
        void SetStarted();

        /// <summary>Closes the database connections of every node (before the databases are replaced or the server stops).</summary>
        void DisconnectDatabases();

        /// <summary>Lets every node write to its log databases again.</summary>
        void StartLogging();

        /// <summary>Stops every node from writing to its log databases.</summary>
        void StopLogging();
    }
}
