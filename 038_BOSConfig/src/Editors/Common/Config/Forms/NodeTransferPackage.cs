using System.Collections.Generic;

namespace BOSConfig.Editors.Common.Config.Forms
{
    /// <summary>A copied node on the clipboard: the node's JSON and the media files of its subtree by relative path.</summary>
    public class NodeTransferPackage
    {
        public string NodeJson { get; set; }

        public Dictionary<string, byte[]> MediaFiles { get; set; } = new Dictionary<string, byte[]>();
    }
}
