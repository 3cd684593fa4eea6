/*
 * Serves full-screen ads from two networks. Interstitials come through the Google Mobile Ads API,
 * and rewarded videos come through UnityEngine.Advertisements under the placement "rewardedVideo".
 * Start initializes the SDK and preloads one interstitial, and every close loads a fresh one so
 * the next ShowInterstitial finds an ad. Showing an interstitial pauses music through
 * SceneController, and close handlers and video results resume it. Listeners learn outcomes
 * through the public UnityAction fields; AdsController_UserVideoRewarded receives whether the
 * reward was earned.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Advertisements;

public class AdsController : MonoBehaviour
{

    /// <summary>
    /// Set only by the first instance to reach Awake; any later instance leaves it pointing at the
    /// first.
    /// </summary>
    public static AdsController Controller;

    public UnityAction<bool> AdsController_UserVideoRewarded;
    public UnityAction AdsController_OnAdClosed;
    public UnityAction AdsController_UserVideoRewardedFail;

    GoogleMobileAds.Api.InterstitialAd interstitial;
	GoogleMobileAds.Api.RewardBasedVideoAd rewardBasedVideo;

	/// <summary>
	/// Set by the reward event, then read and cleared when the video closes, so a reward counts
	/// only for the video during which it arrived.
	/// </summary>
	private bool hasReward = false;

	void Awake()
	{
		if (Controller == null)
			Controller = this;
	}

    // Use this for initialization
    public void Start()
	{
		string appId = "YOUR_ADMOB_APP_ID";
		GoogleMobileAds.Api.MobileAds.Initialize(appId);

		RequestInterstitial();
	}

	private void RequestInterstitial()
	{
		string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

		// The previous ad is destroyed before being replaced, and the close handler is subscribed
		// on each new instance.
		if (interstitial != null) {
			interstitial.Destroy ();
		}
		interstitial = new GoogleMobileAds.Api.InterstitialAd(adUnitId);

		// Add Event Handlers
		interstitial.OnAdClosed += HandleOnAdClosed;
		// Create an empty ad request.
		GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
		// Load the interstitial with the request.
		interstitial.LoadAd(request);
	}

	public void HandleOnAdClosed(object sender, System.EventArgs args)
	{
        if (AdsController_OnAdClosed != null)
        {
            AdsController_OnAdClosed();
        }

		// Reloads at once so a later ShowInterstitial has a loaded ad to show.
		RequestInterstitial ();
        SceneController.Controller.ResumeMusic();
	}

	public bool HasVideoAd(){
		return Advertisement.IsReady ("rewardedVideo");
	}

	private void RequestRewardBasedVideo()
	{
		string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";
		adUnitId = "ca-app-pub-3940256099942544/5224354917";

		// Create an empty ad request.
		GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
		// Load the rewarded video ad with the request.
		rewardBasedVideo.LoadAd(request, adUnitId);
	}

	public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
	{
        if (AdsController_UserVideoRewarded != null)
        {
            AdsController_UserVideoRewarded(hasReward);
        }

        hasReward = false;

		RequestRewardBasedVideo();
        SceneController.Controller.ResumeMusic();
	}

	public void HandleRewardBasedVideoRewarded(object sender, GoogleMobileAds.Api.Reward args)
	{
		hasReward = true;
	}

    public void ShowInterstitial()
    {
        // If no ad has loaded yet, the call does nothing and music is not paused.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            SceneController.Controller.PauseMusic();
        }
    }

	public void ShowRewardedVideo()
	{
		if (Advertisement.IsReady ("rewardedVideo")) {
			var options = new ShowOptions { resultCallback = HandleShowResult};
			Advertisement.Show ("rewardedVideo", options);
		}
	}

	void HandleShowResult (ShowResult result)
	{
        // Stays false for Skipped and Failed, so listeners get true only when the video played to
        // the end.
        bool reward = false;
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
            reward = true;
			break;
		case ShowResult.Skipped:
            Debug.Log("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
            Debug.LogError("The ad failed to be shown.");
            ShowVideoRewardErrorAlert();
			break;
		}

        if (AdsController_UserVideoRewarded != null)
		{
            AdsController_UserVideoRewarded(reward);
		}

        SceneController.Controller.ResumeMusic();
	}

    private void ShowVideoRewardErrorAlert()
    {
        NPBinding.UI.ShowAlertDialogWithSingleButton("Something Happen", "Please, try again later", "Ok", null);
    }
}
