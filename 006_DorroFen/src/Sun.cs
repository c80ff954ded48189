/*
 * Computes the sun's and moon's state for a building's latitude and longitude and publishes it as
 * node values, recalculated on start and every minute tick. Calculate is the single entry point:
 * it validates the location (guessing one from an internet lookup when both coordinates are zero),
 * then derives altitude and azimuth, a cached window of four solar days from SunSchedule, the
 * published day's local times, the current day phase, sun position, golden-hour flags and the
 * moon's phase and illumination. Write and the notified fields skip unchanged values except on the
 * first pass after start.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Threading.Tasks;
using BOSCommon.Log;
using BOSCommon.Log.Common;
using BOSCommon.ValueTypes;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using CosineKitty;

#pragma warning disable 1591
namespace DorroFen;

[Serializable]
[NodeInfo(DisplayName = "Sun", Icon = "Sun.svg", Info = "Calculates sunset/sunrise time from building's geographical location.", SystemNode = true)]
public class Sun : NodeBase, BOSCommon.Obsolete.IConvertSettings, BOSCommon.Obsolete.IConvertValues
{
	public Sun()
	{
	}

	/// <summary>
	/// Restores a stored node through the base serialization constructor; every calculated value is
	/// rebuilt by the first Calculate after start.
	/// </summary>
	public Sun(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
	{
	}

	[NodeSetting(DisplayName = "Latitude", Editor = "General.TypeEditors.SunPositionTypeEditor", Category = "Location", Description = "Geographical location of the building.")]
	public double Latitude
	{
		get => _Latitude;
		set
		{
            // Only stores the value; the new coordinate is picked up by the next Calculate, which
            // rebuilds the observer and the solar-day cache when it differs.
            _Latitude = value;
			OnPropertyChanged("Latitude");
		}
	}
	private double _Latitude;

	[NodeSetting(DisplayName = "Longitude", Editor = "General.TypeEditors.SunPositionTypeEditor", Category = "Location", Description = "Geographical location of the building.")]
	public double Longitude
	{
		get => _Longitude;
		set
		{
            _Longitude = value;
			OnPropertyChanged("Longitude");
		}
	}
	private double _Longitude;

    // Calculated Sun Times
    [NodeValue(DisplayName = "Sunrise", ReadOnly = true, PersistToDatabase = false, Description = "Calculated time of sunrise.")]
    public TimeOnly Sunrise
    {
        get => _Sunrise;
        set
        {
            _Sunrise = value;
            OnPropertyChanged("Sunrise");
        }
    }
    /// <summary>
    /// Holds the local wall-clock minute of the published day's sunrise, as produced by
    /// ToLocalMinute; seconds are always zero.
    /// </summary>
    private TimeOnly _Sunrise;

    [NodeValue(DisplayName = "Sunset", ReadOnly = true, PersistToDatabase = false, Description = "Calculated time of sunset.")]
    public TimeOnly Sunset
    {
        get => _Sunset;
        set
        {
            _Sunset = value;
            OnPropertyChanged("Sunset");
        }
    }
    private TimeOnly _Sunset;

    [NodeValue(DisplayName = "Golden Hour Morning", ReadOnly = true, PersistToDatabase = false, Description = "Calculated time of the golden hour morning.")]
    public TimeOnly GoldenHourMorningTime
    {
        get => _GoldenHourMorningTime;
        set
        {
            _GoldenHourMorningTime = value;
            OnPropertyChanged("GoldenHourMorningTime");
        }
    }
    private TimeOnly _GoldenHourMorningTime;

	[NodeValue(DisplayName = "Golden Hour Evening", ReadOnly = true, PersistToDatabase = false, Description = "Calculated time of the golden hour evening.")]
    public TimeOnly GoldenHourEveningTime
    {
        get => _GoldenHourEveningTime;
        set
        {
            _GoldenHourEveningTime = value;
            OnPropertyChanged("GoldenHourEveningTime");
        }
    }
    private TimeOnly _GoldenHourEveningTime;

    [NodeValue(DisplayName = "Solar Noon", ReadOnly = true, PersistToDatabase = false, Description = "Calculated time of the solar noon.")]
    public TimeOnly SolarNoonTime
    {
        get => _SolarNoonTime;
        set
        {
            _SolarNoonTime = value;
            OnPropertyChanged("SolarNoonTime");
        }
    }
    private TimeOnly _SolarNoonTime;

    /// <summary>
    /// The number written here is the DayPhase chosen by SunSchedule.PhaseAt; SetMode is the only
    /// writer in this class.
    /// </summary>
    [NodeValue(DisplayName = "Day Mode", ReadOnly = true, PersistToDatabase = false, Description = "Integer value indicating day mode (0=Dawn, 1=Day, 2=Dusk, 3=Night).")]
    public BOSEnum Mode
    {
        get => _Mode;
        set
        {
            _Mode = value;
            OnPropertyChanged("Mode");
        }
    }
    /// <summary>
    /// The enum's options come from the DayPhase type, and SetMode changes its Mode integer in
    /// place rather than replacing the object.
    /// </summary>
    private BOSEnum _Mode = new(typeof(DayPhase));

    [NodeValue(DisplayName = "Dawn", ReadOnly = true, PersistToDatabase = false, Description = "Property indicating dawn state.", Template = "Dawn")]
    public bool Dawn
    {
        get => _Dawn;
        set
        {
            _Dawn = value;
            OnPropertyChanged("Dawn");
        }
    }
    private bool _Dawn;

    [NodeValue(DisplayName = "Day", ReadOnly = true, PersistToDatabase = false, Description = "Property indicating day state.", Template = "Day")]
    public bool Day
    {
        get => _Day;
        set
        {
            _Day = value;
            OnPropertyChanged("Day");
        }
    }
    private bool _Day;

    [NodeValue(DisplayName = "Dusk", ReadOnly = true, PersistToDatabase = false, Description = "Property indicating dusk state.", Template = "Dusk")]
    public bool Dusk
    {
        get => _Dusk;
        set
        {
            _Dusk = value;
            OnPropertyChanged("Dusk");
        }
    }
    private bool _Dusk;

    [NodeValue(DisplayName = "Night", ReadOnly = true, PersistToDatabase = false, Description = "Property indicating night state.", Template = "Night")]
    public bool Night
    {
        get => _Night;
        set
        {
            _Night = value;
            OnPropertyChanged("Night");
        }
    }
    private bool _Night;

    [NodeValue(DisplayName = "Not Day", ReadOnly = true, PersistToDatabase = false, Description = "Property indicating dusk, dawn or night state.", Template = "Label")]
    public bool NotDay
    {
        get => _NotDay;
        set
        {
            _NotDay = value;
            OnPropertyChanged("NotDay");
        }
    }
    private bool _NotDay;

    [NodeValue(DisplayName = "Golden Hour Morning", ReadOnly = true, PersistToDatabase = false, Description = "Property indicating golden hour morning state.")]
    public bool GoldenHourMorning
    {
        get => _GoldenHourMorning;
        set
        {
            _GoldenHourMorning = value;
            OnPropertyChanged("GoldenHourMorning");
        }
    }
    private bool _GoldenHourMorning;

    [NodeValue(DisplayName = "Golden Hour Evening", ReadOnly = true, PersistToDatabase = false, Description = "Property indicating golden hour evening state.")]
    public bool GoldenHourEvening
    {
        get => _GoldenHourEvening;
        set
        {
            _GoldenHourEvening = value;
            OnPropertyChanged("GoldenHourEvening");
        }
    }
    private bool _GoldenHourEvening;

    /// <summary>
    /// Whole-number percent of the way from sunrise to sunset; see SetPositionAndGoldenHour for the
    /// polar and outside-daylight cases.
    /// </summary>
    [NodeValue(DisplayName = "Position", ReadOnly = true, PersistToDatabase = false, Description = "Position of the sun (0=Sunrise, 100=Sunset).", Template = "Percent [%]")]
    public int Position
    {
        get => _Position;
        set
        {
            _Position = value;
            OnPropertyChanged("Position");
        }
    }
    private int _Position;

    [NodeValue(DisplayName = "Azimuth", ReadOnly = true, PersistToDatabase = false, Description = "Azimuth of the sun.", Template = "Angle [°]")]
    public double Azimuth
    {
        get => _Azimuth;
        set
        {
            _Azimuth = value;
            OnPropertyChanged("Azimuth");
        }
    }
    private double _Azimuth;

    [NodeValue(DisplayName = "Altitude", ReadOnly = true, PersistToDatabase = false, Description = "Altitude of the sun.", Template = "Angle [°]")]
    public double Altitude
    {
        get => _Altitude;
        set
        {
            _Altitude = value;
            OnPropertyChanged("Altitude");
        }
    }
    private double _Altitude;

    [NodeValue(DisplayName = "Moon Mode", ReadOnly = true, PersistToDatabase = false, Description = "Integer value indicating moon mode (0=NewMoon, 1=WaxingCrescent, 2=FirstQuarter, 3=WaxingGibbous, 4=FullMoon, 5=WaningGibbous, 6=LastQuarter, 7=WaningCrescent).")]
    public BOSEnum MoonMode
    {
        get => _MoonMode;
        set
        {
            _MoonMode = value;
            OnPropertyChanged("MoonMode");
        }
    }
    /// <summary>
    /// The eight names are indexed 0 to 7 in the same order as the values MoonPhaseIndex returns,
    /// so index 4 is "Full Moon".
    /// </summary>
    private BOSEnum _MoonMode = new(new List<string> { "New Moon", "Waxing Crescent", "First Quarter", "Waxing Gibbous", "Full Moon", "Waning Gibbous", "Last Quarter", "Waning Crescent" });

    [NodeValue(DisplayName = "Moon Illumination", ReadOnly = true, PersistToDatabase = false, Description = "Calculated Moon Illumination.", Template = "Percent [%]")]
    public int MoonIllumination
    {
        get => _MoonIllumination;
        set
        {
            _MoonIllumination = value;
            OnPropertyChanged("MoonIllumination");
        }
    }
    private int _MoonIllumination;

	/// <summary>
	/// Reused across minutes for the altitude and azimuth calculation; UpdateObserver replaces it
	/// only when the coordinates differ.
	/// </summary>
	private Observer _observer;

	/// <summary>
	/// Last phase pushed to the outputs; null after start, so the first Calculate always publishes
	/// the phase.
	/// </summary>
	private DayPhase? _notifiedPhase;
	/// <summary>
	/// Last moon phase index pushed to MoonMode; null after start for the same reason as the day
	/// phase.
	/// </summary>
	private int? _notifiedMoonMode;
	/// <summary>
	/// False from start until a Calculate completes, which makes Write set every value once even if
	/// it equals the current one.
	/// </summary>
	private bool _written;

	// Day offsets, per building. Day opens no earlier than Dawn and closes no later than Dusk;
	// night closes the same way.
	[NodeValue(DisplayName = "Day Offset", Description = "Offset in minutes from sunrise. Day starts no earlier than Dawn and no later than Dusk.", Template = "Setpoint", Image = "Weather\\Sun.svg")]
	public int DayOffset
	{
		get => _DayOffset;
		set
		{
			_DayOffset = value;
			OnPropertyChanged("DayOffset");
		}
	}
	/// <summary>
	/// Default of 15 minutes; the value is passed to SunSchedule.Calculate, and changing it
	/// invalidates the solar-day cache.
	/// </summary>
	private int _DayOffset = 15;

	[NodeValue(DisplayName = "Dusk Time", ReadOnly = true, PersistToDatabase = false, Description = "Calculated time of dusk.", Image = "Weather\\Dusk.svg")]
	public TimeOnly DuskTime
	{
		get => _DuskTime;
		set
		{
			_DuskTime = value;
			OnPropertyChanged("DuskTime");
		}
	}
	private TimeOnly _DuskTime;

	[NodeValue(DisplayName = "Night Time", ReadOnly = true, PersistToDatabase = false, Description = "Calculated time of night.", Image = "Weather\\Night.svg")]
	public TimeOnly NightTime
	{
		get => _NightTime;
		set
		{
			_NightTime = value;
			OnPropertyChanged("NightTime");
		}
	}
	private TimeOnly _NightTime;

	[NodeValue(DisplayName = "Night Offset", Description = "Offset in minutes from the night start (the sun 18° below the horizon, or as deep as it gets that night). Night starts no earlier than Dusk and no later than the next Dawn.", Template = "Setpoint", Image = "Weather\\Night.svg")]
	public int NightOffset
	{
		get => _NightOffset;
		set
		{
			_NightOffset = value;
			OnPropertyChanged("NightOffset");
		}
	}
	private int _NightOffset = 15;

	[NodeValue(DisplayName = "Dawn Time", ReadOnly = true, PersistToDatabase = false, Description = "Calculated time of dawn.", Image = "Weather\\Sunrise.svg")]
	public TimeOnly DawnTime
	{
		get => _DawnTime;
		set
		{
			_DawnTime = value;
			OnPropertyChanged("DawnTime");
		}
	}
	private TimeOnly _DawnTime;

	[NodeValue(DisplayName = "Day Time", ReadOnly = true, PersistToDatabase = false, Description = "Calculated time of day.", Image = "Weather\\Sun.svg")]
	public TimeOnly DayTime
	{
		get => _DayTime;
		set
		{
			_DayTime = value;
			OnPropertyChanged("DayTime");
		}
	}
	private TimeOnly _DayTime;

	// Functions

	[NodeFunction(Hidden = true)]
	public TimeOnly GetSunTime(string variableName)
	{
		// Maps the four sun-time names to their published local times; any other name throws
		// instead of returning a default time.
		return variableName switch
		{
			"DawnTime" => DawnTime,
			"DayTime" => DayTime,
			"DuskTime" => DuskTime,
			"NightTime" => NightTime,
			_ => throw new InvalidEnumArgumentException("This sun time does not exist."),
		};
	}

	// Whether the sun time occurs in the published day at the building.
	public bool SunTimeOccurs(string variableName)
	{
		// PhaseOf throws for unknown names, so a bad name fails here rather than reporting false.
		DayPhase phase = PhaseOf(variableName);
		// Before any day has been published, or after a missing or invalid location clears it, the
		// answer is false.
		return _publishedDay?.Occurs(phase) ?? false;
	}

	// Whether this sun time has just happened, counting the required offset.
	public bool SunEventDue(string variableName, int offsetMinutes)
	{
		DayPhase phase = PhaseOf(variableName);
		SunCache? cache = _cache;
		if (cache == null)
		{
			// With no cache (no valid location yet) no event can be due.
			return false;
		}

		DateTime now = UtcNow();
		// Whole minute, so due doesn't depend on where in the minute the timer fires.
		long minute = now.Ticks - now.Ticks % TimeSpan.TicksPerMinute;
		TimeSpan offset = TimeSpan.FromMinutes(offsetMinutes);
		// Checks the first three cached days (yesterday, today, tomorrow), so an event whose
		// offset pushes it across a solar midnight is still found.
		for (int i = 0; i < 3; i++)
		{
			SolarDay day = cache.Days[i];
			// The phase start plus the offset is truncated to its minute and compared with the
			// current minute. Example: a start at 07:12:40 with a 15-minute offset gives 07:27:40,
			// truncated to 07:27:00, so it is due for any time from 07:27:00 to 07:27:59.
			if (day.Occurs(phase) && (day.Start(phase).Utc + offset).Ticks - (day.Start(phase).Utc + offset).Ticks % TimeSpan.TicksPerMinute == minute)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same name set as GetSunTime, translated into the DayPhase that SunSchedule works with.
	/// </summary>
	private static DayPhase PhaseOf(string variableName)
	{
		return variableName switch
		{
			"DawnTime" => DayPhase.Dawn,
			"DayTime" => DayPhase.Day,
			"DuskTime" => DayPhase.Dusk,
			"NightTime" => DayPhase.Night,
			_ => throw new InvalidEnumArgumentException("This sun time does not exist."),
		};
	}

	// What determines the sun, per place.
	public Func<DateTime> UtcNow = () => DateTime.UtcNow;

	/// <summary>
	/// Replaceable sources of the current time, time zone and location, so the calculation can run
	/// against fixed inputs; the defaults use the system clock, the local zone and the IP lookup.
	/// </summary>
	public Func<TimeZoneInfo> TimeZone = () => TimeZoneInfo.Local;

	public Func<Task<(double Latitude, double Longitude)>> LookUpLocation = LookUpLocationFromIpAsync;

	/// <summary>
	/// Holds the running location guess; Calculate starts a new one only once this task has
	/// completed, so at most one lookup runs at a time.
	/// </summary>
	public Task LocationLookup = Task.CompletedTask;

	protected override async Task OnStartAsync()
	{
		await base.OnStartAsync();
		// Resetting these makes the first Calculate after start publish every value and both modes
		// even if they are unchanged.
		_written = false;
		_notifiedPhase = null;
		_notifiedMoonMode = null;
		Calculate();
	}

	public override void MinuteTick(DateTime time)
	{
		base.MinuteTick(time);
		Calculate();
	}

	/// <summary>
	/// Drops seconds and below: 18:42:59 becomes 18:42.
	/// </summary>
	private static TimeOnly ToMinute(DateTime value) => new(value.Hour, value.Minute);

	private TimeOnly ToLocalMinute(DateTime utc) =>
		ToMinute(TimeZoneInfo.ConvertTimeFromUtc(utc, TimeZone()));

	// The first write after start always applies, so the node shows its value at once;
	// after that only a change does.
	private void Write<T>(T current, T value, Action<T> set)
	{
		// The current value is read before set runs, so it is compared with the new value and only
		// a difference, or the first pass, triggers the setter and its change notification.
		if (!_written || !EqualityComparer<T>.Default.Equals(current, value))
		{
			set(value);
		}
	}

	private void SetAltitudeAndAzimuth(AstroTime time)
	{
		// Apparent equatorial coordinates of the sun for this observer, corrected for aberration,
		// are converted to altitude and azimuth with normal atmospheric refraction.
		Equatorial equatorialCoordinates = Astronomy.Equator(Body.Sun, time, _observer, EquatorEpoch.OfDate, Aberration.Corrected);
		Topocentric horizontalCoordinates = Astronomy.Horizon(time, _observer, equatorialCoordinates.ra, equatorialCoordinates.dec, Refraction.Normal);
		Write(Altitude, horizontalCoordinates.altitude, value => Altitude = value);
		Write(Azimuth, horizontalCoordinates.azimuth, value => Azimuth = value);
	}

	// Yesterday, today, tomorrow and the day after, solar-day based at this place. Kept until the
	// location or an offset changes or the time leaves them.
	private SolarDay[] SolarDays(DateTime now)
	{
		double latitude = Latitude;
		double longitude = Longitude;
		int dayOffset = DayOffset;
		int nightOffset = NightOffset;
		Observer observer = new(latitude, longitude, 0);

		SolarDay CalculateDay(DateTime solarMidnight) => SunSchedule.Calculate(observer, solarMidnight, dayOffset, nightOffset);

		SunCache? cache = _cache;
		// Rebuilds all four days when there is no cache, the location or an offset has changed, or
		// now lies before today's solar midnight or at or after the end of tomorrow.
		if (cache == null || cache.Latitude != latitude || cache.Longitude != longitude || cache.DayOffset != dayOffset || cache.NightOffset != nightOffset
			|| now < cache.Days[1].SolarMidnight || now >= cache.Days[2].NextSolarMidnight)
		{
			// Today is the solar day whose solar midnight is the last one before now at this
			// longitude.
			SolarDay today = CalculateDay(SunSchedule.SolarMidnightBefore(observer, now));
			// 12 h before the solar midnight is inside the day before whatever the longitude.
			SolarDay yesterday = CalculateDay(SunSchedule.SolarMidnightBefore(observer, today.SolarMidnight.AddHours(-12)));
			SolarDay tomorrow = CalculateDay(today.NextSolarMidnight);
			SolarDay tomorrowAfter = CalculateDay(tomorrow.NextSolarMidnight);
			// Days[0] to Days[3] are yesterday, today, tomorrow and the day after; each of the
			// first three is passed through SunSchedule.Link with the day that follows it, and the
			// last is kept unlinked.
			cache = new SunCache(latitude, longitude, dayOffset, nightOffset,
				[SunSchedule.Link(yesterday, today), SunSchedule.Link(today, tomorrow), SunSchedule.Link(tomorrow, tomorrowAfter), tomorrowAfter]);
		}
		else if (now >= cache.Days[1].NextSolarMidnight)
		{
			// Past today's solar midnight, not the local one: shift the days by one.
			SolarDay[] old = cache.Days;
			// Only the new last day is calculated; the others shift down by one, and the former
			// last day is linked to the new one.
			SolarDay extension = CalculateDay(old[3].NextSolarMidnight);
			cache = cache with { Days = [old[1], old[2], SunSchedule.Link(old[3], extension), extension] };
		}

		// The cache is stored even when unchanged so SunEventDue and the next call see the same
		// window.
		_cache = cache;
		return cache.Days;
	}

	private void PublishTimes(SolarDay day)
	{
		// Each time is converted from UTC to a local minute and written only if it differs;
		// SolarNoon is already a plain DateTime rather than a SunTime.
		Write(Sunrise, ToLocalMinute(day.Sunrise.Utc), value => Sunrise = value);
		Write(Sunset, ToLocalMinute(day.Sunset.Utc), value => Sunset = value);
		Write(GoldenHourMorningTime, ToLocalMinute(day.GoldenHourMorningEnd.Utc), value => GoldenHourMorningTime = value);
		Write(GoldenHourEveningTime, ToLocalMinute(day.GoldenHourEveningStart.Utc), value => GoldenHourEveningTime = value);
		Write(SolarNoonTime, ToLocalMinute(day.SolarNoon), value => SolarNoonTime = value);
		Write(DawnTime, ToLocalMinute(day.Dawn.Utc), value => DawnTime = value);
		Write(DayTime, ToLocalMinute(day.Day.Utc), value => DayTime = value);
		Write(DuskTime, ToLocalMinute(day.Dusk.Utc), value => DuskTime = value);
		Write(NightTime, ToLocalMinute(day.Night.Utc), value => NightTime = value);
	}

	private void SetMode(DayPhase phase)
	{
		// Skips republishing when the phase is unchanged since the last notification.
		if (phase == _notifiedPhase)
		{
			return;
		}

		_notifiedPhase = phase;
		// Assigning Mode.Mode changes the enum object in place without going through the Mode
		// setter, so ForcePropertyChange below is what announces it.
		Mode.Mode = (int)phase;
		Dawn = phase == DayPhase.Dawn;
		Day = phase == DayPhase.Day;
		Dusk = phase == DayPhase.Dusk;
		Night = phase == DayPhase.Night;
		// NotDay is true for dawn, dusk and night, derived from the Day flag just set.
		NotDay = !Day;
		ForcePropertyChange(nameof(Mode));
	}

	private void SetPositionAndGoldenHour(DateTime now, SolarDay day)
	{
		SunTime sunrise = day.Sunrise;
		SunTime sunset = day.Sunset;

		int position;
		if (sunrise.Exists && sunset.Exists)
		{
			// Between sunrise and sunset, position is the elapsed fraction of daylight times 100,
			// truncated. Example: sunrise 06:00, sunset 18:00, now 09:00 gives 180 / 720 * 100 =
			// 25. Any other moment gives 100.
			position = now >= sunrise.Utc && now < sunset.Utc
				? (int)((now - sunrise.Utc).TotalMinutes / (sunset.Utc - sunrise.Utc).TotalMinutes * 100)
				: 100;
		}
		else if (!sunrise.Exists && !sunset.Exists)
		{
			// With neither sunrise nor sunset the sun stays up or down all day: 100 for a polar
			// day, otherwise 0.
			position = day.IsPolarDay ? 100 : 0;
		}
		else
		{
			// Only one of sunrise or sunset exists on this day; position is set to 100.
			position = 100;
		}
		Write(Position, position, value => Position = value);

		// Morning golden hour runs from sunrise up to, but not including, GoldenHourMorningEnd; it
		// is false on a day without a sunrise.
		bool goldenHourMorning = sunrise.Exists && now >= sunrise.Utc && now < day.GoldenHourMorningEnd.Utc;
		Write(GoldenHourMorning, goldenHourMorning, value => GoldenHourMorning = value);

		// Evening golden hour runs from GoldenHourEveningStart up to sunset and is false on a day
		// without a sunset.
		bool goldenHourEvening = sunset.Exists && now >= day.GoldenHourEveningStart.Utc && now < sunset.Utc;
		Write(GoldenHourEvening, goldenHourEvening, value => GoldenHourEvening = value);
	}

	private void CalculateMoonIllumination(AstroTime time)
	{
		IllumInfo illumInfo = Astronomy.Illumination(Body.Moon, time);
		// Rounds the lit fraction up to a whole percent: a fraction of 0.423 gives 42.3, published
		// as 43, and any non-zero fraction gives at least 1.
		int illumination = (int)Math.Ceiling(illumInfo.phase_fraction * 100);
		Write(MoonIllumination, illumination, value => MoonIllumination = value);
	}

	private static bool IsWaxing(AstroTime time)
	{
		IllumInfo illumInfo = Astronomy.Illumination(Body.Moon, time);
		// Compares the lit fraction now with the one half a day later; a larger later value counts
		// as waxing.
		IllumInfo tomorrowIllumInfo = Astronomy.Illumination(Body.Moon, time.AddDays(.5));
		return tomorrowIllumInfo.phase_fraction > illumInfo.phase_fraction;
	}

	private static int MoonPhaseIndex(AstroTime time)
	{
		double illumination = Astronomy.Illumination(Body.Moon, time).phase_fraction * 100;
		bool waxing = IsWaxing(time);

		// Below 1 % lit is New Moon whatever the direction; the bands then split on waxing or
		// waning. Example: 30 % and waxing gives 1 (Waxing Crescent), 30 % and waning gives 7.
		if (illumination < 1) { return 0; }

		if (illumination < 49.5)
		{
			return waxing ? 1 : 7;
		}

		// The narrow band from 49.5 % to 50.5 % is a quarter: 2 when waxing, 6 when waning.
		if (illumination >= 49.5 && illumination <= 50.5)
		{
			return waxing ? 2 : 6;
		}

		if (illumination < 99)
		{
			return waxing ? 3 : 5;
		}

		// 99 % lit or more is Full Moon.
		return 4;
	}

	private void SetMoonMode(int index)
	{
		// Like SetMode, publishes only when the index changes, and forces the notification because
		// MoonMode is changed in place.
		if (index == _notifiedMoonMode)
		{
			return;
		}

		_notifiedMoonMode = index;
		MoonMode.Mode = index;
		ForcePropertyChange(nameof(MoonMode));
	}

	private void UpdateObserver()
	{
		// Exact comparison is enough here: the observer is rebuilt from the same property values
		// it is compared with.
		if (_observer.latitude != Latitude || _observer.longitude != Longitude)
		{
			_observer = new Observer(Latitude, Longitude, 0);
		}
	}

	/// <summary>
	/// Both coordinates exactly zero is treated as no location set, not as the point on the equator
	/// at the prime meridian.
	/// </summary>
	private static bool HasNoLocation(double latitude, double longitude) =>
		latitude == 0 && longitude == 0;

	private static string? LocationProblem(double latitude, double longitude)
	{
		// Rejects NaN, infinity, latitude beyond ±90 and longitude beyond ±180. Example: latitude
		// 91 produces the out-of-range message.
		if (double.IsNaN(latitude) || double.IsInfinity(latitude) || double.IsNaN(longitude) || double.IsInfinity(longitude) // no double.IsFinite on net48
			|| Math.Abs(latitude) > 90 || Math.Abs(longitude) > 180)
		{
			// Invariant formatting keeps a dot as decimal separator in the message whatever the
			// server culture.
			return FormattableString.Invariant($"Sun location is out of range: Latitude {latitude}, Longitude {longitude}.");
		}
		return null;
	}

	private static async Task<(double Latitude, double Longitude)> LookUpLocationFromIpAsync()
	{
		using HttpClient http = new();
		using JsonDocument document = JsonDocument.Parse(await http.GetStringAsync("http://ip-api.com/json/"));
		JsonElement root = document.RootElement;
		// Reads the numeric "lat" and "lon" fields from the JSON reply; a missing field or a
		// non-number throws and is caught by GuessLocationAsync.
		return (root.GetProperty("lat").GetDouble(), root.GetProperty("lon").GetDouble());
	}

	private async Task GuessLocationAsync()
	{
		try
		{
			(double latitude, double longitude) = await LookUpLocation();
			// 0,0 from the guesser reads as no location at all.
			if (HasNoLocation(latitude, longitude) || LocationProblem(latitude, longitude) != null)
			{
				// Throwing sends zero and out-of-range guesses to the same log path as a failed
				// request.
				throw new InvalidDataException(FormattableString.Invariant($"got {latitude}, {longitude}"));
			}
			// Never over a location set while this was in flight.
			if (HasNoLocation(Latitude, Longitude))
			{
				// The new coordinates are not used until the next Calculate, on the following
				// minute tick.
				Latitude = latitude;
				Longitude = longitude;
			}
		}
		catch (Exception exc)
		{
			// Errors are logged through LogLocationProblem, which suppresses repeats of the same
			// text.
			LogLocationProblem($"Sun has no location and guessing it from the internet failed ({exc.Message}): set Latitude and Longitude.");
		}
	}

	private string? _loggedLocationProblem;

	private void LogLocationProblem(string problem)
	{
		// Logs a location message only when it differs from the last one logged; Calculate clears
		// the record once the location is valid, so a later return of the same problem is logged
		// again.
		if (problem == _loggedLocationProblem)
		{
			return;
		}
		_loggedLocationProblem = problem;
		Host?.Server?.LogDeviceMessage(MessageType.Error, "NORSAVANCommon", Host?.Path, problem, null);
	}

	// Nothing published while the location is missing or invalid, so old times aren't shown as today's.
	private void Calculate()
	{
		try
		{
			if (HasNoLocation(Latitude, Longitude))
			{
				// Clearing the cache and published day makes SunTimeOccurs and SunEventDue report
				// false until a location is available.
				_cache = null;
				_publishedDay = null;
				if (LocationLookup.IsCompleted)
				{
					LocationLookup = GuessLocationAsync();
				}
				return;
			}

			string? problem = LocationProblem(Latitude, Longitude);
			if (problem != null)
			{
				_cache = null;
				_publishedDay = null;
				LogLocationProblem(problem);
				return;
			}
			// Reaching here means the location is valid.
			_loggedLocationProblem = null;

			DateTime now = UtcNow();
			AstroTime time = new(now);
			UpdateObserver();

			SetAltitudeAndAzimuth(time);
			SolarDay[] days = SolarDays(now);
			// SunSchedule.PublishedDay picks from the four-day window which day's times are shown.
			SolarDay day = SunSchedule.PublishedDay(now, days);
			PublishTimes(day);
			_publishedDay = day;
			// The phase is decided from yesterday and today only, while position and golden hour
			// use today.
			SetMode(SunSchedule.PhaseAt(now, days[0], days[1]));
			SetPositionAndGoldenHour(now, days[1]);
			SetMoonMode(MoonPhaseIndex(time));
			CalculateMoonIllumination(time);

			// Set only when every step succeeded, so a failed pass leaves the next one forcing all
			// writes again.
			_written = true;
			_loggedFailure = null;
		}
		catch (Exception exc)
		{
			// Failures are identified by exception type and message, and each distinct one is
			// logged once until a successful pass clears it.
			string failure = exc.GetType().FullName + ": " + exc.Message;
			if (failure != _loggedFailure)
			{
				_loggedFailure = failure;
				Host?.Server?.LogDeviceMessage(MessageType.Warning, "NORSAVANCommon", Host?.Path, "Sun calculation failed.", exc);
			}
		}
	}

	private SunCache? _cache;
	// What the published times came from, so the offsets can test whether the day has the phase at all.
	private SolarDay? _publishedDay;

	/// <summary>
	/// Keeps the inputs the four days were built from, so SolarDays can tell when they are stale.
	/// </summary>
	private sealed record SunCache(
		double Latitude,
		double Longitude,
		int DayOffset,
		int NightOffset,
		SolarDay[] Days);
	/// <summary>
	/// Last failure written to the log, so the same one isn't written again.
	/// </summary>
	private string? _loggedFailure;

	#region NORSAVAN Conversion

	public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
	{
		// Each offset is copied only when its old setting exists and converts to an int; otherwise
		// the current value stays.
		if (TryReadOffset(input, nameof(DayOffset), out int dayOffset))
		{
			DayOffset = dayOffset;
		}
		if (TryReadOffset(input, nameof(NightOffset), out int nightOffset))
		{
			NightOffset = nightOffset;
		}
		return input;
	}

	private static bool TryReadOffset(List<NodeSettingData> input, string name, out int offset)
	{
		// A missing entry or a null value is not IConvertible, so both return false.
		object? value = input.FirstOrDefault(x => x?.Name == name)?.Value;
		offset = 0;
		if (value is not IConvertible)
		{
			return false;
		}
		try
		{
			// Strings are parsed with the invariant culture: "20" gives 20, while "abc" or a value
			// beyond the int range is caught below and returns false.
			offset = Convert.ToInt32(value, CultureInfo.InvariantCulture);
			return true;
		}
		catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException)
		{
			return false;
		}
	}

	public List<NodeValueData> ConvertValues(List<NodeValueData> input)
	{
		List<string> variableNames = new()
		{
			"DawnTime", "DayTime", "DuskTime", "NightTime", "Sunset", "Sunrise"
		};

		// Only entries named as one of the six stored times are changed; others pass through
		// untouched.
		IEnumerable<NodeValueData> convertibleValues = input.Where(x => variableNames.Contains(x?.Name));
		foreach (NodeValueData data in convertibleValues)
		{
			// A TimeSpan from zero up to, but not including, one day becomes the matching time of
			// day, so 06:30 gives 06:30; anything else, including 25 hours or a non-TimeSpan
			// value, becomes midnight.
			TimeSpan value = data.Value is TimeSpan span && span >= TimeSpan.Zero && span < TimeSpan.FromDays(1) ? span : default;
			data.Value = TimeOnly.FromTimeSpan(value);
		}
		// The entries are changed in place and the same list is returned.
		return input;
	}

	#endregion
}
