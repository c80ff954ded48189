/*
 * Builds an access restriction entry from a JObject. The JObject constructor hands the object to
 * ParseAttributes. The SetAttribute override maps attribute ids 0, 1 and 2 to the endpoint, the
 * cluster and a list of nested restriction structs, each built from its own JObject. Every setter
 * raises change notifications, and the endpoint and cluster setters also notify Summary, which is
 * built from those two values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.AccessControl
{
    #region PUBLIC CLASSES

    [Serializable]
    public class AccessRestrictionEntryStruct : StructBase
    {
        #region PUBLIC METHODS

        /// <summary>
        /// ParseAttributes runs inside the constructor, so whatever it sets is in place before the
        /// object is returned.
        /// </summary>
        public AccessRestrictionEntryStruct(JObject jObject)
        {
            this.ParseAttributes(jObject);
        }

        public AccessRestrictionEntryStruct()
        {
        }

        /// <summary>
        /// Serialization constructor; its body is empty, so any restoring of state happens in the
        /// base constructor it calls.
        /// </summary>
        public AccessRestrictionEntryStruct(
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

        /// <summary>
        /// For endpoint 2 the text starts with "Endpoint 2 / " and ends with the Cluster's
        /// ToString; restrictions never appear in it.
        /// </summary>
        protected override string Summary => $"Endpoint {this.Endpoint} / {this.Cluster}";

        [NodeSetting(DisplayName = "Endpoint", ReadOnly = true)]
        public uint Endpoint
        {
            get => this.endpoint;
            // Summary is notified too because its text uses Endpoint; without it, a bound summary
            // would keep showing the old endpoint.
            set
            {
                this.endpoint = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged(nameof(this.Endpoint));
            }
        }

        [NodeSetting(DisplayName = "Cluster", ReadOnly = true)]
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

        [NodeSetting(DisplayName = "Restrictions", ReadOnly = true)]
        public List<AccessRestrictionStruct> AccessRestrictions
        {
            get => this.accessRestrictions;
            // Only this property is notified, since Summary ignores restrictions; adding items to
            // the list raises no notification at all.
            set
            {
                this.accessRestrictions = value;
                this.OnPropertyChanged(nameof(this.AccessRestrictions));
            }
        }

        #endregion

        #region PROTECTED METHODS

        protected override void SetAttribute(uint attributeId, object value)
        {

            // Ids other than 0, 1 and 2 return early; for example, id 7 leaves the object
            // unchanged.
            if ((int)attributeId is not((int)AccessRestrictionEntryStruct.AttributeId.Endpoint or
                    (int)AccessRestrictionEntryStruct.AttributeId.Cluster or
                    (int)AccessRestrictionEntryStruct.AttributeId.Restrictions))
            {
                return;
            }
            var attribute = (AttributeId?)attributeId;

            switch (attribute)
            {
                case AttributeId.Endpoint:
                    // Convert.ToUInt32 throws OverflowException for negative or too-large values
                    // and FormatException for non-numeric text.
                    this.Endpoint = Convert.ToUInt32(value);
                    break;
                case AttributeId.Cluster:
                    this.Cluster = (ClusterId)Convert.ToUInt32(value);
                    break;
                case AttributeId.Restrictions:
                    // A null value becomes an empty JArray, so nothing is added, and any other
                    // non-array value throws InvalidCastException. Items are appended without
                    // clearing the list first, so a second Restrictions attribute adds to the
                    // first.
                    foreach (var item in (JArray?)value ?? new JArray())
                    {
                        var accessRestrictionStruct = new AccessRestrictionStruct((JObject)item);
                        this.AccessRestrictions.Add(accessRestrictionStruct);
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
        private List<AccessRestrictionStruct> accessRestrictions = new();

        #endregion
    }

    #endregion
}
