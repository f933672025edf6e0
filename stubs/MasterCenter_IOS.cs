// Stand-in for the ad SDK: shows no ad and calls no network; it logs that an ad would show.
using UnityEngine;

public class MasterCenter_IOS
{
    public static readonly MasterCenter_IOS Instance = new MasterCenter_IOS();

    public void ShowAd()
    {
        Debug.Log("MasterCenter_IOS: an ad would show here");
    }
}
