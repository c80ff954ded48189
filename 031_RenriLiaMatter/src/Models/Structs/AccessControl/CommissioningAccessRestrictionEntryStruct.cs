/*
 * Builds a commissioning access restriction entry with the same attribute layout as the access
 * restriction entry. Attribute ids 0, 1 and 2 fill the endpoint, the cluster and a list of nested
 * restriction structs through the SetAttribute override. The setters raise change notifications,
 * and the endpoint and cluster setters also notify Summary. Unlike that entry type, these
 * properties carry no NodeSetting attributes, and the list property is named Restrictions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BOSCommon.Drivers.Matter;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.AccessControl
{
    #region PUBLIC CLASSES

    [Serializable]
    public class CommissioningAccessRestrictionEntryStruct : StructBase
    {
        #region PUBLIC METHODS

        /// <summary>
        /// The JObject is parsed during construction through ParseAttributes, so its values are in
        /// place before the object is returned.
        /// </summary>
        public CommissioningAccessRestrictionEntryStruct(JObject jObject)
        {
            this.ParseAttributes(jObject);
        }

        public CommissioningAccessRestrictionEntryStruct()
        {
        }

        /// <summary>
        /// Serialization constructor with an empty body; any state restoring is done by the base
        /// constructor.
        /// </summary>
        public CommissioningAccessRestrictionEntryStruct(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

        #region PRIVATE ENUMERATIONS

        private enum AttributeId
        {
            Endpoint = 0,
            Cluster = 1,
            Restrictions = 2,
        }

        #endregion

        #region PUBLIC PROPERTIES

        protected override string Summary => $"Endpoint {this.Endpoint} / {this.Cluster}";

        public uint Endpoint
        {
            get => this.endpoint;
            set
            {
                // Notifying Summary keeps any display of the endpoint-and-cluster text in step,
                // and the Cluster setter below follows the same order.
                this.endpoint = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged(nameof(this.Endpoint));
            }
        }

        public ClusterId Cluster
        {
            get => this.cluster;
            set
            {
                this.cluster = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged(nameof(this.Cluster));
            }
        }

        public List<AccessRestrictionStruct> Restrictions
        {
            get => this.restrictions;
            set
            {
                this.restrictions = value;
                this.OnPropertyChanged(nameof(this.Restrictions));
            }
        }

        #endregion

        #region PROTECTED METHODS

        protected override void SetAttribute(uint attributeId, object value)
        {
            // Any attribute id outside 0 to 2 is ignored by returning early.
            if ((int)attributeId is not((int)CommissioningAccessRestrictionEntryStruct.AttributeId.Endpoint or
                    (int)CommissioningAccessRestrictionEntryStruct.AttributeId.Cluster or
                    (int)CommissioningAccessRestrictionEntryStruct.AttributeId.Restrictions))
            {
                return;
            }
            var attribute = (AttributeId?)attributeId;

            switch (attribute)
            {
                case AttributeId.Endpoint:
                    this.Endpoint = Convert.ToUInt32(value);
                    break;
                case AttributeId.Cluster:
                    // Any unsigned number is cast to ClusterId; no lookup of known clusters
                    // happens here.
                    this.Cluster = (ClusterId)Convert.ToUInt32(value);
                    break;
                case AttributeId.Restrictions:
                    // A null value turns into an empty JArray, so no restrictions are added; a
                    // value of another type throws InvalidCastException. New items join whatever
                    // the list already holds.
                    foreach (var item in (JArray?)value ?? new JArray())
                    {
                        // Every array element must be a JObject; a nested array or a plain value
                        // throws InvalidCastException.
                        var accessRestrictionStruct = new AccessRestrictionStruct((JObject)item);
                        this.Restrictions.Add(accessRestrictionStruct);
                    }

                    break;
                default:
                    return;
            }
        }

        #endregion

        #region PRIVATE FIELDS

        private uint endpoint;
        private ClusterId cluster;
        private List<AccessRestrictionStruct> restrictions = new();

        #endregion
    }

    #endregion
}
