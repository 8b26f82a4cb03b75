// Stand-in for the ad service FenvoRoManage: not rebuilt. No ad is shown; each request is logged.
using UnityEngine;

public static class FenvoRoManage
{
    // Ads are on: nothing was bought to remove them.
    public static bool isAds = true;
    public static int myAds;

    public static void StartService()
    {
    }

    public static void ShowAds(bool first, bool second, bool third)
    {
        Debug.Log("ShowAds(" + first + ", " + second + ", " + third + ")");
    }
}
