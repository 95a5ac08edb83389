using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Owns the single rewarded video ad object, wires its events and requests an ad as soon as the
/// scene starts.
/// </summary>
public class AdsManager : MonoBehaviour
{
    private RewardBasedVideoAd rewardBasedVideo;
    // What the video being shown is for: a revive, or else coins.
    private bool revive;

    private void Start()
    {
        // RewardBasedVideoAd.Instance is a shared singleton, so OnDestroy takes these handlers off
        // it again.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
        // Called when an ad request has successfully loaded.
        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;

        // Handlers are attached before the first request so the load or failure of that request is
        // not missed.
        this.requestVideo();
    }

    private void OnDestroy()
    {
        this.rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;
    }

    /// <summary>
    /// Public so a new ad can be requested after one has been shown, since each request loads a
    /// single ad.
    /// </summary>
    public void requestVideo() 
    {
        string adUnitId = "ca-app-pub-0000000000000000/0000000000";

        // A default request with no targeting or extras.
        AdRequest request = new AdRequest.Builder().Build();

        this.rewardBasedVideo.LoadAd(request, adUnitId);
      
    }

    public void ShowAd(bool revive) 
    {
        if (this.rewardBasedVideo.IsLoaded())
        {
            this.revive = revive;
            this.rewardBasedVideo.Show();
        }
    }

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }

    public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {
    }

    public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    {
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        this.requestVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        if (this.revive)
        {
            // The run goes on with its score.
            GameManager.instance.SpawnPlayer();
            MapManager.instance.StartGame();
        }
        else
            GameManager.instance.ChangeMoney(PlayerPrefs.GetInt("Money") + (int)args.Amount);
    }
   
    public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
    }
}
