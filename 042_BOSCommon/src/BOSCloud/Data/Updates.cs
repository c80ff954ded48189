using System;

namespace BOSCloud.Data
{
    /// <summary>The Building node's "Updates" setting: whether an update is waiting; the configurator's updates screen (UpdatesEditor) edits it.</summary>
    [Serializable]
    [BOSCommon.Object.Attributes.Editor("TypeEditors.UpdatesEditor")]
    public class Updates
    {
        public bool Update { get; set; }

        public override string ToString()
        {
            return Update ? "Update available" : "Up to date";
        }
    }
}
