// Stand-in for the XNA Framework 3.1 (content manager), written for this project from its callers:
// it loads the plain files the content pipeline would have compiled (.png, .spritefont, .fx).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }
    }

    public class ContentManager : IDisposable
    {
        private readonly Dictionary<string, object> assets = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
            : this(serviceProvider, "")
        {
        }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            ServiceProvider = serviceProvider;
            RootDirectory = rootDirectory;
        }

        public string RootDirectory { get; set; }

        public IServiceProvider ServiceProvider { get; private set; }

        // Cached by name; an asset that has been disposed since is loaded again.
        public T Load<T>(string assetName)
        {
            object asset;
            if (assets.TryGetValue(assetName, out asset) && !IsDisposed(asset))
            {
                return (T)asset;
            }
            IGraphicsDeviceService service =
                (IGraphicsDeviceService)ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            if (service == null)
            {
                throw new InvalidOperationException("No IGraphicsDeviceService is registered with the content manager's service provider.");
            }
            string path = Normalise(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory, assetName));
            if (typeof(T) == typeof(Texture2D))
            {
                asset = LoadTexture(CheckedPath(path + ".png", assetName), service.GraphicsDevice);
            }
            else if (typeof(T) == typeof(SpriteFont))
            {
                asset = LoadFont(CheckedPath(path + ".spritefont", assetName));
            }
            else
            {
                // Every other requested type is read from an .fx file as an Effect, so a type
                // other than Texture2D, SpriteFont or Effect fails at the cast below; XNA instead
                // uses the reader named in the compiled asset.
                string source = File.ReadAllText(CheckedPath(path + ".fx", assetName));
                asset = new Effect(service.GraphicsDevice, Effect.ParseParameterNames(source));
            }
            assets[assetName] = asset;
            return (T)asset;
        }

        public void Unload()
        {
            foreach (IDisposable asset in assets.Values.OfType<IDisposable>())
            {
                asset.Dispose();
            }
            assets.Clear();
        }

        public void Dispose()
        {
            Unload();
        }

        private static bool IsDisposed(object asset)
        {
            Texture2D texture = asset as Texture2D;
            Effect effect = asset as Effect;
            return (texture != null && texture.IsDisposed) || (effect != null && effect.IsDisposed);
        }

        // Either slash style, and doubled separators such as "images//pin" collapse to one.
        private static string Normalise(string path)
        {
            char separator = Path.DirectorySeparatorChar;
            path = path.Replace('\\', separator).Replace('/', separator);
            string doubled = new string(separator, 2);
            while (path.Contains(doubled))
            {
                path = path.Replace(doubled, separator.ToString());
            }
            return path;
        }

        private static string CheckedPath(string path, string assetName)
        {
            if (!File.Exists(path))
            {
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
            }
            return path;
        }

        private static Texture2D LoadTexture(string path, GraphicsDevice device)
        {
            using (System.Drawing.Image image = System.Drawing.Image.FromFile(path))
            {
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    g.CompositingMode = CompositingMode.SourceCopy;
                    g.DrawImage(image, new System.Drawing.Rectangle(0, 0, image.Width, image.Height),
                                0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel);
                }
                return new Texture2D(device, bitmap);
            }
        }

        // XNA's font description XML; the size is in points at 96 dpi.
        private static SpriteFont LoadFont(string path)
        {
            // Only FontName, Size, Spacing, Style and CharacterRegions are read, so any
            // DefaultCharacter or UseKerning setting in the file is ignored, whereas XNA's font
            // processor applies both.
            XElement asset = XDocument.Load(path, LoadOptions.PreserveWhitespace).Root.Element("Asset");
            System.Drawing.FontStyle style = (System.Drawing.FontStyle)Enum.Parse(
                typeof(System.Drawing.FontStyle), asset.Element("Style").Value);
            float size = float.Parse(asset.Element("Size").Value, System.Globalization.CultureInfo.InvariantCulture);
            float spacing = float.Parse(asset.Element("Spacing").Value, System.Globalization.CultureInfo.InvariantCulture);
            List<char> characters = new List<char>();
            foreach (XElement region in asset.Element("CharacterRegions").Elements("CharacterRegion"))
            {
                for (char c = region.Element("Start").Value[0]; c <= region.Element("End").Value[0]; c++)
                {
                    characters.Add(c);
                }
            }
            System.Drawing.Font font = new System.Drawing.Font(asset.Element("FontName").Value.Trim(), size * 96f / 72f,
                                                               style, System.Drawing.GraphicsUnit.Pixel);
            return new SpriteFont(font, spacing, new ReadOnlyCollection<char>(characters));
        }
    }
}
