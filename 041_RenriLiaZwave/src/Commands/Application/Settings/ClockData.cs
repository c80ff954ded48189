/*
 * Holds a weekday, hour and minute; ToString gives e.g. "1.9:5", without zero padding.
 */
namespace RenriLia.Zwave.Commands.Application.Settings;

[Serializable]
public class ClockData
{
    public int WeekDay { get; set; }
    public int Hour { get; set; }
    public int Minute { get; set; }

    public override string ToString()
    {
        return WeekDay + "." + Hour + ":" + Minute;
    }
}
