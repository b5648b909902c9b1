using System;
using Microsoft.Xna.Framework;

namespace WorldClockPC
{
    /// <summary>
    /// Conversions between degrees and minutes, decimal degrees and map pixels. The map is a
    /// Mercator projection onto a square of mappingScale pixels, longitude -180 at the left edge
    /// and the equator half way down.
    /// </summary>
    public class Coordinates
    {
        public enum CoordinateType
        {
            latitude,
            longitude
        }

        /// <summary>
        /// The Mercator square ends where its height equals its width, at about 85.05 degrees.
        /// </summary>
        private const double kdMaxLatitude = 85.05112878;

        public static float DegToDecimal(int degrees, int minutes, int seconds)
        {
            return degrees + minutes / 60f + seconds / 3600f;
        }

        /// <summary>
        /// Whole degrees and minutes with the hemisphere letter; negative values are south or
        /// west. Example: -33.87 as a latitude gives "33°52'S".
        /// </summary>
        public static string DecimalToDeg(float value, CoordinateType type)
        {
            string hemisphere;
            if (type == CoordinateType.latitude)
            {
                hemisphere = value < 0 ? "S" : "N";
            }
            else
            {
                hemisphere = value < 0 ? "W" : "E";
            }

            int minutes = (int)Math.Round(Math.Abs(value) * 60);
            return (minutes / 60) + "°" + (minutes % 60).ToString("00") + "'" + hemisphere;
        }

        /// <summary>
        /// longitude is positive east. Latitudes beyond the square's edge are held at the edge.
        /// </summary>
        public static void LatLongToPixelXY(double latitude, double longitude, out int pixelX, out int pixelY, Vector2 mappingScale)
        {
            latitude = Math.Max(-kdMaxLatitude, Math.Min(kdMaxLatitude, latitude));

            double x = (longitude + 180) / 360;
            double sinLatitude = Math.Sin(latitude * Math.PI / 180);
            double y = 0.5 - Math.Log((1 + sinLatitude) / (1 - sinLatitude)) / (4 * Math.PI);

            pixelX = (int)Math.Round(x * mappingScale.X);
            pixelY = (int)Math.Round(y * mappingScale.Y);
        }

        /// <summary>
        /// The inverse of LatLongToPixelXY; longitude comes back positive east.
        /// </summary>
        public static void PixelXYToLatLong(int pixelX, int pixelY, out double latitude, out double longitude, Vector2 mappingScale)
        {
            double x = pixelX / (double)mappingScale.X - 0.5;
            double y = 0.5 - pixelY / (double)mappingScale.Y;

            latitude = 90 - 360 * Math.Atan(Math.Exp(-y * 2 * Math.PI)) / Math.PI;
            longitude = 360 * x;
        }
    }
}
