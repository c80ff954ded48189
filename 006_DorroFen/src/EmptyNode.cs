/*
 * Placeholder node that implements IUnresolvedNode and carries one string, UnresolvedNodeObject.
 * Each set stores the value and then raises a property-changed notification. JsonIgnore keeps the
 * string out of System.Text.Json output, and Browsable(false) hides it from property editors.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace DorroFen
{
    [Serializable]
    [NodeInfo(DisplayName = "Empty Node", Icon = "Folder.svg", Info = "Empty node")]
    public class EmptyNode : NodeBase, IUnresolvedNode
    {
        #region Consturctors

        public EmptyNode()
        {
        }

        public EmptyNode(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {

        }
        #endregion


        #region Public Properties
        
        [JsonIgnore]
        [Browsable(false)]
        public string UnresolvedNodeObject { get => _unresolvedNodeObject; set { _unresolvedNodeObject = value; OnPropertyChanged(nameof(UnresolvedNodeObject)); } }

        string _unresolvedNodeObject;
        #endregion

    }
}
