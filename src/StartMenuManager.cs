/*
 * Drives the start menu: which of the front page and level selector is active, a shop reached by
 * moving both cameras, sound and vibration toggles kept in PlayerPrefs, and a Java vibration
 * bridge on Android. Awake restores settings and the panel, then builds the bridge; Start asks
 * GoogleAds for an interstitial when none is loaded.
 */
using UnityEngine;
using System.Collections;

public class StartMenuManager : MonoBehaviour 
{
	public static StartMenuManager SMM;
	public Transform frontPage;
	public Transform levelSelector;
	public Transform shop;
	public Transform windowCamera;
	string selectedPannel="Front Page";
	[HideInInspector] public int vibrationsOn;
	[HideInInspector] public int soundOn;
	AndroidJavaObject vibrate;
	AndroidJavaObject activityContext;
	
	void Awake()
	{
		if(!SMM)
			SMM = this;
			
		// Absent keys read as 0, so sound starts muted and vibrations off until toggled.
		vibrationsOn = PlayerPrefs.GetInt ("VibrationsOn");
		soundOn = PlayerPrefs.GetInt ("SoundOn");
		SetSound ();
		
		// A missing CurrentLevel reads 0, which also takes this branch; a panel name matching
		// neither case leaves both panels as they are.
		if(PlayerPrefs.GetInt("CurrentLevel") != -1)
		{
			selectedPannel = PlayerPrefs.GetString("SelectedPannel");
			SelectPannel(selectedPannel);
		}
		else
			StartCoroutine (RestorePannel ());
		
		if(vibrate == null)
		{
			using(AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				activityContext = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			}
			// The bridge instance receives the current activity as its context; Vibrate calls it
			// later.
			using(AndroidJavaClass vibrateClass = new AndroidJavaClass("com.IxroRex.zombiesmasher.Bridge"))
			{
				if(vibrateClass != null)
				{
					vibrate = vibrateClass.CallStatic<AndroidJavaObject>("instance");
					vibrate.Call("setContext", activityContext);
				}
			}
		}
	}
	void Start()
	{
		if(!GoogleAds.G.InterstitialIsLoaded())
		{
			GoogleAds.G.RequestInterstitial();
		}
	}
	IEnumerator RestorePannel()
	{
		SelectPannel("Level Selector");
		// One frame passes before CurrentLevel is overwritten with StoredLevel and the shop opens.
		yield return null;
		PlayerPrefs.SetInt("CurrentLevel", PlayerPrefs.GetInt("StoredLevel"));
		SMM.OpenShop ();
	}
	public void SelectPannel (string selectedPannel)
	{
		this.selectedPannel = selectedPannel;
		if(selectedPannel == "Front Page")
		{
			frontPage.gameObject.SetActive(true);
			levelSelector.gameObject.SetActive(false);
		}
		else if(selectedPannel == "Level Selector")
		{
			frontPage.gameObject.SetActive(false);
			levelSelector.gameObject.SetActive(true);
		}
	}
	public void OpenShop()
	{
		shop.gameObject.SetActive (true);
		// The shop view sits at x 20; CloseShop moves both cameras back to x 0, keeping z at -10.
		Camera.main.transform.position = new Vector3 (20, 0, -10);
		windowCamera.position = new Vector3 (20, 0, -10);
	}
	public void CloseShop()
	{
		Camera.main.transform.position = new Vector3 (0, 0, -10);
		windowCamera.position = new Vector3 (0, 0, -10);
		shop.gameObject.SetActive (false);
	}
	public void SwitchSound()
	{
		// Toggles between 0 and 1; the new value is saved before the volume is applied.
		soundOn = (soundOn + 1) % 2;
		PlayerPrefs.SetInt ("SoundOn", soundOn);
		SetSound ();
	}
	public void SetSound()
	{
		if (soundOn == 0)
			AudioListener.volume = 0.0f;
		else
			AudioListener.volume = 1.0f;
	}
	public void SwitchVibrations()
	{
		vibrationsOn = (vibrationsOn + 1) % 2;
		PlayerPrefs.SetInt ("VibrationsOn", vibrationsOn);
	}
	public void Vibrate(int duration)
	{
		if (vibrationsOn == 0)
			return;
		vibrate.Call ("QVibrate", duration);
	}
}
