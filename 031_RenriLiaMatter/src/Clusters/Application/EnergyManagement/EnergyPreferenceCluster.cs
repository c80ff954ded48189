/*
 * Turns Energy Preference attribute reports into node properties. SetAttributeCore switches on the
 * attribute id. The two list attributes, balances and low power mode sensitivities, are rebuilt
 * from a JSON array: each entry is stored as a BalanceStruct and also added as a numbered option
 * to the matching BOSEnum. The two current attributes only set that BOSEnum's Mode, and energy
 * priorities are kept as a plain list of enum values. Supported features are read from FeatureMap
 * through a private flags enum whose Description texts feed the read-only features string.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.EnergyPreference;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.EnergyPreference;
using Newtonsoft.Json.Linq;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.EnergyManagement;

[Serializable]
public class EnergyPreferenceCluster : ClusterBase
{
    #region Private members

    /// <summary>
    /// Bit values of the cluster's FeatureMap; the Description texts are what FeaturesString shows,
    /// so editing them changes the displayed text.
    /// </summary>
    [Flags]
    private enum Features
    {
        [Description("Energy Balance")]
        BALA = 0x1,

        [Description("Low Power Mode Sensitivity")]
        LPMS = 0x2,
    }

    /// <summary>
    /// These ids match the cases in SetAttributeCore; any id not listed here reaches the default
    /// branch and throws.
    /// </summary>
    private enum AttributeId
    {
        EnergyBalances = 0x0000,
        CurrentEnergyBalance = 0x0001,
        EnergyPriorities = 0x0002,
        LowPowerModeSensitivities = 0x0003,
        CurrentLowPowerModeSensitivities = 0x0004,
    }

    /// <summary>
    /// Casts FeatureMap through int, so bits with no named member stay set in the value.
    /// </summary>
    private Features SupportedFeatures => (Features)(int)FeatureMap;

    #endregion

    public EnergyPreferenceCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.EnergyPreference, "Energy Preference", attributeValueObjects)
    {
    }

    public EnergyPreferenceCluster()
    {
    }

    #region Cluster Revisions

    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision { get; } = 1;

    #endregion

    #region Settings and Info

    [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
    public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

    [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Application;

    [NodeSetting(DisplayName = "Energy Balance", ReadOnly = true)]
    public List<BalanceStruct> EnergyBalances { get; set { field = value; OnPropertyChanged(); } } = [];

    [NodeValue(DisplayName = "Current Energy Balance", ReadOnly = true)]
    public BOSEnum CurrentEnergyBalance { get; set { field = value; OnPropertyChanged(); } } = new();

    [NodeSetting(DisplayName = "Energy Priorities", ReadOnly = true)]
    public List<EnergyPriorityEnum> EnergyPriorities { get; set { field = value; OnPropertyChanged(); } } = [];

    [NodeSetting(DisplayName = "Low Power Mode Sensitivity", ReadOnly = true)]
    public List<BalanceStruct> LowPowerModeSensitivities { get; set { field = value; OnPropertyChanged(); } } = [];

    [NodeValue(DisplayName = "Current Low Power Mode Sensitivity", ReadOnly = true)]
    public BOSEnum CurrentLowPowerModeSensitivities { get; set { field = value; OnPropertyChanged(); } } = new();
    #endregion

    #region Base Class overrides

    protected override void SetAttributeCore(uint attributeId, object? value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.EnergyBalances:

                // The list and the enum options are replaced rather than appended to, so a
                // repeated report doesn't duplicate entries; a null value becomes an empty array
                // and leaves both empty.
                EnergyBalances = [];

                CurrentEnergyBalance.StatusValues = [];

                foreach (var jItem in (JArray?)value ?? [])

                {
                    var item = new BalanceStruct((JObject)jItem);

                    // The option number is the list count before the add, which is the entry's
                    // index: three entries get options 0, 1 and 2, and the current-balance
                    // attribute selects one of them through Mode.
                    CurrentEnergyBalance.StatusValues.Add(new EnumItem(EnergyBalances.Count, item.Label));

                    EnergyBalances.Add(item);
                }

                // StatusValues was changed in place without the CurrentEnergyBalance setter
                // running, so the change is raised explicitly.
                ForcePropertyChange(nameof(CurrentEnergyBalance));
                break;

            case AttributeId.CurrentEnergyBalance:

                // Only the selected index changes; Convert.ToInt32 of null gives 0.
                CurrentEnergyBalance.Mode = Convert.ToInt32(value);

                ForcePropertyChange(nameof(CurrentEnergyBalance));
                break;


            case AttributeId.EnergyPriorities:

                EnergyPriorities = [];

                foreach (var jItem in (JArray?)value ?? [])
                {
                    // Each array element is read as a byte and cast to the enum, so values with no
                    // named member still pass through.
                    var item = (EnergyPriorityEnum)((JValue)jItem).Value<byte>();

                    EnergyPriorities.Add(item);
                }
                break;

            case AttributeId.LowPowerModeSensitivities:

                LowPowerModeSensitivities = [];

                CurrentLowPowerModeSensitivities.StatusValues = [];

                foreach (var jItem in (JArray?)value ?? [])
                {
                    var item = new BalanceStruct((JObject)jItem);

                    // Uses the same index scheme as the energy balances: entry i becomes option i.
                    CurrentLowPowerModeSensitivities.StatusValues.Add(new EnumItem(LowPowerModeSensitivities.Count, item.Label));

                    LowPowerModeSensitivities.Add(item);
                }

                ForcePropertyChange(nameof(CurrentLowPowerModeSensitivities));
                break;

            case AttributeId.CurrentLowPowerModeSensitivities:

                CurrentLowPowerModeSensitivities.Mode = Convert.ToInt32(value);

                ForcePropertyChange(nameof(CurrentLowPowerModeSensitivities));
                break;

            default:
                // Unknown attribute ids are reported as an exception rather than ignored.
                throw new MatterUnknownAttributeException(
                    $"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }
    }

    #endregion
}
