using UnityEngine;

/// <summary>
/// Plays videos with the device's full-screen movie player: cached videos from their local file,
/// hotspot videos from their link.
/// </summary>
public static class MobileMovie
{
    /// <summary>
    /// Plays only a video already in the cache, as PDFs open only from theirs.
    /// </summary>
    public static void PlayLocal(VideoMedia video)
    {
        video.GetLocalFilePath(localPath =>
        {
            if (string.IsNullOrEmpty(localPath))
            {
                Debug.LogError("No video was cached for '" + video.Url + "'");
                return;
            }
            Play(localPath);
        });
    }

    /// <summary>
    /// The player streams the link itself.
    /// </summary>
    public static void PlayUrl(string url)
    {
        Play(url);
    }

    private static void Play(string pathOrUrl)
    {
        Handheld.PlayFullScreenMovie(pathOrUrl, Color.black, FullScreenMovieControlMode.Full);
    }
}
