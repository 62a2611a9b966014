using UnityEngine;

/// <summary>
/// Short logging calls: info goes to Debug.Log, errors to Debug.LogError.
/// </summary>
public class Log
{
    public static void i(string msg)
    {
        Debug.Log(msg);
    }

    public static void e(string msg)
    {
        Debug.LogError(msg);
    }
}
