using UnityEngine;
using System;
using GoogleMobileAds.Api;

/// <summary>
/// Interstitial ads. The first instance to wake is kept across scene loads: the start menu requests
/// an ad and the game scene shows it. A closed ad raises OnClose on the next frame, from Update, and
/// the next ad is requested.
/// </summary>
public class GoogleAds : MonoBehaviour
{
	public static GoogleAds G;

	public string interstitialUnitId;

	public delegate void AdClosed();
	public event AdClosed OnClose;

	InterstitialAd interstitial;
	bool closed;

	void Awake()
	{
		if(!G)
		{
			G = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	void Update()
	{
		if(!closed) return;
		closed = false;
		if(OnClose != null) OnClose();
		RequestInterstitial();
	}

	public void RequestInterstitial()
	{
		interstitial = new InterstitialAd(interstitialUnitId);
		interstitial.AdClosed += HandleAdClosed;
		interstitial.LoadAd(new AdRequest.Builder().Build());
	}

	public bool InterstitialIsLoaded()
	{
		return interstitial != null && interstitial.IsLoaded();
	}

	public void ShowInterstitial()
	{
		if(InterstitialIsLoaded()) interstitial.Show();
	}

	void HandleAdClosed(object sender, EventArgs args)
	{
		closed = true;
	}
}
