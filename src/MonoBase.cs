/*
 * Base class with empty virtual hooks for app events: catalog exit, logout, model load, destroy
 * and show, canvas resize and download progress. Subclasses override only the hooks they need.
 */
using System;
using UnityEngine;

public class MonoBase : MonoBehaviour
{
    public virtual void OnExitCatalog()
    {
    }

    public virtual void OnLogout()
    {
    }

    public virtual void OnModelLoaded(EntityObject3D entity)
    {
    }

    public virtual void OnModelDestroyed()
    {
    }

    public virtual void OnNewModelShown(EntityObject3D entity)
    {
    }

    public virtual void OnCanvasUpdateSize()
    {
    }

    public virtual void OnDownloadProgress(Int64 id, Single progress)
    {
    }
}
