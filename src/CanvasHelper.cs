/*
 * Forces the UI canvases to rebuild and then raises the canvas-size event through EventManager.
 * The batched form uses a static flag so that only one end-of-frame coroutine runs at a time.
 */
using JetBrains.Annotations;
using UnityEngine;
using System.Collections;

[PublicAPI]
public static class CanvasHelper
{
    private static bool _isBatchForceUpdate;

    public static void ForceUpdate()
    {
        Canvas.ForceUpdateCanvases();
        EventManager.Instance.SignalOnCanvasUpdateSize();
    }

    public static void BatchForceUpdate()
    {
        if (!_isBatchForceUpdate)
        {
            // The coroutine clears the flag after the end of the frame, so repeated calls within
            // one frame start only one coroutine.
            _isBatchForceUpdate = true;
            StaticCoroutine.Instance.StartCoroutine(IEBatchForceUpdate());
        }
    }

    public static IEnumerator IEBatchForceUpdate()
    {
        Debug.Log(Time.frameCount);
        yield return new WaitForEndOfFrame();
        Debug.Log(Time.frameCount);
        _isBatchForceUpdate = false;
    }
}
