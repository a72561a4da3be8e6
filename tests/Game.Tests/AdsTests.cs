/*
 * Tests AdManager on the host's simulated frames with the ad library classes. Each test resets the
 * manager's static singleton and banner flag, builds a fresh manager on a new GameObject, then
 * steps the clock and checks the results: banner visibility and its hold after a hide,
 * interstitial reload after a close, the rewarded-video cycle, and that a second manager removes
 * itself. The private ShowReward flag is read by reflection.
 */
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class AdsTests : HostTest
{
	/// <summary>
	/// xUnit builds a new test-class instance for each test, so this constructor clears the
	/// statics. Without it, a manager left from an earlier test would still be the singleton, and
	/// the new one would destroy itself, as SecondAdManagerDestroysItsObject shows.
	/// </summary>
	public AdsTests() { AdManager.instance = null; AdManager.bBannerLoaded = false; }

	static AdManager Make() => new GameObject("ads").AddComponent<AdManager>();
	/// <summary>
	/// Reads the private ShowReward field by name. If that field is renamed, GetField returns null
	/// and this throws NullReferenceException rather than failing an assertion.
	/// </summary>
	static bool Rewarded(AdManager ad) => (bool)typeof(AdManager).GetField("ShowReward", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ad);

	[Fact]
	public void BannerWaitsForNetworkShowsHidesAndReturnsAfterFiveSeconds() {
		Host.SetReachability(NetworkReachability.NotReachable);
		AdManager ad = Make();
		Host.Run(2f);
		Assert.Null(ad.bannerView);
		Host.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		Assert.True(Host.RunUntil(() => ad.bannerView != null && ad.bannerView.IsShown, 1f));
		ad.Admob_Hide_Banner();
		Assert.False(ad.bannerView.IsShown);
		// Show requests made in the frames after a hide are refused. After 295 frames the banner
		// is still hidden, and within ten more it is back, which pins the hold the test name calls
		// five seconds to between 295 and 305 frames.
		for (int i = 0; i < 295; i++) { Host.Step(); ad.Admob_Show_Banner(); }
		Assert.False(ad.bannerView.IsShown);
		for (int i = 0; i < 10; i++) { Host.Step(); ad.Admob_Show_Banner(); }
		Assert.True(ad.bannerView.IsShown);
	}

	[Fact]
	public void InterstitialLoadsWhenNotLoadedShowsAndReloadsAfterClose() {
		AdManager ad = Make();
		Host.Run(0.1f);
		// Showing before any load starts a request, so interstitialAd exists afterwards.
		ad.interstitialAdshow();
		Assert.NotNull(ad.interstitialAd);
		ad.RequestinterstitialAdAd();
		InterstitialAd first = ad.interstitialAd;
		// A show while the ad is still unloaded replaces it with a new request instead of showing
		// it.
		ad.interstitialAdshow();
		Assert.NotSame(first, ad.interstitialAd);
		// One frame is enough for the pending interstitial to finish loading.
		Host.Step();
		InterstitialAd loaded = ad.interstitialAd;
		Assert.True(loaded.IsLoaded());
		// Showing consumes the loaded ad. The close then makes a new request on the next frame,
		// and it loads on the frame after that.
		ad.interstitialAdshow();
		Assert.False(loaded.IsLoaded());
		Host.Step();
		Assert.NotSame(loaded, ad.interstitialAd);
		Host.Step();
		Assert.True(ad.interstitialAd.IsLoaded());
	}

	[Fact]
	public void RewardedVideoLoadsShowsRewardsAndReloads() {
		AdManager ad = Make();
		Host.Run(0.1f);
		ad.RequestRewardviewAd();
		// RewardBasedVideoAd.Instance is one shared object across tests, so its loaded state
		// carries over between them.
		Assert.True(Host.RunUntil(() => RewardBasedVideoAd.Instance.IsLoaded(), 0.1f));
		ad.RewardviewAdshow();
		Assert.False(RewardBasedVideoAd.Instance.IsLoaded());
		Assert.True(Host.RunUntil(() => Rewarded(ad) && RewardBasedVideoAd.Instance.IsLoaded(), 0.5f));
	}

	[Fact]
	public void SecondAdManagerDestroysItsObject() {
		AdManager first = Make(), second = Make();
		Host.Step();
		Assert.Same(first, AdManager.instance);
		Assert.True(first.gameObject != null);
		// The duplicate's object is gone after a frame. Unity's object equality makes a destroyed
		// object compare equal to null.
		Assert.True(second.gameObject == null);
	}

	[Fact]
	public void HideBeforeLoadAndVideoShownBeforeLoadDoNothing() {
		// A video left loaded by an earlier test is shown and the host reset first, so the check
		// below starts unloaded.
		if (RewardBasedVideoAd.Instance.IsLoaded()) { RewardBasedVideoAd.Instance.Show(); Host.Reset(); }
		// With no network the banner and video never load, so hide and show must act on nothing
		// without throwing.
		Host.SetReachability(NetworkReachability.NotReachable);
		AdManager ad = Make();
		Host.Step();
		ad.Admob_Hide_Banner();
		ad.RewardviewAdshow();
		Host.Run(0.2f);
		Assert.False(Rewarded(ad));
		Assert.False(RewardBasedVideoAd.Instance.IsLoaded());
	}
}
