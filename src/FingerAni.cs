/*
 * Loops a tap hint: the floating finger shows for floatFingerTime seconds, then the clicking
 * finger shows for clickFingerTime seconds, and the cycle repeats until CommonClick restarts it
 * with new times. CurrentAni holds the running coroutine so that CommonClick can stop it before
 * starting another.
 */
using UnityEngine;
using System.Collections;

public class FingerAni : MonoBehaviour
{
    public GameObject FloatFinger;
    public GameObject ClickFinger;
    public IEnumerator CurrentAni;

    public void CommonClick(float floatFingerTime, float clickFingerTime)
    {
        if (CurrentAni != null)
        {
            StopCoroutine(CurrentAni);
            CurrentAni = null;
        }
        FloatFinger.SetActive(true);
        ClickFinger.SetActive(false);
        CurrentAni = ClickAni(floatFingerTime, clickFingerTime);
        StartCoroutine(CurrentAni);
    }

    IEnumerator ClickAni(float floatFingerTime, float clickFingerTime)
    {
        yield return new WaitForSeconds(floatFingerTime);
        FloatFinger.SetActive(false);
        ClickFinger.SetActive(true);
        yield return new WaitForSeconds(clickFingerTime);
        FloatFinger.SetActive(true);
        ClickFinger.SetActive(false);
        // Each cycle starts a fresh coroutine and stores it, so StopCoroutine on CurrentAni
        // targets the latest one.
        CurrentAni = ClickAni(floatFingerTime, clickFingerTime);
        StartCoroutine(CurrentAni);
    }
}
