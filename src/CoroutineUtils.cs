/*
 * Builds an unstarted timeout coroutine. After the given seconds, it marks a coroutine that is
 * still running as errored, which fires that coroutine's OnError with its Args.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

[PublicAPI]
public static class CoroutineUtils
{
    public static CoroutineExtend CreateTimeoutRequest<T>(CoroutineExtendBase<T> coroutine, float seconds)
    {
        // autoStart is false, so the caller must call Start on the returned object.
        return new CoroutineExtend(IEAddTimeout(coroutine, seconds), null, false);
    }

    public static IEnumerator IEAddTimeout<T>(CoroutineExtendBase<T> coroutine, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        // A coroutine that has already finished or been stopped is left alone.
        if (coroutine.Running)
        {
            coroutine.Error();
        }
    }
}
