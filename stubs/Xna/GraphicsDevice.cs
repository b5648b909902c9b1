// Stand-in for the XNA Framework 3.1 (graphics device, adapter, vertices), written for this project
// from its callers: the device draws into a System.Drawing bitmap and presents it to a window.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat
    {
        Unknown = -1,
        Color = 1,
        Bgr32 = 2,
        Bgr565 = 3,
        Bgr24 = 4
    }

    // Depth buffer formats: their values name no surface format.
    public enum DepthFormat
    {
        Unknown = -1,
        Depth24 = 100
    }

    public enum DeviceType
    {
        Hardware = 1,
        Reference = 2,
        NullReference = 4
    }

    public enum FillMode
    {
        Point = 1,
        WireFrame = 2,
        Solid = 3
    }

    public enum Blend
    {
        Zero = 1,
        One = 2,
        SourceColor = 3,
        InverseSourceColor = 4,
        SourceAlpha = 5,
        InverseSourceAlpha = 6,
        DestinationAlpha = 7,
        InverseDestinationAlpha = 8,
        DestinationColor = 9,
        InverseDestinationColor = 10
    }

    public enum BlendFunction
    {
        Add = 1,
        Subtract = 2,
        ReverseSubtract = 3,
        Min = 4,
        Max = 5
    }

    public enum PrimitiveType
    {
        PointList = 1,
        LineList = 2,
        LineStrip = 3,
        TriangleList = 4,
        TriangleStrip = 5,
        TriangleFan = 6
    }

    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }

        public int BackBufferHeight { get; set; }

        public SurfaceFormat BackBufferFormat { get; set; }

        public bool IsFullScreen { get; set; }

        public bool EnableAutoDepthStencil { get; set; }

        public DepthFormat AutoDepthStencilFormat { get; set; }
    }

    public struct Viewport
    {
        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public float MinDepth { get; set; }

        public float MaxDepth { get; set; }
    }

    // Stored only: every primitive and sprite is drawn alpha-blended.
    public class RenderState
    {
        internal RenderState()
        {
        }

        public bool AlphaBlendEnable { get; set; }

        public bool AlphaTestEnable { get; set; }

        public FillMode FillMode { get; set; }

        public bool DepthBufferEnable { get; set; }

        public int ReferenceAlpha { get; set; }

        public Blend SourceBlend { get; set; }

        public Blend DestinationBlend { get; set; }

        public BlendFunction BlendFunction { get; set; }

        public float PointSize { get; set; }
    }

    public class DisplayMode
    {
        internal DisplayMode(int width, int height, SurfaceFormat format)
        {
            Width = width;
            Height = height;
            Format = format;
            // Fixed at 60 whatever the display reports.
            RefreshRate = 60;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public SurfaceFormat Format { get; private set; }

        public int RefreshRate { get; private set; }
    }

    public class DisplayModeCollection : IEnumerable<DisplayMode>
    {
        private readonly List<DisplayMode> modes = new List<DisplayMode>();

        internal DisplayModeCollection()
        {
            // A fixed list of six sizes, each in two formats, where XNA lists the modes the
            // adapter actually supports.
            int[,] sizes = { { 640, 480 }, { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 1024 }, { 1920, 1080 } };
            for (int i = 0; i < sizes.GetLength(0); i++)
            {
                modes.Add(new DisplayMode(sizes[i, 0], sizes[i, 1], SurfaceFormat.Bgr565));
                modes.Add(new DisplayMode(sizes[i, 0], sizes[i, 1], SurfaceFormat.Bgr32));
            }
        }

        public IEnumerator<DisplayMode> GetEnumerator()
        {
            return modes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class GraphicsAdapter
    {
        private static readonly GraphicsAdapter defaultAdapter = new GraphicsAdapter();

        private GraphicsAdapter()
        {
        }

        public static GraphicsAdapter DefaultAdapter
        {
            get { return defaultAdapter; }
        }

        public DisplayModeCollection SupportedDisplayModes
        {
            get { return new DisplayModeCollection(); }
        }

        // The primary screen's size, in the 32-bit format.
        public DisplayMode CurrentDisplayMode
        {
            get
            {
                System.Drawing.Rectangle screen = Screen.PrimaryScreen.Bounds;
                return new DisplayMode(screen.Width, screen.Height, SurfaceFormat.Bgr32);
            }
        }
    }

    public struct VertexElement
    {
    }

    public class VertexDeclaration : IDisposable
    {
        /// <summary>
        /// Both arguments are ignored and Dispose does nothing, so the declaration carries no
        /// layout.
        /// </summary>
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
        {
        }

        public void Dispose()
        {
        }
    }

    public struct VertexPositionColor
    {
        // Position and colour.
        public static readonly VertexElement[] VertexElements = new VertexElement[2];

        public Vector3 Position;
        public Color Color;

        public VertexPositionColor(Vector3 position, Color color)
        {
            Position = position;
            Color = color;
        }
    }

    public class GraphicsDevice : IDisposable
    {
        private readonly IntPtr windowHandle;
        private Viewport viewport;
        private System.Drawing.Graphics surface;
        private readonly System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
        private readonly System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 1f);

        public GraphicsDevice(GraphicsAdapter adapter, DeviceType deviceType, IntPtr renderWindowHandle,
                              PresentationParameters presentationParameters)
        {
            // The adapter and device type are ignored, as are the parameters' format, full-screen
            // and depth settings.
            windowHandle = renderWindowHandle;
            PresentationParameters = presentationParameters;
            RenderState = new RenderState();
            Viewport = new Viewport
            {
                Width = presentationParameters.BackBufferWidth,
                Height = presentationParameters.BackBufferHeight,
                MaxDepth = 1f
            };
        }

        public PresentationParameters PresentationParameters { get; private set; }

        public RenderState RenderState { get; private set; }

        public VertexDeclaration VertexDeclaration { get; set; }

        public bool IsDisposed { get; private set; }

        // The stand-in's own member, not XNA's: the back buffer, so tests can read its pixels.
        public System.Drawing.Bitmap BackBuffer { get; private set; }

        // Drawing surface over the back buffer, shared with SpriteBatch.
        internal System.Drawing.Graphics Surface
        {
            get { return surface; }
        }

        // The back buffer always has the viewport's size.
        public Viewport Viewport
        {
            get { return viewport; }
            set
            {
                viewport = value;
                // In XNA a viewport only picks a region of a back buffer of fixed size; here a new
                // size replaces the bitmap and rewrites the parameters' width and height, and X
                // and Y are never used in drawing.
                if (BackBuffer == null || BackBuffer.Width != value.Width || BackBuffer.Height != value.Height)
                {
                    if (BackBuffer != null)
                    {
                        surface.Dispose();
                        BackBuffer.Dispose();
                    }
                    BackBuffer = new System.Drawing.Bitmap(value.Width, value.Height, PixelFormat.Format32bppArgb);
                    surface = System.Drawing.Graphics.FromImage(BackBuffer);
                    surface.InterpolationMode = InterpolationMode.Bilinear;
                    surface.PixelOffsetMode = PixelOffsetMode.Half;
                    PresentationParameters.BackBufferWidth = value.Width;
                    PresentationParameters.BackBufferHeight = value.Height;
                }
            }
        }

        public void Clear(Color color)
        {
            surface.Clear(ToDrawingColor(color));
        }

        // Positions are taken as pixels; each primitive is drawn alpha-blended in its first vertex's colour.
        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset,
                                          int primitiveCount) where T : struct
        {
            // Any vertex type other than VertexPositionColor throws InvalidCastException here,
            // while XNA accepts any vertex struct.
            VertexPositionColor[] v = (VertexPositionColor[])(object)vertexData;
            // LineStrip, TriangleStrip and TriangleFan match no case and draw nothing, though XNA
            // draws them.
            switch (primitiveType)
            {
                case PrimitiveType.TriangleList:
                    for (int i = vertexOffset; i < vertexOffset + primitiveCount * 3; i += 3)
                    {
                        brush.Color = ToDrawingColor(v[i].Color);
                        surface.FillPolygon(brush, new[] { ToPoint(v[i]), ToPoint(v[i + 1]), ToPoint(v[i + 2]) });
                    }
                    break;
                case PrimitiveType.LineList:
                    for (int i = vertexOffset; i < vertexOffset + primitiveCount * 2; i += 2)
                    {
                        pen.Color = ToDrawingColor(v[i].Color);
                        surface.DrawLine(pen, ToPoint(v[i]), ToPoint(v[i + 1]));
                    }
                    break;
                case PrimitiveType.PointList:
                    int size = Math.Max(1, (int)RenderState.PointSize);
                    for (int i = vertexOffset; i < vertexOffset + primitiveCount; i++)
                    {
                        brush.Color = ToDrawingColor(v[i].Color);
                        int x = (int)Math.Floor(v[i].Position.X) - (size - 1) / 2;
                        int y = (int)Math.Floor(v[i].Position.Y) - (size - 1) / 2;
                        surface.FillRectangle(brush, x, y, size, size);
                    }
                    break;
            }
        }

        public void Present()
        {
            Present(null, null, windowHandle);
        }

        // Copies the back buffer onto the window (unscaled when no destination is given).
        public void Present(Rectangle? sourceRectangle, Rectangle? destinationRectangle, IntPtr overrideWindowHandle)
        {
            Rectangle source = sourceRectangle ?? new Rectangle(0, 0, BackBuffer.Width, BackBuffer.Height);
            Rectangle destination = destinationRectangle ?? new Rectangle(0, 0, source.Width, source.Height);
            using (System.Drawing.Graphics window = System.Drawing.Graphics.FromHwnd(overrideWindowHandle))
            {
                window.CompositingMode = CompositingMode.SourceCopy;
                window.DrawImage(BackBuffer,
                    new System.Drawing.Rectangle(destination.X, destination.Y, destination.Width, destination.Height),
                    source.X, source.Y, source.Width, source.Height, System.Drawing.GraphicsUnit.Pixel);
            }
        }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                surface.Dispose();
                BackBuffer.Dispose();
                brush.Dispose();
                pen.Dispose();
                IsDisposed = true;
            }
        }

        internal static System.Drawing.Color ToDrawingColor(Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        private static System.Drawing.PointF ToPoint(VertexPositionColor vertex)
        {
            return new System.Drawing.PointF(vertex.Position.X, vertex.Position.Y);
        }
    }
}
