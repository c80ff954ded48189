/*
 * Names the three layouts a weather control can be set to show.
 */
namespace RenriLia.Weather.Controls;

public enum WeatherDisplayType
{
    NowAndWeek,
    Full,
    TodayButton,
}
