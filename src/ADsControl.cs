/*
 * Shows rewarded video ads from three networks (Unity Ads, AdMob and AdColony) and reports the
 * outcome through delegates the caller supplies. Awake starts all three SDKs and hooks their
 * events. Initialize must then be called to store the callbacks and to request an AdMob video and
 * an AdColony interstitial for the chosen ADSort. Show waits, through the Initializing coroutine
 * and a loading panel, until Unity Ads is initialized and AdMob and AdColony have answered. It
 * then picks a starting network by weights from the saved user data, and TryShow falls through to
 * the others. Completion handlers clear the showing state, hide the panel, report onRewarded and
 * onClose, and the AdMob and AdColony ones request the next ad.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class ADsControl : MonoBehaviour {
    public const string st_UnityADsId = "YOUR_UNITY_ADS_GAME_ID";
    public const string st_ADMobId = "YOUR_ADMOB_APP_ID";
    public const string st_ADUnitTimeMachineId = "YOUR_ADMOB_TIMEMACHINE_UNIT_ID";
    public const string st_ADUnitIncentiveId = "YOUR_ADMOB_INCENTIVE_UNIT_ID";
    public const string st_ADUnitChrBuffId = "YOUR_ADMOB_CHRBUFF_UNIT_ID";

    public const string st_ADTestId = "ca-app-pub-3940256099942544/5224354917";

    public const string st_ADColonyId = "YOUR_ADCOLONY_APP_ID";
    public const string st_TimeMachineZoneId = "YOUR_ADCOLONY_TIMEMACHINE_ZONE_ID";
    public const string st_IncentiveZoneId = "YOUR_ADCOLONY_INCENTIVE_ZONE_ID";
    public const string st_ChrBuffZoneId = "YOUR_ADCOLONY_CHRBUFF_ZONE_ID";

    /// <summary>
    /// Chooses the AdMob ad unit and the AdColony zone that Initialize, Show and
    /// RequestRewardBasedVideo request; each value maps to one unit id and one zone id.
    /// </summary>
    public enum ADSort
    {
        TimeMachine, Incentive, ChrBuff
    }
    public delegate void OnShow();
    public delegate void OnClose();
    public delegate void OnRewarded(bool bl_Finish);
    public delegate void OnEmpty();
    private ADSort adSort;
    public GameObject go_Loading;

    private RewardBasedVideoAd rewardBasedVideo;
    private AdColony.InterstitialAd interstitialAd;
    /// <summary>
    /// The Initializing flags are true while a request is treated as pending. Awake sets both
    /// before Initialize sends the first requests, so Show does not resend a request that is still
    /// waiting.
    /// </summary>
    private bool bl_ADMobInitializing, bl_ADColonyInitializing;
    /// <summary>
    /// Set once a request has finished, by the loaded and the failed handlers alike, so Show waits
    /// for an answer rather than for an ad. OnExpiring clears the AdColony one so the next Show
    /// requests a fresh interstitial.
    /// </summary>
    private bool bl_ADMobInitialize, bl_ADColonyInitialize;
    /// <summary>
    /// bl_ADMobSuccess is cleared when an AdMob video starts and set by its reward event, so the
    /// close handler only reports a reward earned during that showing.
    /// </summary>
    private bool bl_ADMobSuccess, bl_ADColonySuccess;
    private OnShow onShow;
    private OnClose onClose;
    private OnRewarded onRewarded;
    private OnEmpty onEmpty;
    public enum ADPlatform
    {
        UnityADs, ADMob, ADColony
    }
    /// <summary>
    /// Network chosen by the weighted draw in Show; TryShow's rotation stops when it steps back
    /// onto this value.
    /// </summary>
    private ADPlatform ap_StartAd;
    /// <summary>
    /// True from a successful TryShow until a finish, close or reward handler resets it; read
    /// through isShowing.
    /// </summary>
    private bool bl_Showing = false;

    void Awake()
    {
        // Unity Ads
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(st_UnityADsId);
        }

        // Admob
        MobileAds.Initialize(st_ADMobId);
        // RewardBasedVideoAd.Instance is a shared object, so the handlers added here are removed
        // again in OnDestroy.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoad;
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        bl_ADMobInitializing = true;

        // ADColony
        AdColony.Ads.Configure(
           st_ADColonyId,
           null,
           new string[] { st_TimeMachineZoneId, st_IncentiveZoneId, st_ChrBuffZoneId }
        );
        
        // Handlers on the static AdColony events are attached here, before Initialize sends any
        // request, so its answer cannot be missed.
        AdColony.Ads.OnRequestInterstitial += OnRequestInterstitial;
        AdColony.Ads.OnRequestInterstitialFailed += OnRequestInterstitialFailed;
        AdColony.Ads.OnExpiring += OnExpiring;
        AdColony.Ads.OnRewardGranted += OnRewardGranted;
        bl_ADColonyInitializing = true;
    }

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Detaches every handler attached in Awake so the shared ad objects stop calling into a
    /// destroyed component.
    /// </summary>
    void OnDestroy()
    {
        this.rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoad;
        this.rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
        AdColony.Ads.OnRequestInterstitial -= OnRequestInterstitial;
        AdColony.Ads.OnRequestInterstitialFailed -= OnRequestInterstitialFailed;
        AdColony.Ads.OnExpiring -= OnExpiring;
        AdColony.Ads.OnRewardGranted -= OnRewardGranted;
    }

    /// <summary>
    /// Must run before Show, because the delegates stored here are called without null checks. It
    /// sends an AdMob load and an AdColony request for the zone matching adSort, with AdColony's
    /// pre- and post-popups off. The answers arrive later through the handlers below.
    /// </summary>
    public void Initialize(ADSort adSort, OnShow onShow, OnClose onClose, OnRewarded onRewarded, OnEmpty onEmpty)
    {
        this.adSort = adSort;
        this.onShow = onShow;
        this.onClose = onClose;
        this.onRewarded = onRewarded;
        this.onEmpty = onEmpty;

        RequestRewardBasedVideo();

        AdColony.AdOptions adColonyAds = new AdColony.AdOptions();
        adColonyAds.ShowPrePopup = false;
        adColonyAds.ShowPostPopup = false;
        switch (adSort)
        {
            case ADSort.TimeMachine:
                AdColony.Ads.RequestInterstitialAd(st_TimeMachineZoneId, adColonyAds);
                break;
            case ADSort.Incentive:
                AdColony.Ads.RequestInterstitialAd(st_IncentiveZoneId, adColonyAds);
                break;
            case ADSort.ChrBuff:
                AdColony.Ads.RequestInterstitialAd(st_ChrBuffZoneId, adColonyAds);
                break;
        }
    }

    /// <summary>
    /// Cancels waiting for the networks: it hides the loading panel, stops polling and reports
    /// onClose. The click sound plays only if an object named Audio(Clone) exists.
    /// </summary>
    public void OnClickClose()
    {
        GameObject go_Audio = GameObject.Find("Audio(Clone)");
        if (go_Audio != null)
        {
            go_Audio.GetComponent<AudioControl>().PlayButtonClick();
        }
        go_Loading.SetActive(false);
        // Stopping by name works because every start of Initializing uses its string name.
        StopCoroutine("Initializing");
        onClose();
    }

    /// <summary>
    /// Polls every 0.5 seconds until all three networks are ready, then hides the panel and calls
    /// Show again, which now reaches the weighted draw. Each retry starts a new coroutine by name
    /// instead of looping.
    /// </summary>
    IEnumerator Initializing()
    {
        yield return new WaitForSeconds(0.5f);
        if (Advertisement.isInitialized && bl_ADColonyInitialize && bl_ADMobInitialize)
        {
            go_Loading.SetActive(false);
            // Show already invokes onEmpty when no network has an ad ready.
            Show();
        }
        else
        {
            StartCoroutine("Initializing");
        }
    }

    // 리턴값 : 0 (isShowing == false), 1 (광고시청 중), 2 (광고없음)
    public int Show()
    {
        // Checks Unity Ads, then AdMob, then AdColony. The first one not ready opens the loading
        // panel with both children shown, starts polling and returns 0. AdMob and AdColony
        // requests are resent only when none is pending.
        if (!Advertisement.isInitialized)
        {
            go_Loading.SetActive(true);
            go_Loading.transform.GetChild(0).gameObject.SetActive(true);
            go_Loading.transform.GetChild(1).gameObject.SetActive(true);
            StartCoroutine("Initializing");
            return 0;
        }
        if (!bl_ADMobInitialize)
        {
            if (!bl_ADMobInitializing)
            {
                RequestRewardBasedVideo();
            }
            go_Loading.SetActive(true);
            go_Loading.transform.GetChild(0).gameObject.SetActive(true);
            go_Loading.transform.GetChild(1).gameObject.SetActive(true);
            StartCoroutine("Initializing");
            return 0;
        }
        if (!bl_ADColonyInitialize)
        {
            if (!bl_ADColonyInitializing)
            {
                AdColony.AdOptions adColonyAds = new AdColony.AdOptions();
                adColonyAds.ShowPrePopup = false;
                adColonyAds.ShowPostPopup = false;
                switch (adSort)
                {
                    case ADSort.TimeMachine:
                        AdColony.Ads.RequestInterstitialAd(st_TimeMachineZoneId, adColonyAds);
                        break;
                    case ADSort.Incentive:
                        AdColony.Ads.RequestInterstitialAd(st_IncentiveZoneId, adColonyAds);
                        break;
                    case ADSort.ChrBuff:
                        AdColony.Ads.RequestInterstitialAd(st_ChrBuffZoneId, adColonyAds);
                        break;
                }
            }
            go_Loading.SetActive(true);
            go_Loading.transform.GetChild(0).gameObject.SetActive(true);
            go_Loading.transform.GetChild(1).gameObject.SetActive(true);
            StartCoroutine("Initializing");
            return 0;
        }

        // Weighted pick: Random.Range with ints excludes its upper bound. With weights 5, 3 and 2
        // the draw is 0..9, where 0–4 picks Unity Ads, 5–7 AdMob and 8–9 AdColony.
        int it_Ad = UnityEngine.Random.Range(0, SaveData.Instance().getUserData().it_UnityADs + SaveData.Instance().getUserData().it_ADMob + SaveData.Instance().getUserData().it_ADColony);
        if (it_Ad < SaveData.Instance().getUserData().it_UnityADs)
            ap_StartAd = ADPlatform.UnityADs;
        else if (it_Ad < SaveData.Instance().getUserData().it_UnityADs + SaveData.Instance().getUserData().it_ADMob)
            ap_StartAd = ADPlatform.ADMob;
        else if (it_Ad < SaveData.Instance().getUserData().it_UnityADs + SaveData.Instance().getUserData().it_ADMob + SaveData.Instance().getUserData().it_ADColony)
            ap_StartAd = ADPlatform.ADColony;

        // On success the panel stays up with child 0 hidden until a completion handler hides it.
        // On failure onEmpty is called and nothing is shown.
        if (TryShow(ap_StartAd))
        {
            go_Loading.SetActive(true);
            go_Loading.transform.GetChild(0).gameObject.SetActive(false);
            go_Loading.transform.GetChild(1).gameObject.SetActive(true);
            bl_Showing = true;
            return 1;
        }
        else
        {
            onEmpty();
            return 2;
        }
    }
    public bool isShowing()
    {
        return bl_Showing;
    }
    /// <summary>
    /// Tries one network and, if it has no ad ready, recurses to the next value, returning false
    /// once the step lands back on ap_StartAd. The Unity Ads and AdMob branches call onShow right
    /// after starting. The AdColony branch shows the cached interstitial and then drops it.
    /// </summary>
    private bool TryShow(ADPlatform adPlatform)
    {
        switch (adPlatform)
        {
            case ADPlatform.UnityADs:
                if (Advertisement.IsReady("rewardedVideo"))
                {
                    var options = new ShowOptions { resultCallback = HandleShowResult };
                    Advertisement.Show("rewardedVideo", options);
                    onShow();

                    return true;
                }
                break;
            case ADPlatform.ADMob:
                if (this.rewardBasedVideo.IsLoaded())
                {
                    this.rewardBasedVideo.Show();
                    bl_ADMobSuccess = false;
                    onShow();

                    return true;
                }
                break;
            case ADPlatform.ADColony:
                if (interstitialAd != null)
                {
                    AdColony.Ads.ShowAd(interstitialAd);
                    // Cleared so the same interstitial is not shown twice; OnRewardGranted
                    // requests the next one.
                    interstitialAd = null;

                    return true;
                }
                break;
        }

        // Steps to the next enum value, wrapping to UnityADs once the value passes the name count
        // of the AdPosition enum.
        adPlatform = adPlatform + 1;
        if ((int)adPlatform > System.Enum.GetNames(typeof(AdPosition)).Length)
        {
            adPlatform = ADPlatform.UnityADs;
        }

        if (adPlatform == ap_StartAd)
        {
            return false;
        }

        return TryShow(adPlatform);
    }

    /// <summary>
    /// A finished view clears bl_Showing and hides the panel, then reports onRewarded(true) before
    /// onClose.
    /// </summary>
    private void HandleShowResult (ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                bl_Showing = false;
                go_Loading.SetActive(false);
                onRewarded(true);
                onClose();
                break;

            case ShowResult.Skipped:
                
                break;

            case ShowResult.Failed:
                
                break;
        }
    }

    /// <summary>
    /// Builds an empty request and loads the AdMob unit matching adSort into the shared
    /// RewardBasedVideoAd. The Loaded or FailedToLoad handler reports the result.
    /// </summary>
    private void RequestRewardBasedVideo()
    {
        AdRequest request = new AdRequest.Builder()
                .Build();
        switch (adSort)
        {
            case ADSort.TimeMachine:
                rewardBasedVideo.LoadAd(request, st_ADUnitTimeMachineId);
                break;
            case ADSort.Incentive:
                rewardBasedVideo.LoadAd(request, st_ADUnitIncentiveId);
                break;
            case ADSort.ChrBuff:
                rewardBasedVideo.LoadAd(request, st_ADUnitChrBuffId);
                break;
        }
    }
    
    private void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        bl_ADMobSuccess = true;
    }
    private void HandleRewardBasedVideoLoad(object sender, System.EventArgs args)
    {
        // Loaded and failed both count as answered, so TryShow's IsLoaded check alone decides
        // whether AdMob can show.
        bl_ADMobInitializing = false;
        bl_ADMobInitialize = true;
    }
    private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        bl_ADMobInitializing = false;
        bl_ADMobInitialize = true;
    }
    /// <summary>
    /// Requests the next video first, so one is loading before the caller reacts. It reports a
    /// reward only if the reward event fired during this showing, then calls onClose.
    /// </summary>
    private void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        RequestRewardBasedVideo();
        bl_Showing = false;
        go_Loading.SetActive(false);
        if (bl_ADMobSuccess)
        {
            onRewarded(bl_ADMobSuccess);
        }
        onClose();
    }

    /// <summary>
    /// An answered AdColony request is cached here for TryShow.
    /// </summary>
    private void OnRequestInterstitial(AdColony.InterstitialAd ad)
    {
        bl_ADColonyInitializing = false;
        bl_ADColonyInitialize = true;
        interstitialAd = ad;
    }
    /// <summary>
    /// A failed request still counts as answered; with interstitialAd null, TryShow passes over
    /// AdColony.
    /// </summary>
    private void OnRequestInterstitialFailed()
    {
        bl_ADColonyInitializing = false;
        bl_ADColonyInitialize = true;
        interstitialAd = null;
    }
    /// <summary>
    /// The expired ad is dropped and both flags are cleared, so the next Show sends a new request
    /// and waits for it.
    /// </summary>
    private void OnExpiring(AdColony.InterstitialAd ad)
    {
        bl_ADColonyInitializing = false;
        bl_ADColonyInitialize = false;
        interstitialAd = null;
    }
    /// <summary>
    /// Requests a fresh interstitial for the same zone, then clears the showing state and reports
    /// the SDK's success value before onClose.
    /// </summary>
    private void OnRewardGranted(string zoneId, bool success, string name, int amount)
    {
        AdColony.AdOptions adColonyAds = new AdColony.AdOptions();
        adColonyAds.ShowPrePopup = false;
        adColonyAds.ShowPostPopup = false;
        AdColony.Ads.RequestInterstitialAd(zoneId, adColonyAds);
        bl_Showing = false;
        go_Loading.SetActive(false);
        onRewarded(success);
        onClose();
    }
}
