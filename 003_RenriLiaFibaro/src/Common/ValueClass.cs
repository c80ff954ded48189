/*
 * Abstract base for value nodes. OnInit finds the parent Node, and AddSubnode uses that Node to
 * register subnodes. Subclasses override the update hooks to take new values or power readings,
 * given either as JSON tokens or as strings.
 */
using System.Runtime.Serialization;
using BOSCommon.Node.Common;
using Newtonsoft.Json.Linq;

namespace RenriLia.Fibaro.Common
{
    public abstract partial class ValueClass : NodeBase
    {
        #region Properties
        public Node HardwareInterface;
        #endregion

        #region Constructors

        protected ValueClass()
        {
        }



        protected ValueClass(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt) { }

        #endregion



        #region NodeBase overrides


        protected override void OnInit()
        {
            base.OnInit();

            // AddSubnode depends on this lookup. HardwareInterface stays unset until OnInit has
            // run.
            HardwareInterface = (Node)Host.GetParentObject(typeof(Node));
        }

        #endregion

        public NodeHost AddSubnode(ValueClass smv, string name)
        {
            return HardwareInterface.AddSubnode(smv, name);
        }

        /// <summary>
        /// These hooks do nothing by default. Each subclass overrides only the forms its value kind
        /// receives.
        /// </summary>
        public virtual void UpdateValue(JToken value)
        {
        }

        public virtual void UpdateValue(string value)
        {
        }

        public virtual void UpdatePower(JToken power)
        {
        }
    }
}
