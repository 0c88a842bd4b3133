/*
 * Reuses DownloadManager's tracking for documents, so its error text reads, for example, "Failed
 * to download 3 documents".
 */
using com.P31.RestKit;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

public class DocumentManager : DownloadManager
{
    private static DocumentManager _instance;

    public static DocumentManager Instance { get { return _instance; } }

    protected override void Awake()
    {
        // The base Awake registers this manager with EventManager, so it must run before the
        // instance is published.
        base.Awake();
        _instance = this;
        
        _mediaName = "documents";
    }
}
