/*
 * Spawns a level's mobs and scores their outcomes. LoadMobs initializes every MobInstance, hooks
 * its kill and complete events, and fills mobPool from a level string or a generated test pool.
 * SpawnMobs repeatedly finds an idle instance and assigns it a random mob from the pool until the
 * pool is empty, then calls Game.G.Win. Friendlies leave the pool when picked, enemies only when
 * killed, so missed enemies can return. Kills and misses change lives and score and may trigger an
 * Android vibration.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;

public class Spawner : MonoBehaviour {

    public static Spawner S;

    /// <summary>
    /// Both default to 1 in Initialize, and a level string overrides them. The wait between spawns
    /// is spawnDelay times speed.
    /// </summary>
    public float speed{get; private set;}
    public float spawnDelay{get; private set;}

    public Player player;
    public SpriteRenderer background;
    public Sprite[] backgrounds;
    public MobInstance[] mobInstances;

    [Space(10)]
    public Kid1 kid1;
    public Kid2 kid2;
    public Friendly[] friendlies;
    int maxFriendlyLevel;

    [Space(10)]
    public Zombie1 zombie1;
    public Zombie2 zombie2;
    public Zombie3 zombie3;
    public Zombie4 zombie4;
    public Zombie5 zombie5;
    public Zombie6 zombie6;
    public Zombie7 zombie7;
    public Zombie8 zombie8;
    public Enemy[] enemies;
    int maxEnemyLevel;

    /// <summary>
    /// One entry per level index 0 to 23. Format: speed, spawnDelay, then count and mob name pairs.
    /// "1 0.7 30 zombie1 1 kid1 1 kid2" gives speed 1, delay 0.7 and a 32-entry pool.
    /// </summary>
    string[] levelPools = new string[] 
    {
        //level 1
        "1 1 20 zombie1 1 kid1",
        "1 0.7 30 zombie1 1 kid1 1 kid2",
        "1 0.8 40 zombie1 2 kid1 2 kid2",
        "1 0.5 20 zombie1 20 zombie2 2 kid1 2 kid2",
        "1 0.8 30 zombie1 20 zombie2 3 kid1 3 kid2",
        "1 0.7 35 zombie1 30 zombie2 3 kid1 3 kid2",
        "1 0.55 50 zombie1 50 zombie2 5 zombie3 3 kid1 3 kid2",
        "1 0.6 50 zombie1 20 zombie2 10 zombie3 2 kid1 2 kid2",
        "1 0.6 40 zombie1 5 zombie2 20 zombie3 2 kid1 2 kid2",
        "1 0.7 25 zombie1 15 zombie2 10 zombie3 5 zombie4 3 kid1 3 kid2",

        //level 2
        "1 0.3 15 zombie1 30 zombie2 35 zombie3 25 zombie4 3 kid1 3 kid2",
        "1 0.5 40 zombie3 30 zombie4 3 kid1 3 kid2",
        "1 0.4 40 zombie3 25 zombie4 20 zombie5 3 kid1 3 kid2",
        "1 0.6 25 zombie2 25 zombie3 35 zombie4 25 zombie5 4 kid1 4 kid2",
        "1 0.6 50 zombie3 50 zombie4 20 zombie5 3 kid1 3 kid2",
        "1 0.6 75 zombie3 50 zombie4 20 zombie5 5 zombie6 3 kid1 3 kid2",
        "1 0.5 10 zombie2 20 zombie4 25 zombie5 25 zombie6 3 kid1 3 kid2",
        "1 0.4 5 zombie1 10 zombie2 15 zombie3 20 zombie4 50 zombie5 50 zombie6 4 kid1 4 kid2",
        "1 0.6 100 zombie4 50 zombie5 20 zombie6 5 zombie7 3 kid1 3 kid2",
        "1 0.5 20 zombie3 25 zombie7 25 zombie7 3 kid1 3 kid2",

        //level 3
        "1 0.4 20 zombie5 50 zombie6 50 zombie7 4 kid1 4 kid2",
        "1 0.4 20 zombie1 20 zombie2 40 zombie3 40 zombie4 25 zombie5 30 zombie6 20 zombie7 15 zombie8 4 kid1 4 kid2",
        "1 0.2 30 zombie1 30 zombie2 30 zombie3 30 zombie4 30 zombie5 30 zombie6 30 zombie7 30 zombie8 4 kid1 4 kid2",
        "1 0.35 100 zombie1 100 zombie2 100 zombie3 100 zombie4 100 zombie5 100 zombie6 100 zombie7 100 zombie8 5 kid1 5 kid2"
    };

    /// <summary>
    /// A weighted pool: each entry is one spawn, so repeating a mob raises its chance to be picked.
    /// </summary>
    List<Mob> mobPool = new List<Mob>();

    public ParticleSystem[] particleCache;

    //Android
    int vibrationsOn;
    AndroidJavaObject vibrate = null;
    AndroidJavaObject activityContext = null;

    void Awake()
    {
        if(!S) S = this;

        // Rebuilds both arrays from the inspector fields, replacing any inspector contents.
        // enemies is indexed by the test pool.
        friendlies = new Friendly[2]{kid1, kid2};
        enemies = new Enemy[8]{zombie1, zombie2, zombie3, zombie4, zombie5, zombie6, zombie7, zombie8};

        // Read once here. A later change in PlayerPrefs has no effect on this spawner.
        vibrationsOn = PlayerPrefs.GetInt("VibrationsOn");
		//Android Code to get vibrations going
		if(vibrate == null)
		{
			// Gets the current Android activity from Unity's player class and passes it to the
			// bridge object that Vibrate calls.
			using(AndroidJavaClass android_player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				activityContext = android_player.GetStatic<AndroidJavaObject>("currentActivity");
			}
			
			using(AndroidJavaClass vibrateClass = new AndroidJavaClass("com.IxroRex.zombiesmasher.Bridge"))
			{
				if (vibrateClass != null)
				{
            		vibrate = vibrateClass.CallStatic<AndroidJavaObject>("instance");
            		vibrate.Call("setContext",activityContext);
				}
			}
		}
    }

    /// <summary>
    /// Resets speed and spawnDelay to 1 and picks the background. A normal level uses one
    /// background per six levels (levels 0–5 use 0, 6–11 use 1). Level -1 picks at random among
    /// those unlocked: LastLevelUnlocked 13 gives 13/6+1 = 3 choices.
    /// </summary>
    public void Initialize()
    {
        //Set Max Levels
        maxEnemyLevel = 1;
        maxFriendlyLevel = 2;

        speed = 1;
        spawnDelay = 1;

        //Set Parameter
        if(Game.G.level != -1) background.sprite = backgrounds[Game.G.level/6];
        else background.sprite = backgrounds[UnityEngine.Random.Range(0, PlayerPrefs.GetInt("LastLevelUnlocked")/6+1)];
    }

    public void LoadPlayer()
    {
        player.Initialize();
    }

    public void LoadMobs()
    {
        for(int m=0; m<mobInstances.Length; m++){
            MobInstance mI = mobInstances[m];
            mI.Initialize();
            // Subscribes on every call, so LoadMobs should run once per spawner, or each event
            // would be handled several times.
            mI.OnComplete += OnMobComplete;
            mI.OnKill += OnMobKill;
        }

        // Level -1 is the weapon test level.
        if(Game.G.level != -1){
            LoadMobPool();
        }else{
            LoadTestMobPool();
        }
    }

    void LoadMobPool()
    {
        // The string is split on single spaces, so it must hold no doubled spaces or trailing
        // space.
        string[] pool = levelPools[Game.G.level].Split(' ');

        speed = float.Parse(pool[0], CultureInfo.InvariantCulture);
        spawnDelay = float.Parse(pool[1], CultureInfo.InvariantCulture);

        for(int x=2; x < pool.Length; x++){
            // x advances twice per pass to read a count and then its name. A name not in the
            // switch adds count null entries.
            int count = int.Parse(pool[x]); x++;
            string name = pool[x];
            Mob M = null;
            switch(name){
                case "zombie1" : M = zombie1; break;
                case "zombie2" : M = zombie2; break;
                case "zombie3" : M = zombie3; break;
                case "zombie4" : M = zombie4; break;
                case "zombie5" : M = zombie5; break;
                case "zombie6" : M = zombie6; break;
                case "zombie7" : M = zombie7; break;
                case "zombie8" : M = zombie8; break;

                case "kid1" : M = kid1; break;
                case "kid2" : M = kid2; break;
            }
            for(int i=0; i<count; i++) mobPool.Add(M);
        }
    }

    void LoadTestMobPool()
    {
        // LastLevelUnlocked is grouped by threes. With a value of 6, currentLevelUnlocked is 2 and
        // step is 16/3 = 5.
        int currentLevelUnlocked = PlayerPrefs.GetInt("LastLevelUnlocked")/3;
        int numberOfEnemies = 16;
        int step = numberOfEnemies/(currentLevelUnlocked+1);

        spawnDelay = 0.75f;

        for(int i=0; i< numberOfEnemies; i++){
            // Each of the 16 entries indexes enemies with Util.Max of i/step and
            // currentLevelUnlocked, so that result must stay below 8.
            mobPool.Add(enemies[(int)Util.Max(i/step, currentLevelUnlocked)]);
        }
    }

    /// <summary>
    /// Shows the level or test announcement, then spawns while Game.gameState is below 2, idling
    /// frame by frame while it is 0.
    /// </summary>
    public IEnumerator SpawnMobs()
    {
        if(Game.G.level != -1){
            TextCentral.TC.MakeAnnouncement(
                "Level " + (Game.G.level+1).ToString(),
                TextCentral.textColors[9],
                new Vector3(-8f, 3.5f, 0) + background.transform.position,
                8f,
                "0",
                5.5f,
                1f,
                3f
            );
        }else{
            TextCentral.TC.MakeAnnouncement(
                "Weapon Test Level",
                TextCentral.textColors[9],
                new Vector3(-8f, 3.5f, 0) + background.transform.position,
                8f,
                "0",
                5.5f,
                1f,
                3f
            );
        }

        while(Game.gameState < 2){
            while(Game.gameState == 0) yield return null;

            //Select first avaliable mobInstance
            int mobInstanceIndex = UnityEngine.Random.Range(0, mobInstances.Length);
            // From a random start it steps round-robin, yielding a frame per step, until it finds
            // an instance that isn't running.
            while(mobInstances[mobInstanceIndex].running){
                mobInstanceIndex = ++mobInstanceIndex % mobInstances.Length;
                yield return null;
            }
            
            //Set mob to instance
            MobInstance mobInstance = mobInstances[mobInstanceIndex];

            //Select mob
            Mob type = SelectMob();
            // An empty pool ends the level as a win. Because enemies leave only when killed, this
            // happens once every pooled enemy has been killed.
            if(type == null){
                //No more Zombies in Mob Pool, Win level
                Game.G.Win();
                yield break;
            }

            //Set Type of instanced mob
            mobInstance.ChangeMob(type);

            //Wait for next spawn delay
            yield return new WaitForSeconds(spawnDelay * speed);
        }
    }

    Mob SelectMob()
    {
        if(mobPool.Count == 0) return null;
        
        int index = UnityEngine.Random.Range(0, mobPool.Count);
        Mob M = mobPool[index];
        // Friendlies are removed when picked, so each spawns once. Enemies stay until OnMobKill
        // removes them.
        if(M.GetType().IsSubclassOf(typeof(Friendly))){
            mobPool.Remove(M);
        }
        return M;
    }

    /// <summary>
    /// A friendly kill costs 1 life and 100 points with a 300 ms vibration. An enemy kill scores
    /// coins times 10 (3 coins give 30) and removes one pool entry of its originalClass.
    /// </summary>
    void OnMobKill(MobInstance mobInstance)
    {
        Mob mob = mobInstance.type;
        Type type = mob.GetType();
        if(type.IsSubclassOf(typeof(Friendly))){
            //Friendly Mob Killed
            player.TakeLives(1);
            Game.G.GiveScore(-100);
            Vibrate(300);
        }else if(type.IsSubclassOf((typeof(Enemy)))){
            //Enemy Mob Killed
            Game.G.GiveScore((int)mob.coins * 10);
            mobPool.Remove(mob.originalClass);

            Vibrate(50);
        }
    }

    void OnMobComplete(MobInstance mobInstance, bool killed)
    {
        Mob mob = mobInstance.type;
        Type type = mob.GetType();
        if(type.IsSubclassOf(typeof(Friendly))){
            if(!killed){
                //Friendly Mob Saved
            }
        }else if(type.IsSubclassOf((typeof(Enemy)))){
            // An enemy that completes without being killed costs 1 life and 20 points. A saved
            // friendly changes nothing.
            if(!killed){
                //Enemy Mob Missed
                player.TakeLives(1);
                Game.G.GiveScore(-20);
            }
        }
    }

    public void Bomb()
    {
        print("Bomb");
		// Deals 1000 damage to every running enemy instance and vibrates once per enemy hit.
		// Friendlies are spared.
		foreach(MobInstance mI in mobInstances){
			if(mI.running){
				if(mI.type.GetType().IsSubclassOf(typeof(Enemy))){
					mI.Damage(1000);
					Vibrate(500);
				}
			}
		}
    }

    public void Vibrate(int duration)
    {
        // With vibrations off, returns before touching the Android bridge.
        if(vibrationsOn == 0) return;
        vibrate.Call("QVibrate", duration);
    }
}
