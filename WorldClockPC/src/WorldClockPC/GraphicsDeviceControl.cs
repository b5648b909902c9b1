using System.Windows.Forms;
using Microsoft.Xna.Framework.Graphics;

namespace WorldClockPC
{
    /// <summary>
    /// A control that renders through an XNA graphics device created on its own window. The
    /// device is offered to content managers through Services, as the device service.
    /// </summary>
    public abstract class GraphicsDeviceControl : Control, IGraphicsDeviceService
    {
        GraphicsDevice graphicsDevice;

        ServiceContainer services = new ServiceContainer();

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDevice; }
        }

        public ServiceContainer Services
        {
            get { return services; }
        }

        /// <summary>
        /// Derived controls load their content here, once the device exists.
        /// </summary>
        protected abstract void Initialize();

        /// <summary>
        /// Derived controls draw a frame here; the viewport is already the client area.
        /// </summary>
        protected abstract void Draw();

        protected override void OnCreateControl()
        {
            PresentationParameters parameters = new PresentationParameters();
            parameters.BackBufferWidth = ClientSize.Width;
            parameters.BackBufferHeight = ClientSize.Height;
            parameters.BackBufferFormat = SurfaceFormat.Color;
            parameters.EnableAutoDepthStencil = true;
            parameters.AutoDepthStencilFormat = DepthFormat.Depth24;

            graphicsDevice = new GraphicsDevice(GraphicsAdapter.DefaultAdapter, DeviceType.Hardware, Handle, parameters);
            services.AddService<IGraphicsDeviceService>(this);

            Initialize();

            base.OnCreateControl();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Viewport viewport = new Viewport();
            viewport.Width = ClientSize.Width;
            viewport.Height = ClientSize.Height;
            viewport.MaxDepth = 1;
            graphicsDevice.Viewport = viewport;

            Draw();

            // Draw closes the program when the trial has expired.
            if (!IsDisposed)
            {
                graphicsDevice.Present(null, null, Handle);
            }
        }

        /// <summary>
        /// The device covers the whole client area, so no background is painted under it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }
    }
}
