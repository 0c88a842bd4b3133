using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// On-disk file cache under the persistent data path, one folder per cache (e.g. "Pdfs/"), so
/// cached files survive a restart and can be opened by path. Each file's version is kept in a side
/// file next to it.
/// </summary>
public static class FileCacheHelper
{
    private const string CacheRootFolderName = "FileCache";
    private const string VersionFileExtension = ".version";

    /// <summary>
    /// A file without a cache name is named after its URL.
    /// </summary>
    public static string GetCachePathForFile(string url, string filename, string cacheFolderName, string extension)
    {
        if (string.IsNullOrEmpty(filename))
        {
            filename = GetFilenameFromUrl(url);
        }

        return GetCachePathForFile(filename, cacheFolderName, extension);
    }

    /// <summary>
    /// For example "12", "Pdfs/" and ".pdf" give [persistent data]/FileCache/Pdfs/12.pdf.
    /// </summary>
    public static string GetCachePathForFile(string filename, string cacheFolderName, string extension)
    {
        return Path.Combine(GetCacheRootPath(cacheFolderName), filename + extension);
    }

    public static string GetCacheRootPath(string cacheFolderName)
    {
        return Path.Combine(GetEntireCacheRootPath(), cacheFolderName);
    }

    /// <summary>
    /// Version -1 accepts any cached version; any other version must match the one written with the
    /// file.
    /// </summary>
    public static bool DoesFileExistInCache(string path, int version)
    {
        if (!File.Exists(path))
            return false;

        if (version == -1)
            return true;

        string versionPath = path + VersionFileExtension;
        if (!File.Exists(versionPath))
            return false;

        int cachedVersion;
        return int.TryParse(File.ReadAllText(versionPath), out cachedVersion) && cachedVersion == version;
    }

    /// <summary>
    /// Downloads the task's URL and writes the bytes to the task's CachePath with its version,
    /// before the task's callback gets them.
    /// </summary>
    public static void DownloadFile(DownloadBytesTask task)
    {
        DownloadBytesTask downloadTask = new DownloadBytesTask((bytes, args) =>
        {
            if (args.WasSuccessful && bytes != null && args.AddToCache)
            {
                try
                {
                    WriteBytesToDisk(args.CachePath, bytes, args.Version);
                }
                catch (Exception e)
                {
                    // A file that cannot be written counts as a failed download.
                    Debug.LogException(e);
                    args.WasSuccessful = false;
                }
            }

            task.ReturnData = bytes;
            task.FireCallback();
        }, task.Args);

        Downloader.DownloadBytes(downloadTask);
    }

    public static void WriteBytesToDisk(string path, byte[] bytes, int version)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, bytes);
        File.WriteAllText(path + VersionFileExtension, version.ToString());
    }

    /// <summary>
    /// Deletes every cache folder with all the files in it.
    /// </summary>
    public static void ClearEntireFileCache()
    {
        string rootPath = GetEntireCacheRootPath();
        if (Directory.Exists(rootPath))
        {
            Directory.Delete(rootPath, true);
        }
    }

    private static string GetEntireCacheRootPath()
    {
        return Path.Combine(Application.persistentDataPath, CacheRootFolderName);
    }

    /// <summary>
    /// Characters that are not letters, digits, '.', '-' or '_' become '_', e.g.
    /// "http://host/a/b.pdf" gives "http___host_a_b.pdf".
    /// </summary>
    private static string GetFilenameFromUrl(string url)
    {
        StringBuilder builder = new StringBuilder();
        foreach (char c in url ?? string.Empty)
        {
            builder.Append(char.IsLetterOrDigit(c) || c == '.' || c == '-' || c == '_' ? c : '_');
        }

        return builder.ToString();
    }
}
