/*
 * Thin wrappers over Unity's Debug log calls that prefix each message with a tag for its severity,
 * so these entries stand out in the console.
 */
using UnityEngine;

public static class Console
{
    public static void Log(string message)
    {
        Debug.Log("[Custom Log] " + message);
    }

    public static void Warn(string message)
    {
        Debug.LogWarning("[Custom Warning] " + message);
    }

    public static void Error(string message)
    {
        Debug.LogError("[Custom Error] " + message);
    }
}
