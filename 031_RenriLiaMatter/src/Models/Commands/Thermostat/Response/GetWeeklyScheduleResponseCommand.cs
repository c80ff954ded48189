/*
 * Holds the weekly-schedule reply: a transition count, day and mode bitmaps, and the transitions
 * list.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Models.Bitmaps.Thermostat;
using RenriLia.Matter.Models.Structs.Thermostat;

namespace RenriLia.Matter.Models.Commands.Thermostat.Response;

public class GetWeeklyScheduleResponseCommand
{
    [JsonProperty("numberOfTransitionsForSequence")]
    public byte NumberOfTransitionsForSequence { get; set; }

    /// <summary>
    /// The JSON key is spelled dayOfWeekforSequence with a lowercase f, matching this property's
    /// name rather than the request's DayOfWeekForSequence.
    /// </summary>
    [JsonProperty("dayOfWeekforSequence")]
    public ScheduleDayOfWeekBitmap DayOfWeekforSequence { get; set; }

    [JsonProperty("modeForSequence")]
    public ScheduleModeBitmap ModeForSequence { get; set; }

    [JsonProperty("transitions")]
    public List<WeeklyScheduleTransitionStruct> Transitions { get; set; } = new();
}
