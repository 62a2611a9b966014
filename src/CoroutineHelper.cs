/*
 * Coroutine that waits the given seconds of scaled time, then invokes the callback once.
 */
using UnityEngine;
using System.Collections;
using System;

public class CoroutineHelper
{
    public static IEnumerator CoroutineDelay(float time, Action method)
    {
        yield return new WaitForSeconds(time);
        method();
    }
}
