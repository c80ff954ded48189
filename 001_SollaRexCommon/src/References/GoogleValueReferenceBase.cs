using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using SollaRex.Common.Enums;

namespace SollaRex.Common.References
{
    /// <summary>
    /// Reference from a trait to the node value a Google state is read from and a command writes
    /// to; each subclass gives the value in the type Google expects.
    /// </summary>
    [Serializable]
    public abstract class GoogleValueReferenceBase : ValueReference
    {
        protected GoogleValueReferenceBase()
        {
        }

        protected GoogleValueReferenceBase(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        /// <summary>The referenced value in the type the trait reports.</summary>
        public abstract object GetValue();

        /// <summary>
        /// Writes the commanded value to the referenced node (converted to the value's own type);
        /// ERROR when the reference is not resolved or the node refuses the value.
        /// </summary>
        public virtual ExecuteStateEnum SetReferenceValue(object value)
        {
            if (ReferencedHost == null)
            {
                return ExecuteStateEnum.ERROR;
            }
            try
            {
                SetValue(value);
                return ExecuteStateEnum.SUCCESS;
            }
            catch (Exception ex)
            {
                Host?.Exception("Google Home could not set " + ObjectName + "." + PropertyName + ".", ex);
                return ExecuteStateEnum.ERROR;
            }
        }
    }
}
