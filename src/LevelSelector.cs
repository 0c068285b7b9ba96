/*
 * Lays out a 6 by 4 grid of level tiles from one template, locks levels past the saved
 * LastLevelUnlocked, and turns StartMenuInput pointer events into tile presses. OnEnable and
 * OnDisable call Make and Destroy, which add and remove both the input handlers and the tiles.
 * Releasing on an unlocked tile opens the level details window for a level never played, and
 * otherwise saves CurrentLevel. Holding a tile for over a second also opens the window, and input
 * stays off until the window closes.
 */
using UnityEngine;

public class LevelSelector : MonoBehaviour {
	
	public static LevelSelector LS;
	
	[HideInInspector]
	public bool canControl;
	
	[System.Serializable]
	public class LevelSelectorUI {
		public string name;
		public Transform tile;
	}
	public LevelSelectorUI[] ui;
	
	/// <summary>
	/// Indexed by level number, which equals row times xTiles plus column.
	/// </summary>
	private SelectorTile[] tiles;
	
	public Transform background;
	
	public QWindowLevelDetails levelDetailsWindow;
	public GameObject backButton;
	
	// Leftmost/rightmost limit as a percentage of screen width - used for calculating level selector tile positions.
	public float leftLimit = 0.1f;
	public float rightLimit = 1f;
	
	// Top/bottom limit as a percentage of screen height - used for calculating level selector tile positions.
	public float topLimit = 0.9f;
	public float bottomLimit = 0.05f;
	
	// Spacing for level selector tiles - calculated in Make.
	float spacingX = 1f;
	float spacingY = 1f;
	
	// Level slectors per page in x and y direction.
	int xTiles = 6;
	int yTiles = 4;
	
	
	void OnEnable () {
		if(!LS) {LS = this;}
		Make();
		canControl = true;
	}
	
	void OnDisable () {
		Destroy();
	}
	
	// Update is called once per frame
	void Update () {
		if(!canControl) { return; }
		GameObject G = StartMenuInput.getMainGO;
		
		
		if(G && G.tag=="SelectorTile" && StartMenuInput.getMainUp) {
			SelectorTile tileObj = G.GetComponent<SelectorTile>();
			SoundManager.S.popSource.Play ();
			tileObj.BounceUp();
			// Without a PlayCount key the window opens, and input stays blocked until its
			// OnWindowClosed event runs UnlockListen.
			if(!PlayerPrefs.HasKey("Level-"+tileObj.level+"-PlayCount")) {
				levelDetailsWindow.Set(tileObj.level);
				levelDetailsWindow.Open ();
				canControl = false;
				levelDetailsWindow.OnWindowClosed += UnlockListen;
			} else {
				PlayerPrefs.SetInt("CurrentLevel", tileObj.level);
				print ("Hey"+PlayerPrefs.GetInt("CurrentLevel"));
			}
		} else if(G && G==backButton && StartMenuInput.getMainUp) {
			backButton.GetComponent<Button>().BounceUp();
			SoundManager.S.popSource.Play ();
			canControl = false;
			StartMenuManager.SMM.SelectPannel("Front Page");
		}
	}
	
	/// <summary>
	/// Removes itself from the event, so each opening of the window re-enables control once.
	/// </summary>
	void UnlockListen() {
		canControl = true;
		levelDetailsWindow.OnWindowClosed -= UnlockListen;
	}
	
	
	void OnTileEnter (GameObject G) {
		if(!canControl) { return; }
		if(G.tag=="SelectorTile") {
			if(StartMenuInput.getMainDown || StartMenuInput.getMain) { G.GetComponent<SelectorTile>().BounceDown (); }
		} else if(G==backButton) {
			if(StartMenuInput.getMainDown || StartMenuInput.getMain) { backButton.GetComponent<Button>().BounceDown (); }
		}
	}
	void OnTileStay (GameObject G) {
		if(!canControl) { return; }
		if(G.tag=="SelectorTile") {
			if(StartMenuInput.getMainDown) { G.GetComponent<SelectorTile>().BounceDown (); }
			// getMainEnterTime is reset when the pointer enters this object, so this fires after a
			// press rests on one tile for over a second. Clearing canControl stops it from firing
			// again next frame.
			if(StartMenuInput.getMain && Time.time - StartMenuInput.getMainEnterTime>1) {
				print ("Held 1 second");
				SelectorTile tileObj = G.GetComponent<SelectorTile>();
				tileObj.BounceUp ();
				levelDetailsWindow.Set (tileObj.level);
				levelDetailsWindow.Open ();
				canControl = false;
				levelDetailsWindow.OnWindowClosed += UnlockListen;
			}
		} else if(G==backButton) {
			if(StartMenuInput.getMainDown) { backButton.GetComponent<Button>().BounceDown (); }
		}
	}
	void OnTileLeave (GameObject G) {
		if(!canControl) { return; }
		if(G.tag=="SelectorTile") {
			if(StartMenuInput.getMain || StartMenuInput.getMainUp) { G.GetComponent<SelectorTile>().BounceUp (); }
		} else if(G==backButton) {
			if(StartMenuInput.getMain || StartMenuInput.getMainUp) { backButton.GetComponent<Button>().BounceUp (); }
		}
	}
	
	/// <summary>
	/// Each call adds the three handlers again, so every call must be paired with Destroy, as
	/// OnEnable and OnDisable do.
	/// </summary>
	public void Make () {
		StartMenuInput.OnMainEnter += OnTileEnter;
		StartMenuInput.OnMainStay += OnTileStay;
		StartMenuInput.OnMainLeave += OnTileLeave;
		// World units per screen pixel; for example, an orthographic size of 5 on a 1080 pixel
		// high screen gives 10/1080.
		float screenUy = Camera.main.orthographicSize * 2f / Screen.height;
		// Pixels are square, so a pixel is as wide as it is high at every aspect ratio.
		float screenUx = screenUy;
		// Grid top-left, measured from the screen centre: with leftLimit 0.1 and topLimit 0.9 it
		// sits 40% of the width left and 40% of the height up.
		Vector3 startVector = new Vector3(transform.position.x+screenUx*(leftLimit-0.5f)*Screen.width, transform.position.y+screenUy*(topLimit-0.5f)*Screen.height, 0);
		// With the defaults, each column gets 0.9/6 = 15% of the screen width and each row gets
		// 0.85/4 = 21.25% of its height.
		spacingX = (rightLimit - leftLimit)*screenUx*Screen.width / xTiles;
		spacingY = (topLimit - bottomLimit)*screenUy*Screen.height / yTiles;
		tiles = new SelectorTile[xTiles*yTiles];
		
		Transform placingTile = ui[0].tile;
		int lastLevelUnlocked = PlayerPrefs.GetInt("LastLevelUnlocked");
		int currentLevel = 0;
		
		for (int y=0; y<yTiles; y++) {
			for (int x=0; x<xTiles; x++) {
				Transform newTile = (Transform)Instantiate(placingTile, new Vector3(x*spacingX, -y*spacingY, 0) + startVector,placingTile.rotation);
				newTile.parent = transform;
				SelectorTile tileClass = newTile.GetComponent<SelectorTile>();
				
				// Locked tiles get no Initialize call and are tagged SelectorLocked, so the
				// SelectorTile tag checks in Update and the handlers never press or bounce them.
				if(currentLevel<=lastLevelUnlocked) {
					tileClass.Initialize(currentLevel);
					tileClass.Unlock();
					tileClass.SetStars(PlayerPrefs.GetInt("Level-"+currentLevel+"-Stars"));
					tileClass.SetNumber(currentLevel);
					newTile.gameObject.tag="SelectorTile";
				} else {
					tileClass.Lock();
					newTile.gameObject.tag="SelectorLocked";
				}
				
				tiles[currentLevel] = tileClass;
				currentLevel++;
			}
		}
	}
	
	
	public void Destroy () {
		StartMenuInput.OnMainEnter -= OnTileEnter;
		StartMenuInput.OnMainStay -= OnTileStay;
		StartMenuInput.OnMainLeave -= OnTileLeave;
		
		// The back button is skipped here, so it survives for the next Make.
		foreach(Transform child in transform) {
			if(child!=backButton.transform) { Destroy(child.gameObject); }
		}
	}
}
