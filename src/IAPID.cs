/*
 * Holds the store product identifier string for the no-ads purchase.
 */
using UnityEngine;

public class IAPID
{
    public const string NoAds = "com.melnevik.games.throwball.removeads";
}
