/*
 * Defines a reference whose display text is its ObjectName, with an [Empty] marker or an "[Error]
 * " prefix when those states apply.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.References.Common;
using BOSCommon.Object.Attributes;

using BOSCommon.Node.Object;
using BOSCommon;
using BOSCommon.Node.Common;

namespace TelvaZo.References
{
	[Serializable]
    [Editor("General.TypeEditors.ObjectReferenceTypeEditor")]
    public class ThemePanelCloneReference : ReferenceBase
	{
		/// <summary>
		/// Public so the reference can be reset to an empty name after construction; the
		/// parameterless constructor uses it.
		/// </summary>
		public void Initialize()
        {
            ObjectName = string.Empty;
        }
        public ThemePanelCloneReference()
        {
            Initialize();
        }

		public ThemePanelCloneReference(SerializationInfo info, StreamingContext ctxt)
			:
			base(info, ctxt)
        {
        }

        public override string ToString()
        {
            if (Empty)
            {
                return "[Empty]";
            }
            else if (!Error)
            {
                return LinkString;
            }

            return "[Error] " + LinkString;
        }

        /// <summary>
        /// Client-only and computed from ObjectName, so it holds no state of its own.
        /// </summary>
        [SettingInfo(ClientOnly = true)]
        public string LinkString => ObjectName;
    }
}
