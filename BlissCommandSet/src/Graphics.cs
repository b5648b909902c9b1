/*
 * Holds global 2D drawing state and turns draw calls into a per-frame queue. Points, lines and
 * polygons gather in one pending batch object, which is enqueued when the primitive type or blend
 * changes. Each image or text call is enqueued on its own, using preallocated pools. RenderWorld
 * updates input and audio, draws 3D entities from three ordered lists, flushes the pending batch,
 * replays the queue through SpriteBatch spans and device blend states, and then disposes freed
 * images. Create needs Init first, and Create or SetDevice must run before any drawing, since they
 * build the sprite batch, effects and pools.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using BlissCommandSet;

namespace BlissCommandSet
{
    /// <summary>
    /// Every member except Print and linesIntersect is static, so the state below is shared by
    /// every caller in the process.
    /// </summary>
    public class Graphics
    {

        #region varaible declarations

        /// <summary>
        /// Capacity of the polyVerts scratch array. DrawPoly writes one slot for each vertex it
        /// uses, which is vertexCount rounded down to a multiple of three.
        /// </summary>
        private const int kiMaxPolyVerts = 4096;

        ///////////////////////////////////////////////////////////////////////
        // XNA Graphics

        public static GraphicsDeviceManager gmGraphics;

        /// <summary>
        /// Set from the GraphicsDeviceManager in graphicsInitialize on the Create path, or directly
        /// by SetDevice. Every clear, primitive and sprite call here goes through it.
        /// </summary>
        internal static GraphicsDevice gmDevice;

        /// <summary>
        /// Copied by value into each image and text entry when it is queued. SetViewport edits only
        /// this copy, and UpdateViewPort reloads it from the device.
        /// </summary>
        public static Viewport gmViewPort;

        /// <summary>
        /// Loaded only on the Create path. SetDevice passes a null manager, so this shader is not
        /// loaded there.
        /// </summary>
        internal static Effect gmModelShader;

        ///////////////////////////////////////////////////////////////////////
        //graphics settings
        private static int giScreenWidth, giScreenHeight;

        /// <summary>
        /// Side count used by the DrawOval overloads that take none. SetOvalSides changes it, and
        /// the default of 32 gives an angular step of about 0.196 rad.
        /// </summary>
        private static int gi2DShapeSides = 32;

        private static SpriteBatch gmSpriteBatch;

        /// <summary>
        /// Sort mode for SpriteBatch spans whose blend is Not_Set, Solid or Alpha. Later blend
        /// modes force Immediate in draw2DGraphics.
        /// </summary>
        private static SpriteSortMode gmSpriteSortMode = SpriteSortMode.Deferred;

        private static Viewport defaultViewport = new Viewport();

        /// <summary>
        /// Chooses between the queued image's Draw and DrawSimple in draw2DGraphics.
        /// </summary>
        private static bool gbViewportsEnabled = true;

        /// <summary>
        /// Entities are filed by the sign of their draw order. Zero goes here and is drawn
        /// depth-sorted back to front. Positive goes into maDrawFirst and negative into maDrawLast,
        /// and both of those draw in ascending DrawOrder with the depth buffer off.
        /// </summary>
        internal static LinkedList<entity> maDrawZbuffered = new LinkedList<entity>();
        internal static LinkedList<entity> maDrawFirst = new LinkedList<entity>();
        internal static LinkedList<entity> maDrawLast = new LinkedList<entity>();

        /// <summary>
        /// Blend modes
        /// </summary>
        public enum BlendModes
        {
            /// <summary>
            /// The order of these values matters. draw2DGraphics treats any mode above Alpha as
            /// needing an immediate-mode SpriteBatch, so where a new mode is placed changes how it
            /// draws.
            /// </summary>
            Not_Set = 0,
            Solid,
            Alpha,
            Mask,
            Additive,
            Multiply,
            Overlay
        }

        ///////////////////////////////////////////////////////////////////////
        // drawing state variables
        ///////////////////////////////////////////////////////////////////////

        private static Color clsColor = Microsoft.Xna.Framework.Graphics.Color.Black;

        /// <summary>
        /// Colour for every primitive, image and text call except DrawBlock, which always draws
        /// white.
        /// </summary>
        private static Color gmDrawColor = Microsoft.Xna.Framework.Graphics.Color.White;

        /// <summary>
        /// Blend for the next draw call. gmBlendModeCache holds its value as of the last
        /// updateCurrentState, and a difference between the two closes the pending batch.
        /// </summary>
        private static BlendModes gmBlendMode = BlendModes.Not_Set;

        private static BlendModes gmBlendModeCache = BlendModes.Not_Set;

        private static Vector2 gmScale = Vector2.One;

        private static float gmRotation = 0f;

        /// <summary>
        /// Point size given to each new point batch when getCurrentPointObject creates it.
        /// </summary>
        private static int giPointSize = 1;

        /// <summary>
        /// Primitive type of the current call, with gmPrimitiveCache holding the type of the call
        /// before. updateCurrentState compares the two to decide when to close the pending batch.
        /// </summary>
        private static DrawObjectTypes gmPrimitive = DrawObjectTypes.None;

        private static DrawObjectTypes gmPrimitiveCache = DrawObjectTypes.None;

        /// <summary>
        /// Kind of entry a queued DrawObject holds. draw2DGraphics groups Image and Text into
        /// shared SpriteBatch spans and draws the other kinds straight on the device.
        /// </summary>
        internal enum DrawObjectTypes
        {
            None,
            Point,
            Line,
            Poly,
            Image,
            Text
        }

        /// <summary>
        /// Offset added to image positions in DrawImage only. Points, lines, shapes and text ignore
        /// it.
        /// </summary>
        private static Vector2 gmOrigin = Vector2.Zero;

        /// <summary>
        /// 3D fill mode: 0 is solid, 1 wireframe and 2 points. Any other value leaves the device
        /// fill mode as it was.
        /// </summary>
        private static int giRenderMode = 0;

        internal static BasicEffect PrimitivesBasicEffect;

        internal static VertexDeclaration PrimitivesVertexDeclaration;

        /// <summary>
        /// Applied with Vector2.Transform to plotted points, line ends, rect and rounded-rect
        /// corners and DrawPoly vertices. It is also handed to SpriteBatch.Begin, so images and
        /// text are transformed by the sprite batch instead.
        /// </summary>
        private static Matrix spriteDrawMatrix = Matrix.Identity;

        public static Matrix DrawMatrix
        {
            get { return spriteDrawMatrix; }
            set { spriteDrawMatrix = value; }
        }

        ///////////////////////////////////////////////////////////////////////
        // The draw queue
        ///////////////////////////////////////////////////////////////////////
        
        private static int miDrawObjectBufferSize = 3000;

        /// <summary>
        /// Pool sizes of 3000 DrawObjects and 2500 imageObjects. Each image call takes one
        /// imageObject and every queued entry takes one DrawObject, and the image calls wrap both
        /// indices back to 0 when they reach these lengths.
        /// </summary>
        private static int miImageObjectBufferSize = 2500;

        private static DrawObject[] maDrawObjectBuffer;

        private static imageObject[] maImageObjectBuffer;

        /// <summary>
        /// Entries are pooled DrawObjects, so draw2DGraphics must empty the queue before it resets
        /// the pool indices for the next frame.
        /// </summary>
        internal static Queue<DrawObject> mDrawQueue = new Queue<DrawObject>();

        /// <summary>
        /// Images passed to FreeImage wait here until the end of RenderWorld, so an image freed
        /// after being queued still draws that frame.
        /// </summary>
        private static Stack<Image> deletedImages = new Stack<Image>();

        /// <summary>
        /// Passed to every Image constructor in this class; AutoMidHandle sets it.
        /// </summary>
        private static bool autoCentreHandles = false;

        /// <summary>
        /// Pending batches, one per primitive kind. updateCurrentState enqueues and clears them,
        /// and the getCurrent methods create one on demand with the blend that is in force at that
        /// moment.
        /// </summary>
        private static PointObject currentPointObject;

        private static LineObject currentLineObject;

        private static PolyObject currentPolyObject;

        /// <summary>
        /// Scratch space reused by every DrawPoly call to hold vertices after the draw matrix has
        /// been applied.
        /// </summary>
        private static Vector2[] polyVerts = new Vector2[kiMaxPolyVerts];

        /// <summary>
        /// Cursor for Print; each call moves it down by one font line spacing.
        /// </summary>
        private static Vector2 gvPrintPos = Vector2.Zero;

        private static Vector2 gvHandle = Vector2.Zero;

        /// <summary>
        /// Set after the first Create, so later calls only change the back buffer size and window
        /// mode.
        /// </summary>
        private static bool gbGraphicsCreated = false;

        public static bool AutoMakeCollision = true;

        ///////////////////////////////////////////////////////////////////////
        // stats
        ///////////////////////////////////////////////////////////////////////

        private static int stateChangeCount = 0;
        /// <summary>
        /// Both counters are reset at the start of each draw2DGraphics. They count device blend
        /// writes and SpriteBatch.Begin calls for that frame.
        /// </summary>
        private static int spriteBatchCount = 0;

        #endregion

        #region standard graphics functions


        /// <summary>
        /// Must run before Create, which writes its preferences to the GraphicsDeviceManager made
        /// here.
        /// </summary>
        internal static void Init(Game thisGame)
        {
            gmGraphics = new GraphicsDeviceManager(thisGame);
        }


        /// <summary>
        /// Define the graphics device in use, must be set when a Windows Forms control hosts the device
        /// </summary>
        /// <param name="device">The graphicsdevice</param>
        public static void SetDevice(GraphicsDevice device)
        {
            // The host owns this device. graphicsInitialize(null) then builds the sprite batch,
            // effects and pools on it, but loads no model shader.
            gmDevice = device;

            graphicsInitialize(null);
        }


        /// <summary>
        /// Creates the window using a 32 bit pixel depth and windowed display
        /// </summary>
        /// <param name="width">Width in pixels</param>
        /// <param name="height">Height in pixels</param>
        public static void Create(int width, int height)
        {
            // Windowed, 32-bit overload. The other Create overloads all end in the four-argument
            // form.
            Create(width, height, 32, 0);
        }


        /// <summary>
        /// Creates the window using specified pixel depth and windowed display
        /// </summary>
        /// <param name="width">Width in pixels</param>
        /// <param name="height">Height in pixels</param>
        /// <param name="depth">Bit depth of the displayis in use</param>
        public static void Create(int width, int height, int depth)
        {
            Create(width, height, depth, 0);
        }


        /// <summary>
        /// Creates the window using specified pixel depth and displaymode
        /// </summary>
        /// <param name="width">Width in pixels</param>
        /// <param name="height">Height in pixels</param>
        /// <param name="depth">Bit depth of the displayis in use</param>
        /// <param name="mode">Windowed (mode = 0) or Fullscreen (mode = 1)</param>
        public static void Create(int width, int height, int depth, int mode)
        {
            // Preferred sizes take effect only at ApplyChanges below. Width and Height read the
            // live device viewport rather than these stored values.
            gmGraphics.PreferredBackBufferWidth = width;
            gmGraphics.PreferredBackBufferHeight = height;

            giScreenWidth = width;
            giScreenHeight = height;

            // Mode 1 gives full screen. Mode 0, and any value other than 1, gives a window.
            switch (mode)
            {
                case 0:
                    gmGraphics.IsFullScreen = false;
                    break;
                case 1:
                    gmGraphics.IsFullScreen = true;
                    break;
                default:
                    gmGraphics.IsFullScreen = false;
                    break;
            }

            gmGraphics.ApplyChanges();

            // Device objects are built only on the first Create. A later call resizes the back
            // buffer but keeps the old primitive projection until UpdateViewPort runs.
            if (!gbGraphicsCreated)
            {
                graphicsInitialize(gmGraphics);
            }

            gbGraphicsCreated = true;
        }


        private static void graphicsInitialize(GraphicsDeviceManager graphicsManager)
        {
            // graphicsManager null when the GraphicsDevice comes from a Windows Forms control
            if (graphicsManager != null)
            {
                // Only the Create path sets the device here; SetDevice has already stored its own
                // device.
                gmDevice = graphicsManager.GraphicsDevice;
                gmModelShader = BliXNA.gmContent.Load<Effect>("Shaders\\modelShader");
            }

            // Create the sprite batch
            gmSpriteBatch = new SpriteBatch(gmDevice);

            // Create primitives
            PrimitivesBasicEffect = new BasicEffect(gmDevice, null);

            // Primitive vertices carry their own colour, so the draw colour captured when each
            // shape is added is the colour that shows.
            PrimitivesBasicEffect.VertexColorEnabled = true;

            // Maps pixels straight to clip space with y pointing down. (0,0) is the top-left
            // corner and (Width, Height) the bottom-right, so 2D primitives use screen
            // coordinates.
            PrimitivesBasicEffect.Projection =
                Matrix.CreateOrthographicOffCenter(0, gmDevice.Viewport.Width, gmDevice.Viewport.Height, 0, 0, -1);

            PrimitivesBasicEffect.View = Matrix.Identity;

            PrimitivesBasicEffect.World = Matrix.Identity;

            PrimitivesVertexDeclaration = new VertexDeclaration(
                    gmDevice, VertexPositionColor.VertexElements);

            // Both viewport copies start as the full device viewport.
            gmViewPort = gmDevice.Viewport;

            defaultViewport = gmDevice.Viewport;

            // The imageObject pool is built with gmDevice, so the pools must be created after the
            // device is known.
            createBuffers();

            // set window handle for mouse
            if (BliXNA.gmGame != null)
            {
                // XNA's Mouse class needs the window handle. This step is skipped when
                // BliXNA.gmGame is null.
                Mouse.WindowHandle = BliXNA.gmGame.Window.Handle;
            }
        }

        ///////////////////////////////////////////////////////////////////////
        // create all internal object buffers
        ///////////////////////////////////////////////////////////////////////
        private static void createBuffers()
        {
            // Every entry is allocated up front, so drawing reuses objects instead of allocating
            // on each call.
            maDrawObjectBuffer = new DrawObject[miDrawObjectBufferSize];

            for (int i = 0; i < miDrawObjectBufferSize; i++)
            {
                maDrawObjectBuffer[i] = new DrawObject();
            }

            maImageObjectBuffer = new imageObject[miImageObjectBufferSize];

            for (int i = 0; i < miImageObjectBufferSize; i++)
            {
                maImageObjectBuffer[i] = new imageObject(gmDevice);
            }
        }


        public static void End()
        {
        }


        /// <summary>
        /// Determines if a graphics mode with given dimensions and pixel depth exists
        /// </summary>
        /// <param name="width">Width of display mode in pixels</param>
        /// <param name="height">Height of display mode in pixels</param>
        /// <returns>True if mode is supported, false if it is not supported</returns>
        public static bool ModeExists(int width, int height)
        {
            // Depth 0 and hertz 0 act as wildcards: ModeExists(800, 600) is true if any format at
            // any refresh rate offers 800x600.
            return ModeExists(width, height, 0, 0);
        }


        /// <summary>
        /// Determines if a graphics mode with given dimensions and pixel depth exists
        /// </summary>
        /// <param name="width">Width of display mode in pixels</param>
        /// <param name="height">Height of display mode in pixels</param>
        /// <param name="depth">Depth of display mode in pixels</param>
        /// <returns>True if mode is supported, false if it is not supported</returns>
        public static bool ModeExists(int width, int height, int depth)
        {
            return ModeExists(width, height, depth, 0);
        }


        /// <summary>
        /// Determines if a graphics mode with given dimensions and pixel depth exists
        /// </summary>
        /// <param name="width">Width of display mode in pixels</param>
        /// <param name="height">Height of display mode in pixels</param>
        /// <param name="depth">Depth of display mode in pixels</param>
        /// <param name="hertz">Refresh rate of display</param>
        /// <returns>True if mode is supported, false if it is not supported</returns>
        public static bool ModeExists(int width, int height, int depth, int hertz)
        {
            //look for result
            SurfaceFormat format = SurfaceFormat.Unknown;
 
            // Only 16, 24 and 32 map to a surface format. Any other depth stays Unknown and
            // matches every format in the check below.
            switch (depth)
            {
                case 16:
                    format = SurfaceFormat.Bgr565;
                    break;
                case 24:
                    format = SurfaceFormat.Bgr24;
                    break;
                case 32:
                    format = SurfaceFormat.Bgr32;
                    break;
            }

            DisplayModeCollection modes = GraphicsAdapter.DefaultAdapter.SupportedDisplayModes;

            foreach (DisplayMode mode in modes)
            {
                if (format == SurfaceFormat.Unknown || (format != SurfaceFormat.Unknown && mode.Format == format))
                {
                    if (mode.Width == width && mode.Height == height)
                    {
                        // Hertz 60 matches only modes at 60 Hz. Hertz 0 accepts the first mode
                        // whose size matches.
                        if (hertz == 0 || (hertz != 0 && hertz == mode.RefreshRate))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Returns whether graphics are in full screen mode
        /// </summary>
        /// <returns>True when showing in full screen, false when showing in a window</returns>
        public static bool IsFullScreen()
        {
            return gmGraphics.IsFullScreen;
        }


        /// <summary>
        /// Enables viewports when rendering 2D images
        /// </summary>
        /// <param name="enable">True switches viewports on, false switchesc them off</param>
        public static void EnableViewports(bool enable)
        {
            gbViewportsEnabled = enable;
        }


        /// <summary>
        /// Returns the amount of free video memory
        /// </summary>
        /// <returns>Available video memory in bytes</returns>
        public static int AvailVidMem()
        {
            return Int32.MaxValue;
        }


        /// <summary>
        /// Returns the width of the graphics display
        /// </summary>
        /// <returns>Width of display in pixes</returns>
        public static int Width()
        {
            // Follows the live device viewport, so after a resize or device change this can differ
            // from the size passed to Create.
            return gmDevice.Viewport.Width;
        }


        /// <summary>
        /// Returns the height of the graphics display
        /// </summary>
        /// <returns>Height of display in pixes</returns>
        public static int Height()
        {
            return gmDevice.Viewport.Height;
        }


        /// <summary>
        /// Specifies if antialiasing is to be used when creating the graphics mode
        /// </summary>
        /// <param name="enable">True or false to specify whether antialiasing is to be used</param>
        public static void AntiAlias(bool enable)
        {
            // Only a preference. It takes effect when the manager next applies changes, as Create
            // does.
            gmGraphics.PreferMultiSampling = enable;
        }


        /// <summary>
        /// Routes 3D entity rendering to a useful procedure.
        /// </summary>
        /// <param name="mode">0 = polygons are drawn as normal, 1 = all polygons are drawn as wire frames, 2 = all polygons are drawn as points</param>
        public static void RenderMode(int mode)
        {
            giRenderMode = mode;
        }


        ///////////////////////////////////////////////////////////////////////
        // draw color routines
        ///////////////////////////////////////////////////////////////////////
        public static void Color(byte red, byte green, byte blue, byte alpha)
        {
            // Bytes are scaled to 0..1 floats for the Color constructor, so 255 becomes 1.0 and
            // 128 about 0.502.
            SetColor(new Color(red / 255f, green / 255f, blue / 255f, alpha / 255f));
        }

        /// <summary>
        /// The three-float Color constructor makes the colour fully opaque. This overload therefore
        /// resets alpha to 255, unlike SetColor with three bytes, which keeps it.
        /// </summary>
        public static void Color(byte red, byte green, byte blue)
        {
            SetColor(new Color(red / 255f, green / 255f, blue / 255f));
        }

        public static void Color(Color color)
        {
            SetColor(color);
        }


        /// <summary>
        /// Each float is cast straight to a byte, so the values are on the 0..255 scale: 200.9
        /// becomes 200.
        /// </summary>
        public static void SetColor(float red, float green, float blue, float alpha)
        {
            gmDrawColor.R = (byte)red;
            gmDrawColor.G = (byte)green;
            gmDrawColor.B = (byte)blue;
            gmDrawColor.A = (byte)alpha;
        }

        /// <summary>
        /// Like the three-byte form below, this leaves the current alpha untouched.
        /// </summary>
        public static void SetColor(float red, float green, float blue)
        {
            gmDrawColor.R = (byte)red;
            gmDrawColor.G = (byte)green;
            gmDrawColor.B = (byte)blue;
        }

        public static void SetColor(byte red, byte green, byte blue, byte alpha)
        {
            gmDrawColor.R = red;
            gmDrawColor.G = green;
            gmDrawColor.B = blue;
            gmDrawColor.A = alpha;
        }

        public static void SetColor(byte red, byte green, byte blue)
        {
            gmDrawColor.R = red;
            gmDrawColor.G = green;
            gmDrawColor.B = blue;
        }

        public static void SetColor(Color color)
        {
            gmDrawColor = color;
        }

        /// <summary>
        /// Values are 0..255, and alpha is not returned.
        /// </summary>
        public static void GetColor(out int red, out int green, out int blue)
        {
            red = gmDrawColor.R;
            green = gmDrawColor.G;
            blue = gmDrawColor.B;
        }

        
        public static void SetMaskColor(int red, int green, int blue)
        {
        }


        ///////////////////////////////////////////////////////////////////////
        // viewport
        ///////////////////////////////////////////////////////////////////////
        public static void UpdateViewPort()
        {
            // Call this after the device viewport changes, so that the primitive projection
            // matches the new size.
            gmViewPort = gmDevice.Viewport;

            PrimitivesBasicEffect.Projection =
                Matrix.CreateOrthographicOffCenter(0, gmDevice.Viewport.Width, gmDevice.Viewport.Height, 0, 0, -1);
        }


        /// <summary>
        /// Sets the centre of the world for other graphics calls
        /// </summary>
        /// <param name="x">x co-ordinate</param>
        /// <param name="y">y co-ordinate</param>
        public static void SetOrigin(float x, float y)
        {
            gmOrigin.X = x;
            gmOrigin.Y = y;
        }

        public static void SetAlpha(float alpha)
        {
            // Alpha is taken in 0..1: 0.5 gives (byte)127.5, which is 127.
            gmDrawColor.A = (byte)(alpha * 255.0f);
        }


        /// <summary>
        /// Sets the image drawing scale using converted to a 2D vector form
        /// </summary>
        /// <param name="scale">A Vector2 containing scale_x (X) and scale_y (Y)</param>
        public static void SetScale(Vector2 scale)
        {
            // Used by DrawLine, DrawOval, DrawRect, DrawRoundedRect and the DrawImage overloads
            // that take no scale. Plot and DrawPoly ignore it.
            gmScale = scale;
        }


        /// <summary>
        /// Sets the image drawing scale
        /// </summary>
        /// <param name="scale_x">The image scale in x-axis</param>
        /// <param name="scale_y">The image scale in y-axis</param>
        public static void SetScale(float scale_x, float scale_y)
        {
            gmScale.X = scale_x;
            gmScale.Y = scale_y;
        }


        ///////////////////////////////////////////////////////////////////////
        // blend routines
        ///////////////////////////////////////////////////////////////////////

        public static void SetBlend(BlendModes mode)
        {
            gmBlendMode = mode;
        }

        public static BlendModes GetBlend()
        {
            return gmBlendMode;
        }


        public static void SetSpriteSortMode(SpriteSortMode mode)
        {
            gmSpriteSortMode = mode;
        }


        /// <summary>
        /// Sets the angle to draw an image at
        /// </summary>
        /// <param name="rotation">Image angle</param>
        public static void SetRotation(float rotation)
        {
            // Lines and rects convert this value from degrees. DrawImage passes it to the image
            // entry unchanged.
            gmRotation = rotation;
        }


        /// <summary>
        /// Sets image's transformation variables
        /// </summary>
        /// <param name="rotation">Image angle</param>
        /// <param name="scale_x">Image scale in x-axis</param>
        /// <param name="scale_y">Image scale in y-axis</param>
        public static void SetTransform(float rotation, float scale_x, float scale_y)
        {
            gmRotation = rotation;
            gmScale.X = scale_x;
            gmScale.Y = scale_y;
        }


        /// <summary>
        /// Sets number of sides for filled oval polydraw
        /// </summary>
        /// <param name="sides">Number of sides for polydraw</param>
        public static void SetOvalSides(int sides)
        {
            gi2DShapeSides = sides;
        }


        public static void DrawPoly(float[] xy)
        {
        }


        /// <summary>
        /// Clears the screen buffer with current ClsColor
        /// </summary>
        public static void Cls()
        {
            // Clears the device at once instead of queuing. Queued 2D entries drawn later in
            // RenderWorld therefore land on top of the clear.
            gmDevice.Clear(clsColor);
        }
       
        /// <summary>
        /// Sets the clear color, this color is used to fill the display in Cls
        /// </summary>
        /// <param name="red">Red</param>
        /// <param name="green">Green</param>
        /// <param name="blue">Blue</param>
        public static void ClsColor(byte red, byte green, byte blue)
        {
            // This Color constructor gives alpha 255.
            ClsColor(new Color(red, green, blue));
        }


        public static void ClsColor(Color color)
        {
            clsColor = color;
        }


        public static void Plot(int x, int y)
        {
            Plot(new Vector2(x, y));
        }

        public static void Plot(Vector2 pos)
        {
            // Closes any pending line or poly batch first, so the point keeps its place in draw
            // order.
            updateCurrentState(DrawObjectTypes.Point, false);

            PointObject primitive = getCurrentPointObject();

            // Only the position passes through the draw matrix. Point size was fixed by
            // giPointSize when the batch was created.
            pos = Vector2.Transform(pos, spriteDrawMatrix);

            primitive.Add(pos, gmDrawColor);
        }


        public static void SetLineWidth(float width)
        {
        }

        public static void DrawLine(Vector2 startPos, Vector2 endPos)
        {
            DrawLine(startPos, endPos, true);
        }

        public static void DrawLine(float x1, float y1, float x2, float y2)
        {
            DrawLine(new Vector2(x1, y1), new Vector2(x2, y2), true);
        }

        public static void DrawLine(float x1, float y1, float x2, float y2, bool drawLastPixel)
        {
            DrawLine(new Vector2(x1, y1), new Vector2(x2, y2), drawLastPixel);
        }

        public static void DrawLine(Vector2 startPos, Vector2 endPos, bool drawLastPixel)
        {
            updateCurrentState(DrawObjectTypes.Line, false);

            LineObject primitive = getCurrentLineObject();

            // Rotation is in degrees and turns the line about startPos. With rotation 90 and scale
            // 1, (0,0)-(10,0) gives delta (10,0), so p1 = (10·cos 90°, 10·sin 90°) = (0,10), p2 =
            // 0, and the line becomes (0,0)-(0,10).
            float angle = MathHelper.ToRadians(gmRotation);
            float angle2 = MathHelper.ToRadians(gmRotation + 90);

            Vector2 delta = endPos - startPos;
            // Scaling is componentwise, so a scale of (2,1) doubles only the x extent.
            delta *= gmScale;
            // delta.X moves along the rotated x axis, and delta.Y along the axis 90 degrees
            // further on.
            Vector2 p1 = new Vector2((float)(delta.X * Math.Cos(angle)), (float)(delta.X * Math.Sin(angle)));
            Vector2 p2 = new Vector2((float)(delta.Y * Math.Cos(angle2)), (float)(delta.Y * Math.Sin(angle2)));
            endPos = startPos + p1 + p2;

            startPos = Vector2.Transform(startPos, spriteDrawMatrix);
            // Both ends pass through the draw matrix only after rotation and scale have been
            // applied about startPos.
            endPos = Vector2.Transform(endPos, spriteDrawMatrix);

            primitive.Add(startPos, endPos, gmDrawColor);
        }

        public static void DrawOval(float x, float y, float width, float height)
        {
            DrawOval(x, y, width, height, true, 0, gi2DShapeSides);
        }

        public static void DrawOval(float x, float y, float width, float height, bool solid)
        {
            DrawOval(x, y, width, height, solid, 0, gi2DShapeSides);
        }

        /// <summary>
        /// sides sets the angular step. With 32 sides the step is 2π/32 ≈ 0.196 rad. Solid ovals
        /// form a triangle fan around the centre, and outlines join the rim points. angle_offset turns
        /// the rim points by that many degrees.
        /// </summary>
        public static void DrawOval(float x, float y, float width, float height, bool solid, float angle_offset, int sides)
        {
            float fullTurn = MathHelper.TwoPi;

            float angleStep = fullTurn / sides;
            float offset = MathHelper.ToRadians(angle_offset);

            // x and y are the top-left of the bounding box. Width and height become radii, and the
            // centre moves in by one radius. For (0, 0, 100, 50) at scale 1, the radii are 50 and
            // 25 and the centre is (50, 25).
            width *= gmScale.X * 0.5f;
            height *= gmScale.Y * 0.5f;

            x += width;
            y += height;


            Vector2 p1 = new Vector2(0);
            // The first rim point sits at the offset angle, and t1 keeps it so the shape can be
            // closed after the loop.
            Vector2 p2 = new Vector2(x + width * (float)Math.Cos(offset), y + height * (float)Math.Sin(offset));
            Vector2 t1 = p2;

            LineObject primitiveLine = null;
            PolyObject primitivePoly = null;

            if (solid)
            {
                updateCurrentState(DrawObjectTypes.Poly, false);
                primitivePoly = getCurrentPolyObject();
            }
            else
            {
                updateCurrentState(DrawObjectTypes.Line, false);
                primitiveLine = getCurrentLineObject();
            }

            // Each step joins the previous rim point p2 to the new one p1. When solid this is a
            // triangle with the centre; otherwise it is a single segment.
            for (float angle = angleStep; angle < fullTurn; angle += angleStep)
            {
                p1.X = x + width * (float)Math.Cos(angle + offset);
                p1.Y = y + height * (float)Math.Sin(angle + offset);
                if (solid)
                    primitivePoly.Add(p2, p1, new Vector2(x, y), gmDrawColor);
                else
                    primitiveLine.Add(p2, p1, gmDrawColor);
                p2 = p1;
            }

            // The loop stops short of a full turn, so this step closes the gap from the last rim
            // point back to the first.
            if (solid)
                primitivePoly.Add(p2, t1, new Vector2(x, y), gmDrawColor);
            else
                primitiveLine.Add(p2, t1, gmDrawColor);
        }

        public static void DrawRect(Rectangle rectangle, bool solid)
        {
            DrawRect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, solid);
        }

        public static void DrawRect(float x, float y, float width, float height)
        {
            DrawRect(x, y, width, height, true);
        }

        public static void DrawRect(float x, float y, float width, float height, bool solid)                                    
        {
            // Width and height take both the draw scale and the scale part of spriteDrawMatrix,
            // because only the corner p is transformed by the matrix and the side vectors are
            // added to it afterwards.
            width *= gmScale.X;
            height *= gmScale.Y;

            Vector3 trans;
            Quaternion q;
            Vector3 sca;
            spriteDrawMatrix.Decompose(out sca, out q, out trans);
            width *= sca.X;
            height *= sca.Y;

            Vector2 p = new Vector2(x, y);

            // Side vectors follow the rotation in degrees. At rotation 0, width 10 and height 5
            // give vertix (10, 0) and vertix2 about (0, 5).
            float angle = MathHelper.ToRadians(gmRotation);
            float angle2 = MathHelper.ToRadians(gmRotation + 90);

            Vector2 vertix = new Vector2((float)(width * Math.Cos(angle)), (float)(width * Math.Sin(angle)));
            Vector2 vertix2 = new Vector2((float)(height * Math.Cos(angle2)), (float)(height * Math.Sin(angle2)));
            
            p = Vector2.Transform(p, spriteDrawMatrix);

            if (solid)
            {
                updateCurrentState(DrawObjectTypes.Poly, false);

                PolyObject primitive = getCurrentPolyObject();

                // Two triangles split the rect along the diagonal from p to the far corner.
                primitive.Add(p, p + vertix, p + vertix + vertix2, gmDrawColor);
                primitive.Add(p + vertix + vertix2, p + vertix2, p, gmDrawColor);
            }
            else
            {
                updateCurrentState(DrawObjectTypes.Line, false);

                LineObject primitive = getCurrentLineObject();

                // Four segments walk the outline from corner to corner and back to p.
                primitive.Add(p, p + vertix, gmDrawColor);
                primitive.Add(p + vertix, p + vertix + vertix2, gmDrawColor);
                primitive.Add(p + vertix + vertix2, p + vertix2, gmDrawColor);
                primitive.Add(p + vertix2, p, gmDrawColor);
            }
        }

        public static void DrawRoundedRect(float x, float y, float width, float height, float roundedRadius, bool solid)
        {
            width *= gmScale.X;
            height *= gmScale.Y;

            Vector3 trans;
            Quaternion q;
            Vector3 sca;
            spriteDrawMatrix.Decompose(out sca, out q, out trans);
            width *= sca.X;
            height *= sca.Y;

            Vector2 p = new Vector2(x, y);

            p = Vector2.Transform(p, spriteDrawMatrix);

            if (solid)
            {
                updateCurrentState(DrawObjectTypes.Poly, false);

                PolyObject primitive = getCurrentPolyObject();

                // Centres of the four corner arcs, each inset from its corner by the radius.
                Vector2 LT = new Vector2(p.X + roundedRadius, p.Y + roundedRadius);
                Vector2 RT = new Vector2(p.X + width - roundedRadius, p.Y + roundedRadius);
                Vector2 LB = new Vector2(p.X + roundedRadius, p.Y + height - roundedRadius);
                Vector2 RB = new Vector2(p.X + width - roundedRadius, p.Y + height - roundedRadius);

                bool first = true;
                Vector2 p1, p2, p3, p4;

                Vector2 t1 = Vector2.Zero, t2 = Vector2.Zero, t3 = Vector2.Zero, t4 = Vector2.Zero;
                // Samples each arc at 0, 10, ..., 90 degrees. p1 and p2 trace the top-left and
                // top-right arcs, and p3 and p4 the bottom ones. Each step after the first fills
                // the horizontal strip between the current pair and the previous pair with two
                // triangles.
                for(int i = 0 ; i <= 90 ; i += 10)
                {
                    float cornerAngle = MathHelper.ToRadians(i);
                    Vector2 v = new Vector2((float)Math.Cos(cornerAngle) * roundedRadius, (float)Math.Sin(cornerAngle) * roundedRadius);

                    p1 = LT - v;
                    v.Y = -v.Y;
                    p2 = RT + v;
                    p3 = LB - v;
                    v.Y = -v.Y;
                    p4 = RB + v;

                    if (first)
                    {
                        // The first sample has no previous pair to join, so it only seeds t1 to
                        // t4.
                        first = false;
                    }
                    else
                    {
                        primitive.Add(t2, t1, p1, gmDrawColor);
                        primitive.Add(p1, p2, t2, gmDrawColor);

                        primitive.Add(t3, t4, p3, gmDrawColor);
                        primitive.Add(p4, p3, t4, gmDrawColor);
                    }

                    t1 = p1;
                    t2 = p2;
                    t3 = p3;
                    t4 = p4;
                }

                // Widening the inner corners by the radius makes the middle band span the full
                // width between the top and bottom arc bands. With 10 samples there are 9 strips
                // per band, so the two bands plus this one give 38 triangles.
                LT.X -= roundedRadius;
                RT.X += roundedRadius;
                LB.X -= roundedRadius;
                RB.X += roundedRadius;
                primitive.Add(LT, RT, LB, gmDrawColor);
                primitive.Add(LB, RT, RB, gmDrawColor);
            }
        }

        public static void DrawPoly(ref Vector2[] vertices)
        {
            DrawPoly(ref vertices, vertices.Length);
        }


        /// <summary>
        /// Draws and fills a convex polygon between given vertices. 
        /// </summary>
        /// <param name="vertices">A list of 2D vectors.</param>
        /// <param name="vertexCount">int containing max vertex count (useful for clamping to array size)</param>
        public static void DrawPoly(ref Vector2[] vertices, int vertexCount)
        {
            updateCurrentState(DrawObjectTypes.Poly, false);

            PolyObject primitive = getCurrentPolyObject();

            // Vertices are read as a triangle list, three per triangle, not as a fan. 7 vertices
            // give 2 triangles, and the seventh vertex is ignored.
            int triangleCount = vertexCount / 3;

            int vertex = 0;

            // triangulate polygon
            if (triangleCount > 0)
            {
                for (int i = 0; i < triangleCount; i++)
                {
                    // Transformed copies go into the shared polyVerts array at the same indices
                    // before being added to the batch.
                    polyVerts[vertex] = Vector2.Transform(vertices[vertex], spriteDrawMatrix);
                    polyVerts[vertex + 1] = Vector2.Transform(vertices[vertex + 1], spriteDrawMatrix);
                    polyVerts[vertex + 2] = Vector2.Transform(vertices[vertex + 2], spriteDrawMatrix);

                    primitive.Add(polyVerts[vertex], polyVerts[vertex + 1], polyVerts[vertex + 2], gmDrawColor);

                    vertex += 3;
                }
            }
        }
        

        ///////////////////////////////////////////////////////////////////////
        // primitive functions
        ///////////////////////////////////////////////////////////////////////

        private static void updateCurrentState(DrawObjectTypes primitive, bool forceEnqueue)
        {
            // Closes the pending point, poly or line batch when the primitive type or the blend
            // changes, or when forceEnqueue is set. This keeps queue order matching call order
            // across types, and each batch to one blend.
            int objectIndex = DrawObject.CurrentIndex;

            // The previous type is kept before the new one is taken, so the comparison below, and
            // the one in each getCurrent method, can see whether the type changed.
            gmPrimitiveCache = gmPrimitive;

            gmPrimitive = primitive;

            // object changed, enqueue object
            if (gmPrimitive != gmPrimitiveCache || gmBlendMode != gmBlendModeCache || forceEnqueue)
            {
                if (currentPointObject != null)
                {
                    maDrawObjectBuffer[objectIndex].Add(ref currentPointObject);
                    mDrawQueue.Enqueue(maDrawObjectBuffer[objectIndex]);
                    currentPointObject = null;
                }
                        
                if (currentPolyObject != null)
                {
                    maDrawObjectBuffer[objectIndex].Add(ref currentPolyObject);
                    mDrawQueue.Enqueue(maDrawObjectBuffer[objectIndex]);
                    currentPolyObject = null;
                }

                if (currentLineObject != null)
                {
                    maDrawObjectBuffer[objectIndex].Add(ref currentLineObject);
                    mDrawQueue.Enqueue(maDrawObjectBuffer[objectIndex]);
                    currentLineObject = null;
                }
            }       

            // Syncing the cache here means a getCurrent method called straight after sees no blend
            // change.
            gmBlendModeCache = gmBlendMode;
        }


        private static PointObject getCurrentPointObject()
        {
            int objectIndex = DrawObject.CurrentIndex;

            bool blendModeChanged = false;
            bool primitiveChanged = false;

            // Each shown caller runs updateCurrentState first, which has already closed a pending
            // object on a type change and synced the blend cache. This method therefore mainly
            // creates a new point batch when none is pending.
            blendModeChanged = gmBlendMode != gmBlendModeCache;
            primitiveChanged = gmPrimitive != gmPrimitiveCache;

            // object changed, enqueue object
            if (blendModeChanged || primitiveChanged)
            {
                if (currentPointObject != null)
                {
                    maDrawObjectBuffer[objectIndex].Add(ref currentPointObject);
                    mDrawQueue.Enqueue(maDrawObjectBuffer[objectIndex]);
                    currentPointObject = null;
                }
            }

            if (currentPointObject == null)
            {
                // The batch captures the blend and point size in force now, so a later SetBlend
                // needs a new batch.
                currentPointObject = new PointObject(gmDevice, 1.0f, giPointSize, gmBlendMode);
            }

            return currentPointObject;
        }


        private static LineObject getCurrentLineObject()
        {
            int objectIndex = DrawObject.CurrentIndex;

            bool blendModeChanged = false;
            bool primitiveChanged = false;

            blendModeChanged = gmBlendMode != gmBlendModeCache;
            // Works as in getCurrentPointObject: the pending line batch is closed on a change,
            // then created when absent.
            primitiveChanged = gmPrimitive != gmPrimitiveCache;

            // object changed, enqueue object
            if (blendModeChanged || primitiveChanged)
            {
                if (currentLineObject != null)
                {
                    maDrawObjectBuffer[objectIndex].Add(ref currentLineObject);
                    mDrawQueue.Enqueue(maDrawObjectBuffer[objectIndex]);
                    currentLineObject = null;
                }
            }


            if (currentLineObject == null)
            {
                // The new line batch keeps the blend in force now for all lines added to it.
                currentLineObject = new LineObject(gmDevice, 1.0f, gmBlendMode);
            }

            return currentLineObject;
        }


        private static PolyObject getCurrentPolyObject()
        {
            int objectIndex = DrawObject.CurrentIndex;

            bool blendModeChanged = false;
            bool primitiveChanged = false;

            blendModeChanged = gmBlendMode != gmBlendModeCache;
            // Works as in getCurrentPointObject: the pending poly batch is closed on a change,
            // then created when absent.
            primitiveChanged = gmPrimitive != gmPrimitiveCache;

            // object changed, enqueue object, create new primitive
            if (blendModeChanged || primitiveChanged)
            {
                if (currentPolyObject != null)
                {
                    maDrawObjectBuffer[objectIndex].Add(ref currentPolyObject);
                    mDrawQueue.Enqueue(maDrawObjectBuffer[objectIndex]);
                    currentPolyObject = null;
                }
            }
            
            if (currentPolyObject == null)
            {
                // The new poly batch keeps the blend in force now for all triangles added to it.
                currentPolyObject = new PolyObject(gmDevice, 1.0f, gmBlendMode);
            }

            return currentPolyObject;
        }

        #endregion

        #region image functions


        public static Image CreateImage(Texture2D texture)
        {
            // Every image made here takes the current AutoMidHandle setting.
            Image image = new Image(texture, autoCentreHandles);

            return image;
        }


        /// <summary>
        /// Creates an image for use with images
        /// </summary>
        /// <param name="width">image width in pixels</param>
        /// <param name="height">image height in pixels</param>
        /// <returns>An image object</returns>
        public static Image CreateImage(int width, int height)
        {
            return CreateImage(width, height, 1);
        }


        /// <summary>
        /// Creates an image for use with images
        /// </summary>
        /// <param name="width">image width in pixels</param>
        /// <param name="height">image height in pixels</param>
        /// <param name="frames">image frames for isng with animations</param>
        /// <returns>An image object</returns>
        public static Image CreateImage(int width, int height, int frames)
        {
            Image image = new Image(width, height, autoCentreHandles, frames);

            return image;
        }


        /// <summary>
        /// Loads an image for use with images
        /// </summary>
        /// <param name="filename">The image path and filename</param>
        /// <returns>An image object holding the loaded image</returns>
        public static Image LoadImage(String filename)
        {
            Image image = retrievePackedImage(filename, autoCentreHandles);

            // When no packed image is found, the image loads from the content path with the file
            // extension removed.
            if (image == null)
            {
                image = new Image(BliXNA.contentPathAdd() + BliXNA.removeFileExtension(filename), autoCentreHandles);
            }

            return image;
        }


        /// <summary>
        /// Loads an image and cuts it into cells for use with animations
        /// </summary>
        /// <param name="filename">The image path and filename</param>
        /// <param name="width">The width in pixels of the cell</param>
        /// <param name="height">The height in pixels of the cell</param>
        /// <param name="first">The first cell to cut from (0 - (Number of cells on the image - 1))</param>
        /// <param name="count">The number of cells to cut from</param>
        /// <returns>An image object holding the loaded image</returns>
        public static Image LoadAnimImage(String filename, int width, int height, int first, int count)
        {
            Image image = null;

            // A count below 2 loads the whole file as a single image. Otherwise the cell size,
            // first cell and count go to the animated loaders.
            if (count < 2)
            {
                image = retrievePackedImage(filename, autoCentreHandles);

                if (image == null)
                {
                    image = new Image(BliXNA.contentPathAdd() + BliXNA.removeFileExtension(filename), autoCentreHandles);
                }
            }
            else
            {
                image = retrievePackedAnimatedImage(filename, autoCentreHandles, width, height, first, count);

                if (image == null)
                {
                    image = new Image(BliXNA.contentPathAdd() + BliXNA.removeFileExtension(filename), autoCentreHandles,
                                        width, height, first, count);
                }
            }
            return image;
        }


        /// <summary>
        /// Copies an existing image into a new Image object
        /// </summary>
        /// <param name="source">The image to copy from</param>
        /// <returns>An image object holding the copied image</returns>
        public static Image CopyImage(Image source)
        {
            Image image = new Image(source);

            return image;
        }


        public static void AutoImageFlags(int flags)
        {
        }


        public static void LoadPackedImages(string filename)
        {
        }


        /// <summary>
        /// Retrieves a single image from a previously loaded images
        /// </summary>
        /// <param name="filename">The filename and path to the loaded image</param>
        /// <returns>An image object containing the chosen image within the scanned image</returns>
        public static Image RetrievePackedImage(string filename)
        {
            Image image = retrievePackedImage(filename, autoCentreHandles);

            return image;
        }


        private static Image retrievePackedImage(string filename, bool autoCentreHandles)
        {
            filename = Path.GetFileName(BliXNA.removeFileExtension(filename));

            Image image = null;

            return image;
        }


        private static Image retrievePackedAnimatedImage(string filename, bool autoCentreHandles,
            int width, int height, int first, int count)
        {
            filename = Path.GetFileName(BliXNA.removeFileExtension(filename));

            Image image = null;

            return image;
        }


        ///////////////////////////////////////////////////////////////////////
        // draw images
        ///////////////////////////////////////////////////////////////////////

        public static void DrawBlock(Image image, int x, int y)
        {
            DrawBlock(image, x, y, 0);
        }


        /// <summary>
        /// Always white, unscaled and at the current rotation. The pool indices wrap as in
        /// DrawImage.
        /// </summary>
        public static void DrawBlock(Image image, int x, int y, int frame)
        {
            // Closes any pending point, line or poly batch, so the block draws after them.
            updateCurrentState(DrawObjectTypes.Image, false);

            if (imageObject.CurrentIndex == maImageObjectBuffer.Length)
                imageObject.ResetIndex();

            imageObject image2D = maImageObjectBuffer[imageObject.CurrentIndex];

            image2D.AddImage(x, y, ref image, false, frame, Vector2.One, Microsoft.Xna.Framework.Graphics.Color.White, gmRotation, ref gmViewPort,
                                        gmBlendMode);

            // Add moves the index on, so the entry filled is kept to be queued.
            int drawObjectIndex = DrawObject.CurrentIndex;
            if (drawObjectIndex == maDrawObjectBuffer.Length)
            {
                DrawObject.ResetIndex();
                drawObjectIndex = 0;
            }

            maDrawObjectBuffer[drawObjectIndex].Add(ref image2D);

            mDrawQueue.Enqueue(maDrawObjectBuffer[drawObjectIndex]);
        }

        public static void DrawImage(ref Image image, Vector2 position)
        {
            DrawImage(ref image, position.X, position.Y, 0, gmScale, gmRotation);
        }

        public static void DrawImage(ref Image image, int x, int y)
        {
            DrawImage(ref image, x, y, 0, gmScale, gmRotation);
        }

        public static void DrawImage(ref Image image, int x, int y, int frame)
        {
            DrawImage(ref image, x, y, frame, gmScale, gmRotation);
        }

        public static void DrawImage(ref Image image, Vector2 position, int frame)
        {
            DrawImage(ref image, position.X, position.Y, frame, gmScale, gmRotation);
        }

        public static void DrawImage(ref Image image, int x, int y, ref Vector2 scale)
        {
            DrawImage(ref image, x, y, 0, scale, gmRotation);
        }

        /// <summary>
        /// Integer positions are used as given when the origin is zero. Otherwise the origin is
        /// added and the sum is truncated to int.
        /// </summary>
        public static void DrawImage(ref Image image, int x, int y, int frame, Vector2 scale, float rotation)
        {
            updateCurrentState(DrawObjectTypes.Image, false);

            // reset draw object index if needed
            if (imageObject.CurrentIndex == maImageObjectBuffer.Length)
                imageObject.ResetIndex();

            imageObject image2D = maImageObjectBuffer[imageObject.CurrentIndex];

            if (gmOrigin == Vector2.Zero)
            {
                image2D.AddImage(x, y, ref image, true, frame, scale, gmDrawColor, rotation, ref gmViewPort,
                gmBlendMode);
            }
            else
            {
                image2D.AddImage((int)(x + gmOrigin.X), (int)(y + gmOrigin.Y), ref image, true, frame, scale,
                    gmDrawColor, rotation, ref gmViewPort, gmBlendMode);
            }

            // reset draw object index if needed
            int drawObjectIndex = DrawObject.CurrentIndex;
            if (drawObjectIndex == maDrawObjectBuffer.Length)
            {
                DrawObject.ResetIndex();
                drawObjectIndex = 0;
            }

            // add image object to draw object buffer
            maDrawObjectBuffer[drawObjectIndex].Add(ref image2D);

            mDrawQueue.Enqueue(maDrawObjectBuffer[drawObjectIndex]);
        }

        public static void DrawImage(ref Image image, float x, float y)
        {
            DrawImage(ref image, x, y, 0, gmScale, gmRotation);
        }

        public static void DrawImage(ref Image image, float x, float y, int frame)
        {
            DrawImage(ref image, x, y, frame, gmScale, gmRotation);
        }

        public static void DrawImage(ref Image image, float x, float y, ref Vector2 scale)
        {
            DrawImage(ref image, x, y, 0, scale, gmRotation);
        }

        public static void DrawImage(ref Image image, float x, float y, int frame, Vector2 scale, float rotation)
        {
            updateCurrentState(DrawObjectTypes.Image, false);

            // reset draw object index if needed
            if (imageObject.CurrentIndex == maImageObjectBuffer.Length)
                imageObject.ResetIndex();

            imageObject image2D = maImageObjectBuffer[imageObject.CurrentIndex];

            // Adds the origin and then truncates toward zero: with origin 0, x 10.7 draws at 10
            // and x -0.5 draws at 0.
            image2D.AddImage((int)(x + gmOrigin.X), (int)(y + gmOrigin.Y), ref image, true, frame, scale, gmDrawColor, rotation,
                ref gmViewPort, gmBlendMode);

            // reset draw object index if needed
            int drawObjectIndex = DrawObject.CurrentIndex;
            if (drawObjectIndex == maDrawObjectBuffer.Length)
            {
                DrawObject.ResetIndex();
                drawObjectIndex = 0;
            }

            // add image object to draw object buffer
            maDrawObjectBuffer[drawObjectIndex].Add(ref image2D);

            mDrawQueue.Enqueue(maDrawObjectBuffer[drawObjectIndex]);

        }


        /// <summary>
        /// Masks images of a specific color to be invisible
        /// </summary>
        /// <param name="image">The image that holds the source mask</param>
        /// <param name="red">The red channel value</param>
        /// <param name="green">The green channel value</param>
        /// <param name="blue">The blue channel value</param>
        public static void MaskImage(int image, int red, int green, int blue)
        {
        }


        public static void FreeImage(Image image)
        {
            // Disposal waits for garbageCollectImages at the end of RenderWorld, after the queue
            // has drawn.
            deletedImages.Push(image);
        }


        private static void garbageCollectImages()
        {
            // Disposes images in the reverse order of their FreeImage calls.
            while (deletedImages.Count > 0)
            {
                Image image = deletedImages.Pop();

                image.Dispose();
            }
        }


        public static void AutoMidHandle(bool enable)
        {
            autoCentreHandles = enable;
        }

        public static void MidHandle(Image image)
        {
            image.CentreHandle(true);
        }

        public static void HandleImage(Image image, int x, int y)
        {
            image.HandleX = x;
            image.HandleY = y;
        }


        public static int ImageHeight(Image image)
        {
            return image.Height;
        }


        public static int ImageHeight(ref Image image)
        {
            return image.Height;
        }


        public static int ImageWidth(Image image)
        {
            return image.Width;
        }


        public static int ImageWidth(ref Image image)
        {
            return image.Width;
        }


        public static void SetHandle(float x, float y)
        {
            gvHandle.X = x;
            gvHandle.Y = y;
        }


        public static void GetHandle(out float x, out float y)
        {
            x = gvHandle.X;
            y = gvHandle.Y;
        }


        public static bool ImagesCollide(Image image1, int x1, int y1, Image image2, int x2, int y2)
        {
            return ImagesCollide(image1, x1, y1, 0, image2, x2, y2, 0);
        }


        public static bool ImagesCollide(Image image1, int x1, int y1, int frame1, Image image2, int x2, int y2, int frame2)
        {
            // A non-collidable image never collides, whatever the positions.
            if (!image1.Collidable || !image2.Collidable)
                return false;

            //adjust images to top left corner
            x1 -= image1.HandleX; y1 -= image1.HandleY;
            x2 -= image2.HandleX; y2 -= image2.HandleY;

            //create boundingsquares for the images 
            Rectangle square1 = new Rectangle(x1, y1, image1.Width, image1.Height);
            Rectangle square2 = new Rectangle(x2, y2, image2.Width, image2.Height);

            if (!square1.Intersects(square2))
                return false; //images are not close to each other so don't check convex hull now

            //right: right side of square 1 intersects left side of square 2
            if (!square2.Contains(square1))
            {
                // Hull points of image2 are moved into image1's local space and tested against
                // image1's mask, skipping points outside image1. With image1 at (0,0) and image2
                // at (20,10), hull point (5,5) tests maskMap[25,15].
                int x = x2 - x1;
                int y = y2 - y1;

                int width1 = image1.Width;
                int height1 = image1.Height;

                foreach (Point point in image2.maFrames[frame2].hull)
                {
                    int testx = point.X + x;
                    int testy = point.Y + y;

                    //clip image1
                    if (testx >= 0 && testy >= 0 && testx < width1 && testy < height1)
                    {
                        if (image1.maFrames[frame1].maskMap[testx, testy])
                            return true;
                    }
                }
            }

            //left: left side of square 1 intersects right side of square 2
            else
            {
                // Reached only when square2 wholly contains square1. Image1's hull points are
                // tested against image2's mask without a bounds check.
                int x = x1 - x2;
                int y = y1 - y2;

                foreach (Point point in image1.maFrames[frame1].hull)
                {
                    int testx = point.X + x;
                    int testy = point.Y + y;

                    if (image2.maFrames[frame2].maskMap[testx, testy])
                        return true;
                }
            }

            return false;
        }


        public static bool RectsOverlap(int x1, int y1, int width1, int height1, int x2, int y2, int width2, int height2)
        {
            // Touching edges count as overlap. With x1 0, width1 10 and x2 10, every test passes
            // and the method returns true.
            if (x1 > x2 + width2)
                return false;
            if (x1 + width1 < x2)
                return false;
            if (y1 > y2 + height2)
                return false;
            if (y1 + height1 < y2)
                return false;

            return true;
        }

        public static bool RectsOverlap(Rectangle rect1, Rectangle rect2)
        {
            return rect1.Intersects(rect2);
        }


        private bool linesIntersect(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4)
        {
            float numeratorA, numeratorB, denominator;
            float ua, ub;

            // Parametric segment test: ua and ub are the positions along each segment where the
            // lines meet, and both must lie in 0..1. For (0,0)-(10,10) against (0,10)-(10,0), both
            // numerators are -100 and the denominator is -200, so ua = ub = 0.5 and the result is
            // true.
            numeratorA = (x4 - x3) * (y1 - y3) - (y4 - y3) * (x1 - x3);
            numeratorB = (x2 - x1) * (y1 - y3) - (y2 - y1) * (x1 - x3);
            denominator = (y4 - y3) * (x2 - x1) - (x4 - x3) * (y2 - y1);

            // A zero denominator covers both parallel and collinear segments, and both return
            // false even when the segments overlap.
            if (denominator == 0) // lines are parallel
                return false;

            ua = numeratorA / denominator;
            ub = numeratorB / denominator;

            bool ua_isbetween = ua >= 0 && ua <= 1;
            bool ub_isbetween = ub >= 0 && ub <= 1;

            if (ua_isbetween && ub_isbetween)
            {
                return true;
            }
            return false;
        }

        ///////////////////////////////////////////////////////////////////////
        // views
        ///////////////////////////////////////////////////////////////////////

        public static void SetViewport(int x, int y, int width, int height)
        {
            // Changes only the copy stored with later image and text entries. The device viewport
            // and the primitive projection are untouched.
            gmViewPort.X = x;
            gmViewPort.Y = y;
            gmViewPort.Width = width;
            gmViewPort.Height = height;
        }


        ///////////////////////////////////////////////////////////////////////
        // obsolete rect copy
        ///////////////////////////////////////////////////////////////////////

        // does no buffer switching
        public static void CopyRect(int src_x, int src_y, int src_width, int src_height, int dest_x, int dest_y)
        {
            CopyRect(src_x, src_y, src_width, src_height, dest_x, dest_y, 0, 0);
        }

        // dest buffer is 0 (front)
        public static void CopyRect(int src_x, int src_y, int src_width, int src_height, int dest_x, int dest_y, int src_buffer)
        {
            CopyRect(src_x, src_y, src_width, src_height, dest_x, dest_y, src_buffer, 0);
        }

        public static void CopyRect(int src_x, int src_y, int src_width, int src_height, int dest_x, int dest_y, int src_buffer, int dest_buffer)
        {
        }


        public static int ReadPixelFast(int x, int y)
        {
            return ReadPixelFast(x, y, 0);
        }

        public static int ReadPixelFast(int x, int y, int buffer)
        {
            return 0;
        }


        public static void WritePixelFast(int x, int y, int rgb)
        {
        }

        #endregion

        #region text functions


        public void Print(String txt)
        {
            // Draws at once in its own SpriteBatch span instead of going through the queue, then
            // moves gvPrintPos down one line.
            gmSpriteBatch.Begin();

            gmSpriteBatch.DrawString(BliXNA.gmFont, txt, gvPrintPos, gmDrawColor);

            gmSpriteBatch.End();

            gvPrintPos.Y += BliXNA.gmFont.LineSpacing;
        }


        public static void DrawText(ref String txt, Vector2 position, bool centerX, bool centerY)
        {
            Text(position, ref txt, centerX, centerY);
        }

        public static void DrawText(ref String txt, Vector2 position, bool centerX)
        {
            Text(position, ref txt, centerX, false);
        }

        public static void DrawText(ref String txt, int x, int y, bool centerX, bool centerY)
        {
            Text(new Vector2(x, y), ref txt, centerX, centerY);
        }

        public static void DrawText(ref String txt, int x, int y, bool centerX)
        {
            Text(new Vector2(x, y), ref txt, centerX, false);
        }

        public static void DrawText(ref String txt, int x, int y)
        {
            Text(new Vector2(x, y), ref txt, false, false);
        }
        public static void DrawText(ref String txt, Vector2 pos)
        {
            Text(pos, ref txt, false, false);
        }

        public static void Text(int x, int y, String txt, bool centerX)
        {
            Text(new Vector2(x, y), ref txt, centerX, false);
        }

        public static void Text(int x, int y, String txt, bool centerX, bool centerY)
        {
            Text(new Vector2(x, y), ref txt, centerX, centerY);
        }

        public static void Text(int x, int y, String txt)
        {
            Text(new Vector2(x, y), ref txt, false, false);
        }

        public static void Text(Vector2 pos, String txt)
        {
            Text(pos, ref txt, false, false);
        }

        public static void Text(Vector2 pos, String txt, bool centerX)
        {
            Text(pos, ref txt, centerX, false);
        }

        public static void Text(Vector2 pos, ref String txt, bool centerX, bool centerY)
        {
            // Closes any pending point, line or poly batch first, so it draws before this text.
            updateCurrentState(DrawObjectTypes.Text, false);

            // Read after updateCurrentState, because closing a batch there may have used the slot
            // at the old index.
            int objectIndex = DrawObject.CurrentIndex;

            Vector2 textDim = BliXNA.gmFont.MeasureString(txt);
            Vector2 offset = Vector2.Zero;
            if (centerX)
            {
                // Centring subtracts half the measured size. A 41x20 string at (100, 50), centred
                // both ways, moves to (79.5, 40) and is then truncated to (79, 40).
                offset.X = textDim.X / 2;
            }
            if (centerY)
            {
                offset.Y = textDim.Y / 2;
            }

            pos -= offset;

            // Snaps to whole pixels; the cast truncates toward zero.
            pos.X = (int)pos.X;
            pos.Y = (int)pos.Y;

            // Colour, blend and viewport are copied now, so later state changes do not affect this
            // text.
            text2D text = new text2D(BliXNA.gmFont, txt, pos, gmDrawColor, gmBlendMode, gmViewPort);

            maDrawObjectBuffer[objectIndex].Add(ref text);

            mDrawQueue.Enqueue(maDrawObjectBuffer[objectIndex]);
        }

        #endregion

        #region synchronisation functions


        /// <summary>
        /// Flips the back buffer to display contents on the window or screen
        /// </summary>
        /// <param name="sync">If synchronisation is to be used (defunct)</param>
        public static void Flip(int sync)
        {
        }


        ///////////////////////////////////////////////////////////////////////
        // main draw state update
        ///////////////////////////////////////////////////////////////////////

        public static int RenderWorld(GameTime time)
        {
            return RenderWorld(time, 1);
        }


        public static int RenderWorld(GameTime time, float tween)
        {
            // Counts queued entries before the pending batch is flushed below, so a point, line or
            // poly batch that is still open is not included.
            int drawObjectNum = mDrawQueue.Count; // count drawables for debugging

            // update keyboard
            Key.update();

            int elapsedMilliseconds = 0; // may loose precision after 2^31, set to 0 to force Joystick to use Stopwatch
            // A null GameTime passes 0 elapsed milliseconds to the joystick update.
            if (time != null)
                elapsedMilliseconds = (int)time.ElapsedRealTime.TotalMilliseconds;

            // update joystick
            Joy.update(elapsedMilliseconds);

            // update audio
            Audio.update();

            ///////////////////////// 3D /////////////////////////

            draw3DGraphics();

            //////////////////////////  2D ////////////////////////

            updateCurrentState(DrawObjectTypes.None, true);

            // The forced flush with DrawObjectTypes.None above enqueues any open batch. The queue
            // draws after the 3D pass, so 2D lands on top. draw2DGraphics peeks at the first
            // entry, hence the empty check.
            if (mDrawQueue.Count != 0)
            {
                draw2DGraphics();
            }

            // Runs after drawing, so images freed this frame were still usable by their queued
            // entries.
            garbageCollectImages();

            return drawObjectNum;
        }

        #endregion internal state changes

        #region 3D primitives draw functions

        private static void draw3DGraphics()
        {
            int triangleCount = 0;

            // Without an active camera the whole 3D pass is skipped, including lights and the
            // camera clear. The 2D queue still draws.
            camera activeCamera = BliXNA.activeCamera;

            // if no camera, skip 3d rendering
            if (activeCamera == null) return;

            // initialise lights

            Light.setupLights();

            // modify renderstate
            gmDevice.RenderState.AlphaBlendEnable = true;

            gmDevice.RenderState.AlphaTestEnable = true;

            // set render state mode
            switch (giRenderMode)
            {
                case (0):
                    gmDevice.RenderState.FillMode = FillMode.Solid;
                    break;
                case (1):
                    gmDevice.RenderState.FillMode = FillMode.WireFrame;
                    break;
                case (2):
                    gmDevice.RenderState.FillMode = FillMode.Point;
                    break;
            }

            foreach (KeyValuePair<int, entity> pair in Entity.mdEntities)
			{
				entity ent = pair.Value;
				// Root entities start their recursive transform from the identity: unit scale,
				// zero rotation and zero translation multiply to Matrix.Identity.
				if (ent.parent==null)
				{
					ent.calculateTransformsRecursive(ent, Matrix.CreateScale(new Vector3(1f, 1f, 1f)) * Matrix.CreateFromYawPitchRoll(0f, 0f, 0f) * Matrix.CreateTranslation(Vector3.Zero));
				}
			}
			
			if (BliXNA.activeCamera.modeClsColor)
			{
				gmDevice.Clear(activeCamera.clsColor);
			}

            //draw first entities
            if (maDrawFirst.Count > 0)
            {
                LinkedList<entity> entityChain = maDrawFirst;

                // Copied to an array with a parallel key array, so Array.Sort can order the
                // entities by ascending DrawOrder.
                entity[] entityArray = new entity[entityChain.Count];
                entityChain.CopyTo(entityArray, 0);

                // sort
                int[] entityKeys = new int[entityChain.Count];

                for (int i = 0; i < entityChain.Count; i++)
                {
                    entityKeys[i] = entityArray[i].DrawOrder;
                }
                // Array.Sort is not stable, so entities with equal DrawOrder may draw in either
                // order.
                Array.Sort<int, entity>(entityKeys, entityArray);

                // draw
                gmDevice.RenderState.DepthBufferEnable = false;

                foreach (entity entity in entityArray)
                {
                    triangleCount += render(entity, activeCamera);
                }
            }

            // draw products of entity_order 0
            if (maDrawZbuffered.Count > 0)
            {
                LinkedList<entity> entityChain = maDrawZbuffered;

                entity[] entityArray = new entity[entityChain.Count];
                entityChain.CopyTo(entityArray, 0);

                // sort
                float[] entityKeys = new float[entityChain.Count];
                Vector3 cameraPos = BliXNA.activeCamera.PositionGlobal;
                for (int i = 0; i < entityChain.Count; i++)
                {
                    // Negated distance makes the ascending sort run back to front. Distances 5 and
                    // 20 give keys -5 and -20, so the entity 20 away draws first.
                    float distance = -Vector3.Distance(cameraPos, entityArray[i].PositionGlobal);
                    entityKeys[i] = distance;
                }
                Array.Sort<float, entity>(entityKeys, entityArray);

                // draw 
                gmDevice.RenderState.DepthBufferEnable = activeCamera.modeClsZbuffer;

                // Depth testing for this list follows the camera setting; the first and last lists
                // always draw with it off.
                foreach (entity entity in entityArray)
                {
                    triangleCount += render(entity, activeCamera);
                }
            }

            // draw last entities
            if (maDrawLast.Count > 0)
            {
                LinkedList<entity> entityChain = maDrawLast;

                entity[] entityArray = new entity[entityChain.Count];
                entityChain.CopyTo(entityArray, 0);

                // sort
                int[] entityKeys = new int[entityChain.Count];

                for (int i = 0; i < entityChain.Count; i++)
                {
                    entityKeys[i] = entityArray[i].DrawOrder;
                }
                Array.Sort<int, entity>(entityKeys, entityArray);

                // draw
                gmDevice.RenderState.DepthBufferEnable = false;

                foreach (entity entity in entityArray)
                {
                    triangleCount += render(entity, activeCamera);
                }
            }

            // Restores solid fill, so later drawing is not done as wireframe or points.
            if (giRenderMode != 0)
                gmDevice.RenderState.FillMode = FillMode.Solid;
        }


        private static int render(entity entity, camera camera)
        {
            int retVal = 0;

            // Culls by the entity's bounding sphere in its current transform. Returns 1 for each
            // visible entity and 0 otherwise.
            BoundingSphere sphere = entity.TransformBoundingSphere(entity.BoundingSphere, entity.Matrix);
            if (camera.canSee(sphere))
            {
                retVal = 1;

                // Only the Mesh class draws here; visible entities of other classes still count as
                // 1.
                switch (entity.entityClass)
                {
                    case BliXNA.entityClasses.Mesh:
                        mesh mesh = entity.mesh;
                        mesh.drawAllSurfaces(camera, gmDevice, entity);
                        break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Called to initialize a set of BasicEffects.
        /// BasicEffect uses up to 3 DirectionalLights.
        /// </summary>
        static internal void renderLightsBasic(BasicEffect basicEffect)
        {
            basicEffect.AmbientLightColor = Light.gvAmbientLightColor;

            // Each light in Light.maLightList fills the next of the effect's three slots. The
            // third and every later light all write slot 2, so with five lights slot 2 ends up
            // holding the fifth. Slots past the list's length keep whatever they held before.
            int i = 0;
            basicEffect.LightingEnabled = true;

            foreach (light light in Light.maLightList)
            {
                switch (i)
                {
                    case 0:
                        basicEffect.DirectionalLight0.Enabled = light.visible;
                        basicEffect.DirectionalLight0.DiffuseColor = light.DiffuseColor.ToVector3();
                        basicEffect.DirectionalLight0.Direction = light.Direction;
                        basicEffect.DirectionalLight0.SpecularColor = Vector3.One;
                        break;
                    case 1:
                        basicEffect.DirectionalLight1.Enabled = light.visible;
                        basicEffect.DirectionalLight1.DiffuseColor = light.DiffuseColor.ToVector3();
                        basicEffect.DirectionalLight1.Direction = light.Direction;
                        basicEffect.DirectionalLight1.SpecularColor = Vector3.One;
                        break;
                    default:
                        basicEffect.DirectionalLight2.Enabled = light.visible;
                        basicEffect.DirectionalLight2.DiffuseColor = light.DiffuseColor.ToVector3();
                        basicEffect.DirectionalLight2.Direction = light.Direction;
                        basicEffect.DirectionalLight2.SpecularColor = Vector3.One;
                        break;
                }

                i++;
            }
        }


        /// <summary>
        /// Called to initialize a set of BasicEffect.
        /// Camera Fog is clipped.
        /// </summary>
        static internal void renderFog(BasicEffect effect, camera camera)
        {
            // When fog is off, the fog colour, start and end keep their previous values.
            effect.FogEnabled = camera.fogEnabled;

            if (camera.fogEnabled)
            {
                effect.FogColor = camera.fogColor.ToVector3();

                effect.FogStart = camera.fogStart;
                effect.FogEnd = camera.fogEnd;
            }
        }


        internal static void drawListRemove(entity entity)
        {
            // remove item from list
            if (entity.DrawOrder == 0)
            {
                // The list is chosen from DrawOrder as it is now, so DrawOrder must still match
                // the order given to drawListAdd. Otherwise LinkedList.Remove throws, because the
                // node belongs to another list.
                maDrawZbuffered.Remove(entity.drawListNode);
            }
            else if (entity.DrawOrder > 0)
            {
                maDrawFirst.Remove(entity.drawListNode);
            }
            else
            {
                maDrawLast.Remove(entity.drawListNode);
            }
            // Cleared so that a later drawListAdd can store a fresh node.
            entity.drawListNode = null;
        }


        internal static void drawListAdd(entity entity, int order)
        {
            // The stored node lets drawListRemove unlink the entity without searching the list.
            if (order == 0)
            {
                maDrawZbuffered.AddLast(entity);
                entity.drawListNode = maDrawZbuffered.Last;
            }
            else if (order > 0)
            {
                maDrawFirst.AddLast(entity);
                entity.drawListNode = maDrawFirst.Last;
            }
            else
            {
                maDrawLast.AddLast(entity);
                entity.drawListNode = maDrawLast.Last;
            }
        }
        #endregion

        #region 2D rendering functions

        ///////////////////////////////////////////////////////////////////////
        // draw frame
        ///////////////////////////////////////////////////////////////////////
        private static void draw2DGraphics()
        {
            DrawObject nextDrawObject;
            DrawObjectTypes nextDrawObjectType;

            imageObject primitiveImage = null;
            PointObject primitivePoint;
            LineObject primitiveLine;
            PolyObject primitivePoly;
            text2D textObject;

            stateChangeCount = 0;
            spriteBatchCount = 0;

            // firstRun makes the first entry open a span without ending one.
            bool firstRun = true;
            bool beginNewBatch;

            // get first primitive
            DrawObjectTypes primitiveType = mDrawQueue.Peek().DrawObjectType;
            // blendModeCache starts as Not_Set, so the first blend seen never ends a span.
            BlendModes blendMode = BlendModes.Not_Set;
            BlendModes blendModeCache = BlendModes.Not_Set;

            while (mDrawQueue.Count > 0)
            {
                // Trace for Image(Alpha), Text(Alpha), Line, Image(Additive): the first image
                // opens a deferred span and the text joins it. The line ends the span and draws on
                // the device. The last image opens an Immediate span, because Additive is above
                // Alpha.
                nextDrawObject = mDrawQueue.Dequeue();
                nextDrawObjectType = nextDrawObject.DrawObjectType;

                // order of drawing : point <= line <= poly <= image <= text

                beginNewBatch = false;

                // does object type need changing
                if (nextDrawObjectType != primitiveType || firstRun)
                {
                    // do we definately need to End current batch (not image/text combination)
                    if ((nextDrawObjectType != DrawObjectTypes.Image || primitiveType != DrawObjectTypes.Text)
                        && (nextDrawObjectType != DrawObjectTypes.Text || primitiveType != DrawObjectTypes.Image))
                    {
                        // Image and Text share SpriteBatch spans, so switching between them does
                        // not end one. Every other type change ends the current span, though
                        // endDrawBatch does nothing when the previous type was a point, line or
                        // poly.
                        if (!firstRun)
                        {
                            endDrawBatch(primitiveType);
                        }

                        // restart rendering of objects
                        beginNewBatch = true;
                        firstRun = false;
                    }
                }

                // setup blendmodes for 2d
                if (nextDrawObjectType == DrawObjectTypes.Image || nextDrawObjectType == DrawObjectTypes.Text)
                {
                    if (nextDrawObjectType == DrawObjectTypes.Image)
                    {
                        primitiveImage = nextDrawObject.Image;

                        blendMode = primitiveImage.BlendMode;
                    }
                    else
                    {
                        textObject = nextDrawObject.Text;

                        blendMode = textObject.blendMode;
                    }

                    // A blend change between images or text ends the span, except when no blend
                    // has been seen yet.
                    if (blendMode != blendModeCache && blendModeCache != BlendModes.Not_Set)
                    {
                        endDrawBatch(primitiveType);

                        beginNewBatch = true;
                    }

                    if (beginNewBatch)
                    {
                        // The batch always starts with AlphaBlend. The real blend is then written
                        // to the device by setBlendMode; for the modes past Alpha the batch draws
                        // immediately, since a deferred batch writes its AlphaBlend state again at
                        // End. SaveStateMode.None means the device state from earlier primitives
                        // is not restored afterwards.
                        gmSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, blendMode > BlendModes.Alpha ? SpriteSortMode.Immediate : gmSpriteSortMode,
                            SaveStateMode.None, spriteDrawMatrix);

                        spriteBatchCount++;
                    }



                    if (nextDrawObjectType == DrawObjectTypes.Image)
                    {
                        // The device blend is rewritten whenever a span starts or the type
                        // changes, so it follows the AlphaBlend state that Begin writes.
                        if (nextDrawObjectType != primitiveType || beginNewBatch)
                        {
                            setBlendMode(primitiveImage.BlendMode, ref blendModeCache, true);
                        }

                        if (gbViewportsEnabled)
                            primitiveImage.Draw(ref gmSpriteBatch);
                        else
                            primitiveImage.DrawSimple(ref gmSpriteBatch);

                    }
                    else
                    {
                        textObject = nextDrawObject.Text;

                        // Text draws in the span's current blend and does not call setBlendMode.
                        gmSpriteBatch.DrawString(textObject.font, textObject.txt, textObject.pos, textObject.color);
                    }
                }
                else
                {
                    switch (nextDrawObjectType)
                    {
                        case DrawObjectTypes.Point:
                            primitivePoint = nextDrawObject.Point;
                            // Points, lines and polys draw straight to the device. Their blend is
                            // written only when it differs from the last one used, or when nothing
                            // has been set yet.
                            setBlendMode(primitivePoint.BlendMode, ref blendModeCache, false);
                            primitivePoint.Draw();
                            break;
                        case DrawObjectTypes.Line:
                            primitiveLine = nextDrawObject.Line;
                            setBlendMode(primitiveLine.BlendMode, ref blendModeCache, false);
                            primitiveLine.Draw();
                            break;
                        case DrawObjectTypes.Poly:
                            primitivePoly = nextDrawObject.Poly;
                            setBlendMode(primitivePoly.BlendMode, ref blendModeCache, false);
                            primitivePoly.Draw();
                            break;
                    }
                }

                if (mDrawQueue.Count == 0)
                {
                    // When the queue runs out, the last entry's span is ended here, so no
                    // SpriteBatch is left open.
                    endDrawBatch(nextDrawObjectType);
                }

                primitiveType = nextDrawObjectType;
            }

            // reset global state values
            gmBlendMode = BlendModes.Not_Set;
            // State is reset for the next frame: blend back to Not_Set, type back to None, pending
            // batches dropped and both pool indices back to the start.
            gmBlendModeCache = BlendModes.Not_Set;

            gmPrimitive = DrawObjectTypes.None;
            gmPrimitiveCache = DrawObjectTypes.None;

            currentLineObject = null;
            currentPolyObject = null;

            // reset buffers
            DrawObject.Reset();
            imageObject.Reset();
        }




        private static void setBlendMode(BlendModes blendMode, ref BlendModes blendModeCache, bool SetModeOverride)
        {
            // Writes device blend state when the mode differs from the cache, when the cache is
            // Not_Set, or when forced. Solid and Not_Set match no case and leave the device as it
            // was. The cache is updated in every case.
            if (blendMode != blendModeCache || blendModeCache == BlendModes.Not_Set || SetModeOverride)
            {
                // candidate for deferred - stats update
                stateChangeCount++;

                // build blend state
                switch (blendMode)
                {
                    case BlendModes.Mask:
                        // Mask replaces the destination (One, Zero) and relies on the alpha test,
                        // with reference 128, to cut pixels out.
                        gmDevice.RenderState.AlphaTestEnable = true;
                        gmDevice.RenderState.ReferenceAlpha = 128;
                        gmDevice.RenderState.SourceBlend = Blend.One;
                        gmDevice.RenderState.DestinationBlend = Blend.Zero;
                        gmDevice.RenderState.BlendFunction = BlendFunction.Add;
                        break;
                    case BlendModes.Alpha:
                        gmDevice.RenderState.AlphaTestEnable = true;
                        // Standard over blend: result = src·a + dst·(1−a).
                        gmDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                        gmDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
                        gmDevice.RenderState.BlendFunction = BlendFunction.Add;
                        break;
                    case BlendModes.Additive:
                        gmDevice.RenderState.AlphaTestEnable = false;
                        // Additive: result = src·a + dst, so overlapping draws brighten.
                        gmDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                        gmDevice.RenderState.DestinationBlend = Blend.One;
                        gmDevice.RenderState.BlendFunction = BlendFunction.Add;
                        break;
                    case BlendModes.Multiply:
                        gmDevice.RenderState.AlphaTestEnable = false;
                        // Multiply: result = src·dst, so 0.5 over 0.8 gives 0.4.
                        gmDevice.RenderState.SourceBlend = Blend.DestinationColor;
                        gmDevice.RenderState.DestinationBlend = Blend.Zero;
                        gmDevice.RenderState.BlendFunction = BlendFunction.Add;
                        break;
                    case BlendModes.Overlay:
                        gmDevice.RenderState.AlphaTestEnable = false;
                        // Overlay: result = src·dst + dst·src = 2·src·dst, so 0.5 over 0.8 gives
                        // 0.8.
                        gmDevice.RenderState.SourceBlend = Blend.DestinationColor;
                        gmDevice.RenderState.DestinationBlend = Blend.SourceColor;
                        gmDevice.RenderState.BlendFunction = BlendFunction.Add;
                        break;
                    default:
                        break;
                }
            }

            blendModeCache = blendMode;
        }


        private static void endDrawBatch(DrawObjectTypes objectType)
        {
            // Only Image and Text have an open SpriteBatch. The other types draw directly, so
            // there is nothing to end.
            switch (objectType)
            {
                case DrawObjectTypes.Text:
                    gmSpriteBatch.End();
                    break;
                case DrawObjectTypes.Image:
                    gmSpriteBatch.End();
                    break;
            }
        }

        #endregion

    }

}
