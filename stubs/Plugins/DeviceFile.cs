// Helper for the device-service stand-ins (Etcetera, PDF reader): describes a file as the device sees it.
using System.IO;

internal static class DeviceFile
{
    /// <summary>
    /// "PATH (N bytes)" for an existing file, "PATH (missing)" otherwise.
    /// </summary>
    public static string Describe(string path)
    {
        if (!string.IsNullOrEmpty(path) && File.Exists(path))
        {
            return path + " (" + new FileInfo(path).Length + " bytes)";
        }
        return path + " (missing)";
    }
}
