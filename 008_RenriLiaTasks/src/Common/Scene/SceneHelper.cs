namespace RenriLia.Tasks.Common.Scene
{
    /// <summary>
    /// Helper for copying/syncing values.
    /// </summary>
    public static class SceneHelper
    {
        /// <summary>
        /// Updating values on an already created scene
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        public static void Sync(SceneValue source, SceneValue target)
        {
            // Only Enabled is copied, and the reference is left alone.
            target.Enabled = source.Enabled;
        }

        public static void SyncValues(SceneValue source, SceneValue target)
        {
            Sync(source, target);

            // SyncValues also copies the stored value after the enabled state.
            target.Value = source.Value;
        }
    }
}
