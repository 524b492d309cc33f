// A plain stand-in for the AdMob plug-in, an ad service that is not rebuilt here: an interstitial
// is always ready, and showing one only prints.
public static class AdMobAndroid {
	public static bool isInterstitalReady() => true;
	public static void displayInterstital() => System.Console.WriteLine("AdMob interstitial shown");
}
