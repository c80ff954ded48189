// Stands in for the enums and result types of the CosineKitty Astronomy Engine that DorroFen uses.
namespace CosineKitty
{
    /// <summary>Bodies the stand-in can place: the Sun and the Moon.</summary>
    public enum Body
    {
        Sun,
        Moon
    }

    /// <summary>Equator of the coordinates: J2000 or the true equator of date.</summary>
    public enum EquatorEpoch
    {
        J2000,
        OfDate
    }

    public enum Aberration
    {
        Corrected,
        None
    }

    /// <summary>Whether the horizontal altitude includes atmospheric refraction.</summary>
    public enum Refraction
    {
        None,
        Normal
    }

    /// <summary>Rising or setting.</summary>
    public enum Direction
    {
        Rise = +1,
        Set = -1
    }

    /// <summary>A place on the Earth: degrees north, degrees east, metres above sea level.</summary>
    public struct Observer
    {
        public readonly double latitude;
        public readonly double longitude;
        public readonly double height;

        public Observer(double latitude, double longitude, double height)
        {
            this.latitude = latitude;
            this.longitude = longitude;
            this.height = height;
        }
    }

    /// <summary>Equatorial coordinates: right ascension in hours, declination in degrees, distance in AU.</summary>
    public struct Equatorial
    {
        public readonly double ra;
        public readonly double dec;
        public readonly double dist;

        public Equatorial(double ra, double dec, double dist)
        {
            this.ra = ra;
            this.dec = dec;
            this.dist = dist;
        }
    }

    /// <summary>Horizontal coordinates: azimuth east of north and altitude, in degrees.</summary>
    public struct Topocentric
    {
        public readonly double azimuth;
        public readonly double altitude;

        public Topocentric(double azimuth, double altitude)
        {
            this.azimuth = azimuth;
            this.altitude = altitude;
        }
    }

    /// <summary>How much of a body is lit: the phase angle in degrees and the lit fraction 0..1.</summary>
    public struct IllumInfo
    {
        public readonly AstroTime time;
        public readonly double phase_angle;
        public readonly double phase_fraction;

        public IllumInfo(AstroTime time, double phase_angle, double phase_fraction)
        {
            this.time = time;
            this.phase_angle = phase_angle;
            this.phase_fraction = phase_fraction;
        }
    }

    /// <summary>When a body reaches an hour angle, and where it is then.</summary>
    public struct HourAngleInfo
    {
        public readonly AstroTime time;
        public readonly Topocentric hor;

        public HourAngleInfo(AstroTime time, Topocentric hor)
        {
            this.time = time;
            this.hor = hor;
        }
    }
}
