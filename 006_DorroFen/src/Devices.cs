/*
 * Serializable system folder node that groups devices and their input/output data; apart from the
 * two constructors it only passes OnInit through to NodeBase, so any behaviour it has comes from
 * the base class.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System.Runtime.Serialization;

namespace DorroFen
{
    [Serializable]
    [NodeInfo(DisplayName = "Devices", Icon = "Devices.svg", Info = "Contains devices and input/output data.", FolderNode = true, SystemNode = true)]

    public class Devices : NodeBase
    {
        #region Constructors

        public Devices()
        {

        }
        
        /// <summary>
        /// Deserialization constructor: it hands the stored state to NodeBase so that a saved
        /// Devices node is rebuilt with the data its base class wrote.
        /// </summary>
        public Devices(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {

        }

        #endregion

        #region System Functions
        protected override void OnInit()
        {
            base.OnInit();
        }

        #endregion

    }
}
