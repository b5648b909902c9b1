/*
 * Shades the night side of a world map by sweeping longitude columns from 180 down to -180 in
 * 2-degree steps, bisecting each column's latitude range to find where the sun state flips, and
 * turning each pair of neighbouring columns into screen-space vertices. CalculateDarkSide does the
 * sweep in time slices and keeps its progress in fields between calls. It copies the finished
 * buffer into darkSide only when a whole sweep is done, so DrawDarkSide always works from a
 * complete sweep. DrawDarkSide maps those vertices through the current image scale, offset and
 * drag, and draws a second, shifted copy while the map is dragged.
 */
using System;
using BlissCommandSet;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace WorldClockPC
{
    class Daylight
    {
        /// <summary>
        /// How one longitude column is classed. The terminator names give the state at the highest
        /// scanned latitude first, so terminatorDarkToLight means the northern sample is dark.
        /// </summary>
        private enum searchResults
        {
            none,
            terminatorDarkToLight,
            terminatorLightToDark,
            allDark,
            allLight
        }

        /// <summary>
        /// The finished vertices that DrawDarkSide reads, refilled from darkSideBuffer at the end
        /// of each sweep. The 1280 slots cover the worst case of 181 columns times six vertices,
        /// which is 1086.
        /// </summary>
        private Vector2[] darkSide = new Vector2[1280];
        private Vector2[] darkSideBuffer = new Vector2[1280];
        /// <summary>
        /// Per-draw transformed copies of darkSide; the second is shifted by one scaled map width
        /// for the wrap-around copy.
        /// </summary>
        private Vector2[] darkSideWithOffset = new Vector2[1280];
        private Vector2[] darkSideWithOffset2 = new Vector2[1280];
        private int darkSideVertexCount; //number of vertices to draw

        private Vector2 mappingScale;
        /// <summary>
        /// Longitude of the next column to scan. It counts down from 180 by longStep and persists
        /// across CalculateDarkSide calls.
        /// </summary>
        private int longitudeScanned = 180;
        /// <summary>
        /// Terminator latitude that recursiveSearch writes through ref. Columns classed all dark or
        /// all light leave the previous column's value in place.
        /// </summary>
        private float y = highestLatitudeToScan;
        private DateTime date;
        private bool vertexDataReady = false;
        /// <summary>
        /// Latitude band searched in each column, 142 degrees wide.
        /// </summary>
        private const int highestLatitudeToScan = 78;
        private const int lowestLatitudeToScan = -64;
        /// <summary>
        /// Screen vertex of the last shaded column, which forms one side of the next quad.
        /// </summary>
        private Vector2 vertexCache;
        /// <summary>
        /// Next write position in darkSideBuffer; it becomes darkSideVertexCount when a sweep ends.
        /// </summary>
        private int index = 0;
        /// <summary>
        /// Outputs of calcSun. Only cosZen is read, and a value of exactly 0 counts as dark.
        /// </summary>
        private double azimuth;
        private double zenith;
        private double cosZen;
        /// <summary>
        /// Class of the previous column. Reset does not clear it, so the first column of a new
        /// sweep is compared against column -180 of the sweep before.
        /// </summary>
        private searchResults searchResultCache;
        /// <summary>
        /// Until the first sweep completes, the time budget is ignored, so vertex data exists for
        /// the first draw.
        /// </summary>
        private bool firstTime = true;
        /// <summary>
        /// Longitude step in degrees; each step is one column.
        /// </summary>
        private int longStep = 2;

        /// <summary>
        /// vertexCache starts at X 0 and Y mappingScale.Y, so the first column's quad begins at X
        /// 0.
        /// </summary>
        public Daylight(Vector2 mappingScale)
        {
            this.mappingScale = mappingScale;
            vertexCache = new Vector2(0, mappingScale.Y);
        }
        /// <summary>
        /// Restarts the sweep at longitude 180 and the top of the latitude band. Buffer contents
        /// stay in place; entries past index fall outside darkSideVertexCount.
        /// </summary>
        public void Reset()
        {
            longitudeScanned = 180;
            y = highestLatitudeToScan;
            vertexCache = new Vector2(0, mappingScale.Y);
            index = 0;
        }

        /// <summary>
        /// Set by the top level of recursiveSearch for the current column and read when the search
        /// bottoms out; it is true when the highest latitude is light.
        /// </summary>
        bool lightToDark = false;
        /// <summary>
        /// Processes whole columns until about 6 ms have passed, then returns, and the next call
        /// resumes at longitudeScanned. Each column is compared with the previous one through
        /// vertexCache and searchResultCache, and a quad between their X positions is appended to
        /// darkSideBuffer.
        /// </summary>
        public void CalculateDarkSide(DateTime date, float UTCoffset)
        {
            this.date = date;
            int endTime = BliXNA.MilliSecs() + 6;//computation can thread over several cycles

            Vector2 scanPosition = Vector2.Zero;
            Graphics.Color(Color.Black);
            Graphics.SetAlpha(0.5f);
            Vector2 vertex;
            bool done = false;
            while (!done)
            {
                searchResults resultToDraw = searchResults.none;
                // resultToDraw must start as none, because recursiveSearch returns at once on any
                // other value.
                recursiveSearch(highestLatitudeToScan, lowestLatitudeToScan, ref y, longitudeScanned, UTCoffset, ref resultToDraw, true);

                scanPosition.X = longitudeScanned;
                scanPosition.Y = y;

                // A light column adds no vertices and leaves vertexCache alone; the gap is bridged
                // when the next shaded column arrives.
                if (resultToDraw != searchResults.allLight)//all light is handled by terminatorDarkToLight
                {
                    vertex = WorldDrawControl.GPStoScreenSpace(scanPosition, false);
                    // After a light column, the cached X is pulled back one step, giving a
                    // vertical edge at the previous column (the scan runs from 180 down). Its Y
                    // is kept.
                    if (searchResultCache == searchResults.allLight)
                    {
                        float ytemp = vertexCache.Y;
                        vertexCache = WorldDrawControl.GPStoScreenSpace(new Vector2(scanPosition.X + longStep, scanPosition.Y), false); //this is to create a vertical separation line between the two
                        vertexCache.Y = ytemp;
                    }

                    // After a fully dark column, the cached vertex moves to the map edge opposite
                    // to where this column's shading goes, so the previous side of the quad spans
                    // the full height. Example: dark-to-light shades toward mappingOffset.Y, so
                    // the cache moves to mappingScale.Y + mappingOffset.Y.
                    if (searchResultCache == searchResults.allDark && resultToDraw != searchResults.allDark)
                    {
                        if (resultToDraw == searchResults.terminatorDarkToLight)
                        {
                            vertexCache.Y = mappingScale.Y + WorldDrawControl.mappingOffset.Y;
                        }
                        else
                        {
                            vertexCache.Y = WorldDrawControl.mappingOffset.Y;
                        }
                    }

                    // A dark column straight after a light one adds no quad; only vertexCache is
                    // updated, so shading resumes from this column.
                    if (!(searchResultCache == searchResults.allLight && resultToDraw == searchResults.allDark))
                    {
                        float bottom;
                        float top;
                        // Each case appends six vertices as two triples that split the quad
                        // between the cached X and this column's X.
                        switch (resultToDraw)
                        {
                            // Light-to-dark shades from the terminator down to the mappingScale.Y
                            // + mappingOffset.Y edge.
                            case searchResults.terminatorLightToDark:
                                bottom = mappingScale.Y + WorldDrawControl.mappingOffset.Y;

                                darkSideBuffer[index].X = vertexCache.X;
                                darkSideBuffer[index].Y = vertexCache.Y;
                                index++;

                                darkSideBuffer[index].X = vertex.X;
                                darkSideBuffer[index].Y = vertex.Y;
                                index++;

                                darkSideBuffer[index].X = vertexCache.X;
                                darkSideBuffer[index].Y = bottom;
                                index++;

                                darkSideBuffer[index].X = vertex.X;
                                darkSideBuffer[index].Y = vertex.Y;
                                index++;

                                darkSideBuffer[index].X = vertex.X;
                                darkSideBuffer[index].Y = bottom;
                                index++;

                                darkSideBuffer[index].X = vertexCache.X;
                                darkSideBuffer[index].Y = bottom;
                                index++;
                                break;
                            // Dark-to-light shades from the terminator to the mappingOffset.Y
                            // edge.
                            case searchResults.terminatorDarkToLight:
                                bottom = WorldDrawControl.mappingOffset.Y;

                                darkSideBuffer[index].X = vertex.X;
                                darkSideBuffer[index].Y = vertex.Y;
                                index++;

                                darkSideBuffer[index].X = vertexCache.X;
                                darkSideBuffer[index].Y = vertexCache.Y;
                                index++;

                                darkSideBuffer[index].X = vertexCache.X;
                                darkSideBuffer[index].Y = bottom;
                                index++;

                                darkSideBuffer[index].X = vertexCache.X;
                                darkSideBuffer[index].Y = bottom;
                                index++;

                                darkSideBuffer[index].X = vertex.X;
                                darkSideBuffer[index].Y = bottom;
                                index++;

                                darkSideBuffer[index].X = vertex.X;
                                darkSideBuffer[index].Y = vertex.Y;
                                index++;

                                break;
                            // A full-height quad between the two map edges.
                            case searchResults.allDark:
                                bottom = WorldDrawControl.mappingOffset.Y;
                                top = mappingScale.Y + WorldDrawControl.mappingOffset.Y;

                                darkSideBuffer[index].X = vertexCache.X;
                                darkSideBuffer[index].Y = bottom;
                                index++;

                                darkSideBuffer[index].X = vertex.X;
                                darkSideBuffer[index].Y = bottom;
                                index++;

                                darkSideBuffer[index].X = vertexCache.X;
                                darkSideBuffer[index].Y = top;
                                index++;

                                darkSideBuffer[index].X = vertexCache.X;
                                darkSideBuffer[index].Y = top;
                                index++;

                                darkSideBuffer[index].X = vertex.X;
                                darkSideBuffer[index].Y = bottom;
                                index++;

                                darkSideBuffer[index].X = vertex.X;
                                darkSideBuffer[index].Y = top;
                                index++;

                                break;
                        }
                    }
                    vertexCache = vertex;
                }
                // Columns run 180, 178, ..., -180, which gives 181 columns per sweep.
                longitudeScanned -= longStep;

                searchResultCache = resultToDraw;
                // The sweep ends after column -180. Only then is the buffer copied into darkSide,
                // so draws made between calls still show the last complete sweep.
                if (longitudeScanned < -180)
                {
                    darkSideVertexCount = index;
                    Reset();
                    done = true;
                    vertexDataReady = true;
                    Array.Copy(darkSideBuffer, darkSide, darkSideBuffer.Length);
                    firstTime = false;
                }
                // The check runs after each column, so a call can overrun the budget by up to one
                // column's search.
                if (BliXNA.MilliSecs() >= endTime && !firstTime) done = true; // Stop as soon as time is up
            }
        }

        /// <summary>
        /// Searches the column at longitude. The search halves the latitude range until it
        /// spans less than 0.2 degrees, keeping the half where the light state changes.
        /// </summary>
        private void recursiveSearch(float highestLatitudeToScan, float lowestLatitudeToScan, ref float terminatorLatitude, int longitude, float UTCoffset, ref searchResults result, bool firstTest)
        {
            // lightToDark is a field shared with CalculateDarkSide and is decided only on the
            // top-level call.
            if (firstTest) lightToDark = false;//reset the direction for a new longitude

            // Once a nested call sets result, the chain ends, because every branch below returns
            // right after recursing.
            if (result != searchResults.none) return;//already searched, stop searching

            // Midpoint worked in a shifted range and shifted back. For example, 78 and -64 become
            // 168 and 26, so middle is (168 - 26) / 2 + 26 - 90 = 7.
            float shiftedHighestLatitude = highestLatitudeToScan + 90f;
            float shiftedLowestLatitude = lowestLatitudeToScan + 90f;
            float middle = (shiftedHighestLatitude - shiftedLowestLatitude) / 2f + shiftedLowestLatitude - 90f;

            // Three sun samples are taken at the top, middle and bottom of the range. The UTC
            // offset is passed negated.
            SunTimes.NAA.calcSun(date, highestLatitudeToScan, longitude, -UTCoffset, false, out azimuth, out zenith, out cosZen);
            bool top = cosZen == 0;

            SunTimes.NAA.calcSun(date, middle, longitude, -UTCoffset, false, out azimuth, out zenith, out cosZen);
            bool mid = cosZen == 0;

            SunTimes.NAA.calcSun(date, lowestLatitudeToScan, longitude, -UTCoffset, false, out azimuth, out zenith, out cosZen);
            bool bottom = cosZen == 0;

            // This test comes before the all-dark and all-light tests. Starting from 142 degrees,
            // ten halvings give 142 / 1024 ≈ 0.139, so the eleventh call ends the search and
            // reports middle.
            if (shiftedHighestLatitude - shiftedLowestLatitude < 0.2f)//bounds as close as needed anymore
            {
                if (lightToDark) result = searchResults.terminatorLightToDark;
                else result = searchResults.terminatorDarkToLight;

                terminatorLatitude = middle;
                return;
            }
            // Only the three samples are tested, so a band of the other state lying between them
            // goes unseen. Deeper calls never reach these returns, because each branch below keeps
            // a half whose end samples differ.
            if (top && mid && bottom)
            {
                result = searchResults.allDark;
                return;
            }
            if (!top && !mid && !bottom)
            {
                result = searchResults.allLight;
                return;
            }

            // Top is dark here. If the middle is also dark, the bottom must be light, so the
            // change lies in the lower half.
            if (top && !mid)
            {
                recursiveSearch(highestLatitudeToScan, middle, ref terminatorLatitude, longitude, UTCoffset, ref result, false);
                return;
            }
            if (top && mid)
            {
                recursiveSearch(middle, lowestLatitudeToScan, ref terminatorLatitude, longitude, UTCoffset, ref result, false);
                return;
            }

            //top is light from here on
            if (firstTest) lightToDark = true;
            // Deeper calls pass firstTest false, so they keep the direction set at the top level.
            if (mid)
            {
                recursiveSearch(highestLatitudeToScan, middle, ref terminatorLatitude, longitude, UTCoffset, ref result, false);
                return;
            }

            //remains condition: !top && !mid && bottom
            recursiveSearch(middle, lowestLatitudeToScan, ref terminatorLatitude, longitude, UTCoffset, ref result, false);
            return;
        }

        /// <summary>
        /// Draws the last complete sweep, if one exists. Each vertex is shifted by the drag, then
        /// scaled and offset. For example, viewOffsetX 100 with ScaleImage.X 2 adds 50 before
        /// scaling, which is 100 after.
        /// </summary>
        public void DrawDarkSide(float viewOffsetX)
        {
            if (vertexDataReady)
            {
                // Styles not listed leave the current colour unchanged.
                switch (WorldDrawControl.style)
                {
                    case WorldDrawControl.styles.NaturalColor:
                        Graphics.Color(38, 38, 62);
                        break;
                    case WorldDrawControl.styles.OldParchment:
                        Graphics.Color(40, 20, 10);
                        break;
                    case WorldDrawControl.styles.SculptedSteel:
                        Graphics.Color(30, 30, 38);
                        break;
                }
                //not the cheapest way, but fast enough I suppose
                for (int i = 0; i < darkSideWithOffset.Length; i++)
                {
                    darkSideWithOffset[i] = darkSide[i];
                    darkSideWithOffset[i].X += viewOffsetX / WorldDrawControl.ScaleImage.X;
                    darkSideWithOffset[i] *= WorldDrawControl.ScaleImage;
                    darkSideWithOffset[i] += WorldDrawControl.OffsetImage;
                }

                Graphics.SetAlpha(0.7f);//also set before be step out of the drawable, not super thread safe, but does the trick
                // Only the first darkSideVertexCount vertices are drawn. The copy loop still runs
                // over the whole array.
                Graphics.DrawPoly(ref darkSideWithOffset, darkSideVertexCount);

                // While dragged, a second copy is drawn one scaled image width away; a positive
                // offset places it at lower X.
                if (viewOffsetX != 0)//if the is drag, draw the other side
                {
                    // For example, an image width of 1024 at ScaleImage.X 0.5 gives 512.
                    float tileWidth = Graphics.ImageWidth(WorldDrawControl.earthImages[(int)WorldDrawControl.style]) * WorldDrawControl.ScaleImage.X;
                    if (viewOffsetX > 0) tileWidth = -tileWidth;
                    for (int i = 0; i < darkSideWithOffset.Length; i++)
                    {
                        darkSideWithOffset2[i] = darkSideWithOffset[i];
                        darkSideWithOffset2[i].X += tileWidth;
                    }
                    Graphics.DrawPoly(ref darkSideWithOffset2, darkSideVertexCount);
                }
            }
        }
    }
}
