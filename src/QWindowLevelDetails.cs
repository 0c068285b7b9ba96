/*
 * Shows a level's details before play: its title, best score and best time, area name, preview
 * image and how many of each zombie kind it spawns. Set stores the level and fills the saved
 * records. Open reads the spawn counts from levelPools and picks the preview. Update works on
 * press and release, and a click on play or on the preview closes the window with
 * closeInstructions set to 1. CloseCoroutine then saves that level as CurrentLevel and opens the
 * shop.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class QWindowLevelDetails : QWindowBasic {

	/// <summary>
	/// Object pressed when the mouse went down; a release counts as a click only over this same
	/// object. It is static and shared by every instance of this class.
	/// </summary>
	public static GameObject getMainGOEnter{get; protected set;}

	public LayerMask mask;

	public GameObject playButton;

	public TextMesh bestScore;
	public TextMesh bestTime;
	public SpriteRenderer previewBG;
	public Sprite[] previewBGs;
	/// <summary>
	/// Spawn lists per level, as space-separated tokens. Open skips the first two tokens and reads
	/// the rest as count/name pairs. In level 0, "20 zombie1" puts 20 on the first zombie label,
	/// while "1 kid1" matches no case and is not shown.
	/// </summary>
	private string[] levelPools = {"1 1 20 zombie1 1 kid1", //0
								   "1 0.7 30 zombie1 1 kid1 1 kid2", //1
								   "1 0.8 40 zombie1 2 kid1 2 kid2", //2
								   "1 0.5 20 zombie1 20 zombie2 2 kid1 2 kid2", //3
								   "1 0.8 30 zombie1 20 zombie2 3 kid1 3 kid2", //4
								   "1 0.7 35 zombie1 30 zombie2 3 kid1 3 kid2", //5
								   "1 0.55 50 zombie1 50 zombie2 5 zombie3 3 kid1 3 kid2", //6
								   "1 0.6 50 zombie1 20 zombie2 10 zombie3 2 kid1 2 kid2", //7
								   "1 0.6 40 zombie1 5 zombie2 20 zombie3 2 kid1 2 kid2", //8
								   "1 0.7 25 zombie1 15 zombie2 10 zombie3 5 zombie4 3 kid1 3 kid2", //9
								   "1 0.3 15 zombie1 30 zombie2 35 zombie3 25 zombie4 3 kid1 3 kid2", //10
								   "1 0.5 40 zombie3 30 zombie4 3 kid1 3 kid2", //11
								   "1 0.4 40 zombie3 25 zombie4 20 zombie5 3 kid1 3 kid2", //12
								   "1 0.6 25 zombie2 25 zombie3 35 zombie4 25 zombie5 4 kid1 4 kid2", //13
								   "1 0.6 50 zombie3 50 zombie4 20 zombie5 3 kid1 3 kid2", //14
								   "1 0.6 75 zombie3 50 zombie4 20 zombie5 5 zombie6 3 kid1 3 kid2", //15
								   "1 0.5 10 zombie2 20 zombie4 25 zombie5 25 zombie6 3 kid1 3 kid2", //16
								   "1 0.4 5 zombie1 10 zombie2 15 zombie3 20 zombie4 50 zombie5 50 zombie6 4 kid1 4 kid2", //17
								   "1 0.6 100 zombie4 50 zombie5 20 zombie6 5 zombie7 3 kid1 3 kid2", //18
								   "1 0.5 20 zombie3 25 zombie7 25 zombie7 3 kid1 3 kid2", //19
								   "1 0.4 20 zombie5 50 zombie6 50 zombie7 4 kid1 4 kid2", //20
								   "1 0.4 20 zombie1 20 zombie2 40 zombie3 40 zombie4 25 zombie5 30 zombie6 20 zombie7 15 zombie8 4 kid1 4 kid2", //21
								   "1 0.2 30 zombie1 30 zombie2 30 zombie3 30 zombie4 30 zombie5 30 zombie6 30 zombie7 30 zombie8 3 kid1 3 kid2", //22
								   "1 0.3 100 zombie1 100 zombie2 100 zombie3 100 zombie4 100 zombie5 100 zombie6 100 zombie7 100 zombie8 5 kid1 5 kid2"}; //23

	/// <summary>
	/// Zombie kinds zombie1 to zombie8 map to entries 0 to 7.
	/// </summary>
	public TextMesh[] zombieTexts;

	private int level;

	private int closeInstructions;

	protected override void Awake ()
	{
		hit = new RaycastHit2D[maxTouches];
		SubscribeRenderersIn(transform);
		
		// Scales the window with camera size: it stays unchanged at orthographic size 5 and
		// doubles at size 10.
		transform.localScale *= Camera.main.orthographicSize / 5f;
		originalScale = transform.localScale;
	}

	public void Set(int level)
	{
		this.level = level;
		// Levels are stored from 0 but shown from 1, so level 0 displays as "Level 1".
		title.text = "Level " + (level+1);
		string L = "Level-"+level;
		if(PlayerPrefs.HasKey(L+"-BestScore"))
		{
			int x = PlayerPrefs.GetInt(L+"-BestScore");
			TextShadow.SetShadowText(bestScore, "Best score : " + x);
		}
		else
			TextShadow.SetShadowText(bestScore, "Best score : None");

		if(PlayerPrefs.HasKey(L+"-BestTime"))
		{
			// Cuts the time down to two decimals without rounding: 12.3456 becomes 1234 and then
			// 12.34.
			int x = (int)(PlayerPrefs.GetFloat(L+"-BestTime")*100f);
			float f = (x/100f);
			TextShadow.SetShadowText(bestTime, "Best time   : " + f);
		}
		else
			TextShadow.SetShadowText(bestTime, "Best time   : None");

		// Named cases override the area name; every other level falls to default, which picks the
		// area by range, so levels 7, 10 and 11 show "The Church".
		switch(level)
		{
			case 0:
				TextShadow.SetShadowText(mainText, "The Graveyard");
			break;
			case 1:
				TextShadow.SetShadowText(mainText, "The Graveyard");
			break;
			case 2:
				TextShadow.SetShadowText(mainText, "The Graveyard");
			break;
			case 3:
				TextShadow.SetShadowText(mainText, "Clowns");
			break;
			case 4:
				TextShadow.SetShadowText(mainText, "More clowns");
			break;
			case 5:
				TextShadow.SetShadowText(mainText, "Too many clowns");
			break;
			case 6:
				TextShadow.SetShadowText(mainText, "Frankenstein");
			break;
			case 8:
				TextShadow.SetShadowText(mainText, "It is alive!");
			break;
			case 9:
				TextShadow.SetShadowText(mainText, "The evil scientist");
			break;
			case 12:
				TextShadow.SetShadowText(mainText, "Grumpy old man");
			break;
			case 13:
				TextShadow.SetShadowText(mainText, "forgot to clear");
			break;
			case 14:
				TextShadow.SetShadowText(mainText, "his browsing history");
			break;
			case 19:
				TextShadow.SetShadowText(mainText, "Wat");
			break;
			case 21:
				TextShadow.SetShadowText(mainText, "The Butcher");
			break;
			default:
				if(level >= 6 && level < 12)
					TextShadow.SetShadowText(mainText, "The Church");
				else if(level >= 12 && level < 18)
					TextShadow.SetShadowText(mainText, "Castle town");
				else if(level >= 18 && level < 24)
					TextShadow.SetShadowText(mainText, "Space Invasion");
			break;
		}
	}

	protected override void Update ()
	{
		if(!canControl)
			return;

		hit[0] = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0f, mask);
		if(hit[0])
			getMainGO = hit[0].collider.gameObject;
		else
			getMainGO = null;
		
		if(getMainGO != getLastMainGO)
		{
			if(getLastMainGO)
				OnMainLeave(getLastMainGO);
			getLastMainGO = getMainGO;
			if(getMainGO)
				OnMainEnter(getMainGO);
		}

		if(Input.GetMouseButtonDown(0))
			getMainGOEnter = getMainGO;
		
		if (getLastMainGO && getMainGO == getLastMainGO)
			OnMainStay(getMainGO);

		if(Input.GetMouseButtonUp(0))
		{
			if(getMainGOEnter == getMainGO && getMainGO == exitButton)
			{
				SoundManager.S.popSource.Play();
				closeInstructions = 0;
				Close(false);
			}
			if(getMainGOEnter == getMainGO)
			{
				// Tapping the preview image works the same as the play button.
				if(getMainGO == playButton ||getMainGO == previewBG.gameObject)
				{
					SoundManager.S.popSource.Play();
					StartMenuManager.SMM.Vibrate(50);
					// Tells CloseCoroutine to start this level once the close animation is done;
					// exit leaves the value at 0 and only closes.
					closeInstructions = 1;
					Close(false);
				}
			}
		}
		
	}
	
	protected override void OnMainEnter(GameObject G)
	{
	}
	
	protected override void OnMainStay(GameObject G)
	{
		// Tints the exit or play button only while the mouse button is held over it; OnMainLeave
		// turns it white again.
		if(Input.GetMouseButton(0))
		{
			if(G == exitButton)
				((SpriteRenderer)G.renderer).color = Util.ConvertColor(255f, 53f, 53f, 255f);
			else if(G == playButton)
				((SpriteRenderer)G.renderer).color = Util.ConvertColor(66f, 165f, 41f, 255f);
		}
	}
	
	protected override void OnMainLeave(GameObject G)
	{
		print("Leave");
		if(G == exitButton)
			((SpriteRenderer)G.renderer).color = Color.white;
		else if(G == playButton)
			((SpriteRenderer)G.renderer).color = Color.white;
	}

	public override void Open ()
	{
		MonoBehaviour cameraEffect = Camera.main.GetComponent("ColorCorrectionCurves") as MonoBehaviour;
		if(cameraEffect)
			cameraEffect.enabled = true;
		
		// Each group of six levels shares one preview: levels 0–5 use sprite 0 and 6–11 use sprite
		// 1, so level 13 uses sprite 2.
		previewBG.sprite = previewBGs[level/6];
		getMainGOEnter = null;

		// When state is 1 or 2 the method returns here, so the zombie counts below are filled only
		// when the open coroutine starts.
		if(state == 2 || state == 1)
			return;
		
		QTask.Make(OpenCoroutine());

		string[] stringSplit = levelPools[level].Split(' ');
		print (level);
		// Every zombie label is reset to 0 first, so kinds missing from this level show 0.
		foreach(TextMesh t in zombieTexts)
			TextShadow.SetShadowText(t, 0.ToString());
		// The loop reads a count, then moves i forward to read the name, so each pass uses two
		// tokens.
		for(int i = 2; i < stringSplit.Length; i++)
		{
			int val = int.Parse(stringSplit[i]);
			i++;
			string zombieName = stringSplit[i];
			switch(zombieName)
			{
				case "zombie1":
					TextShadow.SetShadowText(zombieTexts[0], val+"");
				break;
				case "zombie2":
					TextShadow.SetShadowText(zombieTexts[1], val+"");
				break;
				case "zombie3":
					TextShadow.SetShadowText(zombieTexts[2], val+"");
				break;
				case "zombie4":
					TextShadow.SetShadowText(zombieTexts[3], val+"");
				break;
				case "zombie5":
					TextShadow.SetShadowText(zombieTexts[4], val+"");
				break;
				case "zombie6":
					TextShadow.SetShadowText(zombieTexts[5], val+"");
				break;
				case "zombie7":
					TextShadow.SetShadowText(zombieTexts[6], val+"");
				break;
				case "zombie8":
					TextShadow.SetShadowText(zombieTexts[7], val+"");
				break;
			}
		}
	}

	public override void Close (bool destroy)
	{
		if(state == 2 || state == 0)
			return;
		
		SetControl(false);
		QTask.Make(CloseCoroutine(destroy));
	}

	protected override IEnumerator CloseCoroutine (bool destroy)
	{
		yield return StartCoroutine(base.CloseCoroutine(destroy));
		// Runs only after the base close finishes. CurrentLevel is saved before the shop opens.
		if(closeInstructions == 1)
		{
			PlayerPrefs.SetInt("CurrentLevel", level);
			StartMenuManager.SMM.OpenShop();
		}

		MonoBehaviour cameraEffect = Camera.main.GetComponent("ColorCorrectionCurves") as MonoBehaviour;
		if(cameraEffect)
			cameraEffect.enabled = false;
	}

}
