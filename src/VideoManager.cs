/*
 * Registers the video download manager as Instance, names its media "videos" and signs it up for
 * events.
 */
using UnityEngine;

public class VideoManager : DownloadManager
{
    private static VideoManager _instance;

    public static VideoManager Instance { get { return _instance; } }

    protected override void Awake()
    {
        base.Awake();

        _instance = this;
        _mediaName = "videos";
        EventManager.Instance.RegisterForEvents(this);
    }
}
