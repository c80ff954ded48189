/*
 * Holds one access-control entry together with a list identifier and a status entry, built from a
 * JSON object. The JObject constructor passes the object to ParseAttributes, and the SetAttribute
 * override maps numeric attribute ids 0 to 2 onto the three properties, constructing the nested
 * entry structs from JObject values. Each setter raises change notifications so that displayed
 * values refresh.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Structs.AccessControl;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Structs.JointFabricDatastore
{
    [Serializable]
    public class DatastoreACLEntry : StructBase
    {
        #region Properties

        private ushort _listId;
        private AccessControlEntryStruct _aclEntry;
        private DatastoreStatusEntry _statusEntry;

        /// <summary>
        /// Summary is built from ListID and ACLEntry, so those two setters also raise a change for
        /// Summary; StatusEntry does not feed it and does not.
        /// </summary>
        protected override string Summary => $"List {ListID} / {ACLEntry}";

        [NodeSetting(DisplayName = "List ID", ReadOnly = true)]
        public ushort ListID
        {
            get => _listId;
            set
            {
                _listId = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(ListID));
            }
        }

        [NodeSetting(DisplayName = "ACL Entry", ReadOnly = true)]
        public AccessControlEntryStruct ACLEntry
        {
            get => _aclEntry;
            set
            {
                _aclEntry = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(ACLEntry));
            }
        }

        [NodeSetting(DisplayName = "Status Entry", ReadOnly = true)]
        public DatastoreStatusEntry StatusEntry
        {
            get => _statusEntry;
            set
            {
                _statusEntry = value;
                OnPropertyChanged(nameof(StatusEntry));
            }
        }

        #endregion Properties

        public DatastoreACLEntry(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public DatastoreACLEntry() : base() { }

        /// <summary>
        /// Serialization constructor; restoring state is left entirely to the base class.
        /// </summary>
        public DatastoreACLEntry(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

        private enum AttributeId
        {
            ListID = 0,
            ACLEntry = 1,
            StatusEntry = 2,
        }

        /// <summary>
        /// Ids outside 0 to 2 reach the default case and are ignored. The two nested entries cast
        /// the value to JObject, so a value of any other non-null type throws InvalidCastException.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object value)
        {
            var attr = (AttributeId)attributeId;
            switch (attr)
            {
                case AttributeId.ListID:
                    // Convert.ToUInt16 throws OverflowException for numbers outside 0 to 65535.
                    ListID = Convert.ToUInt16(value);
                    break;
                case AttributeId.ACLEntry:
                    ACLEntry = new AccessControlEntryStruct((JObject)value);
                    break;
                case AttributeId.StatusEntry:
                    StatusEntry = new DatastoreStatusEntry((JObject)value);
                    break;
                default:
                    break;
            }
        }
    }
}
