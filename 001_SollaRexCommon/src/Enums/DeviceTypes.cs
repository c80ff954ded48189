/*
 * Maps each device kind to a dotted action.devices.types identifier string held in its Description
 * attribute. The C# member name is only for code; the Description text carries the identifier, and
 * the two do not always match letter for letter. Members are listed alphabetically by identifier,
 * so the implicit ordinals follow that order.
 */
using System.ComponentModel;

namespace SollaRex.Common.Enums
{
    /// <summary>
    /// Members have no explicit values, so they number from 0 in declaration order:
    /// AirConditioningUnit is 0, AirCooler is 1, and YogurtMaker, the 75th member, is 74. Inserting
    /// a member shifts every later number, which matters wherever these values are stored or
    /// compared as integers.
    /// </summary>
    public enum DeviceTypes
    {
        /// <summary>
        /// The identifier uses the short form AC_UNIT rather than the member name spelled out.
        /// </summary>
        [Description("action.devices.types.AC_UNIT")]
        AirConditioningUnit,
        [Description("action.devices.types.AIRCOOLER")]
        AirCooler,
        [Description("action.devices.types.AIRFRESHENER")]
        AirFreshener,
        [Description("action.devices.types.AIRPURIFIER")]
        AirPurifier,
        [Description("action.devices.types.AUDIO_VIDEO_RECEIVER")]
        AudioVideoReceiver,
        [Description("action.devices.types.AWNING")]
        Awning,
        [Description("action.devices.types.BATHTUB")]
        Bathtub,
        [Description("action.devices.types.BED")]
        Bed,
        [Description("action.devices.types.BLENDER")]
        Blender,
        [Description("action.devices.types.BLINDS")]
        Blinds,
        [Description("action.devices.types.BOILER")]
        Boiler,
        /// <summary>
        /// Multi-word identifiers sometimes keep underscores, as in CARBON_MONOXIDE_DETECTOR, and
        /// sometimes run the words together, as in AIRCOOLER, so each string must be copied exactly
        /// rather than built from the member name.
        /// </summary>
        [Description("action.devices.types.CARBON_MONOXIDE_DETECTOR")]
        CarbonMonoxideDetector,
        [Description("action.devices.types.CHARGER")]
        Charger,
        [Description("action.devices.types.CLOSET")]
        Closet,
        [Description("action.devices.types.COFFEE_MAKER")]
        CoffeeMaker,
        /// <summary>
        /// The member name CookTop splits the word, while the identifier COOKTOP is one token.
        /// </summary>
        [Description("action.devices.types.COOKTOP")]
        CookTop,
        [Description("action.devices.types.CURTAIN")]
        Curtain,
        [Description("action.devices.types.DEHUMIDIFIER")]
        Dehumidifier,
        [Description("action.devices.types.DEHYDRATOR")]
        Dehydrator,
        [Description("action.devices.types.DISHWASHER")]
        Dishwasher,
        [Description("action.devices.types.DOOR")]
        Door,
        [Description("action.devices.types.DOORBELL")]
        Doorbell,
        [Description("action.devices.types.DRAWER")]
        Drawer,
        [Description("action.devices.types.DRYER")]
        Dryer,
        [Description("action.devices.types.FAN")]
        Fan,
        [Description("action.devices.types.FAUCET")]
        Faucet,
        [Description("action.devices.types.FIREPLACE")]
        Fireplace,
        [Description("action.devices.types.FREEZER")]
        Freezer,
        [Description("action.devices.types.FRYER")]
        Fryer,
        /// <summary>
        /// The member is GarageDoor but the identifier is just GARAGE, so deriving the string from
        /// the member name would give a different value.
        /// </summary>
        [Description("action.devices.types.GARAGE")]
        GarageDoor,
        [Description("action.devices.types.GATE")]
        Gate,
        [Description("action.devices.types.GRILL")]
        Grill,
        [Description("action.devices.types.HEATER")]
        Heater,
        [Description("action.devices.types.HOOD")]
        Hood,
        [Description("action.devices.types.HUMIDIFIER")]
        Humidifier,
        [Description("action.devices.types.KETTLE")]
        Kettle,
        [Description("action.devices.types.LIGHT")]
        Light,
        [Description("action.devices.types.LOCK")]
        Lock,
        [Description("action.devices.types.MICROWAVE")]
        Microwave,
        [Description("action.devices.types.MOP")]
        Mop,
        [Description("action.devices.types.MOWER")]
        Mower,
        [Description("action.devices.types.MULTICOOKER")]
        Multicooker,
        [Description("action.devices.types.OUTLET")]
        Outlet,
        [Description("action.devices.types.OVEN")]
        Oven,
        [Description("action.devices.types.PERGOLA")]
        Pergola,
        [Description("action.devices.types.PRESSURECOOKER")]
        PressureCooker,
        [Description("action.devices.types.RADIATOR")]
        Radiator,
        [Description("action.devices.types.REFRIGERATOR")]
        Refrigerator,
        /// <summary>
        /// REMOTECONTROL is written without an underscore, unlike STREAMING_STICK or
        /// SMOKE_DETECTOR.
        /// </summary>
        [Description("action.devices.types.REMOTECONTROL")]
        RemoteControl,
        [Description("action.devices.types.SCENE")]
        Scene,
        [Description("action.devices.types.SECURITYSYSTEM")]
        SecuritySystem,
        [Description("action.devices.types.SENSOR")]
        Sensor,
        [Description("action.devices.types.SETTOP")]
        Settop,
        [Description("action.devices.types.SHOWER")]
        Shower,
        [Description("action.devices.types.SHUTTER")]
        Shutter,
        [Description("action.devices.types.SMOKE_DETECTOR")]
        SmokeDetector,
        [Description("action.devices.types.SOUNDBAR")]
        Soundbar,
        [Description("action.devices.types.SOUSVIDE")]
        Sousvide,
        [Description("action.devices.types.SPEAKER")]
        Speaker,
        [Description("action.devices.types.SPRINKLER")]
        Sprinkler,
        [Description("action.devices.types.STANDMIXER")]
        StandMixer,
        /// <summary>
        /// The three STREAMING_ identifiers sit together alphabetically and differ from Soundbar,
        /// whose identifier SOUNDBAR has no prefix.
        /// </summary>
        [Description("action.devices.types.STREAMING_BOX")]
        StreamingBox,
        [Description("action.devices.types.STREAMING_SOUNDBAR")]
        StreamingSoundbar,
        [Description("action.devices.types.STREAMING_STICK")]
        StreamingStick,
        [Description("action.devices.types.SWITCH")]
        Switch,
        [Description("action.devices.types.THERMOSTAT")]
        Thermostat,
        /// <summary>
        /// TV is the only member here whose name is fully upper-case, matching its identifier.
        /// </summary>
        [Description("action.devices.types.TV")]
        TV,
        [Description("action.devices.types.VACUUM")]
        Vacuum,
        [Description("action.devices.types.VALVE")]
        Valve,
        [Description("action.devices.types.WASHER")]
        Washer,
        [Description("action.devices.types.WATERHEATER")]
        WaterHeater,
        [Description("action.devices.types.WATERPURIFIER")]
        WaterPurifier,
        [Description("action.devices.types.WATERSOFTENER")]
        WaterSoftener,
        [Description("action.devices.types.WINDOW")]
        Window,
        /// <summary>
        /// The trailing comma after the final member is legal C# and lets a new member be appended
        /// without editing this line.
        /// </summary>
        [Description("action.devices.types.YOGURTMAKER")]
        YogurtMaker,
    }
}
