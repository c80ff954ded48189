// Stands in for CosineKitty.Astronomy of the Astronomy Engine: the Sun's place, the Moon's phase and
// searches for altitude and hour-angle events, from the low-precision formulas of J. Meeus,
// "Astronomical Algorithms" (ch. 12, 13, 16, 25, 48). Errors stay far below a degree in 1900-2100.
using System;

namespace CosineKitty
{
    public static class Astronomy
    {
        private const double DEG2RAD = Math.PI / 180.0;
        private const double RAD2DEG = 180.0 / Math.PI;

        /// <summary>Geometric altitude of the Sun's centre at sunrise and sunset: refraction 34' and radius 16'.</summary>
        private const double SunRiseSetAltitude = -0.8333;

        /// <summary>Step of the event searches; no two crossings of one event lie closer.</summary>
        private const double SearchStepDays = 10.0 / (24.0 * 60.0);

        /// <summary>
        /// Right ascension and declination of the Sun for the observer, referred to the true
        /// equator of date. The Sun's parallax (under 9") is left out.
        /// </summary>
        public static Equatorial Equator(Body body, AstroTime time, Observer observer, EquatorEpoch equdate, Aberration aberration)
        {
            if (body != Body.Sun)
                throw new ArgumentException("The stand-in places only the Sun.", nameof(body));
            if (equdate != EquatorEpoch.OfDate)
                throw new ArgumentException("The stand-in gives only coordinates of date.", nameof(equdate));

            double T = time.ut / 36525.0;
            double L0 = 280.46646 + 36000.76983 * T + 0.0003032 * T * T;
            double M = (357.52911 + 35999.05029 * T - 0.0001537 * T * T) * DEG2RAD;
            double C = (1.914602 - 0.004817 * T - 0.000014 * T * T) * Math.Sin(M)
                     + (0.019993 - 0.000101 * T) * Math.Sin(2 * M)
                     + 0.000289 * Math.Sin(3 * M);
            double omega = (125.04 - 1934.136 * T) * DEG2RAD;
            // Apparent longitude: nutation in longitude, and the annual aberration of 20.5" unless asked not to.
            double lambda = L0 + C - 0.00478 * Math.Sin(omega) - (aberration == Aberration.Corrected ? 0.00569 : 0.0);
            double epsilon = (23.439291 - 0.0130042 * T + 0.00256 * Math.Cos(omega)) * DEG2RAD;
            double dist = 1.000140 - 0.016708 * Math.Cos(M) - 0.000141 * Math.Cos(2 * M);

            double l = lambda * DEG2RAD;
            double ra = Math.Atan2(Math.Cos(epsilon) * Math.Sin(l), Math.Cos(l)) * RAD2DEG / 15.0;
            if (ra < 0)
                ra += 24.0;
            double dec = Math.Asin(Math.Sin(epsilon) * Math.Sin(l)) * RAD2DEG;
            return new Equatorial(ra, dec, dist);
        }

        /// <summary>
        /// Azimuth (degrees east of north) and altitude of a point of the sky given by its
        /// equatorial coordinates of date, optionally raised by the atmosphere's refraction.
        /// </summary>
        public static Topocentric Horizon(AstroTime time, Observer observer, double ra, double dec, Refraction refraction)
        {
            double hourAngle = (SiderealTime(time) * 15.0 + observer.longitude - ra * 15.0) * DEG2RAD;
            double phi = observer.latitude * DEG2RAD;
            double delta = dec * DEG2RAD;

            double altitude = Math.Asin(Math.Sin(phi) * Math.Sin(delta) + Math.Cos(phi) * Math.Cos(delta) * Math.Cos(hourAngle)) * RAD2DEG;
            double azimuth = Math.Atan2(-Math.Sin(hourAngle) * Math.Cos(delta), Math.Cos(phi) * Math.Sin(delta) - Math.Sin(phi) * Math.Cos(delta) * Math.Cos(hourAngle)) * RAD2DEG;
            if (azimuth < 0)
                azimuth += 360.0;

            if (refraction == Refraction.Normal)
                altitude += RefractionAngle(altitude);

            return new Topocentric(azimuth, altitude);
        }

        /// <summary>How much of the Moon is lit, seen from the Earth.</summary>
        public static IllumInfo Illumination(Body body, AstroTime time)
        {
            if (body != Body.Moon)
                throw new ArgumentException("The stand-in gives only the Moon's illumination.", nameof(body));

            double T = time.ut / 36525.0;
            double D = (297.8501921 + 445267.1114034 * T) * DEG2RAD;
            double M = (357.5291092 + 35999.0502909 * T) * DEG2RAD;
            double Mm = (134.9633964 + 477198.8675055 * T) * DEG2RAD;

            double i = 180.0 - D * RAD2DEG
                       - 6.289 * Math.Sin(Mm)
                       + 2.100 * Math.Sin(M)
                       - 1.274 * Math.Sin(2 * D - Mm)
                       - 0.658 * Math.Sin(2 * D)
                       - 0.214 * Math.Sin(2 * Mm)
                       - 0.110 * Math.Sin(D);
            // The phase angle folded into 0..180 degrees.
            double phaseAngle = Math.Abs(Normalize(i, -180.0));
            double fraction = (1.0 + Math.Cos(phaseAngle * DEG2RAD)) / 2.0;
            return new IllumInfo(time, phaseAngle, fraction);
        }

        /// <summary>
        /// The first time after startTime, within limitDays, at which the Sun's upper limb rises
        /// above or sets below the horizon (standard refraction); null when it does not.
        /// </summary>
        public static AstroTime SearchRiseSet(Body body, Observer observer, Direction direction, AstroTime startTime, double limitDays)
        {
            return SearchAltitude(body, observer, direction, startTime, limitDays, SunRiseSetAltitude);
        }

        /// <summary>
        /// The first time after startTime, within limitDays, at which the Sun's centre rises
        /// through or sets through the given geometric altitude (no refraction); null when it does not.
        /// </summary>
        public static AstroTime SearchAltitude(Body body, Observer observer, Direction direction, AstroTime startTime, double limitDays, double altitude)
        {
            double Difference(double ut) => GeometricAltitude(body, observer, new AstroTime(ut)) - altitude;

            double t0 = startTime.ut;
            double f0 = Difference(t0);
            double end = startTime.ut + limitDays;
            while (t0 < end)
            {
                double t1 = Math.Min(t0 + SearchStepDays, end);
                double f1 = Difference(t1);
                bool crossed = direction == Direction.Rise ? f0 < 0 && f1 >= 0 : f0 > 0 && f1 <= 0;
                if (crossed)
                    return new AstroTime(Bisect(Difference, t0, t1, f0));

                t0 = t1;
                f0 = f1;
            }

            return null;
        }

        /// <summary>
        /// The next time (direction +1) or the last time before (direction -1) startTime at which
        /// the Sun's hour angle is hourAngle (0 = upper culmination, 12 = lower culmination).
        /// </summary>
        public static HourAngleInfo SearchHourAngle(Body body, Observer observer, double hourAngle, AstroTime startTime, int direction = +1)
        {
            if (hourAngle < 0 || hourAngle >= 24)
                throw new ArgumentException("The hour angle must be in [0, 24).", nameof(hourAngle));

            // Hours the body is past hourAngle, in (-12, 12]; it grows about 24 hours a day.
            double Offset(double ut)
            {
                AstroTime time = new AstroTime(ut);
                Equatorial equ = Equator(body, time, observer, EquatorEpoch.OfDate, Aberration.Corrected);
                double ha = SiderealTime(time) + observer.longitude / 15.0 - equ.ra;
                return -Normalize(-(ha - hourAngle), -12.0, 24.0);
            }

            double step = direction >= 0 ? SearchStepDays : -SearchStepDays;
            double t0 = startTime.ut;
            double f0 = Offset(t0);
            for (int i = 0; i < 2 * 24 * 6; i++)
            {
                double t1 = t0 + step;
                double f1 = Offset(t1);
                double earlier = Math.Min(t0, t1);
                double fEarlier = step > 0 ? f0 : f1;
                double fLater = step > 0 ? f1 : f0;
                // A crossing from below zero to zero or above; the jump from +12 to -12 is none.
                if (fEarlier < 0 && fLater >= 0 && fLater - fEarlier < 12)
                {
                    AstroTime time = new AstroTime(Bisect(Offset, earlier, earlier + Math.Abs(step), fEarlier));
                    Equatorial equ = Equator(body, time, observer, EquatorEpoch.OfDate, Aberration.Corrected);
                    return new HourAngleInfo(time, Horizon(time, observer, equ.ra, equ.dec, Refraction.Normal));
                }

                t0 = t1;
                f0 = f1;
            }

            throw new InvalidOperationException("Hour angle search did not converge.");
        }

        /// <summary>Refraction in degrees at an apparent altitude (Saemundsson), fading out below -1 degree.</summary>
        public static double RefractionAngle(double altitude)
        {
            if (altitude < -90.0 || altitude > 90.0)
                return 0.0;

            double hd = Math.Max(altitude, -1.0);
            double refr = 1.02 / Math.Tan((hd + 10.3 / (hd + 5.11)) * DEG2RAD) / 60.0;
            if (altitude < -1.0)
                refr *= (altitude + 90.0) / 89.0;
            return refr;
        }

        /// <summary>Greenwich mean sidereal time in hours (Meeus 12.4).</summary>
        private static double SiderealTime(AstroTime time)
        {
            double T = time.ut / 36525.0;
            double degrees = 280.46061837 + 360.98564736629 * time.ut + 0.000387933 * T * T;
            return Normalize(degrees, 0.0) / 15.0;
        }

        private static double GeometricAltitude(Body body, Observer observer, AstroTime time)
        {
            Equatorial equ = Equator(body, time, observer, EquatorEpoch.OfDate, Aberration.Corrected);
            return Horizon(time, observer, equ.ra, equ.dec, Refraction.None).altitude;
        }

        /// <summary>Root of f between t0 and t1, f changing sign there; to about 0.01 s.</summary>
        private static double Bisect(Func<double, double> f, double t0, double t1, double f0)
        {
            for (int i = 0; i < 20; i++)
            {
                double tm = (t0 + t1) / 2;
                double fm = f(tm);
                if (fm < 0 == f0 < 0)
                {
                    t0 = tm;
                    f0 = fm;
                }
                else
                {
                    t1 = tm;
                }
            }

            return (t0 + t1) / 2;
        }

        /// <summary>The angle brought into [low, low + period).</summary>
        private static double Normalize(double angle, double low, double period = 360.0)
        {
            double a = (angle - low) % period;
            if (a < 0)
                a += period;
            return a + low;
        }
    }
}
