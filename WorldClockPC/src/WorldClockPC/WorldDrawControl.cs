/*
 * Renders a world map clock inside a Windows Forms graphics control and handles the user's
 * interaction with it. Each Draw call runs updateMain, which works out the image scale and
 * letterbox, places the sun from the current location's UTC offset, and draws the map, the day and
 * night overlays, the top bar and the city labels. It then hit-tests the cursor against cities and
 * lays out the MyLocations bar through drawUserLocations. The mouse handlers mostly set flags,
 * indices and Mode, which the next frame reads, so the drawing pass and the event handlers share
 * state through fields and the static maLocations array. GPStoScreenSpace, ScreenSpaceToGPS,
 * ScreenSpaceToWindow and ViewOffset convert between degrees, image pixels and window pixels,
 * using mappingScale, ScaleImage, OffsetImage and ViewOffsetScaled as set during the frame.
 * Settings, user-made locations and the bar are written by saveData and read back by loadData in
 * the same byte order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BlissCommandSet;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Diagnostics;
using System.IO;
using Microsoft.Xna.Framework.Content;
using System.Globalization;
using SunTimes;
using Microsoft.Win32;

namespace WorldClockPC
{
    /// <summary>
    /// Drawing and input both live on this control. Initialize loads the images, fonts and saved
    /// settings, and the Idle handler it installs invalidates the control so it keeps repainting.
    /// The mouse handlers leave flags and indices for the next Draw to read. Counts such as
    /// kiMouseDown, kiStyleChangeTimeOut and the pester counts are therefore measured in redrawn
    /// frames, not in time.
    /// </summary>
    public class WorldDrawControl : GraphicsDeviceControl
    {
        /// <summary>
        /// Used for three things: the number of frames the button must be held over a city before a
        /// drag starts (the drag begins on the 11th frame), the cell size of removeButton's
        /// animation, and the right margin that time overlays are clamped to.
        /// </summary>
        const int kiMouseDown = 10;
        const int kiMaxTopBarOptions = 3;
        /// <summary>
        /// Must equal the number of styles values and the length of earthImages, since (int)style
        /// indexes that array and updateMain re-handles maxStyles images every frame.
        /// </summary>
        const int maxStyles = 3;
        /// <summary>
        /// Number of frames the style preview message stays up. A non-default style sets the
        /// counter to 1, and the style reverts to NaturalColor when the counter reaches 400, so the
        /// message shows for 399 frames. The pester fade in updateMain also uses 400 as the point
        /// where it stops testing for the fade-in.
        /// </summary>
        const int kiStyleChangeTimeOut = 400;
        /// <summary>
        /// The pester text stays hidden while pesterCount is 200 or less, then fades in over the
        /// next 20 frames (alpha 0.5 at count 210).
        /// </summary>
        const int kiPesterOffCount = 200;
        /// <summary>
        /// Upper end of the pester cycle. The text fades out over counts 781 to 800 (alpha 0.5 at
        /// 790), and the counter returns to 0 after 800, giving a cycle of 801 frames.
        /// </summary>
        const int kiMaxPesterCount = 800;
        /// <summary>
        /// Number of slots in the MyLocations bar. It sizes maLocations and the initial
        /// maLocationsSorted, matches the four overlayRectangles, and is the count MyLocationsFull
        /// compares against.
        /// </summary>
        const int kiMaxLocations = 4;
        /// <summary>
        /// Serves as the smallest pixel gap between bar buttons in drawUserLocations. Separately,
        /// it is the number of image rows dropped from the height in fit mode's aspect and scale
        /// sums.
        /// </summary>
        const int kiLocationSpacingMin = 100;
        /// <summary>
        /// Suffix that LengthTest appends after cutting a string. Its length is taken off the kept
        /// characters so the dots fit in the same width.
        /// </summary>
        const string ksMaxStringsDots = "..";


        /// <summary>
        /// Simple draws the date above the sun, with Yesterday and Tomorrow markers half a map away
        /// on either side. Offsets draws 24 hour markers across the top bar. None draws neither,
        /// unless mbDaylightExplorer is set.
        /// </summary>
        public enum topBarOptions
        {
            Simple,
            Offsets,
            None
        }

        /// <summary>
        /// Mode is edit except while a menu action waits for a click. OnMouseDown and
        /// LocationSelectedFromList consume replaceLocation, setLocation and addLocation and set
        /// Mode back to edit. createLocation switches the map to the crosshair and the coordinate
        /// readout.
        /// </summary>
        public enum modes
        {
            edit,
            screensaver,
            addLocation,
            setLocation,
            replaceLocation,
            createLocation,
            deleteLocation,
        }

        /// <summary>
        /// In screensaver mode saving is disabled, hover handling is skipped, and the logo, website
        /// and trial texts are shown. A key press, or the mouse moving away from its first recorded
        /// position, closes the parent form. config behaves as the normal window.
        /// </summary>
        public enum ScreensaverModes
        {
            config,
            screensaver
        }

        /// <summary>
        /// Per-slot daylight saving choice, read by GetDSToffsetInMinutes. It is saved as one byte
        /// per slot in the order declared here, so reordering the members changes what existing
        /// files mean.
        /// </summary>
        public enum dstOptions
        {
            Default,
            On,
            Off
        }

        /// <summary>
        /// Location scrolls the map so the centred bar slot sits mid-screen, animated by
        /// centreView. Greenwich pins the scroll at 0, and Noon recomputes the scroll every frame
        /// to follow the sun. The value is saved as a byte, so the member order is part of the file
        /// format.
        /// </summary>
        public enum centreOptions
        {
            Location,
            Greenwich,
            Noon
        }

        /// <summary>
        /// The numeric value indexes earthImages and is written as a byte by saveData. loadData
        /// discards that byte and always starts with NaturalColor.
        /// </summary>
        public enum styles
        {
            NaturalColor,
            OldParchment,
            SculptedSteel
        }

        /// <summary>
        /// Static and true here. Initialize hands it to the BliXNA setup. Combined with screensaver
        /// mode, it makes loadData replace every bar slot after the first with a random city.
        /// </summary>
        static private bool isTrial = true;

        bool mbStartShown = false;
        /// <summary>
        /// Set by loadData when no settings file exists. Draw then shows the FirstPlay dialog once
        /// and sets mbStartShown, so StartDialogue is not shown as well.
        /// </summary>
        bool mbFirstPlay;

        Form parentForm;

        /// <summary>
        /// Length of the trial. Initialize subtracts the time since the stored install date to get
        /// trialTimeRemaining, which the start dialog and the screensaver text show in days.
        /// </summary>
        TimeSpan trialTime = new TimeSpan(30,0,0,0);
        TimeSpan trialTimeRemaining;
        /// <summary>
        /// Set in Initialize when the install date is missing or the remaining time falls outside 0
        /// to 30 days. Draw then closes the form after the start dialog, or, in screensaver mode,
        /// opens the purchase page and closes.
        /// </summary>
        bool mbTrialExpired = false;

        /// <summary>
        /// Cleared while the modal StartDialogue is open. updateMain skips all hover, drag, label
        /// and bar drawing while it is false.
        /// </summary>
        public bool mbInFocus = true;

        /// <summary>
        /// Static and set outside this file. In screensaver mode saveData returns without writing,
        /// the hover and drag handling is skipped, and input closes the parent form.
        /// </summary>
        public static ScreensaverModes ScreensaverMode;
        /// <summary>
        /// Cursor position in client coordinates, refreshed once per frame in updateMain.
        /// OnMouseDown and the create-location dialog read the value from the last frame, not the
        /// event's own position.
        /// </summary>
        public static System.Drawing.Point ptCursor;
        /// <summary>
        /// Static so other classes can read it. It is set by holding the button over a city, by
        /// moving 40 pixels from the press point, or by picking one of several stacked labels, and
        /// OnMouseUp clears it.
        /// </summary>
        public static bool mbMouseDragging = false;

        /// <summary>
        /// The previous frame's drag flag. A change from true to false while no city is hovered
        /// makes the dragged label snap back.
        /// </summary>
        private bool mbMouseDraggingCache;
        /// <summary>
        /// Holds one Label per city under the pointer. Each frame adds labels for newly hovered
        /// cities and removes those no longer hovered; during a drag only the dragged label is
        /// kept.
        /// </summary>
        private List<Label> mLabelList = new List<Label>();
        /// <summary>
        /// Frames the button has been held over a city that is not already on the bar, in edit
        /// mode. A drag starts once the count passes kiMouseDown, and OnMouseUp resets it.
        /// </summary>
        private int mouseDownCount;
        private bool mbMouseDown;
        /// <summary>
        /// The previous frame's mbMouseDown, so the press edge (down now, up last frame) records
        /// gmClickLocation and the start point only once.
        /// </summary>
        private bool mbMouseDownCache;
        private Label mLabel;
        private Label mLabelSnapping;
        private Label mLabelSelected;
        /// <summary>
        /// Cursor position at the press on a city. Moving more than 40 pixels from it starts a drag
        /// even before the hold count is reached.
        /// </summary>
        private Vector2 gvInitialMousePosition;

        /// <summary>
        /// All three are reset to -1 at the start of each drawUserLocations. The cursor-over index
        /// is a maLocations slot and is set whenever the pointer is over a bar button. The two
        /// closest indices point into maLocationsSorted and are set only while dragging over a bar
        /// that still has room.
        /// </summary>
        private int miInsertCursorOverButtonIndex = -1;
        private int miInsertClosestIndexOnLeft = -1;
        private int miInsertClosestIndexOnRight = -1;

        /// <summary>
        /// True only in createLocation mode with the cursor strictly inside the map, between the
        /// top and bottom bands. OnMouseDown ignores a create click when it is false.
        /// </summary>
        bool mbValidCreateLocation;
        /// <summary>
        /// Starting values passed to CreateLocationForm, together with this control, when the
        /// create click happens.
        /// </summary>
        public int? miUTCindex = null;
        public int? miDSTindex = null;
        public String msCreateLocationName = "";
        public System.Drawing.Point mCreateFormPosition = new System.Drawing.Point();

        /// <summary>
        /// The last frame's over-button state, so the status text is cleared only on the frame the
        /// pointer leaves a button, not on every frame.
        /// </summary>
        bool overButtonCache;
        String appName = "WorldClock";
        String ksWebsite = "www.timezones.example";

        TimeSpan kiTrialTimeOut = new TimeSpan(0, 3, 0);
        TimeSpan kiTrialIdleTimeOut = new TimeSpan(0, 0, 15);

        private Daylight Sun;
        /// <summary>
        /// First city inside the pointer's one-degree box this frame, or the dragged city.
        /// OnMouseUp drops it onto the bar, and OnMouseDown acts on it in set and replace modes.
        /// </summary>
        private Country.Location gmMouseOverLocation;
        /// <summary>
        /// Copy taken at the start of the hover block, so the status text changes only on frames
        /// where the hovered city changes.
        /// </summary>
        private Country.Location gmMouseOverLocationCache;
        /// <summary>
        /// Every city whose position lies within one degree of the pointer on both axes, in
        /// World.Countries enumeration order. Its first entry becomes gmMouseOverLocation.
        /// </summary>
        List<Country.Location> gmMouseOverLocationList = new List<Country.Location>();
        /// <summary>
        /// Location of the bar button whose menu was opened. The menu handlers find its slot again
        /// by reference through getSelectedLocationIndex.
        /// </summary>
        private Country.Location gmSelectedLocation;
        /// <summary>
        /// City under the pointer when the button went down; it is cleared on release.
        /// </summary>
        private Country.Location gmClickLocation;

        bool mbPointerOverButton;
        bool mbPointerOverButtonCache;

        /// <summary>
        /// Status bar hints that updateMain and drawUserLocations write as the hover and drag state
        /// changes.
        /// </summary>
        private String ksStatusLocationActions = "Hold the Left Mouse Button and drag this location down to the MyLocations bar";
        private String ksStatusMultipleLocations = "Click Left Mouse Button to select one of these locations";
        private String ksStatusDragToBar = "Drag this location down onto the bar at the bottom";
        private String ksStatusDragBarFull = "The bar is full, but you can replace an existing location by dropping this one on top of it";
        private String ksStatusDropReplace = "Drop here to replace this location";
        private String ksStatusDropAdd = "Drop here to add this location to your MyLocations bar";
        private String ksStatusButtonOptions = "Click this button to see a list of options to perform on this location";
        private String ksStatusButtonRemove = "Click here to remove this location from your MyLocations bar";

        String msUserLocations = "User Locations";

        String debugtext1;

        Boolean runInTrial = false;

        public modes Mode = modes.edit;
        /// <summary>
        /// Set when several stacked labels are shown and the button goes down. Hover detection then
        /// freezes, and the next press picks the label under the pointer.
        /// </summary>
        bool mbSelectFromMultipleLocations;
        /// <summary>
        /// Updated each frame until its Update returns true, then dropped.
        /// </summary>
        Warning warningMessage;

        bool mbConfigFileLoaded = false;

        /// <summary>
        /// Static and written by saveData as a byte. centreView sets it back to Location, so
        /// centring on a slot leaves Greenwich or Noon mode.
        /// </summary>
        public static centreOptions centreOption = centreOptions.Location;
        /// <summary>
        /// The last frame's centre option, used to start an animated recentre on the frame the
        /// option changes back to Location.
        /// </summary>
        centreOptions centreOptionCache = centreOptions.Location;
        public static topBarOptions topBarOption = topBarOptions.Simple;

        public static styles style = styles.NaturalColor;
        styles styleCache = styles.NaturalColor;
        /// <summary>
        /// Number of frames the style preview message has been shown; 0 means it is not shown.
        /// </summary>
        private int miStyleChangeCount;

        public static String ksStatusClickLocation = "Click on a location on the map or Select From List in the menu bar";

        /// <summary>
        /// Frame counter for the screensaver pester cycle, running from 0 to 800.
        /// </summary>
        private int pesterCount;
        /// <summary>
        /// Advanced whenever pesterCount is 0. Because it starts at 0 and advances on the first
        /// frame, the first message shown is pesterText[1].
        /// </summary>
        private int pesterChoice;

        private String[] pesterText = {
	        "This is the Trial Version of World Clock 360. Please purchase the full version at www.timezones.example",
            "The locations below are randomised in the trial version. In the full version they are not",
            "The full version of World Clock 360 has more world map skins. Please purchase it at www.timezones.example",
            "The full version of World Clock 360 does not show these messages. Please purchase it at www.timezones.example",
            "World Clock is also available for the Xbox360. For details go to www.timezones.example",
            "Contact us at info@timezones.example for a unique version of World Clock 360 skinned for your corporation"
        };

        /// <summary>
        /// When true, the top bar shows the date whatever topBarOption is, and the Yesterday and
        /// Tomorrow markers are skipped. drawUserLocations then draws only the pins and skips the
        /// sorted bar, the time overlays and the drop targets.
        /// </summary>
        bool mbDaylightExplorer;
        String ksPress = "Press";
        String ksCredit1 = "Execution: Alex Morgan";
        String ksCredit2 = "Production: Robin Hale";
        String ksSelect = "Select";
        String ksBack = "Back";
        String ksAddLocation = " Add Location";
        String ksDaylightSavingZone = "Daylight Saving Zone";
        String ksMinus = "-";
        String ksPlus = "+";
        String ksLongitude = "Longitude:";
        String ksLatitude = "Latitude:";
	    String ksChooseCountry = "Choose Country";
        String ksBlank = "";
        private String ksPurchaseFullProduct = "Purchase Full Product";
        String ksStylePreview = "Preview Only. Additional Styles Are Only Available in Full Version";
	    String ksToPurchaseFullProduct = "To Purchase Full Product";
        String ksPurchaseError = "Unable to purchase on this account. Try another account.";
        String ksTomorrow = "Tomorrow";
        String ksYesterday = "Yesterday";
        String ksChooseCity = "Choose City";
        String ksChooseLocation = "Choose Location";
        String ksExit = "Exit";
        String ksSavingDisabled = "Trial mode. Saving disabled.";
        String ksDaylightExplorerMode = "Daylight Explorer Mode";
        String ksAdjustDate = "Adjust Date";
        String ksReturnToPresent = "Return to Present";

	    /// <summary>
	    /// True while the scroll animation runs. Left clicks on the map are ignored, the dark side
	    /// is not recalculated and the hover test is skipped until it ends.
	    /// </summary>
	    private bool mbCentreMoving;
	    /// <summary>
	    /// Frames into the current animation; centreView and CentreViewOnSelectedLocation reset it
	    /// to 0.
	    /// </summary>
	    private int miViewMoveCount;
	    private int miViewMoveMaxCount = 200;
 	    /// <summary>
 	    /// Horizontal map scroll in unscaled image pixels. ViewOffsetScaled is this value times
 	    /// ScaleImage.X, and it is what the drawing and the coordinate helpers add.
 	    /// </summary>
 	    private float mfViewOffset;
        public static float ViewOffsetScaled = 0;
        /// <summary>
        /// Animation start and end in unscaled image pixels, fixed for the length of one animation.
        /// </summary>
        static private float mfViewOffsetTo = 0;
        static private float mfViewOffsetFrom = 0;
        /// <summary>
        /// Heights of the black bands above and below the map, recomputed every frame in
        /// updateMain. The bottom band holds the MyLocations bar, and its height is static so other
        /// classes can read it.
        /// </summary>
        int miTopBorderY = 26;
        public static int miBottomBorderY = 60;
        public static int fontStandard;
        public static int fontSmall;
        public static int fontTiny;

        /// <summary>
        /// Bar entries ordered by their pins' window X. The array is reallocated whenever the
        /// filled count changes, so it never holds nulls.
        /// </summary>
        MyLocation[] maLocationsSorted = new MyLocation[kiMaxLocations];

        private DateTime date;
        /// <summary>
        /// Slot whose time is the reference. The sun, day and night, and every other slot's time
        /// are computed from its UTC and DST offsets, and it shows seconds. It must always point at
        /// a filled slot: the menu hides Remove and Replace for it, and DeleteLocations refuses it.
        /// </summary>
        private int currentLocationIndex = 0;
        /// <summary>
        /// Four fixed slots where null means empty. Gaps are allowed, and the slot index, not the
        /// bar position, picks the pin frame and the overlay rectangle.
        /// </summary>
        public static MyLocation[] maLocations = new MyLocation[kiMaxLocations];

        /// <summary>
        /// One time-overlay rectangle per slot. resetRect parks unused ones at Y -10 with zero
        /// size.
        /// </summary>
        public static Rectangle[] overlayRectangles = {new Rectangle(), new Rectangle(), new Rectangle(), new Rectangle()};

        World cities = new World();
        /// <summary>
        /// The User Locations country. CreateUserLocation makes it on first use, and
        /// DeleteLocations removes it again when its last location goes.
        /// </summary>
        public static Country customLocations = null;

        public bool mbDisplayCities = true;
        public bool mbDisplayBorders = true;
        public bool mb24Hour = true;

        public static Image[] earthImages = new Image[maxStyles];
        Image internationalBorders;
        public static Image pinImage;
        Image sunLight;
        Image sunShade;
        public static Image cityPoint;
        public static Image offsetMarker;
        public static Image arrowLeft;
        public static Image arrowRight;
        public static Image myLocationTab;
        Image quavoLioLogoSmall;
        Image insertLine;
        public static Image removeButton;
        /// <summary>
        /// Map size in image pixels as passed to Coordinates. Both components are taken from the
        /// image width.
        /// </summary>
        static private Vector2 mappingScale;
        /// <summary>
        /// Image-to-window scale, recomputed every frame in updateMain. X and Y differ only in
        /// stretch mode.
        /// </summary>
        public static Vector2 ScaleImage = Vector2.One;
        /// <summary>
        /// Letterbox offset of the map within the window, zero in stretch mode. Window coordinates
        /// have it subtracted before ScreenSpaceToGPS.
        /// </summary>
        public static Vector2 OffsetImage = Vector2.Zero;
        /// <summary>
        /// Set to (0, -mfImageOffsetY). GPStoScreenSpace adds it and ScreenSpaceToGPS removes it,
        /// so the two directions agree.
        /// </summary>
        public static Vector2 mappingOffset;
        Vector2 mousePos = new Vector2(0, 0);
        /// <summary>
        /// Window centre, transformed by the inverse of Graphics.DrawMatrix.
        /// </summary>
        public static Vector2 screenCentre;
        /// <summary>
        /// Slot that the Location centre option keeps mid-screen. It is saved as a byte and
        /// restored at start-up.
        /// </summary>
        int viewCentredOnIndex;

	    Vector2 sunPos;
	    public bool mbStretchToFit;

        static public string[] countryNames;
        static public string[] saCountryListMain;

        /// <summary>
        /// Fade overlay, run each Draw until its Update returns true. While it exists the dark side
        /// is not recalculated.
        /// </summary>
        FadeToBlack fade;

        /// <summary>
        /// Forces one dark side calculation on the first frame, even if the view is moving or a
        /// fade is running.
        /// </summary>
        bool mbMakeDarkFirstFrame;

        TimeSpan gameStartTime;

        /// <summary>
        /// Image height divided by a fixed constant. It is used as the negative vertical handle of
        /// the map images and as mappingOffset's Y.
        /// </summary>
        float mfImageOffsetY;

        float mfFadeButtons = 1;

        float[] maUtcOffsets;

        /// <summary>
        /// Kept so activateLocationButton can put the menu back. OnMouseDown clears
        /// ContextMenuStrip on a right click, so the map itself opens no menu.
        /// </summary>
        System.Windows.Forms.ContextMenuStrip formsContextMenu;
        bool inContextMenu;

        /// <summary>
        /// First cursor position seen in screensaver mode; it stays empty until the first move.
        /// </summary>
        System.Drawing.Point MouseXY;

        /// <summary>
        /// Keeps the owning form, which is cast to MainForm to reach the status label and menu
        /// items.
        /// </summary>
        public WorldDrawControl(Form parentForm)
        {
            this.parentForm = parentForm;
        }

        public static bool IsTrial
        {
            get { return isTrial; }
        }

        /// <summary>
        /// Throws if the current slot is empty; callers rely on currentLocationIndex pointing at a
        /// filled slot.
        /// </summary>
        public Country.Location CurrentLocation
        {
            get { return maLocations[currentLocationIndex].Location;  }
        }

        /// <summary>
        /// Order matters. Images and fonts load before loadData and centreView, because centreView
        /// needs mappingScale and the bar entries that loadData fills. Daylight is built from
        /// mappingScale after mappingScale is set.
        /// </summary>
        protected override void Initialize()
        {
            BliXNA bliss = new BliXNA();
            
            // Content is loaded from the WorldClockFiles folder under the content root.
            bliss.InitBlissForWindowsForms(new ContentManager(Services, "WorldClockFiles"), isTrial);
            Graphics.SetDevice(GraphicsDevice);
            Graphics.EnableViewports(false);

            fontStandard = BliXNA.LoadFont("SpriteFont1");
            fontSmall = BliXNA.LoadFont("SpriteFont2");
            fontTiny = BliXNA.LoadFont("SpriteFont3");

            BliXNA.SetFont(fontStandard);
            Graphics.AutoMakeCollision = false;
            earthImages[0] = Graphics.LoadImage("images//earth_Mercator");
            mfImageOffsetY = (float)(Graphics.ImageHeight(earthImages[0]) / 4.184782608695652);
            mappingOffset = new Vector2(0, -mfImageOffsetY);
            // Gives each map layer the same vertical handle of -mfImageOffsetY. updateMain
            // replaces these handles every frame with the value divided by ScaleImage.Y.
            Graphics.HandleImage(earthImages[0], 0, (int)-mfImageOffsetY);
            earthImages[1] = Graphics.LoadImage("images//earth_Mercator_oldPaper");
            Graphics.HandleImage(earthImages[1], 0, (int)-mfImageOffsetY);
            earthImages[2] = Graphics.LoadImage("images//earth_Mercator_steel");
            Graphics.HandleImage(earthImages[2], 0, (int)-mfImageOffsetY);
            internationalBorders = Graphics.LoadImage("images//internationalBorders");
            Graphics.HandleImage(internationalBorders, 0, (int)-mfImageOffsetY);
            
            sunLight = Graphics.LoadImage("images//earth_sunlight");
            sunShade = Graphics.LoadImage("images//earth_sunShade");

            // ScaleImage is still (1,1) on first start, so the multiply leaves both components at
            // the raw image width.
            mappingScale = new Vector2(Graphics.ImageWidth(earthImages[0]), Graphics.ImageWidth(earthImages[0]));
            mappingScale *= ScaleImage; 

            quavoLioLogoSmall = Graphics.LoadImage("images//quavoLio_ButtonLogo");
            // removeButton is loaded as an animation whose cells are kiMouseDown pixels square.
            removeButton = Graphics.LoadAnimImage("images//removeButton", kiMouseDown, kiMouseDown, 0, 2);
            // Turned on before the remaining loads only, so the images loaded above keep the
            // handles set for them. Moving a load across this line changes how that image is
            // anchored.
            Graphics.AutoMidHandle(true);
            insertLine = Graphics.LoadImage("images//insertLine");
            // The pin is a 16 by 16 animation. drawUserLocations picks the frame by slot index, so
            // each slot gets its own pin.
            pinImage = Graphics.LoadAnimImage("images//pin", 16, 16, 0, 4);
            cityPoint = Graphics.LoadImage("images//cityPoint");
            offsetMarker = Graphics.LoadImage("images//offsetMarker");
            myLocationTab = Graphics.LoadImage("images//myLocationTab");
            arrowLeft = Graphics.LoadImage("images//leftArrow");
            arrowRight = Graphics.LoadImage("images//rightArrow");
            screenCentre = new Vector2(Graphics.Width(), Graphics.Height());
            screenCentre /= 2;
            screenCentre = Vector2.Transform(screenCentre, Matrix.Invert(Graphics.DrawMatrix));

            // Country names in World.Countries enumeration order. The array is built before
            // loadData, so the User Locations country that loadData may add is not included.
            countryNames = new String [World.Countries.Count];
            int n = 0;
            foreach (KeyValuePair<string, Country> countryEntry in World.Countries)
            {
                countryNames[n++] = countryEntry.Value.Name;
            }

            loadData();
            // With no settings file, the bar starts with the US capital in slot 0, which is
            // currentLocationIndex's initial value.
            if (!mbConfigFileLoaded)
            {
                Country country = World.FindCountryFromISOCode("Us");
                maLocations[currentLocationIndex] = new MyLocation(country.Capital);
            }

            if (centreOption == centreOptions.Location)
            {
                // Jumps without animation, so the first frame is already centred on the saved or
                // default slot.
                centreView(viewCentredOnIndex, false);
            }

            Graphics.ClsColor(51, 66, 146);
            mbMakeDarkFirstFrame = true;

            Sun = new Daylight(mappingScale);

            // Invalidating on every idle turn keeps the control repainting, so Draw acts as the
            // frame loop.
            System.Windows.Forms.Application.Idle += delegate
            {
                Invalidate();
            };

            formsContextMenu = this.ContextMenuStrip;

            bool error;
            trialTimeRemaining = trialTime - getTimeSinceInstall(out error);
            // The trial counts as expired if the install date is missing, if more than 30 days
            // have passed, or if the stored date is later than now, which makes the remaining time
            // exceed the full period.
            if (error || trialTimeRemaining < TimeSpan.Zero || trialTimeRemaining > trialTime)
            {
                mbTrialExpired = true;
            }
        }

        /// <summary>
        /// Opens the per-user key, creating it if absent, and reads InstallDate as six
        /// dash-separated integers in year, month, day, hour, minute, second order. A missing value
        /// returns a zero span with error set. A non-numeric part makes Convert.ToInt32 throw, and
        /// fewer than six parts make the indexing throw.
        /// </summary>
        private TimeSpan getTimeSinceInstall(out bool error)
        {
            Microsoft.Win32.RegistryKey theKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Escapist Games Limited\World Clock 360");

            String date = (String)theKey.GetValue("InstallDate");
            if (date != null)
            {
                String[] dates = date.Split('-');
                int [] dateInts = new int[dates.Length];
                int n = 0;
                foreach (String item in dates)
                {
                    dateInts[n++] = Convert.ToInt32(item);
                }
                DateTime installDate = new DateTime(dateInts[0], dateInts[1], dateInts[2], dateInts[3], dateInts[4], dateInts[5]);

                error = false;
                // The stored date is compared with local time, so it is read as local time too.
                return DateTime.Now - installDate;
            }

            error = true;
            return new TimeSpan();
        }

        /// <summary>
        /// Per frame: draw the world, then the fade, the debug text, the warning and the save icon,
        /// call RenderWorld, and only then show any modal dialog. This way the first frame is
        /// already drawn behind the dialog.
        /// </summary>
        protected override void Draw()
        {
            Graphics.UpdateViewPort();
            Graphics.Cls();

            updateMain();
            
            if (fade != null)
            {
                if (fade.Update())
                {
                    fade = null;
                }
            }

            if (debugtext1 != null)
            {
                Graphics.SetColor(Color.White);
                Graphics.DrawText(ref debugtext1, 100, 140);
            }

            if (warningMessage != null)
            {
                if (warningMessage.Update())
                {
                    warningMessage = null;
                }
            }

            SaveIcon.Update();

            Graphics.RenderWorld(null);

            if (mbFirstPlay)
            {
                mbFirstPlay = false;
                mbStartShown = true;
                if (ScreensaverMode != ScreensaverModes.screensaver)
                {
                    FirstPlay dlg = new FirstPlay();
                    dlg.ShowDialog();
                }
            }

            
            // Runs on the first frame after start-up unless FirstPlay already set mbStartShown.
            // Focus is dropped while the modal dialog is open and restored when it closes.
            if (!mbStartShown)
            {
                if (ScreensaverMode != ScreensaverModes.screensaver)
                {
                    mbStartShown = true;
                    mbInFocus = false;
                    StartDialogue startDlg = new StartDialogue(trialTimeRemaining, mbTrialExpired);
                    startDlg.ShowDialog();
                    mbInFocus = true;
                    if (mbTrialExpired)
                    {
                        parentForm.Close();
                    }
                }
            }

            // When the trial has expired in screensaver mode, the purchase page is opened
            // minimised and the form is closed on the first frame.
            if (ScreensaverMode == ScreensaverModes.screensaver)
            {
                if (mbTrialExpired)
                {
                    Process.Start(new ProcessStartInfo("www.timezones.example/buy.html") { WindowStyle = ProcessWindowStyle.Minimized });
                    parentForm.Close();
                    return;
                }
            }
        }

        /// <summary>
        /// Set from outside while the context menu is open. The hover test is then skipped, so the
        /// hovered city stays as it was.
        /// </summary>
        public Boolean InContextMenu
        {
            set
            {
                inContextMenu = value;
            }
        }

        /// <summary>
        /// Acts on the state the last Draw left behind: ptCursor, the hover list, mLabelSelected
        /// and the bar buttons' CursorOverLocation flags. The status text is cleared on every
        /// press.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            mbMouseDown = true;
            ((MainForm)(parentForm)).StatusLabel.Text = "";

            if (e.Button == MouseButtons.Right)
            {
                // A right click clears the strip so the map opens no menu; activateLocationButton
                // restores it when a bar button is clicked.
                ContextMenuStrip = null;
            }

            if (e.Button == MouseButtons.Left && !mbCentreMoving)
            {
                // The create click uses the last frame's cursor minus the letterbox offset,
                // converted to degrees. mbMouseDown is cleared before the modal dialog so the
                // press is not still counted as held afterwards.
                if (Mode == modes.createLocation && mbValidCreateLocation)
                {
                    Mode = modes.edit;
                    Vector2 position = ScreenSpaceToGPS(new Vector2(ptCursor.X, ptCursor.Y) - OffsetImage);
                    CreateLocationForm dialog = new CreateLocationForm(null, mCreateFormPosition, this, msCreateLocationName, position, miUTCindex, miDSTindex);
                    mbMouseDown = false;
                    dialog.ShowDialog();
                }
                else
                {
                    // With stacked labels showing, the plain hover is dropped so that only an
                    // explicit pick below can act.
                    if (mLabelList.Count > 1)
                    {
                        gmMouseOverLocation = null;
                    }

                    // Second press after stacked labels appeared. The label under the pointer, set
                    // by the last Draw, becomes the only label and the hovered city, and in edit
                    // mode the drag begins at once. A press that hits no label just leaves
                    // multi-select.
                    if (mbSelectFromMultipleLocations)
                    {
                        if (mLabelSelected != null)
                        {
                            if (Mode == modes.edit)
                            {
                                mbMouseDragging = true;
                            }

                            gmMouseOverLocation = mLabelSelected.Location;
                            mLabelList.Clear();
                            mLabelList.Add(mLabelSelected);
                        }

                        mbSelectFromMultipleLocations = false;
                    }

                    // In set and replace modes, a press on a map city completes the pending menu
                    // action and restores the normal menu strip.
                    if (gmMouseOverLocation != null)
                    {
                        switch (Mode)
                        {
                            case modes.replaceLocation:
                                {
                                    LocationSelectedFromList(gmMouseOverLocation);
                                    RevertToEditMode();
                                    break;
                                }
                            case modes.setLocation:
                                {
                                    LocationSelectedFromList(gmMouseOverLocation);
                                    RevertToEditMode();
                                    break;
                                }
                        }
                    }

                    // Bar buttons: the close box removes the slot and re-enables both add menus,
                    // and any other part of the button opens that location's menu. The flags come
                    // from MyLocation.Draw in the last frame.
                    for (int index = 0; index < kiMaxLocations; index++)
                    {
                        if (maLocations[index] != null && maLocations[index].CursorOverLocation)
                        {
                            if (maLocations[index].CursorOverClose)
                            {
                                maLocations[index] = null;
                                ((MainForm)parentForm).AddLocationToolStripMenuItem.Enabled = true;
                                ((MainForm)parentForm).AddToMyLocationsToolStripMenuItem.Enabled = true;
                            }
                            else
                            {
                                activateLocationButton(index);
                            }
                        }
                    }
                }
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // In screensaver mode the first move only records the position; any later event at a
            // different point closes the form.
            if (ScreensaverMode == ScreensaverModes.screensaver)
            {
                if (!MouseXY.IsEmpty)
                {
                    if (MouseXY != new System.Drawing.Point(e.X, e.Y))
                    {
                        parentForm.Close();
                    }
                }
                MouseXY = new System.Drawing.Point(e.X, e.Y);
            }

            base.OnMouseMove(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (ScreensaverMode == ScreensaverModes.screensaver)
            {
                parentForm.Close();
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Drops are handled here, using indices the last drawUserLocations computed. If a city is
        /// hovered over a bar button, that slot is replaced and re-centred if it was the centred
        /// one. Otherwise, if an insertion gap was found, the city goes into the first empty slot,
        /// because the bar order comes from sorting by map X, not from the gap.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            mbMouseDown = false;
            mouseDownCount = 0;
            mLabelSelected = null;
            gmClickLocation = null;

            if (miInsertCursorOverButtonIndex != -1 && gmMouseOverLocation != null)
            {
                maLocations[miInsertCursorOverButtonIndex] = new MyLocation(gmMouseOverLocation);

                if (miInsertCursorOverButtonIndex == viewCentredOnIndex)
                {
                    centreView(miInsertCursorOverButtonIndex);
                }

                mLabel = null;
                mbSelectFromMultipleLocations = false;
            }
            else if (miInsertClosestIndexOnLeft != -1 || miInsertClosestIndexOnRight != -1)
            {
                AddLocationUnderMouseToMyLocations();
                if (MyLocationsFull())
                {
                    ((MainForm)parentForm).AddLocationToolStripMenuItem.Enabled = false;
                    ((MainForm)parentForm).AddToMyLocationsToolStripMenuItem.Enabled = false;
                }
                mLabel = null;
                mbSelectFromMultipleLocations = false;
            }

            // Emptying the hover list after a drag lets the next frame snap the dragged label back
            // if nothing is hovered.
            if (mbMouseDragging)
            {
                gmMouseOverLocationList.Clear();
            }

            mbMouseDragging = false;

            base.OnMouseUp(e);
        }

	    /// <summary>
	    /// Shows every item on the main menu strip, then hides Cancel and Select From List again.
	    /// The form's flag decides whether the screensaver item is visible.
	    /// </summary>
	    public void RevertToEditMode()
	    {
        	for (int i = 0; i<((MainForm)parentForm).MenuStrip1.Items.Count; i++)
            {
		        ((MainForm)parentForm).MenuStrip1.Items[i].Visible = true;
            }

            ((MainForm)parentForm).ActivateScreenSaverMenuItem.Visible = ((MainForm)parentForm).mbShowScreenSaverOption;
            ((MainForm)parentForm).CancelToolStripMenuItem.Visible = false;
            ((MainForm)parentForm).MenuStrip1.Refresh();

            ((MainForm)parentForm).SelectFromListToolStripMenuItem.Visible = false;
	    }

        /// <summary>
        /// Completes a pending menu action with the chosen city and always returns Mode to edit.
        /// Replace targets gmSelectedLocation's slot. Set makes the city the reference time. Each
        /// case stores a new MyLocation, so this code does not carry over the old slot's overlay or
        /// DST choice.
        /// </summary>
        public void LocationSelectedFromList(Country.Location location)
        {
            switch (Mode)
            {
                case modes.replaceLocation:
                    {
                        // Expects gmSelectedLocation to be on the bar; the index is used without a
                        // -1 check.
                        int index = getSelectedLocationIndex();
                        maLocations[index] = new MyLocation(location);
                        if (viewCentredOnIndex == index)
                        {
                            centreView(index);
                        }

                        break;
                    }
                case modes.addLocation:
                    {
                        // The location takes the first empty slot; once no slot is left empty,
                        // wherever the gap was, the add menus are disabled.
                        for (int i = 0; i < kiMaxLocations; i++)
                        {
                            if (maLocations[i] == null)
                            {
                                maLocations[i] = new MyLocation(location);
                                break;
                            }
                        }

                        if (MyLocationsFull())
                        {
                            ((MainForm)parentForm).AddLocationToolStripMenuItem.Enabled = false;
                            ((MainForm)parentForm).AddToMyLocationsToolStripMenuItem.Enabled = false;
                        }

                        break;
                    }

                case modes.setLocation:
                    {
                        int index;
                        int findInLocationsIndex = -1;

                        // If the city is already on the bar, its slot becomes current; otherwise
                        // the current slot is overwritten. Example: with London and Tokyo in slots
                        // 0 and 1 and slot 0 current, setting Tokyo makes slot 1 current, while
                        // setting Paris overwrites slot 0.
                        for (int i = 0; i < maLocations.Length; i++)
                        {
                            if (maLocations[i] != null && location == maLocations[i].Location)
                            {
                                findInLocationsIndex = i;
                                break;
                            }
                        }

                        if (findInLocationsIndex > -1)
                        {
                            index = findInLocationsIndex;
                            currentLocationIndex = index;
                        }
                        else
                        {
                            index = currentLocationIndex;
                        }
                        // The sun is reset on every set, before the slot changes.
                        Sun.Reset();

                        maLocations[index] = new MyLocation(location);
                        if (centreOption == centreOptions.Location)
                        {
                            centreView(currentLocationIndex);
                        }
                        break;
                    }
            }

            Mode = modes.edit;
        }

        /// <summary>
        /// Does nothing when gmSelectedLocation is not on the bar.
        /// </summary>
        public void ChangeLocationDST(dstOptions option)
        {
            int index = getSelectedLocationIndex();
            if (index != -1)
            {
                maLocations[index].DSTOption = option;
            }
        }

        /// <summary>
        /// Looks items up by Name on the top level only; a missing name is ignored.
        /// </summary>
        private void MenuStripItemVisible(string name, bool visible)
        {
            ToolStripItem[] list = ContextMenuStrip.Items.Find(name, false);
            if (list.Length > 0)
                list[0].Visible = visible;
        }

        /// <summary>
        /// Restores the saved strip, records the clicked slot's location, and opens the menu so
        /// that its bottom meets the top of the bar, counting 22 pixels per visible item. Example:
        /// a 700-pixel window with a 60-pixel bar and three items puts the menu top at 640 - 66 =
        /// 574, starting 80 pixels left of the button's X.
        /// </summary>
        void activateLocationButton(int index)
        {
            ContextMenuStrip = formsContextMenu;

            gmSelectedLocation = maLocations[index].Location;
            int menuItemCount = displayPopUpMenu();

            int barTopY = Graphics.Height() - miBottomBorderY;
            int menuHeight = menuItemCount * 22;
            int menuTopY = barTopY - menuHeight;
                
            ContextMenuStrip.Show(this, new System.Drawing.Point(maLocations[index].X - 80, menuTopY));
        }

        /// <summary>
        /// Hides every item, shows only those that apply and returns how many, which
        /// activateLocationButton uses for the menu height, so the count must match the items made
        /// visible. Off the bar, only Add is shown. On the bar, Display Time and Daylight Savings
        /// are shown, Remove and Replace unless it is the current slot, and Centre unless the view
        /// is already centred on it in Location mode. So between one and five items are shown.
        /// </summary>
        int displayPopUpMenu()
        {
            int index = -1;
            for (int i = 0; i < kiMaxLocations; i++)
            {
                if (maLocations[i] != null)
                {
                    if (maLocations[i].Location == gmSelectedLocation)
                    {
                        index = i;
                        break;
                    }
                }
            }

            int menuItemCount = 0;
            for (int i = 0; i < ContextMenuStrip.Items.Count; i++)
            {
                ContextMenuStrip.Items[i].Visible = false;
            }

            if (index == -1)
            {
                MenuStripItemVisible("addToMyLocationsToolStripMenuItem", true);
                menuItemCount++;
            }
            else
            {
                MenuStripItemVisible("displayTimeToolStripMenuItem", true);
                MenuStripItemVisible("daylightSavingsToolStripMenuItem", true);
                menuItemCount += 2;

                if (currentLocationIndex != index)
                {
                    MenuStripItemVisible("removeFromMyLocationsToolStripMenuItem", true);
                    MenuStripItemVisible("replaceToolStripMenuItem", true);
                    menuItemCount += 2;
                }

                if (viewCentredOnIndex != index || centreOption != centreOptions.Location)
                {
                    MenuStripItemVisible("centreOnLocationToolStripMenuItem", true);
                    menuItemCount++;
                }
            }

            return menuItemCount;
        }

        public void DisplayTime(Boolean enabled)
        {
            int index = getSelectedLocationIndex();
            if (index != -1)
            {
                maLocations[index].TimeOverlay = enabled;
            }
        }

        /// <summary>
        /// False when the selected location is not on the bar.
        /// </summary>
        public Boolean GetTimeDisplayState
        {
            get
            {
                int index = getSelectedLocationIndex();
                if (index != -1)
                {
                    return maLocations[index].TimeOverlay;
                }

                return false;
            }
        }

        /// <summary>
        /// No -1 check here, so callers need gmSelectedLocation to be on the bar.
        /// </summary>
        public dstOptions GetDSTOptions
        {
            get
            {
                return maLocations[getSelectedLocationIndex()].DSTOption;
            }
        }

        /// <summary>
        /// Finds gmSelectedLocation's slot by reference comparison, taking the first match, or
        /// returns -1.
        /// </summary>
        int getSelectedLocationIndex()
        {
            int index = -1;
            for (int i = 0; i < kiMaxLocations; i++)
            {
                if (maLocations[i] != null)
                {
                    if (maLocations[i].Location == gmSelectedLocation)
                    {
                        index = i;
                        break;
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// Draws one frame of the map and runs all per-frame interaction. It computes scale,
        /// letterbox and bands, places the sun and updates the scroll, then draws the map layers
        /// with wrap copies, then cities, crosshair, bands, top bar, hover, labels and bar, then
        /// the status, preview and screensaver texts. Later steps read values that earlier ones set
        /// this frame, such as ScaleImage, OffsetImage, ViewOffsetScaled and the band heights.
        /// </summary>
        private void updateMain()
        {
            // One timestamp per frame for the sun, the dark side and the top bar date; the bar
            // times re-read DateTime.Now in drawUserLocations.
            date = DateTime.Now;

            int daylightSavingsOffset;
            // Minutes of DST for the reference slot, added to its UTC offset wherever the sun or
            // dark side is placed.
            daylightSavingsOffset = GetDSToffsetInMinutes(currentLocationIndex, date);
	        float croppedImageHeight;
	        float imageWidth;
            
            int imageLeftBoundary;
            int imageRightBoundary;

            // Minimum height of the top band: 30 pixels in screensaver mode, 50 otherwise.
            int borderOffsetY;
            if (ScreensaverMode == ScreensaverModes.screensaver)
            {
                borderOffsetY = 30;
            }
            else
            {
                borderOffsetY = 50;
            }
            Graphics.SetAlpha(1);

            // Stretch mode scales X and Y separately. X fills the width, and Y fits the image
            // height less 160 rows into the space above the bar. Example: a 1024 by 768 window and
            // a 2048 by 1100 image give X 0.5 and Y 708 / 940, about 0.753.
            if (mbStretchToFit)
            {
                imageLeftBoundary = 0;
                imageRightBoundary = Graphics.Width();

                miBottomBorderY = 60;
                miTopBorderY = borderOffsetY;

                ScaleImage.X = Graphics.Width() * 1.0f / Graphics.ImageWidth(earthImages[(int)style]);
                ScaleImage.Y = (Graphics.Height() - miBottomBorderY) * 1.0f / (Graphics.ImageHeight(earthImages[(int)style]) - 160);

                OffsetImage = Vector2.Zero;
            
            }
            else
            {
                // Fit mode keeps the aspect ratio of the image less kiLocationSpacingMin rows and
                // letterboxes it. For a 2048x1100 image the aspect uses 2048/1000; a 1600x900
                // window (1.78) is narrower, so X scale is 1600/2048 = 0.78125.
                croppedImageHeight = Graphics.ImageHeight(earthImages[(int)style]) - kiLocationSpacingMin;
                imageWidth = Graphics.ImageWidth(earthImages[(int)style]);

                float imageAspectRatio = imageWidth / croppedImageHeight;
                float windowAspectRatio = Graphics.Width() * 1.0f / Graphics.Height();

                // A window wider than the cropped image fits the height and leaves bands at the
                // sides; otherwise it fits the width and leaves bands above and below. Both axes
                // then share one scale.
                if (windowAspectRatio > imageAspectRatio)
                {
                    ScaleImage.Y = Graphics.Height() * 1.0f / (Graphics.ImageHeight(earthImages[(int)style]) - kiLocationSpacingMin);
                    ScaleImage.X = ScaleImage.Y;
                }
                else
                {
                    ScaleImage.X = Graphics.Width() * 1.0f / Graphics.ImageWidth(earthImages[(int)style]);
                    ScaleImage.Y = ScaleImage.X;
                }

                // Centres the scaled image. Continuing the 1600 by 900 example at scale 0.78125: X
                // offset 0 and Y offset (900 - 781.25) / 2 = 59.375, so the top band is 59.
                OffsetImage.X = (Graphics.Width() - Graphics.ImageWidth(earthImages[(int)style]) * ScaleImage.X) / 2;
                OffsetImage.Y = (Graphics.Height() - (Graphics.ImageHeight(earthImages[(int)style]) - kiLocationSpacingMin) * ScaleImage.Y) / 2;

                miTopBorderY = (int)OffsetImage.Y;
                if (miTopBorderY < borderOffsetY)
                    miTopBorderY = borderOffsetY;

                // The bottom band is the space under the image plus 50, at least 54. In the
                // example, 900 - 840.625 + 50 gives 109.
                miBottomBorderY = (int)(Graphics.Height() - (OffsetImage.Y + (Graphics.ImageHeight(earthImages[(int)style]) - kiLocationSpacingMin) * ScaleImage.Y)+50);
                if (miBottomBorderY < 54)
                    miBottomBorderY = 54;

                imageLeftBoundary = (int)OffsetImage.X;
                imageRightBoundary = (int)(OffsetImage.X + Graphics.ImageWidth(earthImages[(int)style]) * ScaleImage.X);
            }
            
            // Recomputed every frame from the current ScaleImage.Y, which changes with the window
            // size and the fit mode. The handles set in Initialize hold only until the first
            // frame.
            for(int i=0; i<maxStyles; i++)
            {
                Graphics.HandleImage(earthImages[i], 0, (int)(-mfImageOffsetY / ScaleImage.Y));
            }
            Graphics.HandleImage(internationalBorders, 0, (int)(-mfImageOffsetY / ScaleImage.Y));
            

            // The sun is placed at the point under the sun for the current location's offset
            // including daylight saving, then mapped to image pixels.
            sunPos = calculateNoon(maLocations[currentLocationIndex].Location.UTCoffset + daylightSavingsOffset / 60f);
            // Converted to unscaled image pixels without the scroll; the scale and scroll are
            // applied a few lines below.
            sunPos = GPStoScreenSpace(sunPos, false);
            
            // Greenwich fixes the scroll at 0. Noon sets it every frame so the sun lands at x
            // equal to half the sunLight image width. Location keeps the value from centreView and
            // its animation.
            if(centreOption == centreOptions.Greenwich)
            {
                mfViewOffset = 0;
            }
            else if(centreOption == centreOptions.Noon)
            {
                mfViewOffset = -sunPos.X;
                mfViewOffset += Graphics.ImageWidth(sunLight)/2;
            }

            // On the frame the option changes back to Location, the view animates back to the
            // centred slot.
            if(centreOptionCache != centreOption)
            {
                if(centreOption == centreOptions.Location)
                {
                    centreView(viewCentredOnIndex);
                }
            }
            centreOptionCache = centreOption;

            //sunpos is shifted by mfViewOffset
            sunPos *= ScaleImage;
            ViewOffsetScaled = mfViewOffset * ScaleImage.X;
            sunPos.X += ViewOffsetScaled;

            //standardise the position of the sun, relative to central position
            Vector2 sunCentre = sunPos + OffsetImage;
            // sunCentre (with the letterbox) anchors the light-side shade, and savedSunPosX
            // (without it) places the top bar labels. sunPos is then moved to the top-left corner
            // of the sunLight image.
            float savedSunPosX = sunPos.X;
            sunPos.X -= Graphics.ImageWidth(sunLight) / 2 * ScaleImage.X;
            sunPos.Y -= Graphics.ImageHeight(sunLight) / 2 * ScaleImage.Y;

            
            // A second glow copy, one scaled image width plus a pixel away, covers the part that
            // runs off the map edge. It goes to the left when the first copy's corner is right of
            // 0, and to the right otherwise. The shade's handle moves to 75 or 25 percent of its
            // width on the same test.
            Vector2 sunWrapOffset = Vector2.Zero;

	        sunWrapOffset.X = (Graphics.ImageWidth(sunLight) + 1) * ScaleImage.X;
            
            if (sunPos.X > 0)
            {
                sunWrapOffset.X = -sunWrapOffset.X;
                Graphics.HandleImage(sunShade, (int)(Graphics.ImageWidth(sunShade) * 0.75f), Graphics.ImageHeight(sunShade) / 2);
            }
            else
            {
                Graphics.HandleImage(sunShade, (int)(Graphics.ImageWidth(sunShade) * 0.25f), Graphics.ImageHeight(sunShade) / 2);
            }
            

            Graphics.SetScale(ScaleImage);
	    
            //Adds a glow around the sun to look nice and stylish.
	        if (style == styles.NaturalColor)
            {
                Graphics.SetBlend(Graphics.BlendModes.Additive);
                Graphics.SetColor(150, 200, 255);
                Graphics.DrawImage(ref sunLight, sunPos+OffsetImage);
            

                if (sunPos.X != 0)
                {
                    Graphics.DrawImage(ref sunLight, sunPos + sunWrapOffset+OffsetImage);
                }
            }

	        // Animates the view with a cosine ease over max(|distance|/10, 8) frames, for example
	        // 8 frames for 50 pixels and 30 for 300. Moves under 10 pixels jump to the target at
	        // once; moves of 0.1 pixels or less just finish.
	        if(mbCentreMoving)
            {
                float diff = mfViewOffsetTo - mfViewOffsetFrom;
                if (Math.Abs(diff) > 0.1f)
                {
                    miViewMoveMaxCount = ((int)Math.Abs(diff)) / 10;
                    if (miViewMoveMaxCount > 0)
                    {
                        if (miViewMoveMaxCount < 8)
                        {
                            miViewMoveMaxCount = 8;
                        }

                        // The frame count rises from 0, as set by centreView, and the animation
                        // ends on the frame it reaches the maximum, where move is 1. Example: a
                        // move from 0 to 300 takes 30 frames, and frame 15 passes 0.5 to
                        // Interpolate_Cosine.
                        miViewMoveCount++;
                        if (miViewMoveCount == miViewMoveMaxCount)
                        {
                            mbCentreMoving = false;
                        }
                        float move = miViewMoveCount * 1.0f / miViewMoveMaxCount;
                        move = BliXNA.Interpolate_Cosine(0, 1, move);
                        diff = diff * move;
                        mfViewOffset = mfViewOffsetFrom + diff;
                    }
                    else
                    {
                        mfViewOffset = mfViewOffsetTo;
                        mbCentreMoving = false;
                    }
                }
                else
                {
                    mbCentreMoving = false;
                }
	        }
            // Map origin in the window before the letterbox: the handle offset plus the scaled
            // scroll.
            Vector2 mapPosition;
            mapPosition = mappingOffset;
            mapPosition.X += ViewOffsetScaled;

            Graphics.SetBlend(Graphics.BlendModes.Alpha);
            Graphics.Color(Color.White);
            Graphics.DrawImage(ref earthImages[(int)style], mapPosition+OffsetImage);

            
            // When the map is scrolled, a second copy one scaled width away fills the gap: to the
            // left for a positive scroll, to the right for a negative one. Example: a scaled width
            // of 1600 and a scroll of 300 put the main copy at 300 and the second at -1300,
            // covering 0 to 300.
            if(ViewOffsetScaled != 0)
            {
                float wrapX = Graphics.ImageWidth(earthImages[(int)style]) * ScaleImage.X;
                if(mfViewOffset > 0)
                {
                    wrapX = -wrapX;
                }
                wrapX += ViewOffsetScaled;
                Graphics.DrawImage(ref earthImages[(int)style], wrapX + OffsetImage.X, mapPosition.Y + OffsetImage.Y);
            }

            
            // Tint for the second, additive pass of the sun glow, chosen per style; the first pass
            // above runs only for NaturalColor.
            switch(style)
            {
                case (styles.NaturalColor):
                    Graphics.SetColor(180, 170, 160);
                    break;
                case (styles.OldParchment):

                    Graphics.SetColor(80, 60, 40);
                    break;
                case (styles.SculptedSteel):
                    Graphics.SetColor(245, 250, 255);
                    break;
            }
            Graphics.SetBlend(Graphics.BlendModes.Additive);

            Graphics.DrawImage(ref sunLight, sunPos+OffsetImage);
            if (sunPos.X != 0)
            {
                Graphics.DrawImage(ref sunLight, sunPos + sunWrapOffset + OffsetImage);
            }

            Graphics.SetBlend(Graphics.BlendModes.Alpha);
            //day/night overlay
            if (!mbCentreMoving && fade == null || mbMakeDarkFirstFrame)
            {
                Sun.CalculateDarkSide(date, maLocations[currentLocationIndex].Location.UTCoffset + daylightSavingsOffset / 60f);
                mbMakeDarkFirstFrame = false;
            }
	        Sun.DrawDarkSide(ViewOffsetScaled);
            
            // The light-side shade is drawn at twice the image scale with multiply blend, placed
            // on sunCentre; the scale returns to ScaleImage right after.
            Graphics.SetScale(ScaleImage*2);
            Graphics.SetColor(Color.White);
            // display light-side
            Graphics.SetBlend(Graphics.BlendModes.Multiply);
            Graphics.DrawImage(ref sunShade, sunCentre);
            
            Graphics.SetScale(ScaleImage);
        	
            
            Graphics.SetBlend(Graphics.BlendModes.Alpha);
            // Borders are multiplied over the map, with the same wrap copy as the map image.
            if(mbDisplayBorders)
            {
                Graphics.SetBlend(Graphics.BlendModes.Multiply);
                Graphics.SetColor(Color.White);

                Graphics.DrawImage(ref internationalBorders, mapPosition+OffsetImage);
                if (ViewOffsetScaled != 0)
                {
                    float wrapX = Graphics.ImageWidth(earthImages[(int)style]) * ScaleImage.X;
                    if (ViewOffsetScaled > 0)
                    {
                        wrapX = -wrapX;
                    }
                    wrapX += ViewOffsetScaled;

                    Graphics.DrawImage(ref internationalBorders, wrapX + OffsetImage.X, mapPosition.Y + OffsetImage.Y);
                }

                Graphics.SetColor(Color.White);
            }

            // show all cities on the earth image
            Graphics.SetScale(Vector2.One);
            Graphics.SetBlend(Graphics.BlendModes.Alpha);
            
            // Cities are always drawn outside screensaver mode, and in screensaver mode only when
            // mbDisplayCities is set. createLocation hides them so the crosshair stands alone, and
            // their colour depends on the style.
            if(ScreensaverMode != ScreensaverModes.screensaver || mbDisplayCities)
            {
                if(Mode != modes.createLocation)
                {
                    switch(style)
                    {
                        case (styles.NaturalColor):
                            Graphics.Color(190, 40, 10);
                            break;
                        case (styles.OldParchment):

                            Graphics.Color(90, 50, 20);
                            break;
                        case (styles.SculptedSteel):
                            Graphics.Color(80, 80, 100);
                            break;
                    }
                    World.DrawCountries(mbDisplayCities);
                }
            }

            // Read from the system cursor every frame rather than from mouse events, so hover
            // works when no event arrives. The value is static, so other classes can read it.
            ptCursor = Cursor.Position;
	        ptCursor = PointToClient(ptCursor);

            Vector2 cursorPosition = new Vector2(ptCursor.X, ptCursor.Y);

            // The crosshair and the valid-create flag apply only strictly inside the window width
            // and between the two bands.
            if (Mode == modes.createLocation && ptCursor.X > 0 && ptCursor.X < Graphics.Width() && ptCursor.Y > miTopBorderY && ptCursor.Y < Graphics.Height() - miBottomBorderY)
            {
                Graphics.Color(190, 40, 10);
                Graphics.DrawLine(ptCursor.X, 0, ptCursor.X, Graphics.Height());
                Graphics.DrawLine(0, ptCursor.Y, Graphics.Width(), ptCursor.Y);
                mbValidCreateLocation = true;
            }
            else
            {
                mbValidCreateLocation = false;
            }

            // Black bands cover the map overflow above and below and, in fit mode, at the sides.
            // Half-alpha strips 6 pixels wide then draw a bevel along the inside of the map frame.
            Graphics.Color(Color.Black);
            Graphics.DrawRect(0, 0, Graphics.Width(), miTopBorderY);
            Graphics.DrawRect(0, Graphics.Height() - miBottomBorderY, Graphics.Width(), miBottomBorderY);
            int bevelStartX;
            int bevelEndX;
            if (!mbStretchToFit)
            {
                bevelStartX = (int)OffsetImage.X;
            
                bevelEndX = (int)(OffsetImage.X + Graphics.ImageWidth(earthImages[(int)style]) * ScaleImage.X);

                Graphics.DrawRect(0, 0, bevelStartX, Graphics.Height());
                Graphics.DrawRect(bevelEndX, 0, Graphics.Width() - bevelEndX, Graphics.Height());
            }
            else
            {
                bevelStartX = 0;
                bevelEndX = Graphics.Width();
            }

            Graphics.SetAlpha(0.5f);
            Graphics.DrawRect(0, miTopBorderY, Graphics.Width(), 6);
            Graphics.DrawRect(0, Graphics.Height() - miBottomBorderY - 6, Graphics.Width(), 6);
            Graphics.DrawRect(bevelStartX, miTopBorderY + 6, 6, Graphics.Height() - miBottomBorderY - miTopBorderY - 12);
            Graphics.DrawRect(bevelEndX - 6, miTopBorderY + 6, 6, Graphics.Height() - miBottomBorderY - miTopBorderY - 12);
            Graphics.SetAlpha(1.0f);

            if (mbValidCreateLocation)
            {
                string text;

                int yPosition = Graphics.Height() - 50;
                // The window point minus the letterbox is converted to degrees. The X it returns
                // is the negated longitude, so it is negated back for the readout.
                Vector2 latLong = ScreenSpaceToGPS(cursorPosition - OffsetImage);
                string latitude = Coordinates.DecimalToDeg(latLong.Y, Coordinates.CoordinateType.latitude);
                string longitude = Coordinates.DecimalToDeg(-latLong.X, Coordinates.CoordinateType.longitude);

                Graphics.SetColor(Color.White);
                text = ksLatitude;
                Graphics.DrawText(ref text, Graphics.Width() / 2 - 83, yPosition);
                Graphics.DrawText(ref latitude, Graphics.Width() / 2 + 20, yPosition);
                text = ksLongitude;
                Graphics.DrawText(ref text, Graphics.Width() / 2 - 100, yPosition + 20);
                Graphics.DrawText(ref longitude, Graphics.Width() / 2 + 20, yPosition + 20);
            }

            // Simple mode, or Daylight Explorer, shows the date centred over the sun. Outside
            // Daylight Explorer it adds edge markers half a scaled map width either side, 180
            // degrees from the noon point, with Yesterday on the left and Tomorrow on the right.
            // Offsets mode draws 24 hour markers instead.
            if(topBarOption != topBarOptions.None || mbDaylightExplorer)
            {
	            if(topBarOption == topBarOptions.Simple || mbDaylightExplorer)
                {
		            float halfSunWidthScaled = (mappingScale.X*ScaleImage.X)/2;
		            String dateText;
		            // Always uses the en-US culture and the long date pattern, whatever the system
		            // culture is.
		            dateText = date.ToString("D", CultureInfo.CreateSpecificCulture("en-US"));
		            Graphics.Color(255, 255, 255);
		            BliXNA.SetFont(fontSmall);
                    int timeStringWidth;
                    timeStringWidth = BliXNA.StringWidth(ref dateText);
                    
                    int labelCentralPointX;
		            labelCentralPointX = (int)(savedSunPosX);

                    // Keeps the date inside the window. It is pulled in from the right edge, and
                    // pushed right to half its width plus 10 from the left edge. If the sun is 100
                    // or more pixels off the left, the date is not drawn at all.
                    if(labelCentralPointX > Graphics.Width()-timeStringWidth/2)
                    {
			            labelCentralPointX = Graphics.Width()-timeStringWidth/2-10;
                    }

                    if (labelCentralPointX > -100)
                    {
                        if (labelCentralPointX < timeStringWidth / 2 + 10)
                        {
                            labelCentralPointX = timeStringWidth / 2 + 10;
                        }
                        Graphics.DrawText(ref dateText, labelCentralPointX + (int)OffsetImage.X, miTopBorderY - 30 + 4, true);
                    }

		            if(!mbDaylightExplorer)
                    {
                        int tomorrowStringWidth = BliXNA.StringWidth(ref ksTomorrow);
                        // Tomorrow is right-aligned against the right edge marker. If that puts it
                        // within 40 pixels of the image's right edge, or left of 34, it moves to
                        // 30 pixels inside the right edge.
                        int tomorrowX = (int)(savedSunPosX + halfSunWidthScaled - tomorrowStringWidth);
                        tomorrowX +=  (int)OffsetImage.X;
			            if(tomorrowX + tomorrowStringWidth > imageRightBoundary - 40 || tomorrowX < 34)
                            tomorrowX = imageRightBoundary - tomorrowStringWidth - 30;

                        int yesterdayStringWidth = BliXNA.StringWidth(ref ksYesterday);
                        // Yesterday starts 30 pixels right of the left edge marker and falls back
                        // to x 30 when it would pass mappingScale.X - 40. It is later clamped to
                        // 30 pixels inside the image's left edge.
                        int yesterdayX = (int)(savedSunPosX - halfSunWidthScaled) + 30;
                        if (yesterdayX + yesterdayStringWidth > mappingScale.X - 40)
                        {
                            yesterdayX = 30;
                        }

                        Graphics.DrawImage(ref offsetMarker, savedSunPosX + OffsetImage.X, miTopBorderY - 30 + 34);
                        int edgeMarkerX = (int)(savedSunPosX - halfSunWidthScaled + OffsetImage.X);
                        // The edge markers are drawn only when they fall inside the image's
                        // horizontal bounds; the centre marker is always drawn.
                        if(edgeMarkerX > imageLeftBoundary)
                        {
                            Graphics.DrawImage(ref offsetMarker,edgeMarkerX, miTopBorderY - 30 + 34);
                        }

                        edgeMarkerX = (int)(savedSunPosX + halfSunWidthScaled + OffsetImage.X);
                        if(edgeMarkerX < imageRightBoundary)
                        {
                            Graphics.DrawImage(ref offsetMarker, savedSunPosX + halfSunWidthScaled + OffsetImage.X, miTopBorderY - 30 + 34);
                        }

			            // Each day word is drawn only when it clears the date text, so neither
			            // overlaps it.
			            if(tomorrowX - tomorrowStringWidth/2 > labelCentralPointX + OffsetImage.X + timeStringWidth/2)
                        {
                            Graphics.DrawText(ref ksTomorrow, tomorrowX-30, miTopBorderY - 30 + 4);
                            if (tomorrowX < imageRightBoundary-10)
                            {
                                Graphics.DrawImage(ref arrowRight, tomorrowX + tomorrowStringWidth - 12, miTopBorderY - 30 + 14);
                            }
                        }

                        yesterdayX += (int)OffsetImage.X;
                        if (yesterdayX < imageLeftBoundary + 30)
                        {
                            yesterdayX = imageLeftBoundary + 30;
                        }

			            if(yesterdayX + yesterdayStringWidth < labelCentralPointX + (int)OffsetImage.X - timeStringWidth/2)
                        {
                            Graphics.DrawText(ref ksYesterday, yesterdayX, miTopBorderY - 30 + 4);
                            if (yesterdayX > imageLeftBoundary)
                            {
                                Graphics.DrawImage(ref arrowLeft, yesterdayX - 17, miTopBorderY - 30 + 14);
                            }
                        }

		                BliXNA.SetFont(fontStandard);
		            }
                }
	            else
                {
		            Graphics.Color(255, 255, 255);	
		            // Markers are placed every width / 24 pixels, moved by the scroll and wrapped
		            // into the window. Labels are |i - 12|, so 12 at the left edge, falling to 0
		            // at the middle and rising again. Markers left of the middle get a minus and
		            // those right of it a plus. Example: a 960-pixel window spaces them 40 apart,
		            // and i = 6 labels the marker at 240 (before scrolling) as 6 with a minus.
		            float hourSpacing = Graphics.Width()/24f;

                    int i;
		            for(i=0; i<24; i++)
		            {
                        float markerX = offsetWrap(i * hourSpacing); 

			            Graphics.DrawImage(ref offsetMarker,markerX, miTopBorderY-30 + 34);
                    }

                    int labelOffsetY;
		            // Windows 600 pixels wide or less use the tiny font, dropped 5 pixels.
		            if(Graphics.Width() > 600)
                    {
                        BliXNA.SetFont(fontStandard);
                        labelOffsetY = 0;
                    }
		            else
                    {
                        BliXNA.SetFont(fontTiny);
                        labelOffsetY = 5;
                    }

		            for(i=0; i<24; i++)
		            {
                        float markerX = offsetWrap(i * hourSpacing); 

			            String hourText = Math.Abs(i-12).ToString();
			            Graphics.DrawText(ref hourText, (int)markerX - 5, miTopBorderY-30 + labelOffsetY);
                    }

                    BliXNA.SetFont(fontTiny);
		            for(i=0; i<24; i++)
		            {
			            if(i < 12)
                        {
                            Graphics.DrawText(ref ksMinus, (int)offsetWrap((i * hourSpacing) - 11), miTopBorderY - 30 + 4);
			            
                        }
                        else if (i != 12)
                        {
				            Graphics.DrawText(ref ksPlus, (int)offsetWrap((i * hourSpacing) - 14), miTopBorderY - 30 + 4);
			            }
                    }
	            }
            }

            // Hover, drag, labels and bar run only outside create mode and while focused.
            // Screensaver mode skips the hover and drag part but still draws the bar and labels.
            if (Mode != modes.createLocation && mbInFocus)
            {
                if (ScreensaverMode != ScreensaverModes.screensaver)
                {
                    Graphics.SetColor(Color.White);
                    if (mbMouseDragging)
                    {
                        Graphics.DrawLine(0, Graphics.Height() - miBottomBorderY, Graphics.Width(), Graphics.Height() - miBottomBorderY);
                    }

                    // Snapshot for the change test in the status text block below.
                    gmMouseOverLocationCache = gmMouseOverLocation;
                    Boolean isOnBar = findInMyLocations(gmMouseOverLocation);

                    // Holding the button over a city not yet on the bar starts a drag after more
                    // than kiMouseDown frames. Cities already on the bar cannot be dragged this
                    // way.
                    if (gmMouseOverLocation != null && !isOnBar && Mode == modes.edit)
                    {
                        if (mbMouseDown)
                        {
                            mouseDownCount++;
                        }
                        if (mouseDownCount > kiMouseDown)
                        {
                            mbMouseDragging = true;
                            Mode = modes.edit;
                        }
                    }

                    // Press edge (down now, up last frame): remember the city and where the press
                    // began.
                    if (mbMouseDown && !mbMouseDownCache && !isOnBar)
                    {
                        if (gmMouseOverLocation != null)
                        {
                            gmClickLocation = gmMouseOverLocation;
                            gvInitialMousePosition = new Vector2(ptCursor.X, ptCursor.Y);
                        }
                    }

                    if (gmClickLocation != null && !mbMouseDragging)
                    {
                        // Moving more than 40 pixels from the press point starts the drag sooner
                        // than the hold count would, and makes the pressed city the dragged one.
                        if (Vector2.Distance(gvInitialMousePosition, cursorPosition) > 40)
                        {
                            mbMouseDragging = true;
                            gmMouseOverLocationList.Add(gmClickLocation);
                            gmMouseOverLocation = gmClickLocation;
                        }
                    }

                    mbMouseDownCache = mbMouseDown;

                    // The hover test is frozen during a context menu, a drag or a stacked-label
                    // pick, so the current labels stay. Otherwise every city gets its
                    // DistanceFromPointer in degrees, and those within one degree of the pointer
                    // on both axes are listed. Example: a pointer at (10.4, 51.2) and a city at
                    // (10.0, 51.5) differ by (0.4, -0.3), so the city is listed at distance 0.5.
                    if (!inContextMenu && !mbMouseDragging && !mbSelectFromMultipleLocations)
                    {
                        World.ResetAllCities();
                        gmMouseOverLocation = null;
                        gmMouseOverLocationList.Clear();

                        // The test runs only inside the window and while the view is not
                        // scrolling.
                        if (ptCursor.X >= 0 && ptCursor.X < Graphics.Width() && !mbCentreMoving && ptCursor.Y >= 0 && ptCursor.Y < Graphics.Height())
                        {
                            cursorPosition -= OffsetImage;
                            Vector2 point = ScreenSpaceToGPS(cursorPosition);
                            int rad = 1;

                            Vector2 difference = Vector2.Zero;

                            foreach (KeyValuePair<string, Country> countryEntry in World.Countries)
                            {
                                Country country = countryEntry.Value;

                                foreach (Country.Location location in country.Locations)
                                {
                                    difference = point - location.Position;
                                    location.DistanceFromPointer = (float)Math.Sqrt(difference.X * difference.X + difference.Y * difference.Y);
                                    if (difference.X > -rad && difference.X < rad && difference.Y > -rad && difference.Y < rad)
                                    {
                                        gmMouseOverLocationList.Add(location);
                                    }
                                }
                            }

                            if (gmMouseOverLocationList.Count > 0)
                            {
                                gmMouseOverLocation = gmMouseOverLocationList[0];
                            }
                        }
                    }

                    // In edit mode the status line names the next action. It is updated only when
                    // the hovered city changes, or while a stacked pick is pending.
                    if (Mode == modes.edit)
                    {
                        if (mbSelectFromMultipleLocations)
                        {
                            ((MainForm)parentForm).StatusLabel.Text = ksStatusLocationActions;
                        }
                        else if (gmMouseOverLocation != gmMouseOverLocationCache)
                        {
                            if (gmMouseOverLocation != null)
                            {
                                if (gmMouseOverLocationList.Count > 1)
                                {
                                    ((MainForm)parentForm).StatusLabel.Text = ksStatusMultipleLocations;
                                }
                                else
                                {
                                    ((MainForm)parentForm).StatusLabel.Text = ksStatusLocationActions;
                                }
                            }
                            else
                            {
                                ((MainForm)parentForm).StatusLabel.Text = "";
                            }
                        }
                    }
                }
                BliXNA.SetFont(fontStandard);
                // The bar and pins are drawn before the labels, so the labels appear on top.
                drawUserLocations(date);

                // Adds a label for each hovered city that lacks one. The first label becomes
                // mLabel, which follows the pointer, centred, while dragging.
                if (gmMouseOverLocationList.Count > 0 || mbMouseDragging)
                {
                    gmMouseOverLocation.PointerIsOver = true;
                    for (int i = 0; i < gmMouseOverLocationList.Count; i++)
                    {
                        Boolean locationFound = false;
                        for (int j = 0; j < mLabelList.Count; j++)
                        {
                            if (mLabelList[j].Location == gmMouseOverLocationList[i])
                            {
                                locationFound = true;
                            }
                        }

                        if (!locationFound)
                        {
                            mLabelList.Add(new Label(gmMouseOverLocationList[i]));
                        }
                    }
                    mLabel = mLabelList[0];

                    if (mbMouseDragging)
                    {
                        if (((MainForm)parentForm).StatusLabel.Text == "")
                        {
                            ((MainForm)parentForm).StatusLabel.Text = ksStatusDragToBar;
                        }
                        mLabel.Position = new Vector2(ptCursor.X, ptCursor.Y);
                        mLabel.Centred = true;
                        mLabel.Dragging = true;
                    }
                    else
                    {
                        mLabel.Centred = false;
                    }
                }
                else if (mLabel != null)
                {
                    // When dragging stops and nothing is hovered, the label snaps back and stays
                    // in mLabelSnapping until its animation ends.
                    if (mbMouseDragging != mbMouseDraggingCache)
                    {
                        if (!mbMouseDragging)
                        {
                            mLabel.SnapBack();
                            mLabelSnapping = mLabel;
                            mbSelectFromMultipleLocations = false;
                        }
                    }
                }
                mbMouseDraggingCache = mbMouseDragging;

                // Removes labels whose city is no longer hovered and, during a drag, every label
                // except the dragged one. The index advances only when nothing was removed,
                // because RemoveAt shifts the next item into the same position.
                int labelIndex = 0;
                while (labelIndex < mLabelList.Count)
                {
                    Boolean removeItem = true;

                    for (int j = 0; j < gmMouseOverLocationList.Count; j++)
                    {
                        if (gmMouseOverLocationList[j] == mLabelList[labelIndex].Location)
                        {
                            removeItem = false;
                        }
                    }

                    if (mbMouseDragging && mLabelList[labelIndex] != mLabel)
                    {
                        removeItem = true;
                    }
                    
                    if (removeItem)
                    {
                        mLabelList.RemoveAt(labelIndex);
                    }
                    else
                    {
                        labelIndex++;
                    }
                }

                if (mLabelList.Count > 0)
                {
                    // Stacked labels are each placed 35 pixels below the previous one, starting
                    // from the first label's Y. A press while they are shown arms the pick that
                    // the next OnMouseDown completes.
                    if (mLabelList.Count > 1 && !mbMouseDragging)
                    {
                        int labelOffset = 0;
                        Boolean first = true;
                        float firstY = 0;
                        foreach (Label label in mLabelList)
                        {
                            if (first)
                            {
                                firstY = label.Position.Y;
                                first = false;
                            }

                            Vector2 labelPosition = label.Position;
                            labelPosition.Y = firstY + labelOffset;
                            label.Position = labelPosition;
                            labelOffset += 35;
                        }

                        if (mbMouseDown)
                        {
                            mbSelectFromMultipleLocations = true;
                        }
                    }

                    // The last label whose Draw returns true becomes mLabelSelected for
                    // OnMouseDown.
                    mLabelSelected = null;
                    foreach (Label label in mLabelList)
                    {
                        Boolean result = label.Draw(mbSelectFromMultipleLocations);
                        if (result)
                        {
                            mLabelSelected = label;
                        }
                    }
                }

                // Keeps drawing the snapping label until it reports that it has finished, then
                // forgets it and clears the hover.
                if (mLabelSnapping != null)
                {
                    if (!mLabelSnapping.SnappingBack)
                    {
                        mLabelSnapping = null;
                        gmMouseOverLocation = null;
                    }
                    else
                    {
                        mLabelSnapping.Draw(false);
                    }
                }
            }

            // Status help for bar buttons when not dragging: the remove text over a close box, the
            // options text over the rest of a button, and a clear on the frame the pointer leaves.
            if (!mbMouseDragging)
            {
                Boolean locationFound = false;
                Boolean closeButtonFound = false;
                for (int i = 0; i < kiMaxLocations; i++)
                {
                    if (maLocations[i] != null)
                    {
                        if (maLocations[i].CursorOverLocation)
                        {
                            if (maLocations[i].CursorOverClose)
                            {
                                closeButtonFound = true;
                                break;
                            }
                            {
                                locationFound = true;
                                break;
                            }
                        }
                    }
                }

                if (closeButtonFound)
                {
                    ((MainForm)parentForm).StatusLabel.Text = ksStatusButtonRemove;
                }

                if (locationFound)
                {
                    ((MainForm)parentForm).StatusLabel.Text = ksStatusButtonOptions;
                }

                if (!locationFound && locationFound != overButtonCache)
                {
                    ((MainForm)parentForm).StatusLabel.Text = "";
                }

                overButtonCache = locationFound;
            }

            Graphics.SetColor(Color.White);
            Graphics.SetBlend(Graphics.BlendModes.Alpha);

            if (ScreensaverMode == ScreensaverModes.screensaver)
            {
                Graphics.DrawImage(ref quavoLioLogoSmall, 20, miTopBorderY + 20);
            }

            // Changing to any style other than NaturalColor starts the preview counter at 1;
            // switching back to NaturalColor clears it.
            if (style == styles.NaturalColor)
            {
                miStyleChangeCount = 0;
            }
            else
            {
                if (styleCache != style)
                {
                    miStyleChangeCount = 1;
                }
            }

            styleCache = style;

            // The message is drawn eight times in black at one-pixel offsets to form an outline,
            // then once in white. When the counter reaches kiStyleChangeTimeOut, the style reverts
            // to NaturalColor and the cache is updated, so the revert is not seen as a new change.
            if (miStyleChangeCount > 0)
            {
                BliXNA.SetFont(fontSmall);
                Graphics.SetColor(Color.Black);
                Graphics.SetAlpha(0.5f);
                int labelCentralPointX = Graphics.Width() / 2;
                int labelCentralPointY = (Graphics.Height() - miBottomBorderY - miTopBorderY) / 2 + miTopBorderY;
                int strWidth = BliXNA.StringWidth(ref ksStylePreview);
                Graphics.DrawRoundedRect(labelCentralPointX - strWidth / 2 - 5, labelCentralPointY - 10, strWidth + 10, 20, 5, true);
                Graphics.SetAlpha(0.3f);
                Graphics.DrawText(ref ksStylePreview, labelCentralPointX + 1, labelCentralPointY, true, true);
                Graphics.DrawText(ref ksStylePreview, labelCentralPointX - 1, labelCentralPointY, true, true);
                Graphics.DrawText(ref ksStylePreview, labelCentralPointX, labelCentralPointY + 1, true, true);
                Graphics.DrawText(ref ksStylePreview, labelCentralPointX, labelCentralPointY - 1, true, true);
                Graphics.DrawText(ref ksStylePreview, labelCentralPointX + 1, labelCentralPointY - 1, true, true);
                Graphics.DrawText(ref ksStylePreview, labelCentralPointX + 1, labelCentralPointY + 1, true, true);
                Graphics.DrawText(ref ksStylePreview, labelCentralPointX - 1, labelCentralPointY - 1, true, true);
                Graphics.DrawText(ref ksStylePreview, labelCentralPointX - 1, labelCentralPointY + 1, true, true);
                Graphics.SetColor(Color.White);
                Graphics.DrawText(ref ksStylePreview, labelCentralPointX, labelCentralPointY, true, true);
                BliXNA.SetFont(fontStandard);
                miStyleChangeCount++;
                if (miStyleChangeCount == kiStyleChangeTimeOut)
                {
                    style = styles.NaturalColor;
                    miStyleChangeCount = 0;
                    styleCache = style;
                }
            }

            // Screensaver texts: a pester message cycles through pesterText with its alpha driven
            // by pesterCount, and the website and the remaining trial days are drawn on every
            // frame.
            if (ScreensaverMode == ScreensaverModes.screensaver)
            {
                if (pesterCount == 0)
                {
                    pesterChoice++;
                    if (pesterChoice == pesterText.Length)
                    {
                        pesterChoice = 0;
                    }
                }

                if (pesterCount > kiPesterOffCount)
                {
                    // Alpha by count: 0 up to 200, rising from 201 to 219, 1 up to 780, and
                    // falling from 781 to 800.
                    float alpha = 0;
                    if (pesterCount < kiStyleChangeTimeOut)
                    {
                        if (pesterCount < kiPesterOffCount + 20)
                        {
                            alpha = (pesterCount - kiPesterOffCount) / 20f;
                        }
                        else
                        {
                            alpha = 1;
                        }
                    }
                    else if (pesterCount > kiMaxPesterCount - 20)
                    {
                        alpha = 1 - (pesterCount - (kiMaxPesterCount - 20)) / 20f;
                    }
                    else
                    {
                        alpha = 1;
                    }
                    Graphics.SetColor(Color.White);
                    Graphics.SetAlpha(alpha);

                    String text = pesterText[pesterChoice];
                    Graphics.DrawText(ref text, Graphics.Width() / 2, Graphics.Height() - miBottomBorderY - 70, true);
                }
                pesterCount++;
                if (pesterCount > kiMaxPesterCount)
                {
                    pesterCount = 0;
                }

                Graphics.SetAlpha(1f);
                Graphics.DrawText(ref ksWebsite, Graphics.Width() - 240, miTopBorderY + 20);

                String daysRemainText = "Trial Period Remaining: " + trialTimeRemaining.Days + " Days";
                Graphics.DrawText(ref daysRemainText, Graphics.Width() / 2, miTopBorderY + 20, true);
            }
        }

        /// <summary>
        /// Uses reference comparison, so a different Location object for the same city is not
        /// matched.
        /// </summary>
        Boolean findInMyLocations(Country.Location location)
        {
            Boolean found = false;
            for (int i = 0; i < kiMaxLocations; i++)
            {
                if (maLocations[i] != null)
                {
                    if (maLocations[i].Location == location)
                    {
                        found = true;
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Puts gmMouseOverLocation into the first empty slot; once no slot is left empty, the add
        /// menus are disabled.
        /// </summary>
        public void AddLocationUnderMouseToMyLocations()
        {
            for (int i = 0; i < kiMaxLocations; i++)
            {
                if (maLocations[i] == null)
                {
                    maLocations[i] = new MyLocation(gmMouseOverLocation);
                    break;
                }
            }

            if (MyLocationsFull())
            {
                ((MainForm)parentForm).AddLocationToolStripMenuItem.Enabled = false;
                ((MainForm)parentForm).AddToMyLocationsToolStripMenuItem.Enabled = false;
            }
        }

        /// <summary>
        /// Clears the slot holding gmSelectedLocation; if the view was centred on it, the view
        /// animates to the current slot. Both add menus are re-enabled even when nothing was
        /// removed.
        /// </summary>
        public void RemoveSelectedLocationFromMyLocations()
        {
            for (int i = 0; i < kiMaxLocations; i++)
            {
                if (maLocations[i] != null)
                {
                    if (maLocations[i].Location == gmSelectedLocation)
                    {
                        maLocations[i] = null;
                        if (viewCentredOnIndex == i)
                        {
                            viewCentredOnIndex = currentLocationIndex;
                            centreView(viewCentredOnIndex);
                        }

                        break;
                    }
                }
            }

            ((MainForm)parentForm).AddLocationToolStripMenuItem.Enabled = true;
            ((MainForm)parentForm).AddToMyLocationsToolStripMenuItem.Enabled = true;
        }

        /// <summary>
        /// Applies the scroll and wraps once into the window width, which assumes the scroll is
        /// less than one width. Example: width 960, x 900 and scroll 200 give 1100, wrapped to 140.
        /// </summary>
        private float offsetWrap(float x)
        {
            x += ViewOffsetScaled;

            if(x < 0)
            {
                x += Graphics.Width();
            }

            if (x > Graphics.Width())
            {
                x -= Graphics.Width();
            }

            return x;
        }

        /// <summary>
        /// Writes the display settings and the centred slot as bytes, then a short count of user
        /// locations, each as a name, three floats (X, Y, UTC offset) and a DST rule byte (255 for
        /// none). Next comes the current slot byte, then four slots, each either an empty string or
        /// a country name followed by location index, overlay and DST bytes. loadData reads the
        /// same order, so the two must change together. The byte casts keep only the low 8 bits, so
        /// indexes above 255 do not read back.
        /// </summary>
        public void saveData()
        {
            if (ScreensaverMode == ScreensaverModes.screensaver)
            {
                return;
            }

            // FileMode.Create overwrites any existing file in the user's local application data
            // folder.
            TStream fos = new TStream(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WorldClockData.dat"), FileMode.Create, FileAccess.Write);

            if (fos != null)
            {
                SaveIcon.Activate();

                BliXNA.WriteByte(fos, (byte)style);
                BliXNA.WriteByte(fos, (byte)centreOption);
                BliXNA.WriteByte(fos, Convert.ToByte(mbDisplayCities));
                BliXNA.WriteByte(fos, Convert.ToByte(mbDisplayBorders));
                BliXNA.WriteByte(fos, Convert.ToByte(mb24Hour));
                BliXNA.WriteByte(fos, Convert.ToByte(mbStretchToFit));
                BliXNA.WriteByte(fos, (byte)topBarOption);
                BliXNA.WriteByte(fos, (byte)viewCentredOnIndex);

                // User locations are written before the bar, so loadData recreates them before any
                // bar slot refers to them by country name and index.
                Country userLocations = World.FindCountryFromName(msUserLocations);
                if (userLocations == null)
                {
                    BliXNA.WriteShort(fos, 0);
                }
                else
                {
                    int count = userLocations.Locations.Count;
                    BliXNA.WriteShort(fos, count);
                    for (int i = 0; i < count; i++)
                    {
                        BliXNA.WriteString(fos, userLocations.Locations[i].LocationName);
                        BliXNA.WriteFloat(fos, userLocations.Locations[i].Position.X);
                        BliXNA.WriteFloat(fos, userLocations.Locations[i].Position.Y);
                        BliXNA.WriteFloat(fos, userLocations.Locations[i].UTCoffset);

                        if (userLocations.Locations[i].DSTexists)
                        {
                            BliXNA.WriteByte(fos, (byte)DaylightSaving.GetIndex(userLocations.Locations[i].DSTRule));
                        }
                        else
                        {
                            BliXNA.WriteByte(fos, 255);
                        }
                    }
                }

                BliXNA.WriteByte(fos, (byte)currentLocationIndex);
                for (int index = 0; index < kiMaxLocations; index++)
                {
                    if (maLocations[index] == null)
                    {
                        BliXNA.WriteString(fos, "");
                    }
                    else
                    {
                        BliXNA.WriteString(fos, maLocations[index].Location.Country.Name);
                        BliXNA.WriteByte(fos, (byte)maLocations[index].Location.Index);
                        BliXNA.WriteByte(fos, Convert.ToByte(maLocations[index].TimeOverlay));
                        BliXNA.WriteByte(fos, (byte)maLocations[index].DSTOption);
                    }
                }

                fos.Close();
            }
        }

        /// <summary>
        /// With no file, it flags first play, opens the install page and leaves the defaults.
        /// Otherwise it reads the saveData layout; the style byte is read and discarded, so every
        /// start shows NaturalColor. User locations are recreated in saved order before the bar is
        /// read, and the add menus are disabled if all four slots come back filled.
        /// </summary>
        void loadData()
        {
            String path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WorldClockData.dat");

            if (!File.Exists(path))
            {
                mbFirstPlay = true;
                Process.Start(new ProcessStartInfo("www.timezones.example/instyes.html") { WindowStyle = ProcessWindowStyle.Minimized });
                return;
            }

            TStream fis = new TStream(path, FileMode.Open, FileAccess.Read);

            if (fis != null)
            {
                mbConfigFileLoaded = true;
                BliXNA.ReadByte(fis);
                style = styles.NaturalColor;
                centreOption = (centreOptions)BliXNA.ReadByte(fis);

                mbDisplayCities = Convert.ToBoolean(BliXNA.ReadByte(fis));
                mbDisplayBorders = Convert.ToBoolean(BliXNA.ReadByte(fis));
                mb24Hour = Convert.ToBoolean(BliXNA.ReadByte(fis));
                mbStretchToFit = Convert.ToBoolean(BliXNA.ReadByte(fis));
                topBarOption = (topBarOptions)BliXNA.ReadByte(fis);
                viewCentredOnIndex = BliXNA.ReadByte(fis);

                int count = BliXNA.ReadShort(fis);
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        String name = BliXNA.ReadString(fis);
                        float longitude = BliXNA.ReadFloat(fis);
                        float latitude = BliXNA.ReadFloat(fis);
                        float utcOffset = BliXNA.ReadFloat(fis);
                        int dstRuleIndex = BliXNA.ReadByte(fis);
                        DaylightSaving dstRule = null;
                        // 255 marks no DST rule; any other value indexes DaylightSaving.Rules.
                        if (dstRuleIndex != 255)
                        {
                            dstRule = DaylightSaving.Rules[dstRuleIndex];
                        }

                        CreateUserLocation(name, longitude, latitude, utcOffset, dstRule);
                    }
                }

                currentLocationIndex = BliXNA.ReadByte(fis);
                for (int index = 0; index < kiMaxLocations; index++)
                {
                    String countryName = BliXNA.ReadString(fis);
                    if (countryName == "")
                    {
                        maLocations[index] = null;
                    }
                    else
                    {
                        Country country = World.FindCountryFromName(countryName);
                        int locationIndex = BliXNA.ReadByte(fis);
                        // In screensaver mode with isTrial set, every slot after the first gets a
                        // city from a random country. The saved index, overlay and DST bytes are
                        // still read, so the stream stays aligned for the next slot.
                        bool readTrialData = (isTrial && ScreensaverMode == ScreensaverModes.screensaver && index > 0);

                        if (readTrialData)
                        {
                            Country randomCountry = World.GetRandomCountry();
                            if (randomCountry.Locations.Count > 1)
                            {
                                int secondaryIndex = BliXNA.Rand(randomCountry.Locations.Count - 1);
                                maLocations[index] = new MyLocation(randomCountry.Locations[secondaryIndex]);
                            }
                            else
                            {
                                maLocations[index] = new MyLocation(randomCountry.Locations[0]);
                            }
                        }
                        else
                        {
                            // The saved country must still exist under its name and hold the saved
                            // index.
                            maLocations[index] = new MyLocation(country.Locations[locationIndex]);
                        }

                        maLocations[index].TimeOverlay = Convert.ToBoolean(BliXNA.ReadByte(fis));

                        if (readTrialData)
                        {
                            BliXNA.ReadByte(fis);
                        }
                        else
                        {
                            maLocations[index].DSTOption = (dstOptions)BliXNA.ReadByte(fis);
                        }
                    }
                }

                if (MyLocationsFull())
                {
                    ((MainForm)parentForm).AddLocationToolStripMenuItem.Enabled = false;
                    ((MainForm)parentForm).AddToMyLocationsToolStripMenuItem.Enabled = false;
                }

                fis.Close();
            }
        }

        /// <summary>
        /// Lays out and draws the bar once per frame, and records which button or gap the pointer
        /// is over for OnMouseUp. The do/while(false) wrapper runs its body exactly once.
        /// </summary>
        private void drawUserLocations(DateTime date)
        {
            mbPointerOverButtonCache = mbPointerOverButton;
            mbPointerOverButton = false;

            miInsertCursorOverButtonIndex = -1;
            miInsertClosestIndexOnLeft = -1;
            miInsertClosestIndexOnRight = -1;

            int i, j;

            //	define here the bar of user defined locations
            do
            {
                int filledCount = 0;
                for (i = 0; i < maLocations.Length; i++)
                {
                    if (maLocations[i] != null)
                    {
                        filledCount++;
                    }
                }
                // Buttons are spaced width / filled count apart, at least 100, and centred as a
                // group. Example: an 800-pixel window with three filled slots gives a spacing of
                // 266 (integer division) and X positions 134, 400 and 666. At least one slot must
                // be filled, or the integer division throws.
                float centre = Graphics.Width() / 2;
                float space = Graphics.Width() / filledCount;
                if (space < kiLocationSpacingMin)
                {
                    space = kiLocationSpacingMin;
                }
                if (filledCount != 1)
                {
                    centre -= space * ((filledCount - 1) * 0.5f);
                }
                String text;
                int strWidth;


                if (maLocationsSorted == null || maLocationsSorted.Length != filledCount)
                {
                    maLocationsSorted = new MyLocation[filledCount];
                }

                Graphics.SetAlpha(1);
                Graphics.Color(Color.White);

                j = 0;
                // Pins are drawn only between the bands, with the slot index as the frame. Every
                // filled slot's window X is stored in PixelX for sorting and for the drop targets.
                for (i = 0; i < maLocations.Length; i++)
                {
	            	if (maLocations[i] != null)
                    {
                        maLocationsSorted[j++] = maLocations[i];
                        Vector2 pinPosition;
                        pinPosition = GPStoScreenSpace(maLocations[i].Location.Position, false, false);
                        pinPosition = ScreenSpaceToWindow(pinPosition, true);
                        if (pinPosition.Y + OffsetImage.Y > miTopBorderY && pinPosition.Y + OffsetImage.Y < Graphics.Height() - miBottomBorderY)
                        {
                            Graphics.DrawImage(ref pinImage, pinPosition + OffsetImage, i);
                        }

                        maLocations[i].Location.PixelX = pinPosition.X;
                    }
                }

                if (!mbDaylightExplorer)
                {
                    // Sorting by window X puts the bar in the same left-to-right order as the pins
                    // after any scroll and wrap.
                    Array.Sort<MyLocation>(maLocationsSorted, delegate(MyLocation c1, MyLocation c2) {
                        return c1.Location.PixelX.CompareTo(c2.Location.PixelX); 
                    });

                    for (i = 0; i < kiMaxLocations; i++)
                    {
                        resetRect(ref overlayRectangles[i]);
                    }

                    // Time overlays sit 8 pixels right of and 3 below the pin. They are 101 pixels
                    // wide for the current slot, which shows seconds, and 68 for the others, and
                    // are pushed left when they would run past the window's right edge less
                    // kiMouseDown.
                    for (i = 0; i < maLocationsSorted.Length; i++)
                    {
                        j = Array.IndexOf<MyLocation>(maLocations, maLocationsSorted[i]);

                        if (maLocations[j].TimeOverlay)
                        {
                            Vector2 overlayPosition = GPStoScreenSpace(maLocationsSorted[i].Location.Position, false, false);
                            overlayPosition = ScreenSpaceToWindow(overlayPosition, true);
                            overlayPosition += OffsetImage;
                            overlayPosition.X += 8;
                            overlayPosition.Y += 3;
                            int width;
                            if (j == currentLocationIndex)
                            {
                                width = 101;
                            }
                            else
                            {
                                width = 68;
                            }

                            if (overlayPosition.X > Graphics.Width() - width - kiMouseDown)
                            {
                                overlayPosition.X = Graphics.Width() - width - kiMouseDown;
                            }
                            overlayRectangles[j].X = (int)(overlayPosition.X) - 7;
                            overlayRectangles[j].Y = (int)overlayPosition.Y + 3 - 12;
                            overlayRectangles[j].Width = width;
                            overlayRectangles[j].Height = 34;
                        }
                    }

                    for (i = 0; i < maLocationsSorted.Length; i++)
                    {
                        j = Array.IndexOf<MyLocation>(maLocations, maLocationsSorted[i]);
                        maLocations[j].X = (int)(centre + i * space);

                        if (j == currentLocationIndex)
                        {
                            // The current slot shows the machine clock with seconds, so the
                            // machine's local time is taken as the current location's time.
                            if (mb24Hour)
                            {
                                DateTime currTime = DateTime.Now;
                                text = currTime.ToString("HH:mm:ss");
                                strWidth = 88;
                            }
                            else
                            {
                                DateTime currTime = DateTime.Now;
                                text = currTime.ToString("h:mm:ss tt");

                                strWidth = BliXNA.StringWidth(ref text) + 14;
                            }
                        }
                        else
                        {
                            // Other slots remove the current slot's total offset from now and add
                            // their own. Example: current UTC+1 with DST on (120 minutes) and
                            // another slot at UTC-5 without DST (-300) give, at 14:00, 14:00 - 120
                            // - 300 minutes = 07:00.
                            int currentOffsetMinutes;
                            currentOffsetMinutes = GetDSToffsetInMinutes(currentLocationIndex, date);
                            currentOffsetMinutes += (int)(maLocations[currentLocationIndex].Location.UTCoffset * 60);

                            int otherOffsetMinutes;
                            otherOffsetMinutes = GetDSToffsetInMinutes(j, date);
                            otherOffsetMinutes += (int)(maLocationsSorted[i].Location.UTCoffset * 60);

                            DateTime otherTime = DateTime.Now.AddMinutes(-currentOffsetMinutes);
                            otherTime = otherTime.AddMinutes(otherOffsetMinutes);

                            // In 24-hour mode the widths are fixed (88 for the current slot, 60
                            // for the others); in 12-hour mode the text is measured and 14 is
                            // added.
                            if (mb24Hour)
                            {
                                text = otherTime.ToString("HH:mm");
                                strWidth = 60;
                            }
                            else
                            {
                                text = otherTime.ToString("h:mm tt");

                                strWidth = BliXNA.StringWidth(ref text) + 14;
                            }
                        }

                        bool pointerOverButton;
                        // The button width is the spacing less 20. The out flag marks the slot the
                        // pointer is over, for replace drops in OnMouseUp.
                        maLocationsSorted[i].Draw(Mode == modes.edit, j == currentLocationIndex, ptCursor, j, text, (int)space - 20, strWidth, out pointerOverButton);
                        if (pointerOverButton)
                        {
                            miInsertCursorOverButtonIndex = j;
                        }
                    }

                    // Dragging over the bar with room left, and not over a button, finds the
                    // nearest entries to the right and left of the dragged city's window X and
                    // draws insert lines beside their extents. With a full bar, only a drop onto a
                    // button (replace) is offered.
                    if (mbMouseDragging)
                    {
                        if (ptCursor.Y > Graphics.Height() - miBottomBorderY)
                        {
                            if (filledCount < kiMaxLocations)
                            {
                                if (miInsertCursorOverButtonIndex == -1)
                                {
                                    float distanceRight = Graphics.Width();
                                    float distanceLeft = Graphics.Width();

                                    Vector2 draggedPosition = GPStoScreenSpace(gmMouseOverLocation.Position, false, false);
                                    draggedPosition = ScreenSpaceToWindow(draggedPosition, true);
                                    float draggedX = draggedPosition.X;

                                    for (i = 0; i < maLocationsSorted.Length; i++)
                                    {
                                        float tmpX = maLocationsSorted[i].Location.PixelX - draggedX;
                                        if (tmpX < distanceRight && tmpX >= 0)
                                        {
                                            distanceRight = tmpX;
                                            miInsertClosestIndexOnRight = i;
                                        }

                                        tmpX = draggedX - maLocationsSorted[i].Location.PixelX;
                                        if (tmpX < distanceLeft && tmpX >= 0)
                                        {
                                            distanceLeft = tmpX;
                                            miInsertClosestIndexOnLeft = i;
                                        }

                                    }

                                    if (miInsertClosestIndexOnLeft != -1)
                                    {
                                        Graphics.DrawImage(ref insertLine, maLocationsSorted[miInsertClosestIndexOnLeft].RightExtent + 6, Graphics.Height() - miBottomBorderY + 26);
                                    }
                                    if (miInsertClosestIndexOnRight != -1)
                                    {
                                        Graphics.SetRotation(180);
                                        Graphics.DrawImage(ref insertLine, maLocationsSorted[miInsertClosestIndexOnRight].LeftExtent - 6, Graphics.Height() - miBottomBorderY + 26);
                                        Graphics.SetRotation(0);
                                    }
                                    ((MainForm)parentForm).StatusLabel.Text = ksStatusDropAdd;
                                }
                                else
                                {
                                    ((MainForm)parentForm).StatusLabel.Text = ksStatusDropReplace;
                                }
                            }
                            else
                            {
                                if (miInsertCursorOverButtonIndex == -1)
                                {
                                    ((MainForm)parentForm).StatusLabel.Text = ksStatusDragBarFull;
                                }
                                else
                                {
                                    ((MainForm)parentForm).StatusLabel.Text = ksStatusDropReplace;
                                }
                            }
                        }
                        else
                        {
                            ((MainForm)parentForm).StatusLabel.Text = ksStatusDragToBar;
                        }
                    }
                }
            } while (false);
        }

        /// <summary>
        /// Default uses the location's own rule; On forces one hour in either hemisphere; Off
        /// gives zero. The result is whole hours in minutes, so fractional offsets
        /// are cut.
        /// </summary>
        public int GetDSToffsetInMinutes(int index, DateTime date)
        {
            float daylightSavingsOffset = 0;
	        switch(maLocations[index].DSTOption) 
            {
		        case dstOptions.Default:
                daylightSavingsOffset = maLocations[index].Location.DSToffset(date);
                break;
		        case dstOptions.On:
		            daylightSavingsOffset = 1;
		            break;
                case dstOptions.Off:
                    break;
	        }

	        return (int)(daylightSavingsOffset) * 60;
        }

        /// <summary>
        /// Parks a rectangle above the window with zero size, meaning there is no overlay for that
        /// slot.
        /// </summary>
        public static void resetRect(ref Rectangle rect)
        {
            rect.X = 0;
            rect.Y = -10;
            rect.Width = 0;
            rect.Height = 0;
        }

        private void centreView(int index)
        {
            centreView(index, true);
        }

        /// <summary>
        /// With transition, the scroll animates from its current value to the slot's centring
        /// offset; without it, the scroll jumps there. Either way the slot becomes the centred one
        /// and the centre option becomes Location.
        /// </summary>
        private void centreView(int index, bool transition)
        {
            miViewMoveCount = 0;
            
            if(transition)
            {
                mbCentreMoving = true;
                mfViewOffsetFrom = mfViewOffset;
                mfViewOffsetTo = ViewOffset(maLocations[index].Location.Position.X);
            }
            else
            {
                mfViewOffset = ViewOffset(maLocations[index].Location.Position.X);
            }
		    viewCentredOnIndex = index;
            centreOption = centreOptions.Location;
        }

        /// <summary>
        /// Always animates. If gmSelectedLocation is not on the bar, the view still moves but
        /// viewCentredOnIndex keeps its old slot.
        /// </summary>
        public void CentreViewOnSelectedLocation()
        {
            miViewMoveCount = 0;
            mbCentreMoving = true;
            mfViewOffsetFrom = mfViewOffset;
            mfViewOffsetTo = ViewOffset(gmSelectedLocation.Position.X);
            for (int i = 0; i < maLocations.Length; i++)
            {
                if (maLocations[i] != null)
                {
                    if (maLocations[i].Location == gmSelectedLocation)
                    {
                        viewCentredOnIndex = i;
                        break;
                    }
                }
            }
            centreOption = centreOptions.Location;
        }

        /// <summary>
        /// True only when all four slots are filled, wherever the gaps were.
        /// </summary>
        public Boolean MyLocationsFull()
        {
            int count = 0;
            for (int i = 0; i < kiMaxLocations; i++)
            {
                if (maLocations[i] != null)
                {
                    count++;
                }
            }

            return (count == kiMaxLocations);
        }

        /// <summary>
        /// The User Locations country is created and added to World.Countries on first use. The
        /// name passes through BliXNA.RemoveInvalidChars before it is stored.
        /// </summary>
        public void CreateUserLocation(String name, float x, float y, float utcOffset, DaylightSaving dst)
        {
            if (customLocations == null)
            {
                customLocations = new Country(msUserLocations, "");
                World.Countries.Add(msUserLocations, customLocations);
            }

            name = BliXNA.RemoveInvalidChars(name);
            
            customLocations.AddLocation(x, y, name, utcOffset, dst);
        }

        /// <summary>
        /// fromMain takes the key from saCountryListMain, otherwise from countryNames; the key then
        /// indexes World.Countries.
        /// </summary>
        Country getCountryFromIndex(int index, Boolean fromMain)
        {
            String key;
            if (fromMain)
            {
                key = saCountryListMain[index];
            }
            else
            {
                key = countryNames[index];
            }
            return World.Countries[key];
        }

        /// <summary>
        /// Deletes user locations by list index, walking selectedIndices from the end, so with
        /// ascending indices a removal does not shift entries still to come. A deleted city on the
        /// bar clears its slot. If it is the current slot, a warning is shown and the method stops,
        /// keeping deletions already made. When the last user location goes, the country is removed
        /// and customLocations is reset.
        /// </summary>
        public void DeleteLocations(int[] selectedIndices)
        {
            int barIndex = -1;

            Country country = World.FindCountryFromName(msUserLocations);

            for (int i = selectedIndices.Length - 1; i >= 0; i--)
            {
                int j = selectedIndices[i];

                for (int k = 0; k < maLocations.Length; k++)
                {
                    if (maLocations[k] != null)
                    {
                        if (country.Locations[j] == maLocations[k].Location)
                        {
                            barIndex = k;
                            break;
                        }
                    }
                }

                if (barIndex > -1)
                {
                    if (barIndex == currentLocationIndex)
                    {
                        warningMessage = new Warning("Cannot Delete Current Location");
                        return;
                    }
                    else
                    {
                        maLocations[barIndex] = null;
                    }
                }

                country.DeleteLocation(j);

                if (country.Locations.Count == 0)
                {
                    World.Countries.Remove(country.Name);
                    customLocations = null;
                }
            }
        }

        /// <summary>
        /// Converts window pixels (with the letterbox already removed) to degrees. It undoes the
        /// scroll and scale, wraps X once into the map width, removes mappingOffset, then converts
        /// with Coordinates; X holds the negated longitude and Y the latitude. Example: scale 0.5,
        /// scroll 100, map width 2048 and x 50 give (50 - 100) / 0.5 = -100, wrapped to 1948.
        /// </summary>
        private Vector2 ScreenSpaceToGPS(Vector2 pos)
        {
            bool universal = true;

            if (universal)
            {
                pos.X -= ViewOffsetScaled;
                pos /= ScaleImage;
                if (pos.X < 0)
                {
                    pos.X += mappingScale.X;
                }
                else if (pos.X > mappingScale.X)
                {
                    pos.X -= mappingScale.X;
                }
                pos -= mappingOffset;

                double latitude, longitude;
                Coordinates.PixelXYToLatLong((int)pos.X, (int)pos.Y, out latitude, out longitude, mappingScale);
                pos.X = -(float)longitude;
                pos.Y = (float)latitude;
            }
            else
            {
                pos = Vector2.Transform(pos, Matrix.Invert(Graphics.DrawMatrix));
                pos -= mappingOffset;
                pos.X = (pos.X * (360 / mappingScale.X));
                pos.Y = (pos.Y * (180 / mappingScale.Y));
                pos.X -= 180;
                pos.X = -pos.X;
                pos.Y -= 90;
                pos.Y = -pos.Y;
            }
	        return pos;
        }

        /// <summary>
        /// Scroll that centres a position: the map X of that longitude on the equator is subtracted
        /// from half the map width. Example: a map width of 2048 and a location at pixel 1536 give
        /// -512, moving the map left by 512.
        /// </summary>
        static private float ViewOffset(float x)
        {
            int px;
            int py;
            Coordinates.LatLongToPixelXY(0, -x, out px, out py, mappingScale);
            return mappingScale.X / 2 - px;
        }

        public static Vector2 GPStoScreenSpace(Vector2 pos)
        {
            return GPStoScreenSpace(pos, true, false);
        }

        public static Vector2 GPStoScreenSpace(Vector2 pos, Boolean includeOffset)
        {
            return GPStoScreenSpace(pos, includeOffset, false);
        }

        /// <summary>
        /// Converts degrees to unscaled image pixels, with Y as latitude and the negated X as
        /// longitude, as ScreenSpaceToGPS produces. includeOffset adds ViewOffsetScaled, and wrap
        /// folds X once into the scaled image width when the map is scrolled.
        /// </summary>
        public static Vector2 GPStoScreenSpace(Vector2 pos, Boolean includeOffset, Boolean wrap)
        {
            bool universal = true;

            if (universal)
            {
                int pX, pY;
                Coordinates.LatLongToPixelXY(pos.Y, -pos.X, out pX, out pY, mappingScale);
                pos.X = pX;
                pos.Y = pY;
                pos += mappingOffset;

                if (includeOffset)
                {
                    pos.X += ViewOffsetScaled;
                }
            }
            else
            {
                pos.X = 360 - (pos.X + 180);
                pos.Y = 180 - (pos.Y + 90);
                pos.X = pos.X * (mappingScale.X / 360);
                pos.Y = pos.Y * (mappingScale.Y / 180);
                pos += mappingOffset;
            }

            if (wrap && ViewOffsetScaled != 0)
            {
                float minX = mappingOffset.X;
                float maxX = Graphics.ImageWidth(earthImages[(int)style]) * ScaleImage.X - mappingOffset.X;

                if (pos.X > maxX)
                {
                    pos.X -= maxX;
                }
                else if (pos.X < minX)
                {
                    pos.X += maxX;
                }
            }

            return pos;
        }

        public static Vector2 ScreenSpaceToWindow(Vector2 position)
        {
            return ScreenSpaceToWindow(position, false);
        }

        /// <summary>
        /// Converts unscaled image pixels to window pixels without the letterbox. The scroll is
        /// added in unscaled units before scaling, so the result is position times scale plus
        /// ViewOffsetScaled. Example: X 1900, scale 0.5 and scroll 200 give 1150, which the
        /// 1024-pixel scaled width wraps to 126.
        /// </summary>
        public static Vector2 ScreenSpaceToWindow(Vector2 position, Boolean wrap)
        {
            position.X += ViewOffsetScaled / ScaleImage.X;
            position *= ScaleImage;

            if (wrap && ViewOffsetScaled != 0)
            {
                float minX = mappingOffset.X;
                float maxX = Graphics.ImageWidth(earthImages[(int)style]) * ScaleImage.X - mappingOffset.X;

                if (position.X > maxX)
                {
                    position.X -= maxX;
                }
                else if (position.X < minX)
                {
                    position.X += maxX;
                }
            }
            
            return position;
        }

        /// <summary>
        /// Finds the longitude where the sun stands highest for the given offset, then searches
        /// latitude at that longitude and stops once the sun starts to sink.
        /// </summary>
        Vector2 calculateNoon(float UTCoffset)
        {
            int noonLongitude = 0;
            int noonLatitude = 0;
            double previousCosZenith = 0;

            double azimuth, zenith, cosZenith;
            double maxCosZenith = 0;

		        // Steps one degree at a time from 180 down to -180, and the strict comparison
		        // keeps the first maximum found. The latitude scan goes up from -90 and stops at
		        // the first drop in cosZenith, treating the curve as having a single peak.
		        for(int longitude=180; longitude>=-180; longitude--) 
                {
			        NAA.calcSun(date, 0, longitude, -UTCoffset, false, out azimuth, out zenith, out cosZenith);
			        if(maxCosZenith < cosZenith) 
                    {
				        maxCosZenith = cosZenith;
				        noonLongitude = longitude;
			        }
		        }

		        maxCosZenith = 0;
		        for(int latitude=-90; latitude<=90; latitude++) 
                {
			        NAA.calcSun(date, latitude, noonLongitude, -UTCoffset, false, out azimuth, out zenith, out cosZenith);
			        if(maxCosZenith < cosZenith) 
                    {
				        maxCosZenith = cosZenith;
				        noonLatitude = latitude;
			        }
			        if(cosZenith < previousCosZenith) break;
			        previousCosZenith = cosZenith;
		        }

            return new Vector2(noonLongitude, noonLatitude);
        }

        /// <summary>
        /// Draws one point's UTC sunrise and sunset as text. A NaN result from NAA means no sunrise
        /// or sunset that day, and that time is left at midnight.
        /// </summary>
        void calcSunRiseSunset(int latitudeDegrees, int longitudeDegrees)
        {
	        bool mbNoSunrise = false;
	        bool mbNoSunset = false;

	        // calculate todays Julian Date (fractional, where noon = 0.5)
	        double julianDay = NAA.calcJD(date.Year, date.Month, date.Day);

			// returns the signed minutes past midnight UTC.
			// positive values mean after midnight.  Negative values mean before.
	        double sunriseMinutes = NAA.calcSunriseUTC(julianDay, longitudeDegrees, latitudeDegrees);
	        double sunsetMinutes = NAA.calcSunsetUTC(julianDay, longitudeDegrees, latitudeDegrees);

            DateTime sunriseUTC = DateTime.Today;
            if (!double.IsNaN(sunriseMinutes))
            {
                sunriseUTC = sunriseUTC.AddMinutes(sunriseMinutes);
            }
            else
            {
                mbNoSunrise = true;
            }

            DateTime sunsetUTC = DateTime.Today;
            if (!double.IsNaN(sunsetMinutes))
            {
                sunsetUTC = sunsetUTC.AddMinutes(sunsetMinutes);
            }
            else
            {
                mbNoSunset = true;
            }

            String text = "Sunrise = " + sunriseUTC.ToString("HH:mm");
            Graphics.DrawText(ref text, 0, 20);
            text = "Sunset = " + sunsetUTC.ToString("HH:mm");
            Graphics.DrawText(ref text, 0, 40);
            if (!mbNoSunrise && !mbNoSunset && sunriseUTC > DateTime.UtcNow && sunsetUTC < DateTime.UtcNow)
            {
                Graphics.Plot(longitudeDegrees + 180, latitudeDegrees + 90);
            }
        }

        /// <summary>
        /// Returns the width before any cut. Text that is too wide is cut by the ratio of the
        /// widths, less two characters for the dots. Example: 20 characters at 200 pixels with a
        /// 150 limit keep 15 - 2 = 13 characters, plus the dots.
        /// </summary>
        public static int LengthTest(ref String text, int maxPixelWidth)
        {
            int textWidth = BliXNA.StringWidth(ref text);
            if (textWidth > maxPixelWidth)
            {
                int textLength = (int)(text.Length * (maxPixelWidth * 1.0f / textWidth));
                text = BliXNA.Left(ref text, textLength - ksMaxStringsDots.Length);
                text += ksMaxStringsDots;
            }

            return textWidth;
        }

        /// <summary>
        /// Eight black copies at 0.2 alpha, each offset one pixel around the point, form the
        /// outline, and the text is then drawn in white on top. The colour stays white afterwards.
        /// </summary>
        public static void DrawOutlinedText(ref String text, int x, int y)
        {
            Graphics.SetColor(Color.Black);
            Graphics.SetAlpha(0.2f);
            Graphics.DrawText(ref text, x + 1, y);
            Graphics.DrawText(ref text, x - 1, y);
            Graphics.DrawText(ref text, x, y + 1);
            Graphics.DrawText(ref text, x, y - 1);
            Graphics.DrawText(ref text, x + 1, y - 1);
            Graphics.DrawText(ref text, x - 1, y - 1);
            Graphics.DrawText(ref text, x - 1, y + 1);
            Graphics.DrawText(ref text, x + 1, y + 1);
            Graphics.SetColor(Color.White);
            Graphics.DrawText(ref text, x, y);
        }
    }
}
