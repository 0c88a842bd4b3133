// Stand-in for Unity's Caching: asset bundles fetched with WWW.LoadFromCacheOrDownload are kept on
// disk under Engine.DataPath/bundles, one file per URL and version.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Headless;

namespace UnityEngine
{
    public static class Caching
    {
        public static bool ready
        {
            get { return true; }
        }

        public static bool enabled
        {
            get { return true; }
        }

        public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;

        public static string CachePath
        {
            get { return Path.Combine(Engine.DataPath, "bundles"); }
        }

        public static long spaceOccupied
        {
            get
            {
                if (!Directory.Exists(CachePath))
                {
                    return 0;
                }
                long total = 0;
                foreach (string file in Directory.GetFiles(CachePath))
                {
                    total += new FileInfo(file).Length;
                }
                return total;
            }
        }

        public static bool IsVersionCached(string url, int version)
        {
            return !string.IsNullOrEmpty(url) && File.Exists(GetCachedFilePath(url, version));
        }

        /// <summary>
        /// Deletes every cached bundle; true when the cache is empty afterwards.
        /// </summary>
        public static bool CleanCache()
        {
            try
            {
                if (Directory.Exists(CachePath))
                {
                    Directory.Delete(CachePath, true);
                }
                return true;
            }
            catch (Exception exception)
            {
                Debug.LogWarning("Caching.CleanCache failed: " + exception.Message);
                return false;
            }
        }

        /// <summary>
        /// Entries are named after the URL without its query, as the engine names cached bundles
        /// after the bundle's location: a session parameter in the query does not change the entry.
        /// </summary>
        internal static string GetCachedFilePath(string url, int version)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(url.Split('?')[0]));
                string key = BitConverter.ToString(hash, 0, 16).Replace("-", string.Empty).ToLowerInvariant();
                return Path.Combine(CachePath, key + "-v" + version + ".bundle");
            }
        }

        internal static void Store(string url, int version, byte[] data)
        {
            string path = GetCachedFilePath(url, version);
            Directory.CreateDirectory(CachePath);
            string temporary = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            File.WriteAllBytes(temporary, data);
            File.Move(temporary, path, true);
        }
    }
}
