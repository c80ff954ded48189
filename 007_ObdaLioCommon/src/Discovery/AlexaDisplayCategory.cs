/*
 * StringEnumConverter writes each member by its name, so a member's spelling is the value sent to
 * Alexa, and renaming a member changes what is sent.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ObdaLio.Common.Discovery
{
    /// <summary>How an endpoint is shown in the Alexa app (sent by name).</summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AlexaDisplayCategory
    {
        /// <summary>
        /// The members are in alphabetical order. Inserting one shifts the numeric values of the
        /// members after it, though the names sent stay the same.
        /// </summary>
        ACTIVITY_TRIGGER,
        CAMERA,
        COMPUTER,
        CONTACT_SENSOR,
        DOOR,
        DOORBELL,
        EXTERIOR_BLIND,
        FAN,
        GAME_CONSOLE,
        GARAGE_DOOR,
        INTERIOR_BLIND,
        LAPTOP,
        LIGHT,
        MICROWAVE,
        MOBILE_PHONE,
        MOTION_SENSOR,
        MUSIC_SYSTEM,
        NETWORK_HARDWARE,
        OTHER,
        OVEN,
        PHONE,
        SCENE_TRIGGER,
        SCREEN,
        SECURITY_PANEL,
        SMARTLOCK,
        SMARTPLUG,
        SPEAKER,
        STREAMING_DEVICE,
        SWITCH,
        TABLET,
        TEMPERATURE_SENSOR,
        THERMOSTAT,
        TV,
        WEARABLE
    }
}
