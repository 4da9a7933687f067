/*
 * Passes each load straight to Unity's Resources.Load for type T.
 */
using UnityEngine;

public static class ResourcesLoad
{
    public static T Load<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }
}
