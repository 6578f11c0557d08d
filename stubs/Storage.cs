// Stand-in for the console's storage: the one device is the local disk, and a container is a
// folder under the user's local application data folder (XDG_DATA_HOME on Linux).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected { get { return true; } }

        public StorageContainer OpenContainer(string titleName)
        {
            string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                                                    Environment.SpecialFolderOption.Create);
            return new StorageContainer(System.IO.Path.Combine(root, titleName));
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
            Directory.CreateDirectory(path);
        }

        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}
