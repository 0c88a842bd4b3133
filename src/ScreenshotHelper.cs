using System;
using System.Collections;
using System.IO;
using Prime31;
using UnityEngine;

/// <summary>
/// Saves a screenshot of the screen as a PNG named from a prefix, for attaching to a mail or adding
/// to the device's gallery.
/// </summary>
public static class ScreenshotHelper
{
    /// <summary>
    /// The engine writes the file at the end of a frame; after this many frames without it the
    /// capture counts as failed.
    /// </summary>
    private const int _maxFramesToWait = 30;

    /// <summary>
    /// Captures to the temporary cache as PREFIX.png and calls onSaved with the full path once the
    /// file exists; onSaved is not called when the capture fails.
    /// </summary>
    public static void CaptureScreenshotToPath(string prefix, Action<string> onSaved)
    {
        StaticCoroutine.Instance.StartCoroutine(IECaptureScreenshot(prefix, onSaved));
    }

    /// <summary>
    /// Captures as in CaptureScreenshotToPath, then adds the image to the gallery titled with the
    /// prefix.
    /// </summary>
    public static void CaptureScreenshotToGallery(string prefix)
    {
        CaptureScreenshotToPath(prefix, path => EtceteraAndroid.saveImageToGallery(path, prefix));
    }

    private static IEnumerator IECaptureScreenshot(string prefix, Action<string> onSaved)
    {
        Directory.CreateDirectory(Application.temporaryCachePath);
        string path = Path.Combine(Application.temporaryCachePath, prefix + ".png");
        // An older capture with the same name would otherwise look like this one finished.
        if (File.Exists(path))
        {
            File.Delete(path);
        }

        ScreenCapture.CaptureScreenshot(path);

        for (int frame = 0; frame < _maxFramesToWait && !File.Exists(path); frame++)
        {
            yield return null;
        }

        if (!File.Exists(path))
        {
            Debug.LogError("Screenshot was not saved to '" + path + "'");
            yield break;
        }

        onSaved(path);
    }
}
