/*
 * Holds a device's active locale and its list of supported locales as read-only node settings.
 * Each property setter stores the value and calls OnPropertyChanged. SetAttributeCore converts the
 * incoming values and throws for any attribute ID other than 0 or 1.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement
{
    [System.Serializable]
    public class LocalizationConfigurationCluster : ClusterBase
    {
        private enum AttributeId
        {
            ActiveLocale = 0x00000000,
            SupportedLocales = 0x00000001
        }

        #region ### Attributes ### 

        private string activeLocale = string.Empty;
        private List<string> supportedLocales = new List<string>();

        #endregion

        public LocalizationConfigurationCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.LocalizationConfiguration, "Localization Configuration", attributeValueObjects)
        { }
        public LocalizationConfigurationCluster() : base() { }

        #region ### Settings ###

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;

        [NodeSetting(DisplayName = "Active Locale", ReadOnly = true)]
        public string ActiveLocale
        {
            get => activeLocale;
            set
            {
                activeLocale = value;
                OnPropertyChanged(nameof(ActiveLocale));
            }
        }

        [NodeSetting(DisplayName = "Supported Locales", ReadOnly = true)]
        public List<string> SupportedLocales
        {
            get => supportedLocales;
            set
            {
                supportedLocales = value;
                OnPropertyChanged(nameof(SupportedLocales));
            }
        }
        #endregion

        protected override void SetAttributeCore(uint attributeId, object value)
        {
            AttributeId attId = (AttributeId)attributeId;
            switch (attId)
            {
                case AttributeId.ActiveLocale:
                    // This is a direct string cast, unlike Convert.ToString. Null becomes an empty
                    // string, but a value that is not a string, such as a JValue, throws
                    // InvalidCastException.
                    ActiveLocale = (string)value ?? string.Empty;
                    break;
                case AttributeId.SupportedLocales:
                    // The empty list is assigned, and OnPropertyChanged called, before items are
                    // added to it through the getter.
                    SupportedLocales = new List<string>();
                    // A null value gives an empty list. Each element must be a JValue or the cast
                    // throws, leaving the list partly filled.
                    foreach (var item in (JArray)value ?? new JArray())
                    {
                        // A null from Value<string>() is stored as an empty string, so the list
                        // keeps the array's count and positions: ["en-US", null] becomes ["en-US",
                        // ""].
                        string s = ((JValue)item).Value<string>() ?? string.Empty;
                        SupportedLocales.Add(s);
                    }
                    break;
                default:
                    // Any ID from 2 upward reaches this branch. For example, 2 throws with the raw
                    // ID in the message.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
    }
}
