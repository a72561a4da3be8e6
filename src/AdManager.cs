/*
 * Keeps a single ad controller alive by letting the first instance claim the static slot and
 * destroying any later copy's game object. Once the device has network access, Start initializes
 * the mobile ads SDK, attaches rewarded-video callbacks and loads a bottom banner that is shown as
 * soon as it loads. Interstitials are loaded on request and are destroyed and loaded again after
 * each close, and rewarded videos load again after each close. Hiding the banner zeroes a timer
 * that repeated show calls advance by frame time until the threshold passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using UnityEngine;
using Firebase.Analytics;

public class AdManager : MonoBehaviour
{
    public static AdManager instance = null;
    public BannerView bannerView;
    public InterstitialAd interstitialAd;
    /// <summary>
    /// RewardBasedVideoAd.Instance is the SDK's shared rewarded-video object, so the handlers added
    /// in Start attach to that one object.
    /// </summary>
    RewardBasedVideoAd Rewardview = RewardBasedVideoAd.Instance;
    float fBanner_Hide_Time = 0;				//배너숨기기 시간 체크
    bool bBanner_Hide = false;					//배너숨기기		
    /// <summary>
    /// Set to true by both the rewarded and the completed callbacks.
    /// </summary>
    bool ShowReward = false;
    private string and_appId = "YOUR_ANDROID_ADMOB_APP_ID";
    private string and_ban_id = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
    private string and_int_id = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    private string and_rew_id = "";
 
    private string ios_appId = "YOUR_IOS_ADMOB_APP_ID";
    private string ios_ban_id = "YOUR_IOS_BANNER_AD_UNIT_ID";
    private string ios_int_id = "";
    private string ios_rew_id = "";

    /// <summary>
    /// Seconds the banner stays hidden, measured by the time Admob_Show_Banner accumulates.
    /// </summary>
    float fBanner_Hide_Time_End = 5;
    
    private enum ads_type
    {
        none,
        free_reward,
        skill_reward,
        helperup_reward,
        sawup_reward,
        enemy_reward,
        ax_reward,
        Dungeon_reward, 
    };
    /// <summary>
    /// Reward kind read by RewardEffect, which sets it back to none after each call.
    /// </summary>
    ads_type tempType = ads_type.none;
    void Awake()
    {
        if( instance == null )
            instance = this;
        else
            Destroy( this.gameObject);
    }
    
    /// <summary>
    /// Runs as a coroutine, waiting one frame and then polling reachability every 0.4 seconds, so
    /// SDK setup only starts once a network is reachable.
    /// </summary>
    IEnumerator Start()		
    {
        yield return null;
        while( Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield return new WaitForSeconds(0.4f);
        }

        // bBannerLoaded is static, so a banner loaded earlier skips initialization and keeps the
        // handlers from being added to the shared rewarded object a second time.
        if (bBannerLoaded)
            yield break;

        MobileAds.Initialize(and_appId);
        Rewardview.OnAdLoaded += HandleRewardLoaded;
        Rewardview.OnAdOpening += HandleRewardOpen;
        Rewardview.OnAdStarted += HandleRewardStart;
        Rewardview.OnAdClosed += HandleRewardBasedVideoClosed;
        Rewardview.OnAdRewarded += HandleRewardBasedVideoRewarded;
        Rewardview.OnAdCompleted += HandleRewardBasedVideoCompleted;


        RequestBannerAd();
    }
    void Update()
    {
    }

    public void RequestRewardviewAd()
    {
        string adUnitId = and_rew_id;
        AdRequest request = new AdRequest.Builder().Build();
        Rewardview.LoadAd(request, adUnitId);

    }

    /// <summary>
    /// Shows the video only when one has finished loading and does nothing otherwise.
    /// </summary>
    public void RewardviewAdshow()
    {
        if (Rewardview.IsLoaded())
        {
            Rewardview.Show();
        }
        else
        {
        }
    }

    public void RewardEffect()
    {
        switch (tempType)
        {
            case ads_type.helperup_reward:
                break; 
            case ads_type.sawup_reward:
                break;


            case ads_type.free_reward:
                break;
            case ads_type.skill_reward:
                break;
            case ads_type.enemy_reward:
                break;
            case ads_type.ax_reward:
                break;
            case ads_type.Dungeon_reward:
                break;
        }

        // The reset means a second call without a new type set matches no case.
        tempType = ads_type.none;
    }

    public void RequestBannerAd()
    {
        string adUnitId = and_ban_id;
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
        bannerView.OnAdLoaded += HandlebannerViewOn;
    }

    /// <summary>
    /// Static flag that gates Admob_Hide_Banner and the setup in Start.
    /// </summary>
    static public bool bBannerLoaded = false;
    public void HandlebannerViewOn(object sender, EventArgs args)
    {		
        bBannerLoaded = true;
        bannerView.Show();

    }


    public void Admob_Hide_Banner()
    {
        // Returns early until the load callback has fired, so a banner that has not loaded is
        // never hidden.
        if (!bBannerLoaded)
            return;

        fBanner_Hide_Time = 0;
        bBanner_Hide = true;
        bannerView.Hide();
    }
    /// <summary>
    /// Meant to be called once per frame. At 60 fps with the 5-second threshold, the banner
    /// reappears after about 300 calls, and the timer is zeroed again once it is shown.
    /// </summary>
    public void Admob_Show_Banner()
    {
        fBanner_Hide_Time += Time.deltaTime;

        if (fBanner_Hide_Time > fBanner_Hide_Time_End)
        {
            bBanner_Hide = false;
            fBanner_Hide_Time = 0;
            bannerView.Show();
        }
    }

    public void RequestinterstitialAdAd()
    {
        string adUnitId = and_int_id;
        // Each call builds a new interstitial and adds the close handler to that object.
        interstitialAd = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().Build();
        interstitialAd.LoadAd(request);
        interstitialAd.OnAdClosed += HandleinterstitialAdClosed;

    }

    public void interstitialAdshow()
    {
        // The null check covers calls made before any interstitial was requested.
        if (interstitialAd != null && interstitialAd.IsLoaded())
        {
            interstitialAd.Show();
        }
        else
        {
            // If none is loaded yet, this call only replaces the pending ad with a new load and
            // shows nothing.
            if (interstitialAd != null)
                interstitialAd.Destroy();
            RequestinterstitialAdAd();
        }
    }

    public void HandleRewardLoaded(object sender, EventArgs args)
    {
    }

    public void HandleRewardStart(object sender, EventArgs args)
    {
    }

    public void HandleRewardOpen(object sender, EventArgs args)
    {
    }

    /// <summary>
    /// Loads a fresh video after each close so the next show has one ready.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        RequestRewardviewAd();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        ShowReward = true;
    }

    public void HandleRewardBasedVideoCompleted(object sender, EventArgs args)
    {
        ShowReward = true;
    }

    public void HandleinterstitialAdClosed(object sender, EventArgs args)
    {
        // Interstitial objects are shown once, so the closed one is destroyed before a replacement
        // is created and loaded.
        interstitialAd.Destroy();
        RequestinterstitialAdAd();

    }

}
