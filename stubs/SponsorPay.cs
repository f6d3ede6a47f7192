// Stand-in for the rest of the SponsorPay (Fyber) ad SDK; the enums and delegates it raises are the
// game's own, in src/SponsorPay. Not the ad network: callbacks come on the next frame, through
// SponsorPayPluginMonoBehaviour. No offers are available unless GAME_AD_OFFERS=1; then an interstitial
// is shown, and a video ends as GAME_AD_VIDEO says ("finish", the default, or "close"), a finished
// video paying the coins of GAME_AD_COINS (default 10).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SponsorPay
{
	public abstract class SPUser
	{
		protected abstract void NativePut(string json);
		protected abstract void NativeReset();
		protected abstract string GetJsonMessage(string key);
	}

	public static class SPUtils
	{
		public static void printWarningMessage()
		{
			Debug.Log("SponsorPay: this platform is not supported");
		}
	}

	public class RequestError
	{
	}

	public class SuccessfulCurrencyResponse
	{
		public double DeltaOfCoins;
		public string CurrencyName;
	}

	public class SponsorPayPlugin
	{
		private List<Action> nextFrame = new List<Action>();
		private bool started;
		private string currency = "coins";

		public event SuccessfulCurrencyResponseReceivedHandler OnSuccessfulCurrencyRequestReceived;
		public event ErrorHandler OnDeltaOfCoinsRequestFailed;
		public event BrandEngageRequestResponseReceivedHandler OnBrandEngageRequestResponseReceived;
		public event BrandEngageRequestErrorReceivedHandler OnBrandEngageRequestErrorReceived;
		public event NativeExceptionHandler OnNativeExceptionReceived;
		public event BrandEngageResultHandler OnBrandEngageResultReceived;
		public event InterstitialRequestResponseReceivedHandler OnInterstitialRequestResponseReceived;
		public event InterstitialRequestErrorReceivedHandler OnInterstitialRequestErrorReceived;
		public event InterstitialStatusCloseHandler OnInterstitialStatusCloseReceived;
		public event InterstitialStatusErrorHandler OnInterstitialStatusErrorReceived;

		private static bool OffersAvailable {
			get { return Environment.GetEnvironmentVariable("GAME_AD_OFFERS") == "1"; }
		}

		public void EnableLogging(bool enable)
		{
		}

		public void SetLogLevel(SPLogLevel level)
		{
		}

		public string Start(string appId, string userId, string securityToken)
		{
			started = true;
			return "token-" + appId;
		}

		public void ShowVCSNotifications(bool show)
		{
		}

		public void RequestInterstitialAds(string credentialsToken, string placementId)
		{
			bool available = started && OffersAvailable;
			nextFrame.Add(() => OnInterstitialRequestResponseReceived?.Invoke(available));
		}

		public void ShowInterstitialAd()
		{
			EngineHost.Print("[ads] interstitial shown");
			nextFrame.Add(() => OnInterstitialStatusCloseReceived?.Invoke("CLOSE"));
		}

		public void RequestBrandEngageOffers(string currencyName, bool queryVCS)
		{
			currency = currencyName;
			bool available = started && OffersAvailable;
			nextFrame.Add(() => OnBrandEngageRequestResponseReceived?.Invoke(available));
		}

		public void StartBrandEngage()
		{
			bool finished = Environment.GetEnvironmentVariable("GAME_AD_VIDEO") != "close";
			EngineHost.Print("[ads] rewarded video " + (finished ? "watched to the end" : "closed early"));
			nextFrame.Add(delegate {
				OnBrandEngageResultReceived?.Invoke(finished ? "CLOSE_FINISHED" : "CLOSE_ABORTED");
				if (finished) {
					string coins = Environment.GetEnvironmentVariable("GAME_AD_COINS");
					OnSuccessfulCurrencyRequestReceived?.Invoke(new SuccessfulCurrencyResponse { CurrencyName = currency, DeltaOfCoins = string.IsNullOrEmpty(coins) ? 10 : double.Parse(coins) });
				}
			});
		}

		internal void DeliverCallbacks()
		{
			List<Action> due = new List<Action>(nextFrame);
			nextFrame.Clear();
			foreach (Action callback in due) {
				callback();
			}
		}
	}

	/// <summary>Delivers the plug-in's callbacks on the frame after each request.</summary>
	public class SponsorPayPluginMonoBehaviour : MonoBehaviour
	{
		private static SponsorPayPlugin plugin;

		public static SponsorPayPlugin PluginInstance {
			get {
				if (plugin == null) {
					plugin = new SponsorPayPlugin();
				}
				return plugin;
			}
		}

		/// <summary>A new start of the player: the SDK is not started.</summary>
		public static void ResetPlugin()
		{
			plugin = null;
		}

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		void Update()
		{
			PluginInstance.DeliverCallbacks();
		}
	}
}
