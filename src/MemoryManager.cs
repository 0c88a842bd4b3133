using System;
using System.Collections;
using UnityEngine;

public class MemoryManager : MonoBase
{
    private static MemoryManager _instance;

    private bool _isWaitingToClearAssets;
    
    public static MemoryManager Instance { get { return _instance; } }

    private void Awake()
    {
        _instance = this;
    }

    // Helps prevent spamming it if multiple calls are done consecutively
    public void SignalFreeUpMemory()
    {
        if (!_isWaitingToClearAssets)
        {
            _isWaitingToClearAssets = true;
            StartCoroutine(IESignalFreeUpMemory());
        }
    }

    private IEnumerator IESignalFreeUpMemory()
    {
        // Wait for the next LoadScreenManager.UpdateLoadScreen call to finish first
        // Waiting two just to be extra safe, although I'm pretty sure it's one
        yield return null;
        // Waits two frames before unloading.
        yield return null;
        FreeUpMemory();
        // The flag is cleared only after the free-up, so calls made meanwhile are merged into this
        // one.
        _isWaitingToClearAssets = false;
    }

    public void FreeUpMemory()
    {
        // Calling this here instead of in ClearOutModelMemory()
        // because there's a case where we want to clear out some models before we load a new one
        // but we don't want to clear the ui assets that the later model relies on
        // a bit of a hack, I know, but it works!
        Resources.UnloadUnusedAssets();

        // Collecting after the unload frees managed memory as well as unused assets.
        GC.Collect();
    }

    public void ClearOutModelMemory()
    {
        ModelManager.Instance.ClearAllModelMemory();
        // For now, unload all extra AssetBundles after we load up the catalog
        AssetBundleCache.Instance.UnloadExtraBundles();
        
        // Models and extra bundles are dropped first so their assets count as unused when the
        // unload runs.
        FreeUpMemory();
    }
}
