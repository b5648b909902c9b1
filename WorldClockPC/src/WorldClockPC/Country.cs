using System;
using System.Collections.Generic;
using BlissCommandSet;
using Microsoft.Xna.Framework;

namespace WorldClockPC
{
    /// <summary>
    /// A country and its locations, in the order they were added; the first is its capital.
    /// </summary>
    public class Country
    {
        /// <summary>
        /// A place on the map with its time zone and daylight saving rule.
        /// </summary>
        public class Location
        {
            public Location(Country country, float longitude, float latitude, string name, float utcOffset, DaylightSaving dst)
            {
                this.country = country;
                position = new Vector2(longitude, latitude);
                this.name = name;
                this.utcOffset = utcOffset;
                this.dst = dst;
            }

            public string LocationName
            {
                get { return name; }
            }

            public Country Country
            {
                get { return country; }
            }

            /// <summary>
            /// X is the longitude, positive west; Y is the latitude, positive north.
            /// </summary>
            public Vector2 Position
            {
                get { return position; }
            }

            /// <summary>
            /// Hours added to UTC to give standard local time.
            /// </summary>
            public float UTCoffset
            {
                get { return utcOffset; }
            }

            public bool DSTexists
            {
                get { return dst != null; }
            }

            public DaylightSaving DSTRule
            {
                get { return dst; }
            }

            /// <summary>
            /// Hours the daylight saving rule adds at the given time; 0 without a rule.
            /// </summary>
            public int DSToffset(DateTime date)
            {
                if (dst == null)
                {
                    return 0;
                }

                return dst.Offset(date);
            }

            /// <summary>
            /// Place in its country's list, as the settings file stores it.
            /// </summary>
            public int Index
            {
                get { return country.Locations.IndexOf(this); }
            }

            /// <summary>
            /// Horizontal window position, set each frame while the location is on the bar.
            /// </summary>
            public float PixelX { get; set; }

            public bool PointerIsOver { get; set; }

            /// <summary>
            /// Distance in degrees from the map point under the pointer.
            /// </summary>
            public float DistanceFromPointer { get; set; }

            Country country;
            Vector2 position;
            string name;
            float utcOffset;
            DaylightSaving dst;
        }

        public Country(string name, string isoCode)
        {
            this.name = name;
            this.isoCode = isoCode;
        }

        public string Name
        {
            get { return name; }
        }

        public string ISOCode
        {
            get { return isoCode; }
        }

        public List<Location> Locations
        {
            get { return locations; }
        }

        public Location Capital
        {
            get { return locations[0]; }
        }

        /// <summary>
        /// longitude is positive west, as World stores it.
        /// </summary>
        public void AddLocation(float longitude, float latitude, string name, float utcOffset, DaylightSaving dst)
        {
            locations.Add(new Location(this, longitude, latitude, name, utcOffset, dst));
        }

        public void DeleteLocation(int index)
        {
            locations.RemoveAt(index);
        }

        /// <summary>
        /// Draws each city's point at its map position in the current colour; without drawAll
        /// only the cities under the pointer.
        /// </summary>
        public void DrawAllCities(bool drawAll)
        {
            foreach (Location location in locations)
            {
                if (drawAll || location.PointerIsOver)
                {
                    Vector2 position = WorldDrawControl.GPStoScreenSpace(location.Position, false, false);
                    position = WorldDrawControl.ScreenSpaceToWindow(position, true) + WorldDrawControl.OffsetImage;
                    Graphics.DrawImage(ref WorldDrawControl.cityPoint, position);
                }
            }
        }

        string name;
        string isoCode;
        List<Location> locations = new List<Location>();
    }
}
