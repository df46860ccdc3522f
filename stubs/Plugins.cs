// Stand-ins for the ads plug-in (AdmobManager) and the store page plug-in (GooglePlus2x): each prints its calls.
using System;

public class AdmobManager
{
    public static readonly AdmobManager Instance = new();
    public void ShowBanner() => Console.WriteLine("[ads] ShowBanner");
    public void HideBanner() => Console.WriteLine("[ads] HideBanner");
    public void RequestInterstitial() => Console.WriteLine("[ads] RequestInterstitial");
    public void ShowInterstitial() => Console.WriteLine("[ads] ShowInterstitial");
}

public static class GooglePlus2x
{
    public static void setupUrl(string url) => Console.WriteLine("[store] setupUrl " + url);
    public static void showGooglePlus(string packageName) => Console.WriteLine("[store] showGooglePlus " + packageName);
}
