namespace BOSConfig.Editors.Tasks.Config.SceneCommandEditors
{
    /// <summary>How SyncForm syncs a scene with another: make its list the same, or only add what is missing.</summary>
    public enum SceneSyncEnum
    {
        SyncList,
        AddMissing
    }
}
