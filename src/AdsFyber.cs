using UnityEngine;
using SponsorPay;

/// <summary>
/// Wraps Fyber for interstitials and rewarded videos. One Brand Engage offer serves both coins and
/// continues, through rewardedVideoForCoinsReady.
/// </summary>
public class AdsFyber
{
    SponsorPayPlugin fyber;

    /// <summary>
    /// Set while a video is shown to continue a level, so the reward goes to continueFromAds
    /// instead of coins.
    /// </summary>
    private bool continueVideo = false;

    //Interstitial
    private bool interstitialReady = false;
    private bool interstitialRequestNeeded = false;
    public string placementIdForInterstitials = "Interstitial";
    
    //Rewarded video for coins
    private bool rewardedVideoForCoinsReady = false;
    private bool rewardedVideoForCoinsRequestNeeded = false;
    public string placementIdForCoins = "Coins";
    
    //Rewarded video for power-ups
    public string placementIdForPowerUps = "PowerUps";

    //Timers for retrieving ads
    private float timeForInterstitial;
    private float timeForRewardedVideoForCoins;

    public string appID = "YOUR_APP_ID";
    public string securityToken = "YOUR_SECURITY_TOKEN";
    private string userID = string.Empty;

    private string credentialsToken = string.Empty;
    public string customCurrencyNameCoins = "coins";
    public string customCurrencyNamePowerUps = "powerup";

    private bool waitingForReward = false;
    private bool videoReady = false;

    public void init()
    {
        // On a later call this only restarts the SDK, so the callbacks are not registered a second
        // time.
        if (fyber != null)
        {
            string tokenAux = fyber.Start(appID, userID, securityToken);
            credentialsToken = string.IsNullOrEmpty(tokenAux) ? string.Empty : tokenAux;
            return;
        }

        this.fyber = SponsorPayPluginMonoBehaviour.PluginInstance;

        // Enable or disable logging
        this.fyber.EnableLogging(false);
        this.fyber.SetLogLevel(SPLogLevel.Off);

        // Register the callback for when a currency request is successfully completed and no error occured.
        this.fyber.OnSuccessfulCurrencyRequestReceived += new SuccessfulCurrencyResponseReceivedHandler(OnSuccessfulCurrencyRequestReceived);

        // Register the callback for when the request for the delta of coins has failed.
        this.fyber.OnDeltaOfCoinsRequestFailed += new ErrorHandler(OnSPDeltaOfCoinsRequestFailed);

        // Register callbacks
        this.fyber.OnBrandEngageRequestResponseReceived += new BrandEngageRequestResponseReceivedHandler(OnSPBrandEngageResponseReceived);
        this.fyber.OnBrandEngageRequestErrorReceived += new BrandEngageRequestErrorReceivedHandler(OnSPBrandEngageErrorReceived);
        this.fyber.OnNativeExceptionReceived += new NativeExceptionHandler(OnNativeExceptionReceivedFromSDK);
        this.fyber.OnBrandEngageResultReceived += new BrandEngageResultHandler(OnMBEResultReceived);
        this.fyber.OnInterstitialRequestResponseReceived += new InterstitialRequestResponseReceivedHandler(OnSPInterstitialResponseReceived);
        this.fyber.OnInterstitialRequestErrorReceived += new InterstitialRequestErrorReceivedHandler(OnSPInterstitialErrorReceived);
        this.fyber.OnInterstitialStatusCloseReceived += new InterstitialStatusCloseHandler(OnSPInterstitialStatusCloseReceived);
        this.fyber.OnInterstitialStatusErrorReceived += new InterstitialStatusErrorHandler(OnSPInterstitialStatusErrorReceived);

        // Start the Fyber SDK by passing the required parameters
        // The userId can be null without data loss. When userId is null, it *will* take longer for a user that changed 
        // installations to get his currencies credited from his earlier usage of the app. However, it's not appropriate 
        // to send an empty string as userId as that could result in users cross-adding currency between each other in very 
        // rare cases. A possible workaround is to send a non-null parameter, created by calling e.g. Utils.Sha1("my" + "secret" + "salt") (and use your own secret and salt here, of course). 
        // That way, the userId actually is non-null, so in the rare case of a user that changes install your app will still 
        // have her currencies credited even when offline. As the userId is saved in the offline apiKey cache the first time you call Start(), 
        // it is not necessary to call Utils.Sha1(...) on every Start().
        string tokenAux2 = fyber.Start(appID, userID, securityToken);
        credentialsToken = string.IsNullOrEmpty(tokenAux2) ? string.Empty : tokenAux2;
    }

    /// <summary>
    /// This class is not a MonoBehaviour, so the game state calls Update each frame for the
    /// 10-second retry.
    /// </summary>
    public void Update()
    {
        this.timeForInterstitial += Time.deltaTime;
        this.timeForRewardedVideoForCoins += Time.deltaTime;

        //Ads for interstitial
        if (interstitialRequestNeeded && this.timeForInterstitial > 10f)
            requestInterstitial();

        //Ads for coins
        if (rewardedVideoForCoinsRequestNeeded && this.timeForRewardedVideoForCoins > 10f)
            requestRewardedVideoForCoins();
    }

    public void requestInterstitial()
    {
        // While an ad is loaded, a new request is skipped.
        if (interstitialReady)
            return;

        interstitialRequestNeeded = false;

        fyber.RequestInterstitialAds(credentialsToken, placementIdForInterstitials);
    }

    public void presentInterstitial()
    {
        if (interstitialReady)
        {
			GoogleAnalyticsV4.instance.LogEvent("Ads", "Interstitial", "Presented", 1);
            fyber.ShowInterstitialAd();
            interstitialReady = false;
        }
    }

    public void requestRewardedVideoForCoins()
    {
        // The offer is already loaded, so the game is told again instead of sending a new request.
        if (rewardedVideoForCoinsReady)
        {
            EstadoJuego.estadojuego.setVideoForCoinsReady();
            return;
        }

        rewardedVideoForCoinsRequestNeeded = false;

        fyber.RequestBrandEngageOffers("coins", true);
    }

    public void presentRewardedVideoForCoins()
    {
        if (rewardedVideoForCoinsReady)
        {
            fyber.StartBrandEngage();
            rewardedVideoForCoinsReady = false;
        }
    }

    public void presentRewardedVideoForContinue()
    {
        // With no offer loaded, nothing is shown and continueVideo is not set.
        if (rewardedVideoForCoinsReady)
        {
            this.continueVideo = true;

            // Turns off the SDK's currency popup for continue videos; it is turned back on when
            // the currency arrives or the request fails.
            fyber.ShowVCSNotifications(false);
            fyber.StartBrandEngage();
            rewardedVideoForCoinsReady = false;
        }
    }

    public bool isRewardedVideoReady()
    {
        return rewardedVideoForCoinsReady;
    }

    #region General Callback Methods

    // This is the only way to get informed about exceptions occurring within the SDK.
    // One scenario in which this callback is triggered is when the app has not requested INTERNET and ACCESS_NETWORK_STATE
    // within the Manifest file. Another possible scenario is when the SDK API has its Start() method
    // called almost simultaneously from more than one location within the application.
    public void OnNativeExceptionReceivedFromSDK(string message)
    {
    }

    #endregion

    #region Rewarded Video Callback Methods

    // Called whenever the Brand Engage controller is closed.
    // The parameter contains information about the closing reason.
    // E.g. "FINISHED", CLOSE", "ERROR", "ABORT", "OVER_QUALIFICATION", "OFFERWALL".
    public void OnMBEResultReceived(string message)
    {
        // Only a finished video counts. Every other close reason ends a pending continue as
        // failed.
        if (message == "CLOSE_FINISHED")            //Because shows when API is called back
        {
            // Set so that a new offer does not mark the video as ready until the currency callback
            // clears this flag.
            waitingForReward = true;

            if (this.continueVideo)
                EstadoJuego.estadojuego.continueFromAds();
            else
                EstadoJuego.estadojuego.setIncrementOfVideoAdsShown();
        }
        else
        {
            waitingForReward = false;

            if (this.continueVideo)
            {
                this.continueVideo = false;
                EstadoJuego.estadojuego.continueFailedFromAds();
            }
        }

        // Asks for the next offer after every close, whatever the result.
        requestRewardedVideoForCoins();
    }

    public void OnSuccessfulCurrencyRequestReceived(SuccessfulCurrencyResponse response)
    {
        waitingForReward = false;

        if(videoReady)
            EstadoJuego.estadojuego.setVideoForCoinsReady();

        // A continue video pays nothing. Only coin videos, in the "coins" currency, add to the
        // balance.
        if (this.continueVideo)
        {
            this.continueVideo = false;
            fyber.ShowVCSNotifications(true);
        }
        else
        {
            if (response.CurrencyName == "coins")
            {
                // DeltaOfCoins is cast to int, so any fractional part is cut off.
                EstadoJuego.estadojuego.addCoinsBalanceFromAds((int)response.DeltaOfCoins);
            }
        }
    }

    public void OnSPDeltaOfCoinsRequestFailed(RequestError error)
    {
        waitingForReward = false;
        this.continueVideo = false;

        if (videoReady)
            EstadoJuego.estadojuego.setVideoForCoinsReady();

        // Show VCS notifications for this request again
        fyber.ShowVCSNotifications(true);
    }

    // This callback informs whether any Brand Engage offers are ready to be shown
    public void OnSPBrandEngageResponseReceived(bool offersAvailable)
    {
        // Kept so the currency callbacks can report readiness that was put off while a reward was
        // pending.
        videoReady = offersAvailable;

        if (offersAvailable)
        {
            rewardedVideoForCoinsReady = true;

            if (!waitingForReward)
                EstadoJuego.estadojuego.setVideoForCoinsReady();
        }
        else
        {
            // No offer: wait 10 seconds before Update asks again.
            timeForRewardedVideoForCoins = 0f;
            rewardedVideoForCoinsRequestNeeded = true;
        }
    }

    // Called whenever an ad request has failed
    public void OnSPBrandEngageErrorReceived(string message)
    {
    }

    #endregion

    #region Interstitial Callback Methods

    // Called when an interstitial finishes because it has been closed by the user.
    // The parameter contains information about the closing reason.
    // Possible values are 'CLOSE', 'FINISHED' and 'ERROR'
    public void OnSPInterstitialStatusCloseReceived(string closeReason)
    {
    }

    // Called when an interstitial finishes because there has been an error.
    // The parameter contains information about the error.
    public void OnSPInterstitialStatusErrorReceived(string message)
    {
    }

    // Called whenever an interstitial request response is received
    public void OnSPInterstitialResponseReceived(bool adsAvailable)
    {
        if (adsAvailable)
        {
            interstitialReady = true;
        }
        else
        {
            // Same 10-second retry as for rewarded videos.
            timeForInterstitial = 0f;
            interstitialRequestNeeded = true;
        }
    }

    public void OnSPInterstitialErrorReceived(string message)
    {
    }

    #endregion
}
