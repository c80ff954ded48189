/*
 * Turns a flat dictionary of attribute values, keyed by "endpoint/cluster/attribute" strings, into
 * MatterEndpoint objects for one node. Each key is split into numeric ids, the records are grouped
 * by endpoint and then by cluster, and ParseCluster turns each cluster group into a typed cluster
 * object whose data snapshot is stored on the endpoint. An endpoint whose IsBridgeDevice is true
 * is rebuilt as a BridgedDeviceMatterEndpoint, with its parts list read from Descriptor attribute
 * 3. The class keeps no state, and each call builds new lists from its input.
 */
using BOSCommon.Drivers.Matter;
using RenriLia.Matter.Clusters.Application.Closures;
using RenriLia.Matter.Clusters.Application.EnergyManagement;
using RenriLia.Matter.Clusters.Application.General;
using RenriLia.Matter.Clusters.Application.HomeAppliances;
using RenriLia.Matter.Clusters.Application.HVAC;
using RenriLia.Matter.Clusters.Application.Lighting;
using RenriLia.Matter.Clusters.Application.Media;
using RenriLia.Matter.Clusters.Application.MeasurementAndSensing;
using RenriLia.Matter.Clusters.Application.MeasurementAndSensing.ConcentrationMeasurement;
using RenriLia.Matter.Clusters.Application.MeasurementAndSensing.ResourceMonitoring;
using RenriLia.Matter.Clusters.Application.NetworkInfrastructure;
using RenriLia.Matter.Clusters.Application.Robots;
using RenriLia.Matter.Clusters.Application.SafetyAndSecurity;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement;
using RenriLia.Matter.Clusters.Utility.SystemModel;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Helpers;

/// <summary>
/// Static entry point for turning raw attribute reads into endpoint models; ParseCluster is also
/// public so callers can build a single cluster from attribute values they already hold.
/// </summary>
public static class ClusterParserHelper
{
    /// <summary>
    /// Returns one endpoint per distinct endpoint id found in the keys, so an empty dictionary
    /// gives an empty list. For example, keys "0/29/3", "1/6/0" and "1/8/0" give two endpoints, 0
    /// and 1, and endpoint 1 holds two clusters. A key that cannot be parsed throws before any
    /// endpoint is built.
    /// </summary>
    public static List<MatterEndpoint> ParseAttributesToEndpoints(Dictionary<string, object> attributes, ulong nodeId)
    {
        // All keys are parsed first, so a bad key anywhere fails the whole call rather than giving
        // a partial list.
        List<EndpointClusterAttributeValueObject> ecavObjects = ParseDictAttributes(attributes);

        List<MatterEndpoint> endpointList = [];
        // GroupBy keeps the order in which each endpoint id first appears in the parsed records,
        // so the endpoints follow the dictionary's enumeration order.
        endpointList.AddRange(
        // Group by Endpoint
        ecavObjects.GroupBy(x => x.EndpointId).Select(group => CreateEndpoint(group, nodeId)));

        return endpointList;
    }

    /// <summary>
    /// Builds one endpoint from all records that share an endpoint id (group.Key); the node id is
    /// passed on only so it can be stamped into each cluster snapshot.
    /// </summary>
    private static MatterEndpoint CreateEndpoint(IGrouping<ushort, EndpointClusterAttributeValueObject> group, ulong nodeId)
    {
        // The group is copied into a list because it is read twice: once to build the clusters and
        // again, for bridged endpoints, to find the parts list attribute.
        List<EndpointClusterAttributeValueObject> endpointParameters = [];
        endpointParameters.AddRange(group);

        // Clusters must be parsed before the endpoint exists, because the endpoint's name and
        // bridge status are derived from these snapshots.
        List<ClusterDataSnapshot> parsedClusterList = ParseClustersForInitialization(endpointParameters, group.Key, nodeId);

        // This first endpoint is built before its type is known; for bridged endpoints it is only
        // a source that the bridged constructor copies from.
        MatterEndpoint tempEndpoint = new(group.Key, parsedClusterList);
        // The name is computed once here so both return paths use the same value.
        string endpointName = tempEndpoint.GetEndpointNameFromClusterSnapshots();

        // The bridged path returns a different object, so the name set below never reaches it;
        // CreateBridgedEndpoint sets the name on its own result.
        if (tempEndpoint.IsBridgeDevice)
        {
            return CreateBridgedEndpoint(tempEndpoint, endpointName, endpointParameters);
        }

        tempEndpoint.EndpointName = endpointName;
        return tempEndpoint;
    }

    /// <summary>
    /// Wraps an endpoint already built as a bridged endpoint and adds the list of endpoint ids it
    /// reports as its parts.
    /// </summary>
    private static BridgedDeviceMatterEndpoint CreateBridgedEndpoint(MatterEndpoint tempEndpoint, string endpointName, List<EndpointClusterAttributeValueObject> ecavObjects)
    {
        BridgedDeviceMatterEndpoint bridgedEndpoint = new(tempEndpoint) { EndpointName = endpointName };

        // SingleOrDefault returns null when the endpoint has no Descriptor attribute with id 3,
        // but throws if more than one record matches. That can happen when two keys parse to the
        // same numbers, such as "1/29/3" and "01/29/3", since leading zeros are accepted by the
        // parse.
        EndpointClusterAttributeValueObject? partsListAttribute = ecavObjects.SingleOrDefault(x => x.ClusterId == (uint)ClusterId.Descriptor && x.AttributeValueObject.AttributeId == 3);

        // Only a JArray value is used; a missing attribute, a null value or any other value type
        // leaves PartsList as the constructor set it.
        if (partsListAttribute?.AttributeValueObject.Value is JArray partsListJArray)
        {
            // ToObject can return null, which is replaced by an empty list so PartsList is never
            // set to null here. For example, [2, 3, 4] becomes the ushort list 2, 3, 4.
            bridgedEndpoint.PartsList = partsListJArray.ToObject<List<ushort>>() ?? [];
        }

        return bridgedEndpoint;
    }

    /// <summary>
    /// Produces one snapshot per distinct cluster id on this endpoint, in the order each cluster id
    /// first appears in the endpoint's records.
    /// </summary>
    private static List<ClusterDataSnapshot> ParseClustersForInitialization(List<EndpointClusterAttributeValueObject> endpointEcavObjects, ushort endpointId, ulong nodeId)
    {
        List<ClusterDataSnapshot> parsedClusterList = [];

        // Get list of distinct cluster ids from cluster value objects object for one endpoint
        parsedClusterList.AddRange(
        // group value objects by ClusterID
        endpointEcavObjects.GroupBy(x => x.ClusterId).Select(group =>
        {
            // Create a list of attribute value objects for one cluster
            List<AttributeValueObject> attributeValueObjectList = [];
            // The endpoint and cluster ids are dropped here because every record in the group
            // shares them; only the attribute id and value go on to the cluster constructor.
            attributeValueObjectList.AddRange(group.Select(x => x.AttributeValueObject));

            // Unknown cluster ids do not fail at this point: ParseCluster returns an
            // UnknownCluster for them, so every group still yields a snapshot.
            var result = ParseCluster(group.Key, attributeValueObjectList);

            // The snapshot is stamped with the endpoint and node ids, which the cluster object
            // itself was never given.
            return result.GetDataSnapshot(endpointId, nodeId);
        }));

        return parsedClusterList;
    }

    /// <summary>
    /// Picks the cluster class for a numeric id and passes it the attribute values unchanged.
    /// Casting a uint to the enum never throws, so any id without a case below, including ids the
    /// enum does not define, reaches the default branch.
    /// </summary>
    public static ClusterBase ParseCluster(uint clusterId, List<AttributeValueObject> attributeValueObjects)
    {
        // Each case returns at once, so exactly one cluster object is created per call.
        switch ((ClusterId)clusterId)
        {
            // SYSTEM MODEL
            case ClusterId.Descriptor:
                // The Descriptor cluster object is built like all the others; the parts list that
                // bridged endpoints need is read from the raw records in CreateBridgedEndpoint
                // instead.
                return new DescriptorCluster(attributeValueObjects);
            case ClusterId.AccessControl:
                return new AccessControlCluster(attributeValueObjects);
            case ClusterId.BasicInformation:
                return new BasicInformationCluster(attributeValueObjects);
            case ClusterId.Binding:
                return new BindingCluster(attributeValueObjects);
            case ClusterId.Actions:
                return new ActionsCluster(attributeValueObjects);
            case ClusterId.FixedLabel:
                return new FixedLabelCluster(attributeValueObjects);
            case ClusterId.UserLabel:
                return new UserLabelCluster(attributeValueObjects);
            case ClusterId.IcdManagement:
                return new ICDManagementCluster(attributeValueObjects);
            case ClusterId.BridgedDeviceBasicInformation:
                return new BridgedDeviceBasicInformationCluster(attributeValueObjects);

            //SERVICE AND DEVICE MANAGEMENT
            // Commissioning
            case ClusterId.GroupKeyManagement:
                return new GroupKeyManagementCluster(attributeValueObjects);

            case ClusterId.LocalizationConfiguration:
                return new LocalizationConfigurationCluster(attributeValueObjects);
            case ClusterId.TimeFormatLocalization:
                return new TimeFormatLocalizationCluster(attributeValueObjects);
            case ClusterId.UnitLocalization:
                return new UnitLocalizationCluster(attributeValueObjects);
            case ClusterId.PowerSourceConfiguration:
                return new PowerSourceConfigurationCluster(attributeValueObjects);
            case ClusterId.PowerSource:
                return new PowerSourceCluster(attributeValueObjects);
            case ClusterId.NetworkCommissioning:
                return new NetworkCommissioningCluster(attributeValueObjects);
            case ClusterId.GeneralCommissioning:
                return new GeneralCommissioningCluster(attributeValueObjects);
            case ClusterId.DiagnosticLogs:
                return new DiagnosticLogsCluster(attributeValueObjects);
            case ClusterId.GeneralDiagnostics:
                return new GeneralDiagnosticsCluster(attributeValueObjects);
            case ClusterId.SoftwareDiagnostics:
                return new SoftwareDiagnosticsCluster(attributeValueObjects);
            case ClusterId.ThreadNetworkDiagnostics:
                return new ThreadNetworkDiagnosticsCluster(attributeValueObjects);
            case ClusterId.WiFiNetworkDiagnostics:
                return new WiFiNetworkDiagnosticsCluster(attributeValueObjects);
            case ClusterId.EthernetNetworkDiagnostics:
                return new EthernetNetworkDiagnosticsCluster(attributeValueObjects);
            case ClusterId.TimeSynchronization:
                return new TimeSynchronizationCluster(attributeValueObjects);
            case ClusterId.OtaSoftwareUpdateProvider:
                return new OTASoftwareUpdateProviderCluster(attributeValueObjects);
            case ClusterId.OtaSoftwareUpdateRequestor:
                return new OTASoftwareUpdateRequestorCluster(attributeValueObjects);
            case ClusterId.NodeOperationalCredentials:
                return new NodeOperationalCredentialsCluster(attributeValueObjects);
            // The OperationalState id is mapped to GeneralOperationalStateCluster, while the robot
            // and oven operational state ids further down have their own classes.
            case ClusterId.OperationalState:
                return new GeneralOperationalStateCluster(attributeValueObjects);
            case ClusterId.AdministratorCommissioning:
                return new AdministratorCommissioningCluster(attributeValueObjects);

            case ClusterId.PowerTopology:
                return new PowerTopologyCluster(attributeValueObjects);

            //Application, LightingApplication Cluster List
            case ClusterId.OnOff:
                return new OnOffCluster(attributeValueObjects);
            case ClusterId.Identify:
                return new IdentifyCluster(attributeValueObjects);
            case ClusterId.Switch:
                return new SwitchCluster(attributeValueObjects);
            case ClusterId.OccupancySensing:
                return new OccupancySensingCluster(attributeValueObjects);
            case ClusterId.IlluminanceMeasurement:
                return new IlluminanceMeasurementCluster(attributeValueObjects);
            case ClusterId.BooleanState:
                return new BooleanStateCluster(attributeValueObjects);
            case ClusterId.Groups:
                return new GroupsCluster(attributeValueObjects);
            // Scenes and ScenesManagement are separate ids, each mapped to its own class.
            case ClusterId.Scenes:
                return new ScenesCluster(attributeValueObjects);
            case ClusterId.ScenesManagement:
                return new ScenesManagementCluster(attributeValueObjects);
            case ClusterId.ServiceArea:
                return new ServiceAreaCluster(attributeValueObjects);
            case ClusterId.LevelControl:
                return new LevelControlCluster(attributeValueObjects);
            case ClusterId.PulseWidthModulation:
                return new PulseWidthModulationCluster(attributeValueObjects);
            case ClusterId.WakeOnLan:
                return new WakeOnLANCluster(attributeValueObjects);
            case ClusterId.PressureMeasurement:
                return new PressureMeasurementCluster(attributeValueObjects);
            case ClusterId.TemperatureMeasurement:
                return new TemperatureMeasurementCluster(attributeValueObjects);
            case ClusterId.FlowMeasurement:
                return new FlowMeasurementCluster(attributeValueObjects);
            case ClusterId.RelativeHumidityMeasurement:
                return new RelativeHumidityMeasurementCluster(attributeValueObjects);
            case ClusterId.LeafWetnessMeasurement:
                return new LeafWetnessMeasurementCluster(attributeValueObjects);
            case ClusterId.SoilMoistureMeasurement:
                return new SoilMoistureMeasurementCluster(attributeValueObjects);
            case ClusterId.SoilMeasurement:
                return new SoilMeasurementCluster(attributeValueObjects);
            case ClusterId.LowPower:
                return new LowPowerCluster(attributeValueObjects);
            case ClusterId.HepaFilterMonitoring:
                return new HEPAFilterMonitoringCluster(attributeValueObjects);
            case ClusterId.ActivatedCarbonFilterMonitoring:
                return new ActivatedCarbonFilterMonitoringCluster(attributeValueObjects);
            case ClusterId.AirQuality:
                return new AirQualityCluster(attributeValueObjects);
            case ClusterId.SmokeCoAlarm:
                return new SmokeCOAlarmCluster(attributeValueObjects);
            case ClusterId.CarbonMonoxideConcentrationMeasurement:
                return new CarbonMonoxideConcentrationMeasurementCluster(attributeValueObjects);
            case ClusterId.CarbonDioxideConcentrationMeasurement:
                return new CarbonDioxideConcentrationMeasurementCluster(attributeValueObjects);
            case ClusterId.NitrogenDioxideConcentrationMeasurement:
                return new NitrogenDioxideConcentrationMeasurementCluster(attributeValueObjects);
            case ClusterId.OzoneConcentrationMeasurement:
                return new OzoneConcentrationMeasurementCluster(attributeValueObjects);
            case ClusterId.Pm25ConcentrationMeasurement:
                return new PM25ConcentrationMeasurementCluster(attributeValueObjects);
            case ClusterId.FormaldehydeConcentrationMeasurement:
                return new FormaldehydeConcentrationMeasurementCluster(attributeValueObjects);
            case ClusterId.Pm1ConcentrationMeasurement:
                return new PM1ConcentrationMeasurementCluster(attributeValueObjects);
            case ClusterId.Pm10ConcentrationMeasurement:
                return new PM10ConcentrationMeasurementCluster(attributeValueObjects);
            case ClusterId.TotalVolatileOrganicCompoundsConcentrationMeasurement:
                return new TotalVolatileOrganicCompoundsConcentrationMeasurementCluster(attributeValueObjects);
            case ClusterId.RadonConcentrationMeasurement:
                return new RadonConcentrationMeasurementCluster(attributeValueObjects);

            //Lighting
            case ClusterId.BalastConfiguration:
                return new BallastConfigurationCluster(attributeValueObjects);
            case ClusterId.ColorControl:
                return new ColorControlCluster(attributeValueObjects);

            //HVAC
            case ClusterId.PumpConfigurationAndControl:
                return new PumpConfigurationAndControlCluster(attributeValueObjects);
            case ClusterId.Thermostat:
                return new ThermostatCluster(attributeValueObjects);
            case ClusterId.ThermostatUserInterfaceConfiguration:
                return new ThermostatUserInterfaceConfigurationCluster(attributeValueObjects);
            case ClusterId.FanControl:
                return new FanControlCluster(attributeValueObjects);
            case ClusterId.ModeSelect:
                return new ModeSelectCluster(attributeValueObjects);

            //Closures
            case ClusterId.DoorLock:
                return new DoorLockCluster(attributeValueObjects);
            case ClusterId.WindowCovering:
                return new WindowCoveringCluster(attributeValueObjects);

            //Media
            case ClusterId.AccountLogin:
                return new AccountLoginCluster(attributeValueObjects);
            case ClusterId.ApplicationBasic:
                return new ApplicationBasicCluster(attributeValueObjects);
            case ClusterId.ApplicationLauncher:
                return new ApplicationLauncherCluster(attributeValueObjects);
            case ClusterId.AudioOutput:
                return new AudioOutputCluster(attributeValueObjects);
            case ClusterId.Channel:
                return new ChannelCluster(attributeValueObjects);
            case ClusterId.ContentLauncher:
                return new ContentLauncherCluster(attributeValueObjects);
            case ClusterId.KeypadInput:
                return new KeypadInputCluster(attributeValueObjects);
            case ClusterId.MediaInput:
                return new MediaInputCluster(attributeValueObjects);
            case ClusterId.MediaPlayback:
                return new MediaPlaybackCluster(attributeValueObjects);
            case ClusterId.TargetNavigator:
                return new TargetNavigatorCluster(attributeValueObjects);
            case ClusterId.ContentAppObserver:
                return new ContentAppObserverCluster(attributeValueObjects);
            case ClusterId.ContentControl:
                return new ContentControlCluster(attributeValueObjects);

            // These two cases sit after the media group but are matched like any other; the
            // grouping comments have no effect on which case is chosen.
            case ClusterId.BooleanStateConfiguration:
                return new BooleanStateConfigurationCluster(attributeValueObjects);
            case ClusterId.Messages:
                return new MessagesCluster(attributeValueObjects);

            // Energy
            case ClusterId.ElectricalEnergyMeasurement:
                return new ElectricalEnergyMeasurementCluster(attributeValueObjects);
            case ClusterId.ElectricalPowerMeasurement:
                return new ElectricalPowerMeasurementCluster(attributeValueObjects);

            case ClusterId.ValveConfigurationAndControl:
                return new ValveConfigurationAndControlCluster(attributeValueObjects);
            case ClusterId.RvcRunMode:
                return new RVCRunModeCluster(attributeValueObjects);
            case ClusterId.RvcCleanMode:
                return new RVCCleanModeCluster(attributeValueObjects);
            case ClusterId.RvcOperationalState:
                return new RVCOperationalStateCluster(attributeValueObjects);

            //HomeAppliance
            case ClusterId.TemperatureControl:
                return new TemperatureControlCluster(attributeValueObjects);
            case ClusterId.DishwasherMode:
                return new DishwasherModeCluster(attributeValueObjects);
            case ClusterId.DishwasherAlarm:
                return new DishwasherAlarmCluster(attributeValueObjects);
            case ClusterId.LaundryWasherMode:
                return new LaundryWasherModeCluster(attributeValueObjects);
            case ClusterId.LaundryWasherControls:
                return new LaundryWasherControlsCluster(attributeValueObjects);
            case ClusterId.LaundryDryerControl:
                return new LaundryDryerControlCluster(attributeValueObjects);
            case ClusterId.RefrigerationAndTemperatureControlledCabinetMode:
                return new RefrigeratorAndTemperatureControlledCabinetModeCluster(attributeValueObjects);
            case ClusterId.RefrigeratorAlarm:
                return new RefrigeratorAlarmCluster(attributeValueObjects);
            case ClusterId.OvenCavityOperationalState:
                return new OvenCavityOperationalStateCluster(attributeValueObjects);
            case ClusterId.OvenMode:
                return new OvenModeCluster(attributeValueObjects);
            case ClusterId.MicrowaveOvenMode:
                return new MicrowaveOvenModeCluster(attributeValueObjects);
            case ClusterId.MicrowaveOvenControl:
                return new MicrowaveOvenControlCluster(attributeValueObjects);

            //EnergyManagement
            case ClusterId.DeviceEnergyManagement:
                return new DeviceEnergyManagementCluster(attributeValueObjects);
            case ClusterId.EnergyEvse:
                return new EnergyEVSECluster(attributeValueObjects);
            case ClusterId.EnergyEvseMode:
                return new EnergyEVSEModeCluster(attributeValueObjects);
            case ClusterId.WaterHeaterManagement:
                return new WaterHeaterManagementCluster(attributeValueObjects);
            case ClusterId.WaterHeaterMode:
                return new WaterHeaterModeCluster(attributeValueObjects);
            case ClusterId.EnergyPreference:
                return new EnergyPreferenceCluster(attributeValueObjects);
            case ClusterId.DeviceEnergyManagementMode:
                return new DeviceEnergyManagementModeCluster(attributeValueObjects);

            //Network Infrastructure
            case ClusterId.WiFiNetworkManagement:
                return new WiFiNetworkManagementCluster(attributeValueObjects);
            // The enum member ThreadBorderRouterManagementChanged is the one mapped to
            // ThreadBorderRouterManagementCluster.
            case ClusterId.ThreadBorderRouterManagementChanged:
                return new ThreadBorderRouterManagementCluster(attributeValueObjects);
            case ClusterId.ThreadNetworkDirectory:
                return new ThreadNetworkDirectoryCluster(attributeValueObjects);

            // JointFabric | Utility
            case ClusterId.EcosystemInformation:
                return new EcosystemInformationCluster(attributeValueObjects);
            case ClusterId.JointFabricDatastore:
                return new JointFabricDatastoreCluster(attributeValueObjects);
            case ClusterId.JointFabricPki:
                return new JointFabricPKICluster(attributeValueObjects);
            case ClusterId.CommissionerControl:
                // The CommissionerControl id is mapped to the class named
                // CommissionControlCluster.
                return new CommissionControlCluster(attributeValueObjects);

            // UnknownCluster is the only class that is also given the raw cluster id, since no
            // enum case identifies it; its attribute values are kept the same way.
            default:
                return new UnknownCluster(attributeValueObjects, clusterId);
        }
    }

    // JSON Input -----------------------------------------------------------
    private static List<EndpointClusterAttributeValueObject> ParseDictAttributes(Dictionary<string, object?> attributes)
    {
        // Turns each dictionary entry into one record with numeric endpoint, cluster and attribute
        // ids; the output has exactly one record per entry, in the dictionary's enumeration order.
        List<EndpointClusterAttributeValueObject> endpointClusterAttributeValueObjects = [];
        foreach (var (key, value) in attributes)
        {
            // For example, key "1/6/0" splits into "1", "6" and "0". A key with fewer than three
            // parts throws IndexOutOfRangeException below, and parts after the third are ignored,
            // so "1/6/0/9" is read as "1/6/0".
            string[] parts = key.Split("/");

            // Non-numeric text throws FormatException, and a value outside the ushort range, such
            // as "70000", throws OverflowException. Either one stops the whole parse.
            ushort endpointId = ushort.Parse(parts[0]);
            // The cluster id is parsed as uint here and only cast to the ClusterId enum later, in
            // ParseCluster.
            uint clusterId = uint.Parse(parts[1]);

            // The value is stored as the original object and can be null; conversion to typed
            // values is left to the cluster classes, except the parts list JArray read in
            // CreateBridgedEndpoint.
            AttributeValueObject newAttributeValueObject = new(uint.Parse(parts[2]), value);
            EndpointClusterAttributeValueObject newEndpointClusterAttribute = new(endpointId, clusterId, newAttributeValueObject);

            // Records are not merged or checked for duplicates, so two keys that parse to the same
            // ids both reach the cluster constructor.
            endpointClusterAttributeValueObjects.Add(newEndpointClusterAttribute);
        }
        // Returns the records ungrouped; grouping by endpoint and cluster happens in the callers.
        return endpointClusterAttributeValueObjects;
    }

}
