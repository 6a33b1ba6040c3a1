using System.IO;
using UnityEngine;

namespace Plugins.Extensions.CrossPromoModule.Classes
{
    /// <summary>
    /// Keeps the cross-promo pictures (PNG files) and the manifest version they belong to under
    /// the persistent data path.
    /// </summary>
    public class CrossPromoOnDisk
    {
        private const string FOLDER = "CrossPromo";
        private const string VERSION_FILE = "version.txt";
        private const string PICTURE_FORMAT = ".png";

        private readonly string _folder;

        public CrossPromoOnDisk()
        {
            _folder = Path.Combine(Application.persistentDataPath, FOLDER);
            Directory.CreateDirectory(_folder);
        }

        /// <summary>
        /// True when the pictures on disk are of this version. Otherwise they are deleted and the
        /// version is recorded for the pictures saved next.
        /// </summary>
        public bool IsSameVersion(string version)
        {
            var path = Path.Combine(_folder, VERSION_FILE);
            if (File.Exists(path) && File.ReadAllText(path) == version)
            {
                return true;
            }

            foreach (var file in Directory.GetFiles(_folder))
            {
                File.Delete(file);
            }
            File.WriteAllText(path, version);
            return false;
        }

        /// <summary>The saved picture, or null when there is none.</summary>
        public Texture2D LoadPicture(string name)
        {
            var path = Path.Combine(_folder, name + PICTURE_FORMAT);
            if (!File.Exists(path))
            {
                return null;
            }

            var texture = new Texture2D(2, 2);
            return texture.LoadImage(File.ReadAllBytes(path)) ? texture : null;
        }

        public void SavePicture(string name, Texture2D texture)
        {
            File.WriteAllBytes(Path.Combine(_folder, name + PICTURE_FORMAT), texture.EncodeToPNG());
        }
    }
}
