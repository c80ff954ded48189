/*
 * Base for a value reference whose current value can be read as an Alexa property or written back
 * to its node.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using BOSCommon.References.Common;

namespace ObdaLio.Common.Common
{
    [Serializable]
    public abstract class AlexaPropertyBase : ValueReference
    {
        #region Members
        #region Constructors

        protected AlexaPropertyBase()
        {

        }

        protected AlexaPropertyBase(SerializationInfo info, StreamingContext contex):base(info,contex)
        {
        }

        #endregion
        #region Properties
        #endregion
        #endregion
        #region Methods
        #region Public Methods
        /// <summary>
        /// The namespace and name come from the caller. The value is read fresh through GetValue on
        /// each call.
        /// </summary>
        public AlexaProperty GetProperty(string interfaceName, string propertyName)
        {
            AlexaProperty property = new AlexaProperty()
            {
                Name = propertyName,
                Namespace = interfaceName
            };
            property.UpdateValue(GetValue());
            return property;
        }
        public abstract object GetValue();
        public void SetReferenceValue(object value)
        {
            try
            {
                // Only the int/double mismatch is converted, and other types pass through
                // unchanged. Convert.ToInt32 rounds to the nearest integer, with halves going to
                // the even one, so 21.5 writes 22 and 22.5 also writes 22.
                if (PropertyType == typeof(int) && value is double)
                    value = Convert.ToInt32(value);
                else
                    if (PropertyType == typeof(double) && value is int)
                    value = Convert.ToDouble(value);
                // The node is looked up by name at write time; every failure here is passed on, so
                // callers can tell whether the write happened.
                Host.MainNode.GetNode(ObjectName, true).SetValue(PropertyName, value);
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #region Protected Methods
        #endregion
        #region Private Methods

        #endregion
        #endregion
    }
}
