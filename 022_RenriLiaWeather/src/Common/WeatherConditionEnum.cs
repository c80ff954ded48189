/*
 * Maps each numeric weather condition code to a named member whose readable text sits in a
 * DescriptionAttribute, which can be read back through reflection. Codes are grouped by their
 * hundreds digit: 2xx thunderstorm, 3xx drizzle, 5xx rain, 6xx snow, 7xx atmospheric phenomena and
 * 8xx clear or cloudy sky, with no 1xx or 4xx block.
 */
using System.ComponentModel;

namespace RenriLia.Weather.Common;

/// <summary>
/// Member values equal the codes themselves, so a cast such as (WeatherConditionEnum)501 gives
/// Rain501 directly; a code with no member, such as 400, still casts, but Enum.IsDefined returns
/// false and there is no field to carry a Description.
/// </summary>
public enum WeatherConditionEnum
{
    #region Thunderstorm
        /// <summary>
        /// Within this block the tens digit mostly picks the accompanying precipitation (20x rain,
        /// 21x thunder alone, 23x drizzle), and the units digit rises with intensity.
        /// </summary>
        [Description("Thunderstorm with light rain")] Thunderstorm200 = 200,
        [Description("Thunderstorm with rain")] Thunderstorm201 = 201,
        [Description("Thunderstorm with heavy rain")] Thunderstorm202 = 202,
        [Description("Light thunderstorm")] Thunderstorm210 = 210,
        [Description("Thunderstorm")] Thunderstorm211 = 211,
        [Description("Heavy thunderstorm")] Thunderstorm212 = 212,
        [Description("Ragged thunderstorm")] Thunderstorm221 = 221,
        [Description("Thunderstorm with light drizzle")] Thunderstorm230 = 230,
        [Description("Thunderstorm with drizzle")] Thunderstorm231 = 231,
        [Description("Thunderstorm with heavy drizzle")] Thunderstorm232 = 232,
    #endregion
    #region Drizzle
        [Description("Light intensity drizzle")] Drizzle300 = 300,
        [Description("Drizzle")] Drizzle301 = 301,
        [Description("Heavy intensity drizzle")] Drizzle302 = 302,
        [Description("Light intensity drizzle rain")] Drizzle310 = 310,
        [Description("Drizzle rain")] Drizzle311 = 311,
        [Description("Heavy intensity drizzle rain")] Drizzle312 = 312,
        [Description("Shower rain and drizzle")] Drizzle313 = 313,
        [Description("Heavy shower rain and drizzle")] Drizzle314 = 314,
        [Description("Shower drizzle")] Drizzle321 = 321,
    #endregion
    #region Rain
        [Description("Light rain")] Rain500 = 500,
        [Description("Moderate rain")] Rain501 = 501,
        [Description("Heavy intensity rain")] Rain502 = 502,
        [Description("Very heavy rain")] Rain503 = 503,
        [Description("Extreme rain")] Rain504 = 504,
        [Description("Freezing rain")] Rain511 = 511,
        [Description("Light intensity shower rain")] Rain520 = 520,
        [Description("Shower rain")] Rain521 = 521,
        [Description("Heavy intensity shower rain")] Rain522 = 522,
        [Description("Ragged shower rain")] Rain531 = 531,
    #endregion
    #region Snow
        [Description("Light snow")] Snow600 = 600,
        [Description("Snow")] Snow601 = 601,
        [Description("Heavy snow")] Snow602 = 602,
        /// <summary>
        /// Sleet and mixed rain-and-snow codes (611 to 616) belong here because grouping follows
        /// the hundreds digit, not the kind of precipitation.
        /// </summary>
        [Description("Sleet")] Snow611 = 611,
        [Description("Light shower sleet")] Snow612 = 612,
        [Description("Shower sleet")] Snow613 = 613,
        [Description("Light rain and snow")] Snow615 = 615,
        [Description("Rain and snow")] Snow616 = 616,
        [Description("Light shower snow")] Snow620 = 620,
        [Description("Shower snow")] Snow621 = 621,
        [Description("Heavy shower snow")] Snow622 = 622,
    #endregion
    #region  Atmosphere
        /// <summary>
        /// These members are named after the phenomenon rather than the code, unlike the other
        /// blocks.
        /// </summary>
        [Description("Mist")] Mist = 701,
        [Description("Smoke")] Smoke = 711,
        [Description("Haze")] Haze = 721,
        [Description("Sand/dust whirls")] DustWhirls = 731,
        [Description("Fog")] Fog = 741,
        [Description("Sand")] Sand = 751,
        [Description("Dust")] Dust = 761,
        [Description("Volcanic ash")] Ash = 762,
        [Description("Squalls")] Squall = 771,
        [Description("Tornado")] Tornado = 781,
    #endregion
    #region Clear
        /// <summary>
        /// Clear sky shares the 8xx hundreds with clouds, so 803 / 100 == 8 as well; telling them
        /// apart needs the exact value 800.
        /// </summary>
        [Description("Clear sky")] ClearSky = 800,
    #endregion
    #region Clouds
        /// <summary>
        /// The percentage ranges exist only as description text, and nothing here maps a cloud
        /// percentage to a member.
        /// </summary>
        [Description("Few clouds: 11-25%")] Clouds801 = 801,
        [Description("Scattered clouds: 25-50%")] Clouds802 = 802,
        [Description("Broken clouds: 51-84%")] Clouds803 = 803,
        [Description("Overcast clouds: 85-100%")] Clouds804 = 804,
    #endregion
}
