using System;
using System.Runtime.Serialization;
using BOSCommon.References.Common;

namespace BOSCommon.References
{
    /// <summary>
    /// Reference to a panel of a visualization theme, that a client opens (ShowPanel).
    /// </summary>
    [Serializable]
    public partial class ThemePanelReference : ReferenceBase
    {
        public ThemePanelReference()
        {
        }

        public ThemePanelReference(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// What a client opens: the path of the referenced panel once resolved, else the stored path.
        /// </summary>
        public string LinkString => ReferencedHost?.Path ?? ObjectName;
    }
}
