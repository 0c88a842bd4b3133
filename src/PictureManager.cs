/*
 * Registers the picture download manager as Instance and sets its media name to "pictures" after
 * the base setup.
 */
using UnityEngine;

public class PictureManager : DownloadManager
{
    private static PictureManager _instance;

    public static PictureManager Instance { get { return _instance; } }

    protected override void Awake()
    {
        base.Awake();

        _instance = this;
        _mediaName = "pictures";
    }
}
