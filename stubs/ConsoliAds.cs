// Stand-in for the ad service: shows nothing, prints each banner hide and interstitial.
using System;

public class ConsoliAds
{
    public static ConsoliAds Instance;

    public void HideBanner() => Console.WriteLine("Ads: banner hidden");
    public void ShowInterstitial(int sceneIndex) => Console.WriteLine("Ads: interstitial " + sceneIndex);
}
