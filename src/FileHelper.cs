using System.IO;

/// <summary>
/// Plain file system helpers.
/// </summary>
public static class FileHelper
{
    /// <summary>
    /// Deletes the files directly inside the folder and keeps the folder; a missing folder is left
    /// alone.
    /// </summary>
    public static void DeleteAllFilesInFolder(string folderPath)
    {
        if (!Directory.Exists(folderPath))
            return;

        foreach (string file in Directory.GetFiles(folderPath))
        {
            File.Delete(file);
        }
    }
}
