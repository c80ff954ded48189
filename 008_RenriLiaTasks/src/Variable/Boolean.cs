/*
 * Holds one boolean and keeps it in step with a list of ValueReferences to other objects' boolean
 * values. Writing Value pushes the new value to every reference. While the node is started, a
 * change reported by any reference is copied into Value and then on to the other references. The
 * mLock flag is set during each of these pushes, so the PropertyChanged events they cause are
 * ignored instead of echoing back. OnInit moves a non-empty single Reference into the list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RenriLia.Tasks.Variable
{
    using BOSCommon.Node.Attributes;
    using BOSCommon.Node.Common;
    using BOSCommon.Node.Interfaces;
    using BOSCommon.Node.Object;
    using BOSCommon.ValueTypes;
    using BOSCommon.Helpers;
    using BOSCommon.References;

    [Serializable]
    [NodeInfo(DisplayName = "Boolean", Icon = "Boolean.svg", Info = "Object used for storing boolean type values.", Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen", Catergory = "Variables")]
    public class Boolean : NodeBase
    {
        public Boolean() : base() { }

        public Boolean(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();
            References = new List<ValueReference>();
            Reference = new ValueReference();
        }

        #region References

        private ValueReference _reference;
        [NodeSetting(DisplayName = "Reference", Category = "Operation", Description = "Optional reference to another object value.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib", Hidden = true)]
        public ValueReference Reference { 
            get {
                return _reference;
            }
            set {
                _reference = value;
                OnPropertyChanged("Reference");
            }
        }

        private List<ValueReference> _references;
        [NodeSetting(DisplayName = "References", Category = "Operation", Description = "Optional reference values.", ConfigControl = "Tasks.Config.TaskCommandEditors.ValueReferenceListEditor", ObjectListShowFilter = ShowFilter.Common, ObjectListTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public List<ValueReference> References {
            get {
                return _references;
            }
            set {
                _references = value;
                OnPropertyChanged("References");
            }
        }

        #endregion

        private bool mValue;
        /// <summary>
        /// True while values are being pushed to references, so Reference_PropertyChanged ignores
        /// the events those writes raise.
        /// </summary>
        private bool mLock;

        [NodeValue(DisplayName = "Value", Description = "Current internal variable's value.", Template = "Device")]
        [System.ComponentModel.Browsable(false)]
        public bool Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
                OnPropertyChanged("Value");

                // With setter actions off, the value is only stored and no reference is written.
                if (!PropertiesSetterActionEnabled) return;

                mLock = true;

                foreach (var reference in References)
                {
                    reference.Value = value;
                }

                mLock = false;
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // The single Reference is cloned into References and then cleared, so the list is the
            // one place values are synced.
            if (!Reference.IsEmpty())
            {
                var reference = (ValueReference)Reference.Clone();
                reference.Init(Host, null);
                References.Add(reference);
                Reference.Clear();
            }

            // Load stored values
            mValue = (bool)Host.GetSavedValue("Value", mValue);
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // Sync device values
            foreach (var reference in References)
            {
                reference.PropertyChanged += Reference_PropertyChanged;
            }
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            // Sync device values
            foreach (var reference in References)
            {
                reference.PropertyChanged -= Reference_PropertyChanged;
            }
        }

        private void Reference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            if (!mLock)
            {
                mLock = true;

                // An unchanged value stops here, which ends any loop between references.
                if (mValue != (bool)value)
                {
                    mValue = (bool)value;
                    Host.ForcePropertyChange("Value");

                    foreach (var reference in References)
                    {
                        // The reference that reported the change is skipped by ObjectName, and so
                        // is any that already holds the value.
                        if (deviceName != reference.ObjectName && (bool)reference.Value != (bool)value)
                        {
                            reference.Value = value;
                        }
                    }
                }

                mLock = false;
            }
        }
    }
}
