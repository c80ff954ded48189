/*
 * Serializable settings object with no fields of its own, bound to the editor named in its Editor
 * attribute.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.Object;
using System;
using System.Runtime.Serialization;

namespace DorroFen.Settings
{
    [Serializable]
    [Editor("General.Settings.SecurityManagerEditor")]
    public class SecurityManager : GenericObject
    {
        public SecurityManager()
        {

        }

        public SecurityManager(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Returns the fixed text "Open -&gt;" whatever the object's state.
        /// </summary>
        public override string ToString()
        {
            return "Open ->";
        }
    }
}
