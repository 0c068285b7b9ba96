/*
 * Writes starting values for saved progress and settings on the first run only, with the
 * PlayedBefore key marking that this has happened.
 */
using UnityEngine;

public class InitializeSaved : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		if(!PlayerPrefs.HasKey ("PlayedBefore")) {
			PlayerPrefs.SetInt("Coins", 0);
			PlayerPrefs.SetInt("Player_Bombs", 1);
			PlayerPrefs.SetInt("Player_Lives", 3);
			PlayerPrefs.SetInt("Player_WeaponType", 0);
			PlayerPrefs.SetString("SelectedPannel", "Front Page");
			PlayerPrefs.SetInt("SoundOn", 1);
			PlayerPrefs.SetInt("VibrationsOn", 1);
			
			PlayerPrefs.SetInt("LastLevelUnlocked", 0);
			PlayerPrefs.SetInt("Level-0-Stars", 0);
			
			PlayerPrefs.SetInt("CurrentLevel", 0);
			
			// Set last, so any run where this key is still missing rewrites every default above.
			PlayerPrefs.SetInt("PlayedBefore", 1);
		}
	}
}
