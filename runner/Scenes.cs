// The two scenes the scripts name, "StartMenu" and "MainScene", built in code with only the objects,
// components and inspector values the scripts read. Sprites and clips are blank placeholders named
// for what they show.
using System.Linq;
using UnityEngine;

public static class Scenes
{
	/// <summary>Menu objects; StartMenuInput sees only this layer.</summary>
	public const int MenuLayer = 0;
	/// <summary>Windows; each window's mask holds only this layer.</summary>
	public const int WindowLayer = 8;
	/// <summary>The shop's scroll hitbox, seen by ShopWeaponScroll alone.</summary>
	public const int ScrollLayer = 9;

	public static void Register()
	{
		// Engine.LoadScene looks builders up by exactly these strings, so loading a name that was
		// never registered throws there, and registering a name a second time keeps only the later
		// builder.
		Engine.RegisterScene("StartMenu", StartMenu);
		Engine.RegisterScene("MainScene", MainScene);
	}

	// ---- building blocks ----

	static GameObject Make(string name, Transform parent, float x, float y, float z)
	{
		// Coordinates are local: under a parent they are offsets from it, and with no parent they
		// are world positions.
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			// A child copies its parent's layer only here, at creation, so a later change to the
			// parent's layer does not reach existing children. That is why Shop sets the scroll
			// hitbox's layer after making it.
			go.layer = parent.gameObject.layer;
			go.transform.parent = parent;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static SpriteRenderer Sprite(GameObject go, string sprite)
	{
		SpriteRenderer r = go.AddComponent<SpriteRenderer>();
		// A null name leaves the renderer with no sprite. Each renderer made this way (vibrations,
		// sound, level preview, tile stars, mob head and body, weapon skin) has a matching sprite
		// array set beside it.
		r.sprite = sprite == null ? null : new Sprite(sprite);
		return r;
	}

	static Sprite[] Sprites(params string[] names)
	{
		// Keeps the order and length of the names, and a null name stays a null entry. For
		// example, the weapon skins have nothing at index 2.
		return names.Select(n => n == null ? null : new Sprite(n)).ToArray();
	}

	static GameObject Box(GameObject go, float width, float height)
	{
		// Replaces the collider's default 1 × 1 size and returns the same object, so calls can
		// nest as Box(Make(...), w, h).
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		return go;
	}

	static TextMesh Text(string name, Transform parent, float x, float y, string text)
	{
		GameObject go = Make(name, parent, x, y, 0);
		// The text sits at local z 0 under its parent, like every other object made through Make
		// with z 0.
		go.AddComponent<MeshRenderer>();
		TextMesh t = go.AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	/// <summary>A sprite with a collider that the windows recolour under the pointer.</summary>
	static GameObject WindowButton(string name, Transform parent, float x, float y)
	{
		GameObject go = Make(name, parent, x, y, 0);
		// The sprite is named for the lowercased object name, so "Info Exit" gives "info exit".
		// The collider is 2 × 0.8.
		Sprite(go, name.ToLower());
		return Box(go, 2f, 0.8f);
	}

	/// <summary>A sprite with a collider and the Button that bounces it.</summary>
	static Button MenuButton(string name, string tag, Transform parent, float x, float y)
	{
		// "Play" gives a sprite named "play button" and a 2.4 × 1.2 collider. The tag ("Button",
		// "ShopItem" or "ShopWeapon") is the only thing that tells the three kinds of button
		// apart, and they get a pressed colour of 0.7 grey against white.
		GameObject go = Box(Make(name, parent, x, y, 0), 2.4f, 1.2f);
		go.tag = tag;
		Button b = go.AddComponent<Button>();
		b.mainRend = Sprite(go, name.ToLower() + " button");
		b.colorUp = Color.white;
		b.colorDown = new Color(0.7f, 0.7f, 0.7f);
		return b;
	}

	static AudioSource Source(GameObject go, string clip)
	{
		// Each call adds another AudioSource to the same object, so the sound manager ends up with
		// 3 + 3 + 1 + 1 + 1 + 1 = 10 sources on one object, each with a 0.5 s clip.
		AudioSource s = go.AddComponent<AudioSource>();
		s.clip = new AudioClip(clip, 0.5f);
		return s;
	}

	static AudioClip[] Clips(string kind)
	{
		// Range(1, 8) counts 1 to 8, so Clips("strike") gives "strike 1" through "strike 8", each
		// 0.5 s long.
		return Enumerable.Range(1, 8).Select(i => new AudioClip(kind + " " + i, 0.5f)).ToArray();
	}

	static AnimationCurve Curve(params float[] timeValue)
	{
		// Arguments are read as time, value pairs. The integer division drops an unpaired last
		// number. For example, Curve(0, 0, 0.5f, 1, 1, 0) gives the keys (0,0), (0.5,1) and (1,0),
		// which rise and then fall back.
		Keyframe[] keys = new Keyframe[timeValue.Length / 2];
		for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(timeValue[2 * i], timeValue[2 * i + 1]);
		return new AnimationCurve(keys);
	}

	/// <summary>
	/// Two keys that map time 0 to 0 and time 1 to 1.
	/// </summary>
	static AnimationCurve Linear() { return Curve(0, 0, 1, 1); }

	/// <summary>A window kept out of the scene for Instantiate, on the window layer.</summary>
	static GameObject WindowPrefab(string name, float x)
	{
		// The layer is set in the initializer, before the background child is made, so Make copies
		// WindowLayer onto it. At z -5 the window is nearer the cameras at z -10 than the scene
		// objects at z 0, and this program's Physics2D.Raycast prefers the collider with the
		// lowest z.
		GameObject go = new GameObject(name) { layer = WindowLayer };
		go.transform.position = new Vector3(x, 0, -5);
		// At local z 0.5 the background lies behind the window's own texts and buttons at local z
		// 0. It has no collider.
		Sprite(Make(name + " Background", go.transform, 0, 0, 0.5f), "window");
		Engine.Prefab(go);
		return go;
	}

	/// <summary>What both scenes hold; returns the window camera.</summary>
	static GameObject Common()
	{
		// With orthographicSize 5 the view spans y -5 to 5. At the default 1280 × 720 it spans x
		// of about ±8.89 (5 × 1280 / 720), which is the width the shop's scroll hitbox matches.
		GameObject main = Make("Main Camera", null, 0, 0, -10);
		main.tag = "MainCamera";
		main.AddComponent<Camera>().orthographicSize = 5;
		GameObject window = Make("Window Camera", null, 0, 0, -10);
		window.tag = "WindowCamera";
		// This camera is disabled and tagged differently, so Camera.main finds only "Main Camera".
		// StartMenu hands this object to StartMenuManager, and MainScene discards it.
		window.AddComponent<Camera>().enabled = false;

		GameObject sound = Make("Sound Manager", null, 0, 0, 0);
		SoundManager sm = sound.AddComponent<SoundManager>();
		// Three sources each, with clips numbered 1 to 3, all on the Sound Manager object.
		sm.headExplode = Enumerable.Range(1, 3).Select(i => Source(sound, "head explode " + i)).ToArray();
		sm.zombieGrowl = Enumerable.Range(1, 3).Select(i => Source(sound, "zombie growl " + i)).ToArray();
		sm.boyOuch = Source(sound, "boy ouch");
		sm.girlOuch = Source(sound, "girl ouch");
		sm.popSource = Source(sound, "pop");
		sm.itemBuy = Source(sound, "item buy");

		Make("Ads", null, 0, 0, 0).AddComponent<GoogleAds>().interstitialUnitId = "interstitial";
		return window;
	}

	// ---- StartMenu ----

	static void StartMenu()
	{
		// Common runs first, so both scenes start with the same cameras, sound manager and ads
		// object.
		GameObject windowCamera = Common();
		Make("Initialize Saved", null, 0, 0, 0).AddComponent<InitializeSaved>();
		// 1 << MenuLayer is 1, so this input sees layer 0 only. That is the layer every unparented
		// Make object and its children carry.
		Make("Start Menu Input", null, 0, 0, 0).AddComponent<StartMenuInput>().mask = 1 << MenuLayer;

		// Built before the front page and the level selector, because both keep the same window:
		// FrontPage holds its GameObject and LevelSelector holds the component.
		QWindowLevelDetails details = LevelDetailsWindow();

		GameObject front = Make("Front Page", null, 0, 0, 0);
		// During loading, SetActive makes no lifecycle calls, and after the builder LoadScene
		// wakes only behaviours on active objects. So FrontPage and everything under this object
		// stay un-awoken until something activates it.
		front.SetActive(false);
		FrontPage page = front.AddComponent<FrontPage>();
		Sprite(Make("Title", front.transform, 0, 3, 1), "title");
		MenuButton("Play", "Button", front.transform, 0, 0.5f);
		MenuButton("Quit", "Button", front.transform, 0, -1.5f);
		// Vibrations and Sound start without a sprite. Each two-entry array is ordered off, then
		// on.
		page.vibrationsRend = Sprite(Box(Make("Vibrations", front.transform, -7, -4, 0), 1.2f, 1.2f), null);
		page.vibrationsSprites = Sprites("vibrations off", "vibrations on");
		page.soundRend = Sprite(Box(Make("Sound", front.transform, -5, -4, 0), 1.2f, 1.2f), null);
		page.soundSprites = Sprites("sound off", "sound on");
		// Info has a collider and a sprite but no script of its own. The window it relates to is
		// stored on the page just below.
		Sprite(Box(Make("Info", front.transform, 7, -4, 0), 1.2f, 1.2f), "info");
		// InfoWindow returns a prefab, and only its transform is kept on the page.
		page.infoWindow = InfoWindow().transform;
		page.levelDetailsWindow = details.gameObject;

		GameObject selectorGO = Make("Level Selector", null, 0, 0, 0);
		selectorGO.SetActive(false);
		LevelSelector selector = selectorGO.AddComponent<LevelSelector>();
		// One page, whose tile is the Tile prefab's transform.
		selector.ui = new[] { new LevelSelector.LevelSelectorUI { name = "Page 1", tile = Tile().transform } };
		selector.levelDetailsWindow = details;
		// Built under the inactive selector, so the back button is not woken at load either. It
		// carries layer 0, copied from selectorGO.
		selector.backButton = MenuButton("Back", "Button", selectorGO.transform, -7.5f, -4.3f).gameObject;

		GameObject shop = Shop();

		// The manager is made last, once every object it points at exists. Its object stays
		// active, so it is woken when the scene loads.
		StartMenuManager manager = Make("Start Menu Manager", null, 0, 0, 0).AddComponent<StartMenuManager>();
		manager.frontPage = front.transform;
		manager.levelSelector = selectorGO.transform;
		manager.shop = shop.transform;
		manager.windowCamera = windowCamera.transform;
	}

	static GameObject InfoWindow()
	{
		GameObject go = WindowPrefab("Info Window", 0);
		QWindowBasicInfoURL w = go.AddComponent<QWindowBasicInfoURL>();
		w.title = Text("Info Title", go.transform, 0, 2.5f, "Info");
		w.mainText = Text("Info Text", go.transform, 0, 1, "Tap the zombies, spare the kids");
		// Exit and Link share y -2 and mirror each other at x ±2 inside the window.
		w.exitButton = WindowButton("Info Exit", go.transform, 2, -2);
		w.linkButton = WindowButton("Info Link", go.transform, -2, -2);
		w.url = "https://example.com/";
		w.openCurve = Linear();
		return go;
	}

	static QWindowLevelDetails LevelDetailsWindow()
	{
		// Unlike the other windows, this one is a live, active scene object rather than a prefab,
		// so its QWindowLevelDetails wakes with the scene. Its layer is set before any child is
		// made, so every child inherits WindowLayer.
		GameObject go = Make("Level Details Window", null, 0, 0, -5);
		go.layer = WindowLayer;
		Sprite(Make("Level Details Background", go.transform, 0, 0, 0.5f), "window");
		QWindowLevelDetails w = go.AddComponent<QWindowLevelDetails>();
		// 1 << WindowLayer is 256, which matches only the objects made under this window.
		w.mask = 1 << WindowLayer;
		w.title = Text("Level Title", go.transform, 0, 3.5f, "");
		w.mainText = Text("Level Area", go.transform, 0, 2.8f, "");
		w.bestScore = Text("Level Best Score", go.transform, -3, 2, "");
		w.bestTime = Text("Level Best Time", go.transform, -3, 1.4f, "");
		// i runs 1 to 8, so the eight counts sit at x -3.5 to 3.5, one unit apart, and all start
		// at "0".
		w.zombieTexts = Enumerable.Range(1, 8).Select(i => Text("Zombie" + i + " Count", go.transform, -4.5f + i, -1.5f, "0")).ToArray();
		w.previewBG = Sprite(Box(Make("Level Preview", go.transform, 3, 1.5f, 0), 3, 2), null);
		// The same four names in the same order as spawner.backgrounds in MainScene.
		w.previewBGs = Sprites("graveyard", "church", "castle town", "space");
		w.playButton = WindowButton("Level Play", go.transform, 2, -3.2f);
		w.exitButton = WindowButton("Level Exit", go.transform, -2, -3.2f);
		w.openCurve = Linear();
		return w;
	}

	static GameObject Tile()
	{
		// The tile is a prefab with its 2 × 1.8 collider on the root object.
		GameObject go = Box(new GameObject("Level Tile"), 2, 1.8f);
		Engine.Prefab(go);
		SelectorTileSpaceship tile = go.AddComponent<SelectorTileSpaceship>();
		tile.mainRenderer = Sprite(go, "spaceship");
		tile.sprites = Sprites("spaceship", "spaceship blink", "spaceship locked");
		tile.zombieParent = Make("Tile Zombie", go.transform, 0, 0.2f, -0.1f).transform;
		Sprite(tile.zombieParent.gameObject, "tile zombie");
		// Two pupils under the tile zombie, at local x -0.2 and 0.2 and y 0.3.
		tile.pupils = new[] { -0.2f, 0.2f }.Select(x => Make("Tile Pupil", tile.zombieParent, x, 0.3f, -0.1f).transform).ToArray();
		foreach (Transform pupil in tile.pupils) Sprite(pupil.gameObject, "pupil");
		// The first two entries equal the pupils' starting local positions. The last two shift
		// each pupil 0.05 to the left.
		tile.pupilsPositionSets = new[] { new Vector3(-0.2f, 0.3f, -0.1f), new Vector3(0.2f, 0.3f, -0.1f), new Vector3(-0.25f, 0.3f, -0.1f), new Vector3(0.15f, 0.3f, -0.1f) };
		tile.stars = Sprite(Make("Tile Stars", go.transform, 0, -0.6f, -0.1f), null);
		tile.starSprites = Sprites("1 star", "2 stars", "3 stars");
		tile.numberText = Text("Tile Number", go.transform, 0, -0.1f, "");
		// The number text starts hidden.
		tile.numberText.gameObject.SetActive(false);
		return go;
	}

	static GameObject Shop()
	{
		// At x 20 the shop lies outside the main camera's view of about x ±8.89. The item details
		// window prefab is placed at the same x.
		GameObject go = Make("Shop", null, 20, 0, 0);
		go.SetActive(false);
		Shop shop = go.AddComponent<Shop>();
		shop.coinsText = Text("Shop Coins", go.transform, 0, 4.2f, "");
		// Back and Play here are a collider and a sprite with no Button component, unlike Heart
		// and Bomb below.
		Sprite(Box(Make("Back", go.transform, -7.5f, 4.2f, 0), 2, 1), "back button");
		Sprite(Box(Make("Play", go.transform, 7.5f, -4.2f, 0), 2, 1), "play button");
		MenuButton("Heart", "ShopItem", go.transform, -3, -3.5f);
		MenuButton("Bomb", "ShopItem", go.transform, 3, -3.5f);

		GameObject scrollGO = Make("Shop Weapon Scroll", go.transform, 0, 0, 0);
		ShopWeaponScroll scroll = scrollGO.AddComponent<ShopWeaponScroll>();
		scroll.itemParent = Make("Shop Weapon Items", scrollGO.transform, 0, 0, 0).transform;
		// A spacing of 3 matches the 3-unit step between the weapon items, which sit at local x 0,
		// 3, … 21.
		scroll.spacing = 3;
		scroll.mask = 1 << ScrollLayer;
		// Both arrays are indexed like the weapons. i = 0 gives ID 1, price 100 and "x2 Damage"; i
		// = 7 gives ID 8, price 8000 and "x8 Damage".
		int[] prices = { 100, 250, 500, 1000, 2000, 3500, 5000, 8000 };
		int[] damage = { 2, 2, 3, 4, 6, 8, 8, 8 };
		shop.weapons = new Shop.ShopWeapon[8];
		for (int i = 0; i < 8; i++)
		{
			// Sprites are named "weapon1 button" through "weapon8 button". The items take the
			// shop's layer, not ScrollLayer.
			Button item = MenuButton("Weapon" + (i + 1), "ShopWeapon", scroll.itemParent, 3 * i, 0.5f);
			shop.weapons[i] = new Shop.ShopWeapon
			{
				ID = i + 1, mainObject = item.transform, name = "Weapon " + (i + 1), price = prices[i],
				priceText = Text("Weapon" + (i + 1) + " Price", item.transform, 0, -1.2f, ""),
				damageText = Text("Weapon" + (i + 1) + " Damage", item.transform, 0, 1.2f, "x" + damage[i] + " Damage"),
				detailsText = Text("Weapon" + (i + 1) + " Details", item.transform, 0, -1.2f, ""),
			};
			// The details text shares the price text's spot at local y -1.2, so it starts hidden.
			shop.weapons[i].detailsText.gameObject.SetActive(false);
		}
		// The same order as shop.weapons, one entry per weapon.
		scroll.items = shop.weapons.Select(w => w.mainObject).ToArray();
		// 17.8 wide, centred at the shop's x, so it reaches about 8.9 either way, the main
		// camera's full width at 1280 × 720.
		GameObject hitbox = Box(Make("Scroll Hitbox", go.transform, 0, 0.5f, 0), 17.8f, 3);
		// Set after Make because Make gave the hitbox the shop's layer 0. This is the only object
		// on ScrollLayer, which scroll.mask (1 << 9 = 512) selects.
		hitbox.layer = ScrollLayer;
		// The two masks sit at x ±8.4 and z -1, in front of the items at z 0.
		scroll.limitMask1 = Sprite(Make("Scroll Limit Left", go.transform, -8.4f, 0.5f, -1), "limit mask");
		scroll.limitMask2 = Sprite(Make("Scroll Limit Right", go.transform, 8.4f, 0.5f, -1), "limit mask");
		GameObject bar = Make("Scroll Bar", go.transform, 0, -1.8f, 0);
		Sprite(bar, "scroll bar");
		// The handle is a child of the bar at local z -0.1, so it sits just in front of it.
		scroll.scrollBar = Make("Scroll Bar Handle", bar.transform, 0, 0, -0.1f).transform;
		Sprite(scroll.scrollBar.gameObject, "scroll handle");
		shop.weaponScroll = scroll;

		shop.upgrades = new[] { new Shop.ShopUpgrade { ID = 64, name = "Extra life", price = 100 } };
		shop.consumables = new[] { new Shop.ShopUpgrade { ID = 128, name = "Bomb", price = 50 } };
		shop.itemDetailsWindow = ItemDetailsWindow().transform;
		return go;
	}

	static GameObject ItemDetailsWindow()
	{
		// x 20 puts this window at the shop's x.
		GameObject go = WindowPrefab("Item Details Window", 20);
		QWindowItemDetails w = go.AddComponent<QWindowItemDetails>();
		w.mask = 1 << WindowLayer;
		w.title = Text("Item Title", go.transform, 0, 3.5f, "");
		w.mainText = Text("Item Text", go.transform, 0, -0.5f, "");
		w.damageText = Text("Item Damage", go.transform, -2, 1.5f, "");
		w.priceText = Text("Item Price", go.transform, 2, 1.5f, "");
		w.previewBG = Sprite(Make("Item Preview", go.transform, 0, 2.3f, 0), null);
		// Ten names: the eight weapon names in shop order, then bomb and heart. It differs from
		// weapon.skins, which has null where this has "desert eagle".
		w.previewBGs = Sprites("hammer axe", "katana", "desert eagle", "machete", "shotgun", "master katana", "chainsaw", "smg", "bomb", "heart");
		w.button1 = Text("Item Buy", go.transform, -2.5f, -3, "Buy");
		w.button2 = Text("Item Try", go.transform, 0, -3, "Try");
		w.button3 = Text("Item Effects", go.transform, 0, -3, "");
		// Each of the three text buttons gets a 2 × 0.8 collider, so it can be hit like a sprite
		// button.
		foreach (TextMesh b in new[] { w.button1, w.button2, w.button3 }) Box(b.gameObject, 2, 0.8f);
		// button2 and button3 overlap at (0, -3). With button3 inactive, only button2's collider
		// there is live to this program's hit tests.
		w.button3.gameObject.SetActive(false);
		w.exitButton = WindowButton("Item Exit", go.transform, 2.5f, -3);
		w.openCurve = Linear();
		return go;
	}

	// ---- MainScene ----

	static void MainScene()
	{
		// The returned window camera is unused here but is still created.
		Common();
		// -1 has every bit set, so this mask takes every layer.
		Make("Touch Control", null, 0, 0, 0).AddComponent<TouchControl>().mask = -1;

		TextCentral texts = Make("Text Central", null, 0, 0, 0).AddComponent<TextCentral>();
		// Green rises in steps of 1/11: i = 0 gives red (1, 0, 0) and i = 11 gives yellow (1, 1,
		// 0).
		texts.allTextColors = Enumerable.Range(0, 12).Select(i => new Color(1, i / 11f, 0)).ToArray();
		// Made with new rather than Make, so the prefab has no parent and only the components
		// added here.
		GameObject text = new GameObject("Floating Text");
		Engine.Prefab(text);
		text.AddComponent<MeshRenderer>();
		Text3D text3D = text.AddComponent<Text3D>();
		text3D.textMesh = text.AddComponent<TextMesh>();
		// One cache entry, named "Floating", built from the prefab above.
		texts.textCache = new[] { new TextCentral.TextCacheClass { Name = "Floating", defaultSize = 5, expandBy = 1, prefab = text.transform } };

		CoinCentral coins = Make("Coin Central", null, 0, 0, 0).AddComponent<CoinCentral>();
		// The coin prefab has a 0.4 collider, starts at z 0.5, and carries a non-kinematic
		// Rigidbody2D, so its copies fall under this program's Physics2D.Step.
		GameObject coin = Box(new GameObject("Coin"), 0.4f, 0.4f);
		Engine.Prefab(coin);
		coin.transform.position = new Vector3(0, 0, 0.5f);
		coin.AddComponent<Rigidbody2D>();
		CoinBehaviour coinScript = coin.AddComponent<CoinBehaviour>();
		coinScript.skin = Make("Coin Skin", coin.transform, 0, 0, 0).transform;
		Sprite(coinScript.skin.gameObject, "coin");
		coins.coinPrefab = coin.transform;
		coins.defaultSize = 10;
		// 40 × 1 centred at y -5.5, so the top edge is at y -5, the bottom of the main camera's
		// view. It has no Rigidbody2D, so Physics2D.Step treats it as static ground that stops
		// falling coins.
		Box(Make("Floor", null, 0, -5.5f, 0), 40, 1);

		Game game = Make("Game", null, 0, 0, 0).AddComponent<Game>();
		game.isPC = true;
		game.coinsText = Text("Coins Text", null, 7, 4.3f, "0");
		// At z -1 the pause button lies nearer the camera than objects at z 0, so a raycast over
		// both returns it.
		game.pauseButton = Box(Make("Pause", null, 8.3f, 4.3f, -1), 0.8f, 0.8f);
		Sprite(game.pauseButton, "pause button");
		game.pauseWindow = PauseWindow().transform;
		game.winWindow = WinWindow().transform;
		game.loseWindow = LoseWindow().transform;

		Player player = Make("Player", null, 0, 0, 0).AddComponent<Player>();
		// The heart prefab: a sprite plus SnapToCorner set to TopLeft.
		GameObject life = new GameObject("Life");
		Engine.Prefab(life);
		Sprite(life, "heart");
		life.AddComponent<SnapToCorner>().corner = SnapToCorner.Corner.TopLeft;
		player.heartPrefab = life.transform;
		player.bombButton = Box(Make("Bomb Button", null, -8, -4.2f, -1), 1, 1);
		Sprite(player.bombButton, "bomb");
		// The bomb button starts hidden.
		player.bombButton.SetActive(false);
		player.weaponScript = WeaponObject();

		Spawner spawner = Make("Spawner", null, 0, 0, 0).AddComponent<Spawner>();
		spawner.player = player;
		// At z 5 the background is behind everything else. It starts on "graveyard", the first
		// entry of backgrounds.
		spawner.background = Sprite(Make("Background", null, 0, 0, 5), "graveyard");
		spawner.backgrounds = Sprites("graveyard", "church", "castle town", "space");
		spawner.particleCache = new[] { Make("Blood", null, 0, 0, -1).AddComponent<ParticleSystem>() };
		// Kid1 and Kid2 are made with new, not AddComponent, so they are plain objects held by the
		// spawner and not attached to any GameObject.
		spawner.kid1 = new Kid1 { bodySprite = new Sprite("kid1 body"), mainHeadAnimation = Sprites("kid1 head 0", "kid1 head 1", "kid1 head 2") };
		spawner.kid2 = new Kid2 { bodySprite = new Sprite("kid2 body"), mainHeadAnimation = Sprites("kid2 head 0", "kid2 head 1", "kid2 head 2") };
		// Typed as Mob[] so one loop can set the sprites. Each index holds the matching ZombieN,
		// so the casts below always succeed.
		Mob[] zombies = { new Zombie1(), new Zombie2(), new Zombie3(), new Zombie4(), new Zombie5(), new Zombie6(), new Zombie7(), new Zombie8() };
		for (int i = 0; i < 8; i++)
		{
			zombies[i].bodySprite = new Sprite("zombie" + (i + 1) + " body");
			zombies[i].mainHeadAnimation = Sprites("zombie" + (i + 1) + " head 0", "zombie" + (i + 1) + " head 1", "zombie" + (i + 1) + " head 2");
		}
		spawner.zombie1 = (Zombie1)zombies[0]; spawner.zombie2 = (Zombie2)zombies[1];
		spawner.zombie3 = (Zombie3)zombies[2]; spawner.zombie4 = (Zombie4)zombies[3];
		spawner.zombie5 = (Zombie5)zombies[4]; spawner.zombie6 = (Zombie6)zombies[5];
		spawner.zombie7 = (Zombie7)zombies[6]; spawner.zombie8 = (Zombie8)zombies[7];
		Transform mobs = Make("Mobs", null, 0, 0, 0).transform;
		// i runs 1 to 4, giving x = -5.4, -1.8, 1.8 and 5.4: four slots 3.6 apart, centred on 0.
		spawner.mobInstances = Enumerable.Range(1, 4).Select(i => Mob("Mob" + i, mobs, -9 + 3.6f * i)).ToArray();
	}

	static MobInstance Mob(string name, Transform parent, float x)
	{
		// The collider is 1.6 × 3 centred at y -3, so it covers y -4.5 to -1.5.
		GameObject go = Box(Make(name, parent, x, -3, 0), 1.6f, 3);
		go.tag = "Mob";
		MobInstance mob = go.AddComponent<MobInstance>();
		// At local y -1.5 the Rise object sits at the collider's bottom edge. Head, body and
		// weapon slot hang from it.
		mob.mobParent = Make(name + " Rise", go.transform, 0, -1.5f, 0).transform;
		mob.head = Make(name + " Head", mob.mobParent, 0, 0.7f, -0.1f).transform;
		// The head and body renderers start empty.
		mob.headRend = Sprite(mob.head.gameObject, null);
		mob.body = Make(name + " Body", mob.mobParent, 0, -0.5f, 0).transform;
		mob.bodyRend = Sprite(mob.body.gameObject, null);
		mob.weaponSlot = Make(name + " Weapon Slot", mob.mobParent, 0.7f, 0, -0.2f).transform;
		GameObject bar = Make(name + " Health", go.transform, 0, 1.2f, -0.2f);
		Healthbar health = bar.AddComponent<Healthbar>();
		// The bar's own transform is Bar. The green child lies at z -0.1, in front of the red.
		health.Bar = bar.transform;
		health.RedRend = Sprite(bar, "health red");
		health.Green = Make(name + " Health Green", bar.transform, 0, 0, -0.1f).transform;
		health.GreenRend = Sprite(health.Green.gameObject, "health green");
		mob.healthbar = health;
		mob.raiseCurve = Linear();
		// Goes 0 → 1 → 0 over unit time.
		mob.headExplodeBounceCurve = Curve(0, 0, 0.5f, 1, 1, 0);
		mob.headRotationCurve = Linear();
		// ±10 degrees about z.
		mob.headStartRotation = new Vector3(0, 0, 10);
		mob.headEndRotation = new Vector3(0, 0, -10);
		return mob;
	}

	static Weapon WeaponObject()
	{
		// At z -2 the weapon is nearer the camera than any other object built in this scene.
		GameObject go = Make("Weapon", null, 0, 0, -2);
		Weapon weapon = go.AddComponent<Weapon>();
		weapon.skinRend = Sprite(Make("Weapon Skin", go.transform, 0, 0, 0), null);
		// Index 2 is null, so that entry leaves skinRend with no sprite. The other names match the
		// item window's preview names.
		weapon.skins = Sprites("hammer axe", "katana", null, "machete", "shotgun", "master katana", "chainsaw", "smg");
		weapon.strikeSource = go.AddComponent<AudioSource>();
		// Two AudioSources share this object, and only the idle one loops. A looping source here
		// reports isPlaying until it is stopped.
		weapon.idleSource = go.AddComponent<AudioSource>();
		weapon.idleSource.loop = true;
		weapon.strikeSounds = Clips("strike");
		weapon.idleSounds = Clips("idle");
		weapon.trail = Make("Weapon Trail", go.transform, 0, 0, 0);
		Sprite(weapon.trail, "trail");
		// The trail starts hidden.
		weapon.trail.SetActive(false);
		weapon.rotationCurve = Linear();
		weapon.bounceCurve = Curve(0, 0, 0.5f, 1, 1, 0);
		return weapon;
	}

	static GameObject PauseWindow()
	{
		GameObject go = WindowPrefab("Pause Window", 0);
		QWindowPause w = go.AddComponent<QWindowPause>();
		w.title = Text("Pause Title", go.transform, 0, 2.5f, "Paused");
		w.exitButton = WindowButton("Pause Exit", go.transform, -2.5f, -1);
		w.againButton = WindowButton("Pause Again", go.transform, 0, -1);
		w.resumeButton = WindowButton("Pause Resume", go.transform, 2.5f, -1);
		w.openCurve = Linear();
		return go;
	}

	static GameObject WinWindow()
	{
		GameObject go = WindowPrefab("Win Window", 0);
		QWindowWin w = go.AddComponent<QWindowWin>();
		w.title = Text("Win Title", go.transform, 0, 3.5f, "Level complete");
		w.score = Text("Win Score", go.transform, 0, 1, "");
		w.timeScore = Text("Win Time", go.transform, 0, 0.3f, "");
		w.coinsEarned = Text("Win Coins", go.transform, 0, -0.4f, "");
		// i runs 1 to 3, giving the stars x = -1.5, 0 and 1.5. All start hidden.
		w.stars = Enumerable.Range(1, 3).Select(i => Make("Win Star " + i, go.transform, -3 + 1.5f * i, 2.3f, 0)).ToArray();
		foreach (GameObject star in w.stars) { Sprite(star, "star"); star.SetActive(false); }
		w.exitButton = WindowButton("Win Exit", go.transform, -2.5f, -2.5f);
		w.againButton = WindowButton("Win Again", go.transform, 0, -2.5f);
		w.nextButton = WindowButton("Win Next", go.transform, 2.5f, -2.5f);
		w.openCurve = Linear();
		return go;
	}

	static GameObject LoseWindow()
	{
		GameObject go = WindowPrefab("Lose Window", 0);
		QWindowLose w = go.AddComponent<QWindowLose>();
		w.title = Text("Lose Title", go.transform, 0, 3.5f, "Game over");
		w.score = Text("Lose Score", go.transform, 0, 1, "");
		w.timeScore = Text("Lose Time", go.transform, 0, 0.3f, "");
		w.coinsEarned = Text("Lose Coins", go.transform, 0, -0.4f, "");
		// An empty array rather than null: the lose window shows no stars.
		w.stars = new GameObject[0];
		// Two buttons at x ±1.5 instead of the win window's three.
		w.exitButton = WindowButton("Lose Exit", go.transform, -1.5f, -2.5f);
		w.againButton = WindowButton("Lose Again", go.transform, 1.5f, -2.5f);
		w.openCurve = Linear();
		return go;
	}
}
