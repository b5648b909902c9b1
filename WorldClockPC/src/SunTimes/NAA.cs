using System;

namespace SunTimes
{
    /// <summary>
    /// The NOAA solar position formulas (after Meeus, Astronomical Algorithms). Angles passed in
    /// and out are degrees; longitudes are positive west, as the world clock stores them.
    /// </summary>
    public class NAA
    {
        /// <summary>
        /// Position of the sun seen from a place at the date's clock time. zone is the hours to
        /// add to that clock to get UTC, and daylightSaving takes one more hour off the clock.
        /// cosZen is the cosine of the zenith angle, or exactly 0 while the sun is below the
        /// horizon.
        /// </summary>
        public static void calcSun(DateTime date, double latitude, double longitude, double zone, bool daylightSaving,
            out double azimuth, out double zenith, out double cosZen)
        {
            double clockMinutes = date.Hour * 60 + date.Minute + date.Second / 60.0;
            if (daylightSaving)
            {
                clockMinutes -= 60;
            }

            double t = calcTimeJulianCent(calcJD(date.Year, date.Month, date.Day) + (clockMinutes / 60 + zone) / 24);
            double solarDec = calcSunDeclination(t);
            double eqTime = calcEquationOfTime(t);

            // Minutes past local solar midnight; the hour angle is 0 at solar noon.
            double trueSolarTime = clockMinutes + eqTime - 4 * longitude + 60 * zone;
            double hourAngle = trueSolarTime / 4 - 180;
            while (hourAngle < -180)
            {
                hourAngle += 360;
            }
            while (hourAngle > 180)
            {
                hourAngle -= 360;
            }

            double latRad = degToRad(latitude);
            double decRad = degToRad(solarDec);
            double csz = Math.Sin(latRad) * Math.Sin(decRad) + Math.Cos(latRad) * Math.Cos(decRad) * Math.Cos(degToRad(hourAngle));
            csz = Math.Max(-1, Math.Min(1, csz));
            zenith = radToDeg(Math.Acos(csz));

            double azDenom = Math.Cos(latRad) * Math.Sin(degToRad(zenith));
            if (Math.Abs(azDenom) > 0.001)
            {
                double azRad = (Math.Sin(latRad) * Math.Cos(degToRad(zenith)) - Math.Sin(decRad)) / azDenom;
                azimuth = 180 - radToDeg(Math.Acos(Math.Max(-1, Math.Min(1, azRad))));
                if (hourAngle > 0)
                {
                    azimuth = -azimuth;
                }
            }
            else
            {
                azimuth = latitude > 0 ? 180 : 0;
            }
            if (azimuth < 0)
            {
                azimuth += 360;
            }

            zenith -= refraction(90 - zenith);

            cosZen = zenith < 90 ? Math.Cos(degToRad(zenith)) : 0;
        }

        /// <summary>
        /// Julian day at 0h UTC of the given calendar date. Example: 1 January 2000 gives
        /// 2451544.5.
        /// </summary>
        public static double calcJD(int year, int month, int day)
        {
            if (month <= 2)
            {
                year -= 1;
                month += 12;
            }
            int a = year / 100;
            int b = 2 - a + a / 4;
            return Math.Floor(365.25 * (year + 4716)) + Math.Floor(30.6001 * (month + 1)) + day + b - 1524.5;
        }

        /// <summary>
        /// Minutes after 0h UTC of the Julian day jd; NaN where the sun does not rise.
        /// </summary>
        public static double calcSunriseUTC(double jd, double longitude, double latitude)
        {
            return calcRiseSetUTC(jd, longitude, latitude, 1);
        }

        /// <summary>
        /// Minutes after 0h UTC of the Julian day jd; NaN where the sun does not set.
        /// </summary>
        public static double calcSunsetUTC(double jd, double longitude, double latitude)
        {
            return calcRiseSetUTC(jd, longitude, latitude, -1);
        }

        /// <summary>
        /// sign is 1 for sunrise and -1 for sunset. The time is found at solar noon, then worked
        /// out once more at the time found.
        /// </summary>
        private static double calcRiseSetUTC(double jd, double longitude, double latitude, int sign)
        {
            double noon = 720 + 4 * longitude - calcEquationOfTime(calcTimeJulianCent(jd + longitude / 360));
            double timeUTC = noon;

            for (int pass = 0; pass < 2; pass++)
            {
                double t = calcTimeJulianCent(jd + timeUTC / 1440);
                double hourAngle = sign * calcHourAngleSunrise(latitude, calcSunDeclination(t));
                timeUTC = 720 + 4 * (longitude - hourAngle) - calcEquationOfTime(t);
            }

            return timeUTC;
        }

        /// <summary>
        /// Hour angle of sunrise in degrees, with the sun's centre 0.833 degrees below the
        /// horizon; NaN in polar day or night.
        /// </summary>
        private static double calcHourAngleSunrise(double latitude, double solarDec)
        {
            double latRad = degToRad(latitude);
            double sdRad = degToRad(solarDec);
            return radToDeg(Math.Acos(Math.Cos(degToRad(90.833)) / (Math.Cos(latRad) * Math.Cos(sdRad)) - Math.Tan(latRad) * Math.Tan(sdRad)));
        }

        private static double calcTimeJulianCent(double jd)
        {
            return (jd - 2451545.0) / 36525.0;
        }

        private static double calcGeomMeanLongSun(double t)
        {
            double l0 = 280.46646 + t * (36000.76983 + 0.0003032 * t);
            l0 %= 360;
            return l0 < 0 ? l0 + 360 : l0;
        }

        private static double calcGeomMeanAnomalySun(double t)
        {
            return 357.52911 + t * (35999.05029 - 0.0001537 * t);
        }

        private static double calcEccentricityEarthOrbit(double t)
        {
            return 0.016708634 - t * (0.000042037 + 0.0000001267 * t);
        }

        private static double calcSunApparentLong(double t)
        {
            double m = degToRad(calcGeomMeanAnomalySun(t));
            double center = Math.Sin(m) * (1.914602 - t * (0.004817 + 0.000014 * t))
                + Math.Sin(2 * m) * (0.019993 - 0.000101 * t) + Math.Sin(3 * m) * 0.000289;
            double omega = 125.04 - 1934.136 * t;
            return calcGeomMeanLongSun(t) + center - 0.00569 - 0.00478 * Math.Sin(degToRad(omega));
        }

        private static double calcObliquityCorrection(double t)
        {
            double seconds = 21.448 - t * (46.8150 + t * (0.00059 - t * 0.001813));
            double e0 = 23 + (26 + seconds / 60) / 60;
            double omega = 125.04 - 1934.136 * t;
            return e0 + 0.00256 * Math.Cos(degToRad(omega));
        }

        private static double calcSunDeclination(double t)
        {
            double sint = Math.Sin(degToRad(calcObliquityCorrection(t))) * Math.Sin(degToRad(calcSunApparentLong(t)));
            return radToDeg(Math.Asin(sint));
        }

        /// <summary>
        /// Apparent minus mean solar time, in minutes.
        /// </summary>
        private static double calcEquationOfTime(double t)
        {
            double l0 = degToRad(calcGeomMeanLongSun(t));
            double e = calcEccentricityEarthOrbit(t);
            double m = degToRad(calcGeomMeanAnomalySun(t));
            double y = Math.Tan(degToRad(calcObliquityCorrection(t)) / 2);
            y *= y;

            double eTime = y * Math.Sin(2 * l0) - 2 * e * Math.Sin(m) + 4 * e * y * Math.Sin(m) * Math.Cos(2 * l0)
                - 0.5 * y * y * Math.Sin(4 * l0) - 1.25 * e * e * Math.Sin(2 * m);
            return radToDeg(eTime) * 4;
        }

        /// <summary>
        /// Atmospheric refraction in degrees for a sun at the given elevation.
        /// </summary>
        private static double refraction(double elevation)
        {
            if (elevation > 85)
            {
                return 0;
            }

            double te = Math.Tan(degToRad(elevation));
            double correction;
            if (elevation > 5)
            {
                correction = 58.1 / te - 0.07 / (te * te * te) + 0.000086 / (te * te * te * te * te);
            }
            else if (elevation > -0.575)
            {
                correction = 1735 + elevation * (-518.2 + elevation * (103.4 + elevation * (-12.79 + elevation * 0.711)));
            }
            else
            {
                correction = -20.774 / te;
            }
            return correction / 3600;
        }

        private static double degToRad(double degrees)
        {
            return Math.PI * degrees / 180;
        }

        private static double radToDeg(double radians)
        {
            return 180 * radians / Math.PI;
        }
    }
}
