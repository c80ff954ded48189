/*
 * Abstract base for one Alexa capability attached to an endpoint. Each subclass supplies its
 * interface name, builds its discovery capability, answers directives and lists its current
 * property values. The base keeps the shared ProactivelyReported setting and reaches the owning
 * endpoint through Parent. It also builds properties that carry the subclass's interface name as
 * their namespace.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;

namespace ObdaLio.Common.Common
{
    [Serializable]
    public abstract class AlexaCapabilityInterface : HostObject
    {
        #region Members
        private bool proactivelyReported;

        #region Constructors

        /// <summary>
        /// New instances start with proactive reporting off. The setter also calls
        /// OnPropertyChanged.
        /// </summary>
        protected AlexaCapabilityInterface()
        {
            ProactivelyReported = false;
        }

        protected AlexaCapabilityInterface(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }
        #endregion
        #region Properties
        [SettingInfo(DisplayName = "Proactively Reported", FilterPropertyValue = false, FilterPropertyName = "DisableProactivelyReportedSetting")]
        public bool ProactivelyReported
        {
            get
            {
                return proactivelyReported;
            }
            set
            {
                proactivelyReported = value;
                OnPropertyChanged("ProactivelyReported");
            }
        }

        /// <summary>
        /// Returns false here. The ProactivelyReported setting names this property as its filter,
        /// so a subclass override changes the value that filter sees.
        /// </summary>
        [SettingInfo(Hidden = true)]
        public virtual bool DisableProactivelyReportedSetting
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Casts Parent, so it throws InvalidCastException when the parent is some other type.
        /// </summary>
        public Endpoint Endpoint
        {
            get { return (Endpoint)Parent; }
        }
        public abstract string InterfaceName { get; }
        #endregion
        #endregion
        #region Methods
        /// <summary>
        /// Reports only whether IsSet holds, not any values.
        /// </summary>
        public override string ToString()
        {
            if (!IsSet())
                return "[Empty]";
            return "[Set]";
        }
        #region Public Methods

        /// <summary>
        /// Builds a property named propertyName in this interface's namespace, then lets
        /// UpdateValue fill it from value.
        /// </summary>
        public AlexaProperty GetProperty(string propertyName, object value)
        {
            AlexaProperty property = new AlexaProperty()
            {
                Name = propertyName,
                Namespace = InterfaceName
            };
            property.UpdateValue(value);
            return property;
        }

        public abstract AlexaCapability GetCapability();
        public abstract AlexaResponse HandleDirective(AlexaDirective directive);
        public abstract List<AlexaProperty> GetProperties();
        #endregion
        #region Protected Methods

        protected abstract bool IsSet();
        #endregion
        #endregion
    }
}
