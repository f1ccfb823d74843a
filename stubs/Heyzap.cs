/*
 * Stand-in for the Heyzap ads SDK: no ad network is reached; once the SDK has started an ad is
 * always available, and showing one only counts it. Not the SDK.
 */
namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;
		internal static bool started;
		public static void Start(string publisherId, int options) { started = true; }
		internal static void Reset() { started = false; HZInterstitialAd.shown = 0; HZIncentivizedAd.shown = 0; }
	}

	public static class HZInterstitialAd
	{
		public static int shown { get; internal set; }
		public static bool IsAvailable() { return HeyzapAds.started; }
		public static void Show() { if (IsAvailable()) shown++; }
	}

	public static class HZIncentivizedAd
	{
		public static int shown { get; internal set; }
		public static bool IsAvailable() { return HeyzapAds.started; }
		public static void Show() { if (IsAvailable()) shown++; }
	}
}
