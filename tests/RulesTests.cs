/*
 * Tests for the rules behind the world clock: how city positions are parsed and projected onto a
 * map, how daylight-saving dates and offsets are worked out, and how the sun's position and rise
 * and set times are computed. Tests that read places first call ClockHost.ResetWorld, and the
 * first also builds a World, before the static lookups on World and ClockHost are used. The
 * daylight-saving test writes into the shared static WorldDrawControl.maLocations slots, and a
 * later read of those slots sees whatever was stored there.
 */
using System;
using Microsoft.Xna.Framework;
using SunTimes;
using WorldClockPC;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the world clock's jobs rest on: positions, projection, daylight saving and the sun.
    /// </summary>
    public class RulesTests
    {
        [Fact]
        public void PositionsAreParsedWithWestPositiveAndProjectedAndBack()
        {
            ClockHost.ResetWorld();
            new World();

            Country.Location kabul = World.FindCountryFromName("Afghanistan").Capital;
            // A positive X is west. Kabul lies east, so its longitude is stored as a negative
            // number.
            Assert.Equal(-69.2f, kabul.Position.X, 3);
            Assert.Equal(34.5167f, kabul.Position.Y, 3);
            // The second row form: "40, 50 N, 14, 15 E, 6:00 p.m."
            Assert.Equal(new Vector2(-14.25f, 40.8333f), ClockHost.City("Italy", "Naples").Position, new VectorComparer());
            // Buenos Aires is west and south, so X is positive and Y is negative.
            Assert.Equal(new Vector2(58.3667f, -34.6f), ClockHost.City("Argentina", "Buenos Aires").Position, new VectorComparer());
            Assert.Equal("United States", World.FindCountryFromISOCode("Us").Name);
            // Rows as the places keep them: offsets, rules and hemispheres.
            Assert.Equal(1f, ClockHost.City("Benin", "Porto Novo").UTCoffset);
            Assert.Equal(5f, ClockHost.City("Pakistan", "Islamabad").UTCoffset);
            Assert.Equal(-7f, ClockHost.City("Mexico", "Mazatlán").UTCoffset);
            Assert.Equal(-7f, ClockHost.City("United States", "Phoenix, Ariz.").UTCoffset);
            Assert.False(ClockHost.City("United States", "Phoenix, Ariz.").DSTexists);
            Assert.Equal(1f, ClockHost.City("San Marino", "San Marino").UTCoffset);
            Assert.Equal("European Union", ClockHost.City("San Marino", "San Marino").DSTRule.Name);
            Assert.Equal(-43.1f, ClockHost.City("Djibouti", "Djibouti").Position.X, 3);
            Assert.Equal(-25.9667f, ClockHost.City("Mozambique", "Maputo").Position.Y, 3);
            Assert.Equal(-147.1167f, ClockHost.City("Papua New Guinea", "Port Moresby").Position.X, 3);

            Assert.Equal("33°52'S", Coordinates.DecimalToDeg(-33.87f, Coordinates.CoordinateType.latitude));
            // 0.3333 × 60 = 19.998 minutes must come out as 20, so the minutes are rounded rather
            // than cut off.
            Assert.Equal("2°20'E", Coordinates.DecimalToDeg(2.3333f, Coordinates.CoordinateType.longitude));

            var square = new Vector2(2048, 2048);
            int x, y;
            // With no latitude and no longitude the point falls on the centre of the 2048-pixel
            // square: 2048 / 2 = 1024.
            Coordinates.LatLongToPixelXY(0, 0, out x, out y, square);
            Assert.Equal(new[] { 1024, 1024 }, new[] { x, y });
            // At 89° north the y value has already reached the top edge, and -180 is the left
            // edge.
            Coordinates.LatLongToPixelXY(89, -180, out x, out y, square);
            Assert.Equal(new[] { 0, 0 }, new[] { x, y });
            Coordinates.LatLongToPixelXY(51.5, -0.12, out x, out y, square);
            double latitude, longitude;
            Coordinates.PixelXYToLatLong(x, y, out latitude, out longitude, square);
            Assert.Equal(51.5, latitude, 1);
            // One pixel spans 360 / 2048 ≈ 0.18° of longitude, so only whole degrees survive the
            // round trip.
            Assert.Equal(-0.12, longitude, 0);
        }

        [Fact]
        public void DaylightSavingFollowsItsRulesDatesAndTheBarOptions()
        {
            ClockHost.ResetWorld();
            var control = new WorldDrawControl(null);

            // The second Sunday of March 2026 falls on the 8th: the month starts on a Sunday.
            var usStart = new ComplexDate(Months.Mar, Days.Sun, 2, null, 2);
            // Arguments read as month, weekday, nth from the start, nth from the end, hour.
            Assert.Equal(new DateTime(2026, 3, 8, 2, 0, 0), usStart.GetDateTime(2026));
            // March 2027 starts on a Monday, so its Sundays fall on the 7th and the 14th.
            Assert.Equal(new DateTime(2027, 3, 14, 2, 0, 0), usStart.GetDateTime(2027));
            // October 2026 ends on Saturday the 31st, so the last Sunday counted from the end is
            // the 25th.
            Assert.Equal(new DateTime(2026, 10, 25, 1, 0, 0), new ComplexDate(Months.Oct, Days.Sun, null, 1, 1).GetDateTime(2026));
            // Other weekdays: March 2028 starts on a Wednesday, October 2024 ends on a Thursday.
            Assert.Equal(new DateTime(2028, 3, 13), new ComplexDate(Months.Mar, Days.Mon, 2, null, 0).GetDateTime(2028));
            Assert.Equal(new DateTime(2024, 10, 25), new ComplexDate(Months.Oct, Days.Fri, null, 1, 0).GetDateTime(2024));

            DaylightSaving eastern = DaylightSaving.FindByName("Eastern Time");
            // 1:00 is before the 2:00 change on 8 March, so no extra hour applies yet. At 3:00 it
            // does.
            Assert.Equal(0, eastern.Offset(new DateTime(2026, 3, 8, 1, 0, 0)));
            Assert.Equal(1, eastern.Offset(new DateTime(2026, 3, 8, 3, 0, 0)));
            Assert.Equal(0, eastern.Offset(new DateTime(2026, 12, 1)));
            // A southern rule's period crosses the new year.
            DaylightSaving australian = DaylightSaving.FindByName("Australian Eastern Time");
            Assert.Equal(1, australian.Offset(new DateTime(2026, 1, 15)));
            Assert.Equal(0, australian.Offset(new DateTime(2026, 7, 1)));
            Assert.Contains(DaylightSaving.FindByName("European Union"), DaylightSaving.FindAllInZone(1));
            // FindAllInZone(1) returns rules for the +1 zone, and the Eastern rule is not among
            // them.
            Assert.DoesNotContain(eastern, DaylightSaving.FindAllInZone(1));

            var july = new DateTime(2026, 7, 1, 12, 0, 0);
            WorldDrawControl.maLocations[0] = new MyLocation(ClockHost.City("France", "Paris"));
            WorldDrawControl.maLocations[1] = new MyLocation(ClockHost.City("New Zealand", "Wellington"));
            WorldDrawControl.maLocations[2] = new MyLocation(ClockHost.City("Japan", "Tokyo"));
            // The first argument is the slot index in maLocations. Paris gets an hour in July,
            // while Tokyo gets none.
            Assert.Equal(60, control.GetDSToffsetInMinutes(0, july));
            Assert.Equal(0, control.GetDSToffsetInMinutes(2, july));
            WorldDrawControl.maLocations[0].DSTOption = WorldDrawControl.dstOptions.Off;
            // The Off option forces 0 even during the city's summer time.
            Assert.Equal(0, control.GetDSToffsetInMinutes(0, july));
            WorldDrawControl.maLocations[1].DSTOption = WorldDrawControl.dstOptions.On;
            // On forces 60 for Wellington in July, which falls outside its own summer period.
            Assert.Equal(60, control.GetDSToffsetInMinutes(1, july));
        }

        [Fact]
        public void TheSunIsPlacedByTheNoaaFormulas()
        {
            double azimuth, zenith, cosZen;
            // Julian day numbers start at noon, so midnight on 1 January 2000 ends in .5.
            Assert.Equal(2451544.5, NAA.calcJD(2000, 1, 1));

            // June solstice, noon at Greenwich on the equator: the sun stands 23.4° to the north.
            NAA.calcSun(new DateTime(2026, 6, 21, 12, 0, 0), 0, 0, 0, false, out azimuth, out zenith, out cosZen);
            // The zenith angle equals the sun's northward declination of about 23.4°, and an
            // azimuth near 0 points north.
            Assert.Equal(23.4, zenith, 0);
            Assert.InRange(azimuth, 0, 5);
            // cosZen is the cosine of the zenith taken in degrees.
            Assert.Equal(Math.Cos(zenith * Math.PI / 180), cosZen, 6);

            // The clock is local time: 7:00 at UTC-5 is 12:00 UTC, where New York is still dark
            // in December.
            NAA.calcSun(new DateTime(2026, 12, 21, 6, 0, 0), 40.7, 74, 5, false, out azimuth, out zenith, out cosZen);
            // While the sun is below the horizon the expected cosZen is exactly 0, not a negative
            // value.
            Assert.Equal(0, cosZen);
            NAA.calcSun(new DateTime(2026, 12, 21, 12, 0, 0), 40.7, 74, 5, false, out azimuth, out zenith, out cosZen);
            Assert.True(cosZen > 0.3);

            // London at the March equinox rises about 06:03 and sets about 18:13 UTC.
            double jd = NAA.calcJD(2026, 3, 20);
            // Results are minutes after UTC midnight: 360–366 is 06:00–06:06, and 1090–1096 is
            // 18:10–18:16.
            Assert.InRange(NAA.calcSunriseUTC(jd, 0.13, 51.5), 360, 366);
            Assert.InRange(NAA.calcSunsetUTC(jd, 0.13, 51.5), 1090, 1096);
            // At 80° north in late December the sun never rises, so the result is NaN.
            Assert.True(double.IsNaN(NAA.calcSunriseUTC(NAA.calcJD(2026, 12, 21), 0, 80)));
        }

        /// <summary>
        /// Compares vectors with a 0.001 distance tolerance, because parsed float positions are not
        /// exact.
        /// </summary>
        class VectorComparer : System.Collections.Generic.IEqualityComparer<Vector2>
        {
            public bool Equals(Vector2 a, Vector2 b)
            {
                return Vector2.Distance(a, b) < 0.001f;
            }

            public int GetHashCode(Vector2 v)
            {
                // Every vector hashes alike, so Equals alone decides the match.
                return 0;
            }
        }
    }
}
