/*
 * Runs one level. Awake loads the level number and coin total from PlayerPrefs and applies the
 * sound setting, and Start has the spawner load the player and mobs before play begins. Win or
 * Lose ends the run and writes best score, best time, stars, completions and unlocks back to
 * PlayerPrefs. Level -1 returns to StartMenu on either ending and earns no coins. Player and mob
 * code read the static G and gameState, where 0 means paused or not started, 2 lost and 3 won.
 */
using UnityEngine;

public class Game : MonoBehaviour {

	public static Game G;
	[HideInInspector]
	public int coinsEarned;

	float startTime;

	public static int gameState
	{
		get; 
		private set;
	}


	public int score
	{
		get;
		private set;
	}

	public int coins
	{
		get;
		private set;
	}

	public float timeScore
	{
		get;
		private set;
	}

	public int starsGiven
	{
		get;
		private set;
	}

	public int level
	{
		get;
		private set;
	}

	public bool isPC;


	QTask spawnerTask;

	public Transform pauseWindow;
	public GameObject pauseButton;
	public Transform winWindow;
	public Transform loseWindow;

	public TextMesh coinsText;

	void Awake()
	{
		if(!G)
			G = this;
		
		// Initialize stuff in awake / when the player first enter the scene, and in Start, actually play during the game

		level = PlayerPrefs.GetInt("CurrentLevel");

		coins = PlayerPrefs.GetInt("Coins");
		SetAudio();

		gameState = 0;
	}

	// Use this for initialization
	void Start () 
	{
		Spawner.S.Initialize();

		LoadGame();

		StartGame();
	}

	void LoadGame()
	{
		coinsText.text = coins.ToString();
		Spawner.S.LoadPlayer();
		Spawner.S.LoadMobs();
	}

	void StartGame()
	{
		gameState = GameState.Playing;

		startTime = Time.time;

		spawnerTask = QTask.Make(Spawner.S.SpawnMobs());
		Spawner.S.player.Run();
	}

	public void Lose()
	{
		
		if(level == -1)
		{
			Application.LoadLevel("StartMenu");
			return;
		}

		// Coins are saved before the ending check, so a repeated Lose still stores them while the
		// rest of the ending runs only once.
		SaveGame();
		if(gameState == 2)
			return;
			
		gameState = 2;

		pauseButton.SetActive(false);
		Player.P.SetControl(false);

		timeScore = Time.time - startTime;

		print(timeScore);
		print(score);

			string levelName = "Level-" + level;
			if(score > PlayerPrefs.GetInt(levelName + "-BestScore"))
				PlayerPrefs.SetInt(levelName + "-BestScore", score);

		Instantiate(loseWindow);
	}

	public void Win()
	{
		if(level == -1)
		{
			Application.LoadLevel("StartMenu");
			return;
		}

		
		if(gameState == 3)
			return;

		gameState = 3;

		// GiveCoins also adds ten points per coin to score, so these bonuses raise the score that
		// is later stored as the best score.
		GiveCoins(5 + score / 100);

		pauseButton.SetActive(false);
		Player.P.SetControl(false);

		timeScore = Time.time - startTime;

		print(timeScore);
		print(score);

			string levelName = "Level-" + level;
			
			PlayerPrefs.SetInt(levelName + "-Completed", PlayerPrefs.GetInt(levelName + "-Completed") + 1);

		if(PlayerPrefs.HasKey(levelName + "-BestTime"))
		{
			if(timeScore < PlayerPrefs.GetFloat(levelName + "-BestTime"))
				PlayerPrefs.SetFloat(levelName + "-BestTime", timeScore);
		}
		else
		{
			PlayerPrefs.SetFloat(levelName + "-BestTime", timeScore);
		}

			starsGiven = GiveStars();
			if(starsGiven > PlayerPrefs.GetInt(levelName + "-Stars"))
				PlayerPrefs.SetInt(levelName + "-Stars", starsGiven);

		if(level == 23)
		{
			PlayerPrefs.SetInt("LastLevelUnlocked", 23);
			GiveCoins(1000);
		}
		else if(PlayerPrefs.GetInt("LastLevelUnlocked") < level + 1)
		{
			PlayerPrefs.SetInt("LastLevelUnlocked", level + 1);
		}
			// Level bonus per star. For example, level 10 with 3 stars gives Lerp(2, 50, 10/23) =
			// 22.87, which is cast to 22, and times 3 gives 66 coins.
			GiveCoins((int)Mathf.Lerp(2, 50, level/23f) * starsGiven);

			if(score > PlayerPrefs.GetInt(levelName + "-BestScore"))
				PlayerPrefs.SetInt(levelName + "-BestScore", score);

		SaveGame();

		Instantiate(winWindow);
	}

	/// <summary>
	/// Compares remaining lives with the starting count in PlayerPrefs: no lives lost gives 3
	/// stars, one lost gives 2, and any more gives 1.
	/// </summary>
	public int GiveStars()
	{
		if(Player.P.lives == PlayerPrefs.GetInt("Player_Lives"))
			return 3;
		else if(Player.P.lives == PlayerPrefs.GetInt("Player_Lives") - 1)
			return 2;
		else
			return 1;
	
	}

	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			RaycastHit2D hit = TouchControl.TC.hit[0];

			if(hit)
			{
				if(hit.collider.gameObject == pauseButton)
				{
					//Pause in pc
					Pause(true, true);
				}
			}
		}
	}

	/// <summary>
	/// Setting gameState to 0 also makes Player.TakeLives ignore hits while paused.
	/// </summary>
	public void Pause(bool spawnWindow, bool pauseAudio)
	{
		SaveGame();
		Time.timeScale = 0;

		if(pauseAudio)
		{
			AudioListener.pause = true;
			AudioListener.volume = 0;
		}

		gameState = 0;

		if(spawnWindow)
			Instantiate(pauseWindow);
		pauseButton.SetActive(false);
		Player.P.SetControl(false);
	}

	public void Resume()
	{
		Time.timeScale = 1;
		// Audio comes back through SetAudio, so it stays muted when the sound option is off.
		SetAudio();

		gameState = GameState.Playing;

		pauseButton.SetActive(true);
		Player.P.SetControl(true);
	}

	void SetAudio()
	{
		if(PlayerPrefs.GetInt("SoundOn") == 0)
		{
			AudioListener.pause = true;
			AudioListener.volume = 0;
		}
		else
		{
			AudioListener.pause = false;
			AudioListener.volume = 1;

		}
	}

	public void GiveCoins(int amount)
	{
		if(level == -1)
			return;
			
		coins += amount;
		score += amount * 10;

		coinsEarned += amount;

		coinsText.text = coins.ToString();
	}

	public void GiveScore(int amount)
	{
		score = (int)Util.Min(score + amount, 0);
	}

	public void SaveGame()
	{
		PlayerPrefs.SetInt("Coins", coins);
	}
}
