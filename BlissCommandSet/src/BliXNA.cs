/*
 * Wraps XNA and .NET calls in a static command set that works in degrees, uses 1-based string
 * positions and refers to fonts by integer handles. A host first calls InitBliXNA, or
 * InitBlissForWindowsForms when it already has a ContentManager. Both paths end in initCommon,
 * which fills shared static state (handedness, current folder, reported random seed) and clears
 * the debug log file. Fonts go into a handle list, and SetFont copies one into gmFont, which every
 * text-measuring method reads. ChangeDir and ChangeContentDir keep the folder state that the file
 * helpers prepend. TStream readers set an eof flag that Eof later reports.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace BlissCommandSet
{
    /// <summary>
    /// Almost every command is static; only the init methods, WaitKey and End are instance members,
    /// so a caller needs an instance for those.
    /// </summary>
    public class BliXNA : Game
    {
        /// <summary>
        /// Millisecond multipliers used by MilliSecs: 1000 per second, 60,000 per minute and
        /// 3,600,000 per hour.
        /// </summary>
        const int kiSecondsInMilliseconds = 1000;
        const int kiMinutesInMilliseconds = 60 * kiSecondsInMilliseconds;
        const int kiHoursInMilliseconds = 60 * kiMinutesInMilliseconds;
        public static Game gmGame;
        internal static ContentManager gmContent;
        /// <summary>
        /// Set once by initCommon; when true, gfRotateModifier becomes 180, otherwise both keep
        /// their defaults.
        /// </summary>
        internal static bool gbLefthandedCoords = false;
        internal static float gfRotateModifier = 0.0f;

        /// <summary>
        /// Font read by every measuring method; it stays null until SetFont runs, and those methods
        /// dereference it without a check.
        /// </summary>
        internal static SpriteFont gmFont;
        static GameTime gmGameTime = new GameTime();
        static Random gmRandom = new Random();
        /// <summary>
        /// Value reported by RndSeed; SeedRnd replaces it together with a newly seeded generator.
        /// </summary>
        static int gmRandomSeed;
        internal enum entityClasses
        {
            Pivot,
            Light,
            Camera,
            Mirror,
            Listener,
            Sprite,
            Terrain,
            Plane,
            Mesh,
            MD2,
            BSP
        }
        internal static LinkedList<light> maCameraList = new LinkedList<light>();
        internal static ArrayList maSurfaceList = new ArrayList();
        internal static Stack freeSurfaces = new Stack();
        internal static ArrayList maBrushList = new ArrayList();
        internal static Stack freeBrushes = new Stack();
        /// <summary>
        /// Folder relative to the content root; empty means the root itself, and contentPathAdd and
        /// CurrentContentDir append it after the root.
        /// </summary>
        internal static string gsContentPathExtension = "";
        internal static camera activeCamera;
        /// <summary>
        /// Font handles are 1-based, so handle n lives at position n-1 of this list.
        /// </summary>
        static ArrayList maFontList = new ArrayList();
        static Stack freeFonts = new Stack();
        static Vector3 TFormed;
        static StringBuilder stringBuilder = new StringBuilder();
        public static ArrayList DebugLogMessages = new ArrayList();

        /// <summary>
        /// Working folder tracked by ChangeDir; initCommon starts it at the title location.
        /// </summary>
        static String gsCurrentDir;
        // ===INITIALIZATION ===

        public void InitBliXNA(Game thisGame, string contentFolder)
        {
            InitBliXNA(thisGame, contentFolder, false);
        }

        /// <summary>
        /// Sets the shared Game before anything else, because AppTitle and End reach the window and
        /// Exit through gmGame.
        /// </summary>
        public void InitBliXNA(Game thisGame, string contentFolder, bool lefthandedCoords)
        {
            gmGame = thisGame;
            Graphics.Init(thisGame);
            gmContent = new ContentManager(gmGame.Services, contentFolder);
            // With the fixed time step off, XNA calls Update and Draw once per frame at a variable
            // rate instead of a fixed tick.
            gmGame.IsFixedTimeStep = false;
            Mouse.Init();
            initCommon(lefthandedCoords);
        }

        /// <summary>
        /// This path does not set gmGame or initialise Graphics and Mouse, so AppTitle and End have
        /// no Game to use here.
        /// </summary>
        public void InitBlissForWindowsForms(ContentManager content, bool lefthandedCoords)
        {
            gmContent = content;
            initCommon(lefthandedCoords);
        }

        void initCommon(bool lefthandedCoords)
        {
            gbLefthandedCoords = lefthandedCoords;
            if (gbLefthandedCoords)
            { 
                gfRotateModifier = 180.0f; 
            }
            Key.Init();
            Joy.Init();
            // ChangeDir resolves relative paths against this starting folder.
            gsCurrentDir = StorageContainer.TitleLocation;
            // Deleting the log at startup makes each run's DebugLog.txt hold only that run's
            // messages; the in-memory list is not cleared here.
            debugLogDelete();
            // The drawn value is only recorded for RndSeed; gmRandom keeps its default seed until
            // SeedRnd replaces it.
            gmRandomSeed = (int)Rnd(0,Int32.MaxValue);
        }
        public static void AppTitle(string title)
        {
            gmGame.Window.Title = title;
        }
        /// <summary>
        /// Counts milliseconds since local midnight, so the result runs from 0 to 86,399,999 and
        /// drops back to 0 at midnight. Example: 01:02:03.004 gives 4 + 3,000 + 120,000 + 3,600,000
        /// = 3,723,004.
        /// </summary>
        public static int MilliSecs()
        {
            int milliSeconds;
            DateTime now = DateTime.Now;
            milliSeconds = now.Millisecond;
            milliSeconds += now.Second * kiSecondsInMilliseconds;
            milliSeconds += now.Minute * kiMinutesInMilliseconds;
            milliSeconds += now.Hour * kiHoursInMilliseconds;
            return milliSeconds;
        }

        /// <summary>
        /// Blocks the calling thread, so calling it from the game loop stalls updating and drawing
        /// for that long.
        /// </summary>
        public static void Delay(int milliseconds)
        {
            System.Threading.Thread.Sleep(milliseconds);
        }

        /// <summary>
        /// The returned handle is what SetFont expects; the first font loaded gets handle 1.
        /// </summary>
        public static int LoadFont(string file)
        {
            font newFont = new font(file);
            assignFontID(newFont);
            return newFont.index;
        }
        /// <summary>
        /// piFont must be a handle from LoadFont; an unknown handle makes getFontFromIndex return
        /// null, and reading mfont from it throws.
        /// </summary>
        public static void SetFont(int piFont)
        {
            font thisFont = getFontFromIndex(piFont);
            gmFont = thisFont.mfont;
        }
        public static int FontWidth()
        {
            float length = gmFont.MeasureString("W").X;
            return (int)length; //  This is not exactly accurate, because not all characters are the same width
        }
        /// <summary>
        /// Uses the font's line spacing, so the result is the same for any text, unlike
        /// StringHeight, which measures a given string.
        /// </summary>
        public static int FontHeight()
        {
            int height = gmFont.LineSpacing;
            return height;
        }
        /// <summary>
        /// Multi-line text measures taller, roughly one line spacing per line.
        /// </summary>
        public static int StringHeight(string text)
        {
            float length = gmFont.MeasureString(text).Y;
            return (int) length;
        }
        public static int StringWidth(ref string text)
        {
            float length = gmFont.MeasureString(text).X;
            return (int)length;
        }
        public static int StringWidth(string text)
        {
            float length = gmFont.MeasureString(text).X;
            return (int)length;
        }
        /// <summary>
        /// Keeps only characters found in the current font's character set, in their original
        /// order, so the result can be measured or drawn with that font. An empty input gives an
        /// empty string.
        /// </summary>
        public static string RemoveInvalidChars(string text)
        {
            List<char> charList = new List<char>();
            for (int counter = 0; counter < text.Length; counter++)
            {
                if (gmFont.Characters.Contains(text[counter]))
                {
                    charList.Add(text[counter]);
                }
            }
            char[] charArray = charList.ToArray();
            string filteredString = new string(charArray);
            return filteredString;
        }
        public int WaitKey()
        {
            return 0;
        }
        /// <summary>
        /// Re-creating the generator makes the following Rnd and Rand sequence repeat for the same
        /// seed.
        /// </summary>
        public static void SeedRnd(int seed)
        {
            gmRandomSeed = seed;
            gmRandom = new Random(gmRandomSeed);
        }
        public static int RndSeed()
        {
            return gmRandomSeed;
        }
        public static float Rnd(float max)
        {
            return Rnd(0.0f, max);
        }
        /// <summary>
        /// NextDouble lies in [0, 1), so the result runs from min up to but not including max.
        /// Example: Rnd(2, 5) with a draw of 0.5 gives 2 + 0.5 × 3 = 3.5. If min is greater than
        /// max, the range is negative and the result falls between them the other way.
        /// </summary>
        public static float Rnd(float min, float max)
        {
            float range = max - min;
            float random = (float)gmRandom.NextDouble();
            return min + random * range;
        }
        /// <summary>
        /// Lower bound is 1, so Rand(6) behaves like Rand(1, 6).
        /// </summary>
        public static int Rand(int high_value)
        {
            return Rand(1, high_value);
        }
        /// <summary>
        /// Both bounds are inclusive. Example: Rand(1, 6) draws from [1, 7), and rounding down
        /// gives 1..6.
        /// </summary>
        public static int Rand(int low_value, int high_value)
        {
            // Note- maximum value must be exclusive, so we add 1
            int random = (int)Math.Floor(Rnd(low_value, high_value + 1));
            // Math.Floor, rather than a cast, keeps negative ranges correct: Rand(-3, -1) draws
            // from [-3, 0) and floors to -3, -2 or -1.
            return random;
        }
        /// <summary>
        /// Takes degrees: Sin(90) converts to π/2 radians and returns 1.
        /// </summary>
        public static float Sin(float angle)
        {
            angle = MathHelper.ToRadians(angle);
            return (float)Math.Sin(angle);
        }
        public static float Cos(float angle)
        {
            angle = MathHelper.ToRadians(angle);
            return (float)Math.Cos(angle);
        }
        public static float ACos(float c)
        {
            // This converts to degrees, because it's based on what Blitz3D returns to us
            return MathHelper.ToDegrees((float)Math.Acos(c));
        }
        /// <summary>
        /// Returns degrees in -90..90; input outside -1..1 gives NaN, as Math.Asin does.
        /// </summary>
        public static float ASin(float s)
        {
            return MathHelper.ToDegrees((float)Math.Asin(s));
        }
        public static float ATan(float t)
        {
            return MathHelper.ToDegrees((float)Math.Atan(t));
        }
        /// <summary>
        /// Argument order is y then x, and the quadrant is kept: ATan2(1, -1) returns 135.
        /// </summary>
        public static float ATan2(float y, float x)
        {
            return MathHelper.ToDegrees((float)Math.Atan2(y,x));
        }
        /// <summary>
        /// Expects a unit quaternion, since the 1 - 2(...) terms rely on unit length. The identity
        /// quaternion gives atan2(0, 1), asin(0) and atan2(0, 1), so (0, 0, 0).
        /// </summary>
        public static Vector3 QuaternionToEuler(Quaternion rotation)
        {
            float qw = rotation.W;
            float qy = rotation.Y;
            float qx = rotation.X;
            float qz = rotation.Z;

            Vector3 euler;
            // x = Heading, y = Attitude, z = Bank
            euler.X = (float)Math.Atan2(2 * ((qw * qy) + (qx * qz)), 1 - (2 * (Math.Pow(qy,2) + Math.Pow(qx,2))));
            euler.Y = (float)Math.Asin(2 * ((qw * qx) - (qz * qy)));
            euler.Z = (float)Math.Atan2(2 * ((qw * qz) + (qy * qx)), 1 - (2 * (Math.Pow(qx,2) + Math.Pow(qz,2))));
            // Components are swapped on output: the atan2 heading becomes Y (yaw) and the asin
            // attitude becomes X (pitch), both converted to degrees.
            Vector3 newRotation = new Vector3()
            {
                Y = MathHelper.ToDegrees(euler.X),
                X = MathHelper.ToDegrees(euler.Y),
                Z = MathHelper.ToDegrees(euler.Z)
            };
            return newRotation;
        }

        /// <summary>
        /// Maps the magnitude of x from [a, b] onto [c, d] and then restores x's sign. Example:
        /// MathRemap(-5, 0, 10, 0, 100) gives |x| = 5, u = 0.5 and 50, returned as -50. Magnitudes
        /// above b give exactly d, and a must differ from b to avoid dividing by zero.
        /// </summary>
        public static float MathRemap(float x, float a, float b, float c, float d)
        {
            float val;
            int thisSign = Math.Sign(x);
            // Math.Sign returns 0 for zero, which would wipe out the result, so zero is treated as
            // positive.
            if(thisSign==0)
            {
                thisSign = 1;
            }
            x = Math.Abs(x);
            if (x > b)
            {
                val = d;
            }
            else
            {
                // Clamping below a keeps u at 0 or above, so small magnitudes map to c rather than
                // past it.
                if (x < a)
                {
                    x = a;
                }
                float u = (x - a) / (b - a);
                // The (c - c) term is zero, so this is c + (d - c) × u.
                val = c + (((d - c) - (c - c)) * u);
            }
            return val * thisSign;
        }

        /// <summary>
        /// Eases from Y1 to Y2 as MU goes from 0 to 1, using the degree-based Cos. MU = 0 gives MU2
        /// = 0 and Y1; MU = 0.5 gives Cos(90) = 0, MU2 = 0.5 and the average; MU = 1 gives Cos(180)
        /// = -1, MU2 = 1 and Y2.
        /// </summary>
        public static float Interpolate_Cosine(float Y1, float Y2, float MU)
        {
           float MU2;

            // mu = float(0..1)
            MU2 = (1 - Cos(MU* 180.0f)) / 2;
            return (Y1 * (1 - MU2) + Y2 * MU2);
        }

        public void End()
        {
            gmGame.Exit();
        }
        /// <summary>
        /// On the append path the handle is the list count plus one, taken before Add, so the first
        /// font is stored at position 0 and gets handle 1.
        /// </summary>
        static void assignFontID(font font)
        {
            int index;
            if (freeFonts.Count > 0)
            {
                index = (int)freeFonts.Pop();
                maFontList[index] = font;
            }
            else
            {
                index = maFontList.Count + 1;
                maFontList.Add(font);
            }
            font.index = index;
        }
        /// <summary>
        /// Converts a 1-based handle to a list position; 0, negative or too-large handles return
        /// null.
        /// </summary>
        static font getFontFromIndex(int index)
        {
            font thisFont = null;
            if (index > 0 && index <= maFontList.Count)
            {
                thisFont = (font)maFontList[index - 1];
            }
            
            return thisFont;
        }

        public static float VectorYaw(float x, float y, float z)
        {
            return VectorYaw(new Vector3(x, y, z));
        }
        /// <summary>
        /// Uses only X and Z: atan2(z, x) in degrees minus 90. (0, 0, 1) gives 90 - 90 = 0, and (1,
        /// 0, 0) gives 0 - 90 = -90.
        /// </summary>
        public static float VectorYaw(Vector3 vector)
        {
            Vector2 vec2 = new Vector2(vector.X, vector.Z);
            // A straight up or down vector has no heading; without this check atan2(0, 0) = 0
            // would yield -90 instead of 0.
            if (vec2 == Vector2.Zero)
            {
                return 0;
            }
            return MathHelper.ToDegrees((float)Math.Atan2(vec2.Y, vec2.X)) - 90;
       }
        public static float VectorPitch(float x, float y, float z)
        {
            return VectorPitch(new Vector3(x, y, z));
        }
        /// <summary>
        /// Rotating by the yaw brings the horizontal part onto +Z (Vector3.Backward), so the angle
        /// to +Z is the pure elevation, signed by -Y. Example: (0, 1, 1) has yaw 0, normalises to
        /// (0, 0.707, 0.707), dot 0.707 gives 45, and the sign makes it -45, so upward pitch is
        /// negative.
        /// </summary>
        public static float VectorPitch(Vector3 vector)
        {
            float pitchSign = Math.Sign(-vector.Y);
            float yaw = VectorYaw(vector);
            // For (1, 0, 0) the yaw is -90, and this rotation maps the vector to (0, 0, 1), giving
            // dot 1 and pitch 0.
            Matrix rotMatrix = Matrix.CreateRotationY(MathHelper.ToRadians(yaw));
            vector = Vector3.Transform(vector, rotMatrix);
            vector = Vector3.Normalize(vector);
            float dot = Vector3.Dot(vector, Vector3.Backward);
            float angle = MathHelper.ToDegrees((float)Math.Acos(dot)) * pitchSign;
            return angle;
        }
        /// <summary>
        /// Cuts from the last period to the end: "model.x" becomes "model" and "a.b.c" becomes
        /// "a.b". Text with no period is returned unchanged.
        /// </summary>
        internal static string removeFileExtension(string txt)
        {
            // Remove file extension, so we can compare the filenames without the extension
            int lastPeriodPosition = txt.LastIndexOf(".");
            if (lastPeriodPosition != -1)
            {
                int extensionLength = txt.Length;
                extensionLength -= lastPeriodPosition;
                txt = txt.Remove(lastPeriodPosition, extensionLength);
            }
            return txt;
        }
        /// <summary>
        /// Forward slashes become backslashes, a rooted path replaces the folder outright, and each
        /// leading "..\" climbs one folder through parentFolder before the rest is combined.
        /// Example: from "C:\Games\Data", "../Saves" becomes "C:\Games\" plus "Saves", which is
        /// "C:\Games\Saves". State and the process working directory change only if the result
        /// exists.
        /// </summary>
        public static bool ChangeDir(string path)
        {
            // Returns true if the directory is found, false if not
            bool bSuccess = true;
            string newDir = gsCurrentDir;
            string tempPath = path.Replace("/", "\\");
            if (Path.IsPathRooted(tempPath))
            {
                newDir = tempPath;
            }
            else
            {
                // Only a leading "..\" with its backslash is consumed; Substring(3) drops those
                // three characters each time.
                while (tempPath.StartsWith("..\\", StringComparison.Ordinal))
                {
                    newDir = parentFolder(newDir);
                    tempPath = tempPath.Substring(3);
                }
                newDir = Path.Combine(newDir, tempPath);
            }
            if (Directory.Exists(newDir))
            {
                gsCurrentDir = newDir;
                Directory.SetCurrentDirectory(newDir);
            }
            else
            {
                bSuccess = false;
            }
            return bSuccess;
        }
        public static string CurrentDir()
        {
            return gsCurrentDir;
        }
        /// <summary>
        /// The extension is relative to the content root. "..\" alone goes back to the root itself.
        /// </summary>
        public static bool ChangeContentDir(string path)
        {
            // Returns true if the directory is found, false if not
            bool bSuccess = true;
            // Same resolution as ChangeDir, but against the stored extension, and checked under
            // gmContent.RootDirectory. Example: from "Levels\World1", "../World2" gives "Levels\"
            // plus "World2", which is "Levels\World2".
            String tempPath = path.Replace("/", "\\");  
            String newDir = gsContentPathExtension;           

            if (Path.IsPathRooted(tempPath))
            {
                newDir = tempPath;
            }
            else
            {
                // Exactly "..\" skips the climb and resets to the root, so from "Levels\World1" it
                // goes to the root, not to "Levels".
                if (tempPath != "..\\")
                {
                    while (tempPath.StartsWith("..\\", StringComparison.Ordinal))
                    {
                        newDir = parentFolder(newDir);
                        tempPath = tempPath.Substring(3);
                    }
                    newDir = Path.Combine(newDir, tempPath);
                }
                else if(tempPath=="..\\")
                {
                    // this is a mad hack for PC, down to the directory above content root
                    newDir = "";
                }
            }

            // An empty result is accepted without an existence check, because it stands for the
            // content root itself.
            if (newDir != "")
            {
                if (Directory.Exists(gmContent.RootDirectory + "\\" + newDir))
                {
                    gsContentPathExtension = newDir;
                }
                else
                {
                    bSuccess = false;
                }
            }
            else
            {
                gsContentPathExtension = newDir;
            }
            return bSuccess;
        }
        /// <summary>
        /// Drops the last backslash-separated segment and keeps a trailing backslash. Example:
        /// "C:\Games\Data" and "C:\Games\Data\" both become "C:\Games\", so each call climbs
        /// one folder.
        /// </summary>
        static string parentFolder(string currentPath)
        {
            string newPath = "";
            string[] splitStrings;
            // Trimming the trailing backslash first stops Split from producing an empty last
            // segment, which the loop would drop instead of the real folder name.
            splitStrings = currentPath.TrimEnd('\\').Split('\\');
            // A single segment such as "Levels" yields "", so climbing from a top-level content
            // folder reaches the root.
            for (int counter=0; counter<splitStrings.Length-1; counter++)
            {
                newPath = newPath + splitStrings[counter] + "\\";
            }
            return newPath;
        }
        public static string CurrentContentDir()
        {
            // With an empty extension the result ends in a backslash after the root directory.
            return gmContent.RootDirectory + "\\" + gsContentPathExtension;  
        }
        /// <summary>
        /// Empty stays empty, so no stray leading backslash appears before a file name; "Levels"
        /// becomes "Levels\".
        /// </summary>
        internal static string contentPathAdd()
        {
            string path = (gsContentPathExtension);
            if (path != "")
            {
                path += "\\";
            }
            return path;
        }
        public static TStream OpenFile(string filename)
        {
            return OpenFile(filename, false);
        }
        /// <summary>
        /// Returns null when the file is missing, so callers must check before reading. The stream
        /// is opened for both reading and writing.
        /// </summary>
        public static TStream OpenFile(string filename, bool fromContentFolder)
        {
            TStream thisFile = null;
            fileOpenWithContentPath(ref filename, fromContentFolder);
            if (File.Exists(filename))
            {
                thisFile = openFileGeneric(filename, FileMode.Open, FileAccess.ReadWrite, fromContentFolder);
            }
            return thisFile;
        }
        public static TStream WriteFile(string filename)
        {
            return WriteFile(filename, false);
        }
        /// <summary>
        /// FileMode.Create truncates an existing file to zero length, so earlier contents are lost.
        /// </summary>
        public static TStream WriteFile(string filename, bool fromContentFolder)
        {
            fileOpenWithContentPath(ref filename, fromContentFolder);
            //open directly for writing, create a file if it doesn't exist
            return openFileGeneric(filename, FileMode.Create, FileAccess.Write, fromContentFolder);
        }
        public static TStream ReadFile(string filename)
        {
            return ReadFile(filename,false);
        }

        /// <summary>
        /// Same as OpenFile but with read-only access; a missing file gives null.
        /// </summary>
        public static TStream ReadFile(string filename, bool fromContentFolder)
        {
            TStream thisFile = null;
            fileOpenWithContentPath(ref filename, fromContentFolder);
            if (File.Exists(filename))
            {
                thisFile = openFileGeneric(filename, FileMode.Open, FileAccess.Read, fromContentFolder);
            }
            return thisFile;
        }
        static TStream openFileGeneric(string filename, FileMode mode, FileAccess access, bool fromContentFolder)
        {
            TStream thisFile = new TStream(filename, mode, access);
            return thisFile;
        }
        static void fileOpenWithContentPath(ref string filename, bool fromContentFolder)
        {
            if (fromContentFolder)
            {
                // The prefix is the literal folder "Content", not gmContent.RootDirectory.
                // Example: extension "Levels" turns "map.txt" into "Content\Levels\map.txt".
                filename = "Content\\" + contentPathAdd() + filename;
            }
        }
        public static void CloseFile(TStream file)
        {
            file.Close();
        }
        /// <summary>
        /// Eof turns true only after a read past the last line returns null, so loops must also
        /// handle a null line.
        /// </summary>
        public static string ReadLine(TStream file)
        {

            string thisLine = file.sr.ReadLine();
            if (thisLine == null)
            {
                file.eof = true;
            }
            return thisLine;
        }
        public static void WriteLine(TStream file, string mystring)
        {
            file.sw.WriteLine(mystring);
        }
        /// <summary>
        /// Eof turns true as soon as the last byte has been read, one call earlier than with
        /// ReadLine. Reading past the end returns -1.
        /// </summary>
        public static int ReadByte(TStream file)
        {
            int thisByte = file.fileStream.ReadByte();
            if (file.fileStream.Position >= file.fileStream.Length)
            {   
                file.eof = true;
            }
            return thisByte;
        }
        public static void WriteByte(TStream file, int mybyte)
        {
            file.fileStream.WriteByte((byte)mybyte);
        }

        public static int ReadInt(TStream file)
        {
            // Bytes past the end come back as -1, which the byte cast turns into 255.
            byte[] intBytes = new byte[4] { (byte)file.fileStream.ReadByte(), (byte)file.fileStream.ReadByte(), (byte)file.fileStream.ReadByte(), (byte)file.fileStream.ReadByte() };
            if (file.fileStream.Position >= file.fileStream.Length)
            {
                file.eof = true;
            }
            // BitConverter uses the machine's byte order, which matches WriteInt's low-byte-first
            // layout on little-endian machines.
            return BitConverter.ToInt32(intBytes, 0);
        }

        /// <summary>
        /// Low byte first: 258 is written as 02 01 00 00.
        /// </summary>
        public static void WriteInt(TStream file, int myint)
        {
            file.fileStream.WriteByte((byte)myint);
            file.fileStream.WriteByte((byte)(myint >> 8));
            file.fileStream.WriteByte((byte)(myint >> 16));
            file.fileStream.WriteByte((byte)(myint >> 24));
        }

        public static int ReadShort(TStream file)
        {
            byte[] shortBytes = new byte[2] { (byte)file.fileStream.ReadByte(), (byte)file.fileStream.ReadByte() };
            if (file.fileStream.Position >= file.fileStream.Length)
            {
                file.eof = true;
            }
            // ToInt16 sign-extends into the int result, so bytes FF FF read back as -1.
            return BitConverter.ToInt16(shortBytes, 0);
        }

        /// <summary>
        /// Only the low 16 bits are kept: 70000 is written as 0x1170 and reads back as 4464.
        /// </summary>
        public static void WriteShort(TStream file, int myint)
        {
            file.fileStream.WriteByte((byte)myint);
            file.fileStream.WriteByte((byte)(myint >> 8));
        }

        /// <summary>
        /// Layout is a 4-byte length followed by one byte per character, each byte mapped straight
        /// to a code from 0 to 255.
        /// </summary>
        public static string ReadString(TStream file)
        {
            byte[] lengthBytes = new byte[4] { (byte)file.fileStream.ReadByte(), (byte)file.fileStream.ReadByte(), (byte)file.fileStream.ReadByte(), (byte)file.fileStream.ReadByte() };
            int strLength = BitConverter.ToInt32(lengthBytes, 0);
            string myString = "";
            for (int counter = 0; counter < strLength; counter++)
            {
                byte character = (byte)file.fileStream.ReadByte();
                myString += (char)character;
            }
            if (file.fileStream.Position >= file.fileStream.Length)
            {
                file.eof = true;
            }
            return myString;
        }

        /// <summary>
        /// Only the low byte of each character is written, so only characters up to U+00FF read
        /// back unchanged through ReadString.
        /// </summary>
        public static void WriteString(TStream file, string mystring)
        {
            int strLength = mystring.Length;
            file.fileStream.WriteByte((byte)strLength);
            file.fileStream.WriteByte((byte)(strLength >> 8));
            file.fileStream.WriteByte((byte)(strLength >> 16));
            file.fileStream.WriteByte((byte)(strLength >> 24));
            foreach(char character in mystring)
            {
                file.fileStream.WriteByte((byte)character);
            }
        }

        public static float ReadFloat(TStream file)
        {
            byte[] floatBytes = new byte[4] { (byte)file.fileStream.ReadByte(), (byte)file.fileStream.ReadByte(), (byte)file.fileStream.ReadByte(), (byte)file.fileStream.ReadByte() };
            if (file.fileStream.Position >= file.fileStream.Length)
            {
                file.eof = true;
            }
            return BitConverter.ToSingle(floatBytes, 0);
        }

        /// <summary>
        /// GetBytes uses the machine's byte order, the same order ReadFloat expects on the same
        /// machine.
        /// </summary>
        public static void WriteFloat(TStream file, float myfloat)
        {
            byte[] bytes = BitConverter.GetBytes(myfloat);
            file.fileStream.Write(bytes, 0, bytes.Length);
        }
        /// <summary>
        /// Reports the flag set by the last read method; writes and fresh streams do not change it
        /// here.
        /// </summary>
        public static bool Eof(TStream file)
        {
            return file.eof;
        }

        public static int FileType(string filename)
        {
            // Unavailable on Windows Phone
            /* returns 0 if the file or directory doesn't exist, 
             * 1 If the path is a regular file
             * 2 If the file actually is a directory */
            return 0;
        }

        public static int ReadDir(string path)
        {
            // Unavailable on Windows Phone
            return 0;
        }
        public static bool CreateDir(string path)
        {
            // Unavailable on Windows Phone
            return false;
        }

        public static int ExtractDir(string path)
        {
            // Unavailable on Windows Phone
            return 0;
        }

        public static void CloseDir(int dir)
        {
            // Unavailable on Windows Phone
        }

        public static string NextFile(int dir)
        {
            // Unavailable on Windows Phone
            return "";
        }
        /// <summary>
        /// Unavailable on Windows Phone; does nothing
        /// </summary>
        /// <param name="file">Path of file to delete</param>
        public static void DeleteFile(string file)
        {
            // Unavailable on Windows Phone
        }
        public static string RequestFile(string title, string filter)
        {
            // Unavailable on Windows Phone
            return "";
        }
        public static string RequestDir(string title, string initial_path)
        {
            // Unavailable on Windows Phone
            return "";
        }
        public static int SeekStream(TStream file, int pos)
        {
            // Unavailable on Windows Phone
            return -1;
        }
        public static int FileSize(string file)
        {
            // Unavailable on Windows Phone
            return -1;
        }
        public static void OpenURL(string url)
        {
            // Unavailable on Windows Phone
        }
        /// <summary>
        /// Empty text or a length of zero or less gives ""; a length past the end gives the whole
        /// string. Left("Hello", 3) is "Hel".
        /// </summary>
        public static string Left(ref string @string, int length)
        {
            if (@string != "" && length > 0)
            {
                if (length > @string.Length)
                {
                    return @string;
                }
                else
                {
                    return @string.Substring(0, length);
                }
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Right("Hello", 2) is "lo", and a length past the end gives the whole string.
        /// </summary>
        public static string Right(ref string @string, int length)
        {
            if (@string != "")
            {
                if (length > @string.Length)
                {
                    return @string;
                }
                else
                {
                    return @string.Substring(@string.Length - length, length);
                }
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// This overload returns one character, not the rest of the string.
        /// </summary>
        public static string Mid(ref string @string, int start)
        {
            return Mid(ref @string, start, 1);
        }
        /// <summary>
        /// start is 1-based, and count is clipped to the end. Mid("Hello", 4, 10) reduces count to
        /// 5 - 4 + 1 = 2 and returns "lo". A start past the end gives "".
        /// </summary>
        public static string Mid(ref string @string, int start, int count)
        {
            if (@string != "" && start <= @string.Length)
            {
                if (start - 1 + count > @string.Length)
                {
                    count = @string.Length - start + 1;
                }
                return @string.Substring(start - 1, count);
            }
            else
            {
                return "";
            }
        }

        public static int Instr(ref string @string, ref string findString)
        {
            return Instr(ref @string, ref findString, 1);
        }

        /// <summary>
        /// from and the result are 1-based, and 0 means not found. Instr("Hello", "l") finds index
        /// 2 and returns 3.
        /// </summary>
        public static int Instr(ref string @string, ref string findString, int from)
        {
            if (@string != "")
            {
                if (@string.IndexOf(findString, from - 1, StringComparison.Ordinal) != -1)
                {
                    return @string.IndexOf(findString, from - 1) + 1;
                }
            }
            return 0;
        }

        public static string Replace(ref string @string, string find, string replace)
        {
            return @string.Replace(find, replace);
        }

        /// <summary>
        /// Repeats the text the given number of times; zero or a negative count gives "".
        /// String("ab", 3) is "ababab".
        /// </summary>
        public static string String(ref string @string, int integer)
        {
            string newString = "";
            for (int counter = 0; counter < integer; counter++)
            {
                newString += @string;
            }
            return newString;
        }

        public static char StringToChar(ref string @string)
        {
            return StringToChar(ref @string, 0);
        }

        /// <summary>
        /// Reuses the shared StringBuilder, clearing it before each copy; an index outside the text
        /// throws.
        /// </summary>
        public static char StringToChar(ref string @string, int characterIndex)
        {
            stringBuilder.Length = 0;
            stringBuilder.Insert(0, @string);
            return stringBuilder[characterIndex];
        }
        /// <summary>
        /// Empty text gives -1; otherwise the code of the first character, so Asc("A") is 65.
        /// </summary>
        public static int Asc(ref string @string)
        {
            if (@string == "")
            {
                return -1;
            }
            else
            {
                return StringToChar(ref @string, 0);
            }
        }
        public static int Asc(char @char)
        {
            return @char;
        }
        public static string LSet(ref string @string, int length)
        {
            // PadRight left-aligns the text in a field of the given width. Longer text is returned
            // unchanged.
            return @string.PadRight(length);
        }
        /// <summary>
        /// PadLeft right-aligns the text: RSet("42", 5) gives three spaces then "42". Longer text
        /// is returned unchanged.
        /// </summary>
        public static string RSet(ref string @string, int length)
        {
            return @string.PadLeft(length);
        }

        /// <summary>
        /// 24-hour clock with two-digit fields, such as "14:05:09".
        /// </summary>
        public static string CurrentTime()
        {
            return DateTime.Now.ToString("HH:mm:ss");
        }

        /// <summary>
        /// Two-digit day, the current culture's abbreviated month name and a four-digit year.
        /// </summary>
        public static string CurrentDate()
        {
            DateTime today = DateTime.Today;
            return today.Date.ToString("dd MMM yyyy");
        }

        /// <summary>
        /// The time uses the current culture's general format, and a period is appended. Each
        /// message is kept in DebugLogMessages and appended to DebugLog.txt in the temp folder,
        /// which is opened and closed per call.
        /// </summary>
        public static void DebugLog(string message)
        {
            string logMessage = string.Format("{0:G}: {1}.", DateTime.Now, message);
            DebugLogMessages.Add(logMessage);
            using (StreamWriter w = File.AppendText(getTempPath()+"DebugLog.txt"))
            {
                w.WriteLine(logMessage);
            }
        }

        private static void debugLogDelete()
        {
            string fileName = getTempPath() + "DebugLog.txt";
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }

        public static void RuntimeError(string txt)
        {
        }

        /// <summary>
        /// Guarantees a trailing backslash so that a file name can be appended directly.
        /// </summary>
        static string getTempPath()
        {
            string path = "";
            path = System.IO.Path.GetTempPath();
            if (!path.EndsWith("\\"))
            {
                path += "\\";
            }
            return path;
        }

        public static bool AppTerminate()
        {
            return false;
        }
        public static bool AppSuspended()
        {
            return false;
        }
    } // end class bliXNA

    /// <summary>
    /// Value holder pairing a float with a TimeSpan; the constructor sets both fields.
    /// </summary>
    public struct KeyFrame
    {
        public float value;
        public TimeSpan time;
        public KeyFrame(float value, TimeSpan time)
        {
            this.value = value;
            this.time = time;
        }
    }
}
