using System;

namespace BOSCloud.Data
{
    /// <summary>The Building node's "Updates" setting: whether an update is waiting.</summary>
    [Serializable]
    public class Updates
    {
        public bool Update { get; set; }

        public override string ToString()
        {
            return Update ? "Update available" : "Up to date";
        }
    }
}
