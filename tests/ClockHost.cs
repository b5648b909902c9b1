/*
 * Runs the clock's MainForm inside the test process and drives it like a user. Start clears static
 * world state and, on a first run, the settings file. On the first call it also starts a local
 * HTTP listener and makes it the default web proxy, then shows the form and pumps a few frames. A
 * single WinForms timer ticks every 50 ms and passes each newly opened program dialog to a
 * one-shot handler from OnDialog, or closes it. Mouse input moves the real cursor and invokes the
 * control's protected mouse methods by reflection. Frames pumps paints and messages between steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using WorldClockPC;

namespace Tests
{
    /// <summary>
    /// Starts the world clock's MainForm in this process, as Program does, draws its frames and
    /// answers its dialogs. The vendor's price request is answered by a local listener through a
    /// proxy setting.
    /// </summary>
    class ClockHost
    {
        /// <summary>
        /// The listener sends this body for the path /price.txt and an empty body for every other
        /// path.
        /// </summary>
        public const string Price = "$4.99";

        public static readonly string SettingsFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WorldClockData.dat");

        /// <summary>
        /// The program opens web pages as paths; the browser stand-in answers them from here.
        /// </summary>
        static readonly string BrowserFolder = Path.GetFullPath(
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "browser"));

        public MainForm Form;

        public WorldDrawControl Control;

        /// <summary>
        /// Every dialog that opened, in order.
        /// </summary>
        public List<Form> Dialogs = new List<Form>();

        /// <summary>
        /// Keyed by exact dialog type. An entry is removed when used, so it answers one dialog
        /// only. A dictionary passed to Start is used as is and emptied the same way.
        /// </summary>
        Dictionary<Type, Action<Form>> handlers = new Dictionary<Type, Action<Form>>();

        /// <summary>
        /// One timer answers the dialogs of the host started last.
        /// </summary>
        static System.Windows.Forms.Timer dialogTimer;

        /// <summary>
        /// Every Start sets this, and the timer reads it at each tick, so only the newest host
        /// still answers dialogs.
        /// </summary>
        static ClockHost current;

        /// <summary>
        /// Created once per process; later Starts reuse it and the proxy setting that points to it.
        /// </summary>
        static HttpListener priceServer;

        /// <summary>
        /// firstRun removes the settings file first. Static state is reset because every start
        /// builds the world again, as a new process would.
        /// </summary>
        public static ClockHost Start(bool firstRun, bool screensaver = false, Dictionary<Type, Action<Form>> handlers = null)
        {
            StartPriceServer();
            Environment.CurrentDirectory = BrowserFolder;
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            if (firstRun && File.Exists(SettingsFile))
            {
                File.Delete(SettingsFile);
            }

            // This must run before new MainForm(), which fills these collections again. The fixed
            // style and options below give every start the same drawing, whatever an earlier test
            // set.
            ResetWorld();
            WorldDrawControl.style = WorldDrawControl.styles.NaturalColor;
            WorldDrawControl.centreOption = WorldDrawControl.centreOptions.Location;
            WorldDrawControl.topBarOption = WorldDrawControl.topBarOptions.Simple;
            WorldDrawControl.ScreensaverMode = screensaver
                ? WorldDrawControl.ScreensaverModes.screensaver : WorldDrawControl.ScreensaverModes.config;

            var host = new ClockHost();
            if (handlers != null)
            {
                host.handlers = handlers;
            }
            current = host;
            // The timer is created on the first Start only and is never stopped. As a WinForms
            // timer it ticks only while messages are pumped, as in Frames, Close or other DoEvents
            // calls.
            if (dialogTimer == null)
            {
                dialogTimer = new System.Windows.Forms.Timer();
                dialogTimer.Interval = 50;
                dialogTimer.Tick += (sender, e) => current.answerDialogs();
                dialogTimer.Start();
            }

            host.Form = new MainForm();
            host.Control = host.Form.worldDrawControl1;
            host.Form.Show();
            host.Frames(3);
            return host;
        }

        /// <summary>
        /// Empties what a World and a WorldDrawControl fill in, so they can be built again.
        /// </summary>
        public static void ResetWorld()
        {
            World.Countries.Clear();
            DaylightSaving.Rules.Clear();
            Array.Clear(WorldDrawControl.maLocations, 0, WorldDrawControl.maLocations.Length);
            WorldDrawControl.customLocations = null;
            WorldDrawControl.ScaleImage = Vector2.One;
        }

        static void StartPriceServer()
        {
            if (priceServer != null)
            {
                return;
            }
            // The port is chosen at random from 20000 to 39999.
            int port = 20000 + new Random().Next(20000);
            priceServer = new HttpListener();
            priceServer.Prefixes.Add("http://*:" + port + "/");
            priceServer.Start();
            // A background thread, so this endless loop does not keep the process alive. Requests
            // are answered one at a time.
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = priceServer.GetContext();
                    byte[] body = Encoding.ASCII.GetBytes(context.Request.Url.AbsolutePath == "/price.txt" ? Price : "");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            // Every WebRequest without its own proxy now goes to the listener. The listener reads
            // only the URL path, so the host the program names does not matter.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        void answerDialogs()
        {
            // The array is a copy, because closing a dialog or running a handler can change
            // Application.OpenForms during the loop.
            foreach (Form dialog in Application.OpenForms.Cast<Form>().ToArray())
            {
                // Only visible forms from the program's own assembly count, and never the main
                // form. Dialogs.Contains keeps a dialog that stays open from being handled again
                // on later ticks.
                if (dialog != Form && dialog.Visible && !Dialogs.Contains(dialog) && dialog.GetType().Assembly == typeof(MainForm).Assembly)
                {
                    Dialogs.Add(dialog);
                    Action<Form> handler;
                    if (handlers.TryGetValue(dialog.GetType(), out handler))
                    {
                        // The handler is removed before the call, so it answers only this dialog
                        // even if it opens another of the same type.
                        handlers.Remove(dialog.GetType());
                        handler(dialog);
                    }
                    else
                    {
                        dialog.Close();
                    }
                }
            }
        }

        /// <summary>
        /// The next dialog of type T is handed to act instead of being closed.
        /// </summary>
        public void OnDialog<T>(Action<T> act) where T : Form
        {
            // This replaces any handler already waiting for T. The cast holds because
            // answerDialogs looks handlers up by the dialog's exact type.
            handlers[typeof(T)] = dialog => act((T)dialog);
        }

        public void Frames(int count)
        {
            // The loop stops early once the form is disposed.
            for (int i = 0; i < count && !Form.IsDisposed; i++)
            {
                // Refresh paints at once; DoEvents then runs pending messages, including the
                // dialog timer's ticks.
                Control.Refresh();
                Application.DoEvents();
            }
        }

        public void Close()
        {
            if (!Form.IsDisposed)
            {
                Form.Close();
            }
            // Lets the close messages be processed before the caller continues.
            Application.DoEvents();
        }

        /// <summary>
        /// Where the location is drawn in the control.
        /// </summary>
        public System.Drawing.Point MapPoint(Country.Location location)
        {
            // The location's GPS position goes to screen space, then to window coordinates, and
            // the static image offset is added. Casting to int truncates to whole pixels.
            Vector2 position = WorldDrawControl.ScreenSpaceToWindow(
                WorldDrawControl.GPStoScreenSpace(location.Position, false, false), true) + WorldDrawControl.OffsetImage;
            return new System.Drawing.Point((int)position.X, (int)position.Y);
        }

        /// <summary>
        /// A point on the bar button of the given slot.
        /// </summary>
        public System.Drawing.Point BarPoint(int slot)
        {
            // X is the slot's stored X, and Y is 20 pixels below ClientSize.Height -
            // miBottomBorderY. For example, a height of 600 and a border of 80 give Y = 540. An
            // empty slot throws NullReferenceException.
            return new System.Drawing.Point(WorldDrawControl.maLocations[slot].X,
                Control.ClientSize.Height - WorldDrawControl.miBottomBorderY + 20);
        }

        public void MoveTo(System.Drawing.Point point, int frames = 2)
        {
            // The real cursor is moved, because mouse() reads the position back from
            // Cursor.Position.
            Cursor.Position = Control.PointToScreen(point);
            Frames(frames);
        }

        public void Press()
        {
            mouse("OnMouseDown");
        }

        public void Release()
        {
            mouse("OnMouseUp");
        }

        public void Click(System.Drawing.Point point)
        {
            MoveTo(point);
            Press();
            Release();
            Frames(1);
        }

        /// <summary>
        /// Holds the button on the location and drops it at the target.
        /// </summary>
        public void Drag(Country.Location location, System.Drawing.Point target)
        {
            System.Drawing.Point start = MapPoint(location);
            MoveTo(start);
            Press();
            Frames(1);
            // The cursor first goes 60 pixels straight down, with two frames, so it leaves the
            // start before heading to the target, which gets three frames.
            MoveTo(new System.Drawing.Point(start.X, start.Y + 60));
            MoveTo(target, 3);
            Release();
            Frames(1);
        }

        void mouse(string name)
        {
            // OnMouseDown and OnMouseUp are protected, so they are invoked by reflection with a
            // left-button event at the cursor's client position. The control's overrides and its
            // MouseDown/MouseUp handlers run as for a real click.
            System.Drawing.Point point = Control.PointToClient(Cursor.Position);
            typeof(System.Windows.Forms.Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0) });
        }

        public static T Find<T>(Form form, string name) where T : System.Windows.Forms.Control
        {
            // Nested controls are searched too. A missing name throws IndexOutOfRangeException,
            // and a match of another type throws InvalidCastException.
            return (T)form.Controls.Find(name, true)[0];
        }

        public ToolStripMenuItem MenuItem(string name)
        {
            return find(Form.MainMenuStrip.Items, name);
        }

        public ToolStripMenuItem ContextItem(string name)
        {
            return find(Control.ContextMenuStrip.Items, name);
        }

        static ToolStripMenuItem find(ToolStripItemCollection items, string name)
        {
            // Searches depth-first through drop-downs, skipping non-menu items such as separators.
            // The first match in menu order wins; null if there is none.
            foreach (ToolStripMenuItem item in items.OfType<ToolStripMenuItem>())
            {
                ToolStripMenuItem found = item.Name == name ? item : find(item.DropDownItems, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Calls a private event handler of a dialog, as its control would.
        /// </summary>
        public static void Handle(Form form, string handler)
        {
            // The handler must be a non-public instance method taking a sender and EventArgs. It
            // is called with the form itself as sender.
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { form, EventArgs.Empty });
        }

        public static Country.Location City(string country, string city)
        {
            // Throws if the country key is missing or no location has that name. With duplicate
            // names, the first is returned.
            return World.Countries[country].Locations.First(l => l.LocationName == city);
        }

        public static string SlotName(int slot)
        {
            MyLocation location = WorldDrawControl.maLocations[slot];
            // Null for an empty slot.
            return location == null ? null : location.Location.LocationName;
        }
    }
}
