/*
 * Small string checks for JSON text: "empty" means null, "" or exactly "[]", and a string not
 * starting with "{" is wrapped in braces.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class JsonHelper
{
    public static bool IsEmptyJsonOrString(string jsonString)
    {
        if (string.IsNullOrEmpty(jsonString) || IsEmptyJson(jsonString))
        {
            return true;
        }

        return false;
    }

    public static bool IsEmptyJson(string jsonString)
    {
        return jsonString == "[]";
    }

    public static string EnsureIsObject(string jsonString)
    {
        // Only the first character is checked, so text with leading whitespace before "{" still
        // gets wrapped.
        if (!jsonString.StartsWith("{"))
        {
            jsonString = "{" + jsonString + "}";
        }

        return jsonString;
    }
}
