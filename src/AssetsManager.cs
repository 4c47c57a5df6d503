/*
 * Wraps Resources loading: a missing single asset logs an error and comes back null instead of
 * throwing.
 */
using UnityEngine;

public static class AssetsManager
{
    public static T LoadResource<T>(string path) where T : Object
    {
        T asset = Resources.Load<T>(path);
        if (asset == null)
        {
            Debug.LogError("Resource not found: " + path);
        }
        return asset;
    }

    public static T[] LoadResources<T>(string folder) where T : Object
    {
        return Resources.LoadAll<T>(folder);
    }
}
