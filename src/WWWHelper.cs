using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Builds the WWW requests of HttpRequest and Downloader and reads their outcome.
/// </summary>
public static class WWWHelper
{
    /// <summary>
    /// Appends the parameters as an escaped query, after "?" or, when the URL already has a query,
    /// after "&amp;". Null values are skipped; no parameters leave the URL as it is.
    /// </summary>
    public static string AddUrlParameters(string url, Dictionary<string, string> parameters)
    {
        if (parameters == null || parameters.Count == 0)
            return url;

        StringBuilder builder = new StringBuilder(url);
        bool hasQuery = url.Contains("?");

        foreach (KeyValuePair<string, string> pair in parameters)
        {
            if (pair.Value == null)
                continue;

            builder.Append(hasQuery ? '&' : '?');
            builder.Append(Uri.EscapeDataString(pair.Key));
            builder.Append('=');
            builder.Append(Uri.EscapeDataString(pair.Value));
            hasQuery = true;
        }

        return builder.ToString();
    }

    /// <summary>
    /// A GET request: the parameters go into the query and the headers are sent as HTTP headers.
    /// </summary>
    public static WWW CreateGetWWW(string url, Dictionary<string, string> parameters, Dictionary<string, string> headers)
    {
        string fullUrl = AddUrlParameters(url, parameters);
        return new WWW(fullUrl, null, headers);
    }

    /// <summary>
    /// Asset bundles come through the engine's bundle cache, which takes no headers, so the headers
    /// (the session's authorization and user agent) join the query. AssetBundleCache.IsCached
    /// checks the cache under the same URL.
    /// </summary>
    public static WWW CreateAssetBundleWWW(string url, Dictionary<string, string> parameters, Dictionary<string, string> headers, int version)
    {
        string fullUrl = AddUrlParameters(url, parameters);
        fullUrl = AddUrlParameters(fullUrl, headers);
        return WWW.LoadFromCacheOrDownload(fullUrl, version);
    }

    public static bool IsWWWSuccessful(WWW www)
    {
        return www != null && www.isDone && string.IsNullOrEmpty(www.error);
    }

    /// <summary>
    /// An error without an HTTP status code never got an answer from a server, so the device has
    /// no connection (or the host is unreachable).
    /// </summary>
    public static bool IsErrorFromNoInternet(HttpError error)
    {
        return error != null && error.ErrorCode == 0;
    }
}
