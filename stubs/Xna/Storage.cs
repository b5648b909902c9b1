// Stand-in for the XNA Framework 3.1 (storage), written for this project from its callers: the title
// location is the executable's folder, a container is a folder under local application data.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        public static string TitleLocation
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public string Path { get; private set; }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    public class StorageDevice
    {
        internal StorageDevice()
        {
        }

        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), titleName);
            Directory.CreateDirectory(folder);
            return new StorageContainer(folder);
        }
    }
}
