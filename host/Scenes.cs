// The scenes and prefabs that a Unity build of the game would hold, built in code (there are no
// scene files here). Each scene is registered with the engine stand-in by build index and name:
//   0 LoadingScene, 1 ChickenMenuScene, 2 TutorialScene, 3 Farm.
// Only what the game's scripts read is made; the art and sounds are blank placeholders named after
// the fields they fill. The level field is about 40 x 24 world units (x in [-20,20], z in [-12,12]),
// seen top-down at 20 pixels per unit on an 800 x 480 screen (world x,z <-> screen x,y).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds each scene of the game in code when asked: Register gives the engine one builder per
/// build index, and indices 2 and 3 share BuildLevel, switched by a tutorial flag. BuildLevel makes
/// the pawn and effect prefabs first, then the game object's components, the field's volumes and
/// spawners, the HUD, the rain and, for the tutorial, its script, wiring references mostly by
/// direct field assignment. The chicken, rooster and fox templates feed both the ObjectPool and
/// every spawner. The layer constants tie the ground's layer to the pawns' collision mask. Later
/// steps read objects made by earlier ones, so the order inside BuildLevel matters.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The tutorial level's CampaignIndex; the farm level uses 0.
	/// </summary>
	public const int TutorialCampaignIndex = 8;   // a save slot that no level of the browser uses
	/// <summary>
	/// GroundLayer is both the ground object's layer and the only bit in every pawn's
	/// DontGoThroughThings mask (1 &lt;&lt; 8 = 256), so moving the ground to another layer means
	/// changing both; PawnLayer is the prefabs' layer and each ChickenAI's DefaultLayer, and the
	/// other two go to ChickenAI as DraggedLayer and ChainedLayer.
	/// </summary>
	const int GroundLayer = 8, PawnLayer = 9, DraggedLayer = 10, ChainedLayer = 13;
	/// <summary>
	/// Used as the y of the pawn prefabs, pens, dens, danger zone, safety points and spawners, so
	/// all of them sit on one plane one unit above the ground box's top.
	/// </summary>
	const float PawnHeight = 1f;                  // pawns walk at y = 1; the ground's top is y = 0

	/// <summary>Registers the four scenes with the engine stand-in.</summary>
	public static void Register()
	{
		// Each builder is passed uncalled, as a delegate, together with its index and name.
		EngineHost.RegisterScene(0, "LoadingScene", BuildLoadingScene);
		EngineHost.RegisterScene(1, "ChickenMenuScene", BuildMenuScene);
		// The lambdas fix BuildLevel's flag, so scene 2 gets the tutorial parts and scene 3 does
		// not.
		EngineHost.RegisterScene(2, "TutorialScene", () => BuildLevel(true));
		EngineHost.RegisterScene(3, "Farm", () => BuildLevel(false));
	}

	// ---------------------------------------------------------------- helpers

	static GameObject Obj(string name, Transform parent = null, Vector3? pos = null, Vector3? scale = null)
	{
		// The parent is set before the local position and scale, so both are taken relative to it;
		// a null pos or scale leaves the new object's default in place.
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		if (pos.HasValue) go.transform.localPosition = pos.Value;
		if (scale.HasValue) go.transform.localScale = scale.Value;
		return go;
	}

	static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

	static Texture2D Tex(string name, int width = 64, int height = 64)
	{
		// Width and height default to 64, so Tex(name) gives a 64 x 64 texture.
		return new Texture2D(width, height) { name = name };
	}

	/// <summary>
	/// Clips are one second long unless a length is given.
	/// </summary>
	static AudioClip Clip(string name, float length = 1f) { return new AudioClip(name, length); }

	/// <summary>A GUIText anchored at its upper left on viewport position (x, y).</summary>
	static GUIText GuiText(string name, float x, float y, string text, Color color, Transform parent = null)
	{
		GameObject go = Obj(name, parent);
		// Sets the world position, not the local one, so the viewport spot stays (x, y) even when
		// a parent is given.
		go.transform.position = V(x, y, 0f);
		GUIText t = go.AddComponent<GUIText>();
		t.text = text;
		t.material.color = color;
		return t;
	}

	/// <summary>A GUITexture centred on viewport position (x, y), w x h of the screen.</summary>
	static GUITexture GuiTex(string name, float x, float y, float w, float h, Texture tex, Transform parent = null)
	{
		GameObject go = Obj(name, parent);
		go.transform.position = V(x, y, 0f);
		go.transform.localScale = V(w, h, 1f);
		GUITexture g = go.AddComponent<GUITexture>();
		g.texture = tex;
		return g;
	}

	static BitmapFont Font(string name)
	{
		// BitmapFont is a ScriptableObject, so it is made through CreateInstance; each call makes
		// a new one, and the menu and each level get their own.
		BitmapFont font = ScriptableObject.CreateInstance<BitmapFont>();
		font.name = name;
		return font;
	}

	static ParticleEmitter Emitter(GameObject go, float minEnergy, float maxEnergy, float emission)
	{
		ParticleEmitter e = go.AddComponent<ParticleEmitter>();
		e.minEnergy = minEnergy; e.maxEnergy = maxEnergy;
		// Equal minimum and maximum emission give a fixed number of particles per second.
		e.minEmission = emission; e.maxEmission = emission;
		// The default spawn volume; the rain overrides it through the returned emitter.
		e.ellipsoid = V(0.3f, 0.1f, 0.3f);
		return e;
	}

	/// <summary>A child effect object carrying a particle emitter and the renderer that shows it.</summary>
	static GameObject Effect(string name, Transform parent, float energy)
	{
		GameObject go = Obj(name, parent, Vector3.zero);
		// Particles live from half the given energy up to all of it: energy 1 gives 0.5 to 1
		// second, at 20 per second.
		Emitter(go, energy * 0.5f, energy, 20f);
		go.AddComponent<Renderer>();
		return go;
	}

	/// <summary>The top-down camera centred on the field.</summary>
	static Camera MakeCamera()
	{
		// Each of the three scene builders calls this first; the camera sits 50 units up over the
		// field's centre.
		GameObject go = Obj("Main Camera", null, V(0f, 50f, 0f));
		Camera cam = go.AddComponent<Camera>();
		cam.pixelsPerUnit = 20f;
		return cam;
	}

	/// <summary>A trigger box filling the object's scale (for pens, dens and zones).</summary>
	static BoxCollider TriggerBox(GameObject go)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		// A unit size makes the box exactly the object's scale: the chicken pen, scaled (8, 4, 6)
		// at x -14, z -6, covers x -18 to -10 and z -9 to -3.
		box.size = Vector3.one;
		box.isTrigger = true;
		return box;
	}

	// ---------------------------------------------------------------- 0 LoadingScene

	static void BuildLoadingScene()
	{
		MakeCamera();
		// Only a camera and this component: the loading scene has no field, HUD or pawns.
		LoadingScene loading = Obj("LoadingScene").AddComponent<LoadingScene>();
		loading.LoadingBG = Tex("LoadingBG", 800, 480);
		loading.LoadingText = Tex("LoadingText", 256, 64);
		loading.LoadingTip = Tex("LoadingTip", 512, 256);
		loading.moviePath = "";
		loading.reset = false;
	}

	// ---------------------------------------------------------------- 1 ChickenMenuScene

	static void BuildMenuScene()
	{
		MakeCamera();
		BitmapFont font = Font("BitmapFont");

		// ChickenMenu, LevelsBrowser and Credits each get their own object, and each is given
		// separately made textures even where the names match, such as LoadingBG.
		ChickenMenu menu = Obj("ChickenMenu").AddComponent<ChickenMenu>();
		menu.WhiteTexture = Tex("WhiteTexture", 8, 8);
		menu.MoreGamesButton = Tex("MoreGamesButton", 128, 128);
		menu.fullGamesButton = Tex("fullGamesButton", 128, 128);
		menu.PlayButton = Tex("PlayButton", 256, 192);
		menu.LeaderboardButton = Tex("LeaderboardButton", 160, 192);
		menu.CreditsButton = Tex("CreditsButton", 160, 192);
		menu.LoadingText = Tex("LoadingText", 256, 64);
		menu.LoadingBG = Tex("LoadingBG", 800, 480);
		menu.LoadingTip = Tex("LoadingTip", 512, 256);
		menu.FadingDuration = 1f;
		menu.TutorialButton = Tex("TutorialButton", 128, 128);
		menu.OpenFeintLoginButton = Tex("OpenFeintLoginButton", 128, 128);
		menu.TwitterButton = Tex("TwitterButton", 128, 128);
		menu.FacebookButton = Tex("FacebookButton", 128, 128);
		menu.TutorialButtonHeightPerc = 0.235f;
		menu.TutorialButtonHPadPerc = 0.024f;
		menu.TutorialButtonVPadPerc = 0.01f;
		menu.lastScreen = ChickenMenu.MenuScreen.MainMenu;
		menu.curMenuOpacity = 0f;
		menu.GameLogo = Tex("GameLogo", 512, 256);
		menu.GameLogoHD = Tex("GameLogoHD", 1024, 512);
		menu.iPadVersion = false;
		menu.TapjoyAppIdIpad = "tapjoy-app-id-ipad";
		menu.TapjoyAppIdIOS = "tapjoy-app-id-ios";
		menu.TapjoyAppIdAndroid = "tapjoy-app-id-android";
		menu.TapjoySecretKeyIpad = "tapjoy-secret-ipad";
		menu.TapjoySecretKeyIOS = "tapjoy-secret-ios";
		menu.TapjoySecretKeyAndroid = "tapjoy-secret-android";
		menu.FlurryKeyIOS = "flurry-key-ios";
		menu.FlurryKeyAndroid = "flurry-key-android";
		menu.FlurryKeyUniversal = "flurry-key-universal";
		menu.iTunesUrl = "http://example.com/itunes";
		menu.iPadUrl = "http://example.com/ipad";
		menu.AndroidUrl = "http://example.com/android";
		// "More games" sits at the left under the full-version button, both clear of the logo and
		// of the bottom bar (positions and sizes are multiples of the tutorial button's size).
		menu.moreGameScale = 0.8f; menu.moreGameX = 0.2f; menu.moreGameY = 1.4f;
		// The full-version button differs from More games only in Y, by 1.0.
		menu.fullGameScale = 0.8f; menu.fullGameX = 0.2f; menu.fullGameY = 0.4f;
		menu.acScale = 1f;
		menu.iPhoneScale = 1.5f;
		menu.AchievementButton = Tex("AchievementButton", 128, 128);

		// The level browser: shown (enabled) by the menu's Play button once a tutorial was played.
		LevelsBrowser browser = Obj("LevelsBrowser").AddComponent<LevelsBrowser>();
		browser.enabled = false;
		browser.DrawOffset = 0f;
		browser.GameLogoHeightPerc = 0.385f;
		browser.GameLogoStartYPerc = 0.08f;
		browser.LoadingText = Tex("LoadingText", 256, 64);
		browser.LoadingBG = Tex("LoadingBG", 800, 480);
		browser.LoadingTip = Tex("LoadingTip", 512, 256);
		browser.MainMenuButton = Tex("MainMenuButton", 128, 128);
		browser.NextLevelButton = Tex("NextLevelButton", 128, 128);
		browser.PrevLevelButton = Tex("PrevLevelButton", 128, 128);
		// Six levels and the last "more to come" preview.
		browser.LevelsPreviews = new Texture2D[7];
		// The loop numbers names from 1, so index 0 holds LevelsPreviews1 and index 5
		// LevelsPreviews6, leaving index 6 for the preview set just after.
		for (int i = 0; i < 6; i++) browser.LevelsPreviews[i] = Tex("LevelsPreviews" + (i + 1), 320, 240);
		browser.LevelsPreviews[6] = Tex("LevelsPreviewsMoreToCome", 320, 240);
		browser.LevelLock = Tex("LevelLock", 128, 128);
		browser.selectedLevelIndex = 0;
		browser.PlatStar = Tex("PlatStar"); browser.FullStar = Tex("FullStar");
		browser.HalfStar = Tex("HalfStar"); browser.EmptyStar = Tex("EmptyStar");
		browser.font = font;
		browser.unlockAll = false;

		Credits credits = Obj("Credits").AddComponent<Credits>();
		// Built disabled, like the browser.
		credits.enabled = false;
		credits.CreditsImage = Tex("CreditsImage", 800, 480);

		// A slowly turning decoration behind the menu.
		GameObject cube = Obj("Cube", null, V(14f, 0f, 6f), V(3f, 3f, 3f));
		cube.AddComponent<Renderer>();
		cube.AddComponent<CubeRotator>().speed = 15f;
	}

	// ---------------------------------------------------------------- 2 TutorialScene, 3 Farm

	static void BuildLevel(bool tutorial)
	{
		MakeCamera();

		// The ground the finger's ray hits (layer 8): its top face is y = 0, under the pawns.
		GameObject ground = Obj("Ground", null, V(0f, -0.5f, 0f));
		ground.layer = GroundLayer;
		// The 44 x 28 box reaches x -22 to 22 and z -14 to 14, two units past the 40 x 24 field on
		// every side, so a ray near the field's edge still hits ground.
		ground.AddComponent<BoxCollider>().size = V(44f, 1f, 28f);

		BitmapFont font = Font("BitmapFont");

		// ---- prefabs for the pool
		GameObject chicken = Bird("Chicken", ChickenPawnType.CHICKEN_PEN, 1f);
		GameObject rooster = Bird("Rooster", ChickenPawnType.ROOSTER_PEN, 1.1f);
		GameObject fox = Fox();
		// Bird and Fox turn their objects into prefabs themselves; FloatingText becomes one here
		// once its GUIText is added.
		GameObject floatingText = Obj("FloatingText");
		floatingText.AddComponent<GUIText>().text = "";
		EngineHost.MakePrefab(floatingText);

		// prefabs and buffers are parallel lists, buffers[i] being the count for prefabs[i]: 26
		// chickens, 26 roosters, 6 foxes and 40 floating texts, so every Add to one needs an Add
		// to the other.
		List<GameObject> prefabs = new List<GameObject> { chicken, rooster, fox, floatingText };
		List<int> buffers = new List<int> { 26, 26, 6, 40 };
		// Adds nine effects named kind plus pawn, such as PSKilledFox; the fox ones buffer 6 and
		// the others 20, which brings both lists to 13 entries.
		foreach (string kind in new[] { "PSCaptured", "PSFailedCaptured", "PSKilled" })
			foreach (string who in new[] { "Chicken", "Rooster", "Fox" })
			{
				prefabs.Add(PooledEffect(kind + who));
				buffers.Add(who == "Fox" ? 6 : 20);
			}

		// ---- the player's finger. Made before the game object so that it is updated first: a tap's
		// touch time is then already stamped when the HUD checks the pause button in the same frame.
		GameObject player = Obj("PlayerController");
		// The controller and its Dragger share one object, and its DragRadius of 1.4 matches each
		// pawn's DraggableRadius set in SetPawn.
		ChickenPlayerController controller = player.AddComponent<ChickenPlayerController>();
		Dragger dragger = player.AddComponent<Dragger>();
		dragger.Type = GrabberType.Player;
		controller.MyDragger = dragger;
		controller.DragRadius = 1.4f;

		// ---- the game object
		GameObject game = Obj("ChickenGame");

		// The game, map info, HUD, in-game menus, spawn manager, pool and grid all live on this
		// one object.
		ChickenGame chickenGame = game.AddComponent<ChickenGame>();
		chickenGame.FloatingText = floatingText;
		chickenGame.ChickenLives = 10;   // the tutorial stages treat 10 as full lives
		chickenGame.ChickenPower = 1;
		chickenGame.NumChickenBombs = 3;
		chickenGame.FloatingFont = font;
		chickenGame.FontSize = 30f;
		chickenGame.showBeginPopup = !tutorial;   // the tutorial switches the "Begin!" popup off
		chickenGame.DefaultX = 800f;
		chickenGame.DefaultY = 480f;
		chickenGame.OpenFeintLeaderBoardID = tutorial ? "" : "leaderboard-farm";

		ChickenMapInfo mapInfo = game.AddComponent<ChickenMapInfo>();
		mapInfo.CampaignIndex = tutorial ? TutorialCampaignIndex : 0;
		mapInfo.tutorial = tutorial;
		mapInfo.WinScore = 1000;
		mapInfo.WinString = "You have protected your Chickens!\nGood job! Try the next level...";
		mapInfo.WinTitleString = "Victory!";
		mapInfo.NextLevelName = "";
		mapInfo.EggScores = new int[] { 1500, 2250, 3500, 9000, 15000, 45000 };

		ChickenHud hud = game.AddComponent<ChickenHud>();
		ChickenInGameMenus inGameMenus = game.AddComponent<ChickenInGameMenus>();
		chickenGame.myHUD = hud;

		ChickenSpawnManager spawnManager = game.AddComponent<ChickenSpawnManager>();

		ObjectPool pool = game.AddComponent<ObjectPool>();
		// ToArray copies the lists at this point, so a prefab added to them afterwards would not
		// be pooled.
		pool.objectPrefabs = prefabs.ToArray();
		pool.amountToBuffer = buffers.ToArray();
		pool.defaultBufferAmount = 3;

		AstarPath grid = game.AddComponent<AstarPath>();
		// The origin (-20, 0, -12) with 40 x 24 nodes of one unit covers x -20 to 20 and z -12 to
		// 12, the field; a node size of 0.5 would need width 80 and depth 48 to cover the same
		// area.
		grid.origin = V(-20f, 0f, -12f);
		grid.width = 40;
		grid.depth = 24;
		grid.nodeSize = 1f;

		// The AudioManager takes its four sources by index, so it has an object of its own.
		GameObject audioObject = Obj("AudioManager");
		AudioManager audio = audioObject.AddComponent<AudioManager>();
		// The sources are added one after another right after the manager, and their order on the
		// object is their index.
		for (int i = 0; i < 4; i++) audioObject.AddComponent<AudioSource>();
		audio.AchievementUnlockedSound = Clip("AchievementUnlockedSound", 2f);
		audio.LevelCompleteSound = Clip("LevelCompleteSound", 6f);
		audio.ChickenCoup_GameOverSound = Clip("ChickenCoup_GameOverSound", 4f);
		audio.ChickenCoup_HighScoreSound = Clip("ChickenCoup_HighScoreSound", 4f);
		audio.GameBegin = Clip("GameBegin", 3f);
		audio.GameMusicSlow = Clip("GameMusicSlow", 60f);
		audio.GameMusicMedium = Clip("GameMusicMedium", 60f);
		audio.GameMusicHigh = Clip("GameMusicHigh", 60f);
		audio.ChickenBombSound = Clip("ChickenBombSound", 2f);

		// ---- the field: pens, dens, the danger zone with its safety points, spawners
		Pen("ChickenPen", ChickenPawnType.CHICKEN_PEN, V(-14f, PawnHeight, -6f), V(8f, 4f, 6f));
		// Each pen is a trigger box of its given size tagged with the pawn type it takes; the
		// rooster pen mirrors the chicken pen at x 14, and the fox pen spans z 6 to 11.
		Pen("RoosterPen", ChickenPawnType.ROOSTER_PEN, V(14f, PawnHeight, -6f), V(8f, 4f, 6f));
		Pen("FoxPen", ChickenPawnType.FOX_PEN, V(0f, PawnHeight, 8.5f), V(8f, 4f, 5f));

		// Each den is 5 x 4 x 5, so FoxDen1 covers x -19.5 to -14.5 and z 6.5 to 11.5, mirrored by
		// FoxDen2; both get the spawn manager.
		FoxVolume[] dens = { Den("FoxDen1", V(-17f, PawnHeight, 9f), spawnManager), Den("FoxDen2", V(17f, PawnHeight, 9f), spawnManager) };

		// Spans the whole field's width, x -20 to 20, and z 6 to 12, so the fox pen and both dens
		// lie inside it.
		GameObject dangerObject = Obj("DangerZone", null, V(0f, PawnHeight, 9f), V(40f, 4f, 6f));
		TriggerBox(dangerObject);
		DangerZoneVolume danger = dangerObject.AddComponent<DangerZoneVolume>();
		danger.myTransform = dangerObject.transform;
		spawnManager.AvoidanceZones = new List<DangerZoneVolume> { danger };
		spawnManager.SafteyPoints = new List<SafteyPoint>();
		Vector3[] safe = { V(-6f, PawnHeight, -1f), V(6f, PawnHeight, -1f), V(0f, PawnHeight, -4f) };
		for (int i = 0; i < safe.Length; i++)
		{
			SafteyPoint point = Obj("SafteyPoint" + (i + 1), null, safe[i]).AddComponent<SafteyPoint>();
			// Location holds the same point the object was placed at.
			point.Location = safe[i];
			spawnManager.SafteyPoints.Add(point);
		}

		spawnManager.ChickenSpawners = new List<ChickenSpawner>();
		Vector3[] birdSpots = { V(-8f, PawnHeight, 2f), V(0f, PawnHeight, 2f), V(8f, PawnHeight, 2f), V(-4f, PawnHeight, -3f),
			V(4f, PawnHeight, -3f), V(0f, PawnHeight, -8f), V(-14f, PawnHeight, 2f), V(14f, PawnHeight, 2f) };
		for (int i = 0; i < birdSpots.Length; i++)
			spawnManager.ChickenSpawners.Add(Spawner("ChickenSpawner" + (i + 1), birdSpots[i], 45f * i, false, chicken, rooster, fox));
		spawnManager.FoxSpawners = new List<ChickenSpawner>();
		for (int i = 0; i < dens.Length; i++)
			spawnManager.FoxSpawners.Add(Spawner("FoxSpawner" + (i + 1), dens[i].transform.position, i == 0 ? 135f : 225f, true, chicken, rooster, fox));

		// ---- the spawn manager's pacing (the tutorial starts with nothing allowed: its stages raise it)
		spawnManager.NotificationTextPos = V(0f, PawnHeight, 6f);   // 3/4 up the screen
		spawnManager.MaxAllowedChickens = tutorial ? 0f : 20f;
		spawnManager.MaxAllowedFoxes = tutorial ? 0f : 3f;
		spawnManager.MaxSimultaneousChickenSpawn = 2;
		spawnManager.MaxCaptureSpawnRamp = 20;
		spawnManager.MaxChickenSpawnDelay = 3f;
		spawnManager.MaxFoxSpawnDelay = 5f;
		spawnManager.TimeToReachMaxChickenSpawnCount = 150f;
		spawnManager.TimeToReachMinChickenSpawnRate = 80f;
		spawnManager.TimeToReachMaxFoxSpawnCount = 220f;
		spawnManager.TimeToReachMinFoxSpawnRate = 100f;
		spawnManager.MaxChickenSpawnRate = 3f;
		spawnManager.MinChickenSpawnRate = 0.5f;
		spawnManager.MaxFoxSpawnRate = 5f;
		spawnManager.MinFoxSpawnRate = 1f;
		spawnManager.StolenChickenPenalty = -1f;
		spawnManager.FoxFullCaptureGracePeriod = 3.5f;
		spawnManager.BombBreatherInterval = 2f;
		spawnManager.isTutorial = tutorial;
		spawnManager.isTutorialFour = false;
		spawnManager.bDontShow = false;
		spawnManager.bStageThreeTutorial = false;

		// ---- the HUD
		BuildHud(hud, spawnManager, font);

		// ---- rain: an emitter over the field whose long-lived drops burst into splashes
		GameObject splash = Obj("RainSplash");
		// The splash template gets its emitter, renderer and self-destruct before MakePrefab, so
		// each copy carries them.
		Emitter(splash, 0.3f, 0.5f, 20f);
		splash.AddComponent<Renderer>();
		splash.AddComponent<SelfDestructPS>();
		EngineHost.MakePrefab(splash);
		GameObject rain = Obj("Rain", null, V(0f, 10f, 0f));
		ParticleEmitter drops = Emitter(rain, 2f, 5f, 6f);
		// A zero y in the ellipsoid starts every drop at the emitter's height of 10.
		drops.ellipsoid = V(20f, 0f, 12f);
		drops.localVelocity = V(0f, -2f, 0f);
		RainSplashEffect rainSplash = rain.AddComponent<RainSplashEffect>();
		// The splash is handed over as the prefab object's Transform.
		rainSplash.SplashObject = splash.transform;
		rainSplash.BurstEnergy = 4f;

		// Last, so the tutorial script receives components that all exist by now.
		if (tutorial) BuildTutorial(chickenGame, controller, spawnManager, dragger, mapInfo, inGameMenus, hud);
	}

	// ---------------------------------------------------------------- level parts

	static PenVolume Pen(string name, ChickenPawnType type, Vector3 pos, Vector3 size)
	{
		// The object's scale is the pen's size, which the unit trigger box then fills.
		GameObject go = Obj(name, null, pos, size);
		TriggerBox(go);
		go.AddComponent<Renderer>();
		PenVolume pen = go.AddComponent<PenVolume>();
		pen.Triggertype = type;
		// Each volume caches its own transform in myTransform, as dens, the danger zone and
		// spawners do.
		pen.myTransform = go.transform;
		return pen;
	}

	static FoxVolume Den(string name, Vector3 pos, ChickenSpawnManager spawnManager)
	{
		// Dens are always 5 x 4 x 5; only the position varies.
		GameObject go = Obj(name, null, pos, V(5f, 4f, 5f));
		TriggerBox(go);
		go.AddComponent<Renderer>();
		FoxVolume den = go.AddComponent<FoxVolume>();
		den.myTransform = go.transform;
		den.spawnMang = spawnManager;
		return den;
	}

	static ChickenSpawner Spawner(string name, Vector3 pos, float yaw, bool foxes, GameObject chicken, GameObject rooster, GameObject fox)
	{
		GameObject go = Obj(name, null, pos);
		// Only the yaw is set, turning the spawner about the vertical axis.
		go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
		ChickenSpawner spawner = go.AddComponent<ChickenSpawner>();
		spawner.bFoxSpawner = foxes;
		spawner.ChickenTemplate = chicken;
		spawner.RoosterTemplate = rooster;
		spawner.FoxTemplate = fox;
		// Fox spawners list only the fox's pawn component; the others list chicken and rooster,
		// while all three template objects are set either way.
		spawner.spawnTemplates = foxes
			? new List<ChickenPawn> { fox.GetComponent<ChickenPawn>() }
			: new List<ChickenPawn> { chicken.GetComponent<ChickenPawn>(), rooster.GetComponent<ChickenPawn>() };
		spawner.myTransform = go.transform;
		return spawner;
	}

	/// <summary>A pooled effect: an empty root with one emitting child, shown under the root's name, that returns the root to the pool.</summary>
	static GameObject PooledEffect(string name)
	{
		// Root and child share the name, the emitter sits on the child, and MakePrefab takes the
		// root so the whole pair is the pooled object.
		GameObject root = Obj(name);
		GameObject particles = Obj(name, root.transform, Vector3.zero);
		Emitter(particles, 0.5f, 1f, 30f);
		particles.AddComponent<Renderer>();
		particles.AddComponent<SelfDestructPooledPS>();
		return EngineHost.MakePrefab(root);
	}

	/// <summary>What chickens, roosters and foxes share: body, sounds, animation, path following, effects.</summary>
	static GameObject Pawn(string name, Vector3 scale, string[] clips, out Seeker seeker, out AIFollow follow, float speed)
	{
		GameObject go = Obj(name, null, V(0f, PawnHeight, 0f), scale);
		go.layer = PawnLayer;
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>().size = Vector3.one;
		// SetPawn reads these two sources by index, so their order must stay as is.
		go.AddComponent<AudioSource>();   // [0] the looping drag sound
		go.AddComponent<AudioSource>();   // [1] one-shots
		Animation anim = go.AddComponent<Animation>();
		foreach (string clip in clips) anim.AddClip(clip);
		go.AddComponent<Renderer>();
		seeker = go.AddComponent<Seeker>();
		follow = go.AddComponent<AIFollow>();
		follow.seeker = seeker;
		// Speed and its default start equal; SetPawn does the same with GroundSpeed.
		follow.speed = follow.Defaultspeed = speed;
		follow.rotationSpeed = follow.DefaultrotationSpeed = 5f;
		DontGoThroughThings through = go.AddComponent<DontGoThroughThings>();
		// Checks against the ground's layer alone.
		through.layerMask = 1 << GroundLayer;
		through.skinWidth = 0.1f;
		return go;
	}

	static void SetPawn(ChickenPawn pawn, string prefix, ChickenPawnType type, float speed, int points)
	{
		pawn.myType = type;
		pawn.GroundSpeed = speed;
		pawn.DefaultGroundSpeed = speed;
		// The drag pulls at 15 x the gap per second and rests within 0.2 units of the finger.
		pawn.MaxDragSpeed = 30f;
		pawn.MaxDragDistance = 2f;
		pawn.MinDragDistance = 0.2f;
		pawn.DragTimeoutTime = 1f;
		pawn.DraggableRadius = 1.4f;
		pawn.BasePointValue = points;
		pawn.BaseFailedPointValue = 1;
		pawn.bIsBombable = true;
		pawn.MaxChainPointBonus = 5;
		pawn.bCanBeGrabbed = true;
		pawn.MaxChainSize = 10;
		// Sounds are named by the given prefix, so a chicken's drag sound is Chicken.DraggedSound;
		// only the drag and chain sounds differ from the one-second default, at 1.5 and 0.5
		// seconds.
		pawn.DraggedSound = Clip(prefix + "DraggedSound", 1.5f);
		pawn.PickedUpSound = Clip(prefix + "PickedUpSound");
		pawn.PickedUpByPlayerSound = Clip(prefix + "PickedUpByPlayerSound");
		pawn.SpawnSound = Clip(prefix + "SpawnSound");
		pawn.DiedSound = Clip(prefix + "DiedSound");
		pawn.TimedOutSound = Clip(prefix + "TimedOutSound");
		pawn.CapturedSound = Clip(prefix + "CapturedSound");
		pawn.ChainSound = Clip(prefix + "ChainSound", 0.5f);
		// Indices 0 and 1 follow the order Pawn added the sources in.
		AudioSource[] sources = pawn.GetComponents<AudioSource>();
		pawn.DraggedLoop = sources[0];
		pawn.MainAudioSource = sources[1];
		Transform t = pawn.transform;
		// Each pawn carries its own effect children, parented to its transform so they move with
		// it.
		pawn.GrabbedLoopPS = Effect("GrabbedLoopPS", t, 0.5f);
		pawn.GrabbedPS = Effect("GrabbedPS", t, 0.5f);
		pawn.CapturedPS = Effect("CapturedPS", t, 1f);
		pawn.FailedCapturedPS = Effect("FailedCapturedPS", t, 1f);
		pawn.KilledPS = Effect("KilledPS", t, 1f);
		pawn.GreenHighlight = Highlight("GreenHighlight", t, new Color(0.2f, 1f, 0.2f, 1f));
		pawn.BlueHighlight = Highlight("BlueHighlight", t, new Color(0.2f, 0.4f, 1f, 1f));
		pawn.myTransform = t;
	}

	static GameObject Highlight(string name, Transform parent, Color color)
	{
		// In the pawn's local units the plate is 1.6 across against the collider's 1, and 0.05
		// high.
		GameObject go = Obj(name, parent, Vector3.zero, V(1.6f, 0.05f, 1.6f));
		Renderer r = go.AddComponent<Renderer>();
		r.material.color = color;
		r.enabled = false;   // lit while the pawn is dragged (green) or chained (blue)
		go.AddComponent<CircleHighlight>();
		return go;
	}

	static void SetAI(ChickenAI ai, AIFollow follow)
	{
		ai.DefaultLayer = PawnLayer;
		ai.DraggedLayer = DraggedLayer;
		ai.ChainedLayer = ChainedLayer;
		// Every pawn AI is set to start in the Wander state.
		ai.CurrentState = ChickenAI.ChickenState.Wander;
		ai.MinMovementDistance = 4f;   // wander 4 units ahead at a time
		ai.RandRotateTime = 10.5f;
		ai.bForceRotationChange = false;
		ai.MyAIFollow = follow;
	}

	static GameObject Bird(string name, ChickenPawnType type, float scale)
	{
		Seeker seeker; AIFollow follow;
		// The rooster passes scale 1.1, a tenth bigger than the chicken on every axis; both walk
		// at speed 3, given to Pawn for the path follower and to SetPawn for GroundSpeed.
		GameObject go = Pawn(name, V(scale, scale, scale), new[] { "idle", "walk", "dragged", "carried" }, out seeker, out follow, 3f);
		ChickenPawn_Chicken pawn = go.AddComponent<ChickenPawn_Chicken>();
		// The prefix ends in a dot, so names read Chicken.SpawnSound or Rooster.SpawnSound; every
		// bird is worth a base 1 point against the fox's 5.
		SetPawn(pawn, name + ".", type, 3f, 1);
		Transform t = go.transform;
		pawn.TimeOutTime = 20f;
		pawn.StageOneTimeOutWarningPct = 0.3f;
		pawn.StageTwoTimeOutWarningPct = 0.55f;
		pawn.StageThreeTimeOutWarningPct = 0.8f;
		pawn.currentTimeOutStage = TimeoutStage.TO_STAGE_NONE;
		pawn.CarriedPS = Effect("CarriedPS", t, 0.6f);
		pawn.CarriedTrailPS = Effect("CarriedTrailPS", t, 0.6f);
		pawn.StageOneTimeOutPS = Effect("StageOneTimeOutPS", t, 1f);
		pawn.StageTwoTimeOutPS = Effect("StageTwoTimeOutPS", t, 1f);
		pawn.StageThreeTimeOutPS = Effect("StageThreeTimeOutPS", t, 1f);
		ChickenAI_Chicken ai = go.AddComponent<ChickenAI_Chicken>();
		SetAI(ai, follow);
		// MakePrefab comes after every component, so spawned copies get the AI and effects too.
		return EngineHost.MakePrefab(go);
	}

	static GameObject Fox()
	{
		Seeker seeker; AIFollow follow;
		// Fox animations use "carry" where birds use "carried"; the body is 1.3 wide and long but
		// not taller.
		GameObject go = Pawn("Fox", V(1.3f, 1f, 1.3f), new[] { "idle", "walk", "dragged", "carry" }, out seeker, out follow, 3.5f);
		// A second Dragger, typed Fox, separate from the player's on PlayerController.
		Dragger jaws = go.AddComponent<Dragger>();
		jaws.Type = GrabberType.Fox;
		ChickenPawn_Fox pawn = go.AddComponent<ChickenPawn_Fox>();
		SetPawn(pawn, "Fox.", ChickenPawnType.FOX_PEN, 3.5f, 5);
		pawn.CarryingSound = Clip("Fox.CarryingSound");
		// The socket a caught bird is held at, ahead of the body; the body's mesh root "bRoot".
		pawn.BiteSocket = Obj("BiteSocket", go.transform, V(0f, 0f, 0.9f));
		Obj("bRoot", go.transform, Vector3.zero).AddComponent<Renderer>();
		ChickenAI_Fox ai = go.AddComponent<ChickenAI_Fox>();
		SetAI(ai, follow);
		ai.MinNonAggressiveTime = 0.5f;
		ai.RestartHuntDelay = 0.5f;
		ai.HuntSearchInterval = 0.2f;
		// The AI also gets a direct link to the fox pawn.
		ai.myFoxPawn = pawn;
		return EngineHost.MakePrefab(go);
	}

	// ---------------------------------------------------------------- the HUD

	static void BuildHud(ChickenHud hud, ChickenSpawnManager spawnManager, BitmapFont font)
	{
		Color white = new Color(1f, 1f, 1f, 1f);
		hud.WhiteTexture = Tex("WhiteTexture", 8, 8);
		hud.FullStar = Tex("FullStar"); hud.HalfStar = Tex("HalfStar");
		hud.EmptyStar = Tex("EmptyStar"); hud.PlatStar = Tex("PlatStar");
		hud.PlayButton = Tex("PlayButton", 128, 128);
		hud.ReplayButton = Tex("ReplayButton", 128, 128);
		hud.MainMenuButton = Tex("MainMenuButton", 128, 128);
		hud.PauseButton = Tex("PauseButton", 64, 64);
		hud.PausedText = Tex("PausedText", 256, 96);
		hud.LoadingText = Tex("LoadingText", 256, 64);
		hud.LoadingBG = Tex("LoadingBG", 800, 480);
		hud.LoadingTip = Tex("LoadingTip", 512, 256);
		hud.GameOverText = Tex("GameOverText", 512, 192);
		hud.VictoryText = Tex("VictoryText", 512, 192);
		hud.LeaderboardButton = Tex("LeaderboardButton", 128, 128);
		hud.LevelGoBackButton = Tex("LevelGoBackButton", 128, 128);
		hud.GameOverFatFox = Tex("GameOverFatFox", 256, 256);
		hud.BombTexture = Tex("BombTexture", 64, 64);
		hud.PauseTexture = Tex("PauseTexture", 64, 64);
		hud.BombStyle = new GUIStyle();
		hud.BombStyle.normal.background = hud.BombTexture;
		hud.bTutorial = false;
		hud.FontSize = 50f;
		hud.iPhoneReposition = 1.05f;
		hud.Font = font;
		hud.FontOutlineSize = 2;
		hud.ChickenBombIconSize = 74f;
		hud.GameStartFadeDuration = 1f;
		hud.ChickenColor = new Color(1f, 0f, 0f, 1f);
		hud.iPadTextScale = 0.75f;
		hud.iPadScale = 0.75f;

		// Chicken power (top left), the score (top centre), the chicken icon with the lives.
		hud.ChickenPower = GuiText("ChickenPower", 0.02f, 0.98f, "Chicken Power: 1", new Color(1f, 0.9f, 0.3f, 1f));
		// The power text swaps to green and is the only one flagged as ChickenPower.
		AddTextControl(hud.ChickenPower, new Color(1f, 0.9f, 0.3f, 1f), Color.green, true, null);
		hud.Score = GuiText("Score", 0.47f, 0.98f, "0", white);
		AddTextControl(hud.Score, white, Color.green, false, null);
		// The shadow is a child of Score but placed by world position, 0.003 right of it and 0.005
		// lower, in black at 0.8 alpha.
		GUIText shadow = GuiText("ScoreShadow", 0.473f, 0.975f, "0", Color.black, hud.Score.transform);
		shadow.gameObject.AddComponent<GuiTextColor>().TextColor = new Color(0f, 0f, 0f, 0.8f);
		// 0.05 x 0.083 of an 800 x 480 screen is 40 x 40 pixels, so the icon is square; the stars
		// and bombs use the same size.
		hud.ChickenTexture = GuiTex("ChickenIcon", 0.04f, 0.86f, 0.05f, 0.083f, Tex("ChickenTexture", 64, 64));
		GuiRatioFixer ratioFixer = hud.ChickenTexture.gameObject.AddComponent<GuiRatioFixer>();
		ratioFixer.useRatio = false;
		ratioFixer.m_NativeRatio = 4f / 3f;
		hud.Lives = GuiText("Lives", 0.075f, 0.89f, "x10", white);
		// The lives text starts at "x10", matching ChickenLives, and links the icon so its
		// TextControl can take the icon's colour.
		AddTextControl(hud.Lives, white, Color.red, false, hud.ChickenTexture);

		// Three stars (top right), the pause button (bottom left).
		hud.StarsTextures = new List<GUITexture>();
		for (int i = 0; i < 3; i++)
			hud.StarsTextures.Add(GuiTex("Star" + (i + 1), 0.82f + 0.06f * i, 0.92f, 0.05f, 0.083f, hud.EmptyStar));
		// 0.07 x 0.1167 comes to 56 x 56 pixels.
		hud.PauseButtonTexture = GuiTex("PauseButton", 0.04f, 0.067f, 0.07f, 0.1167f, hud.PauseButton);

		// Three bombs (bottom right) and their count "Bomb1".
		GameObject bombs = Obj("Bombs");
		ChickenHUDScript bombArray = bombs.AddComponent<ChickenHUDScript>();
		bombArray.theBombs = new GUITexture[3];
		for (int i = 0; i < 3; i++)
			bombArray.theBombs[i] = GuiTex("BombIcon" + (i + 1), 0.78f + 0.06f * i, 0.07f, 0.05f, 0.083f, hud.BombTexture, bombs.transform);
		hud.bombArray = bombArray;
		// The count starts at "3", matching NumChickenBombs.
		GUIText bombCount = GuiText("Bomb1", 0.955f, 0.11f, "3", white);
		bombCount.gameObject.AddComponent<BombText>().TextColor = white;

		// The bomb hint: a pulsing bomb in the middle, arrows sliding outward, a line of text.
		GameObject hint = Obj("BombIndicator");
		BombIndicator indicator = hint.AddComponent<BombIndicator>();
		indicator.theBomb = GuiTex("IndicatorBomb", 0.5f, 0.5f, 0.247082f, 0.4219348f, hud.BombTexture, hint.transform);
		// 0.08 x 0.133 is about 64 x 64 pixels, the arrow textures' own size.
		indicator.topArrow = GuiTex("TopArrow", 0.62f, 0.7f, 0.08f, 0.133f, Tex("TopArrow", 64, 64), hint.transform);
		indicator.bottomArrow = GuiTex("BottomArrow", 0.38f, 0.3f, 0.08f, 0.133f, Tex("BottomArrow", 64, 64), hint.transform);
		indicator.zoomText = GuiText("BombHintText", 0.3f, 0.2f, "Spread two fingers to drop a bomb!", white, hint.transform);
		indicator.ArrowMaxAlpha = 0.05f;   // the arrows' faint end (the script fades down to it)
		indicator.ArrowMinAlpha = 0.6f;    // the arrows' bright end (the script fades up to it)
		indicator.ArrowSpeed = 5f;
		indicator.ArrowFadeRate = 1f;
		indicator.BombPulseSpeed = 5f;
		indicator.BombMaxAlpha = 0.6f;
		indicator.BombMinAlpha = 0.1f;
		indicator.currentBombAlpha = 0.3f;
		indicator.BombScaleSpeed = 5f;
		indicator.BombScaleMax = 1.5f;
		indicator.BombScaleMin = 1f;
		indicator.redRate = 0.85f;
		indicator.numIndicators = 3;
		// The spawn manager gets the indicator directly, which is why BuildHud takes it and runs
		// after it is made.
		spawnManager.bombIndicator = indicator;

		// A particle effect anchored on the HUD (it places itself on Start).
		GameObject hudParticle = Obj("HUDParticle");
		hudParticle.AddComponent<HUDParticle>();
		// Emission 0 with emit off: the emitter is built idle.
		Emitter(hudParticle, 0.5f, 1f, 0f).emit = false;
	}

	static void AddTextControl(GUIText text, Color original, Color swap, bool chickenPower, GUITexture linked)
	{
		TextControl control = text.gameObject.AddComponent<TextControl>();
		control.TextObj = text;
		control.OriginalColor = original;
		control.SwapingColor = swap;
		control.currentColor = original;
		control.ChickenPower = chickenPower;
		control.LinkedTexture = linked;
		// Without a linked texture the colour falls back to half-transparent grey (0.5, 0.5, 0.5,
		// 0.5).
		control.LinkedTextureColor = linked != null ? linked.color : new Color(0.5f, 0.5f, 0.5f, 0.5f);
		Vector3 p = text.transform.position;
		// Reads back the viewport position GuiText set, so it must run after the text is placed;
		// for Score this gives 0.47 and 0.98.
		control.PoxXPercent = p.x;
		control.PoxYPercent = p.y;
	}

	// ---------------------------------------------------------------- the interactive tutorial

	static void BuildTutorial(ChickenGame game, ChickenPlayerController controller, ChickenSpawnManager spawnManager,
		Dragger dragger, ChickenMapInfo mapInfo, ChickenInGameMenus inGameMenus, ChickenHud hud)
	{
		GameObject go = Obj("InteractiveTutorial");
		InteractiveTutorialScript script = go.AddComponent<InteractiveTutorialScript>();
		script.theGame = game;
		script.theController = controller;
		script.theSpawnManager = spawnManager;
		script.theDragger = dragger;
		script.theMapInfo = mapInfo;
		script.theInGameMenus = inGameMenus;
		// The same pause texture the HUD's pause button shows.
		script.pauseTextureGodDamnit = hud.PauseButton;
		// All three colours have alpha 0, so texts drawn in them begin invisible.
		script.textColor = new Color(1f, 1f, 1f, 0f);
		script.failColor = new Color(1f, 0.35f, 0.3f, 0f);
		script.continueColor = new Color(1f, 1f, 0.6f, 0f);

		Transform t = go.transform;
		script.gTutorial = TutText("gTutorial", "Welcome to the farm!\nFoxes are after your chickens.", t);
		script.gDragText = TutText("gDragText", "Drag each chicken into the\nchicken coop before it wanders off.", t);
		script.gTimoutText = TutText("gTimoutText", "Oh no, a chicken wandered off!\nPen them before they time out.", t);
		script.gMismatchText = TutText("gMismatchText", "That's the wrong pen!", t);
		script.gSuccessText = TutText("gSuccessText", "Great! Every bird you pen\nraises your Chicken Power.", t);
		script.gChickenPowerText = TutText("gChickenPowerText", "Chicken Power multiplies your score!", t);
		script.gThievingFoxesText = TutText("gThievingFoxesText", "Thieving foxes steal chickens!\nDrag a fox into the fox pen.", t);
		script.gLostFoxText = TutText("gLostFoxText", "A fox got away with a chicken.\nTry again!", t);
		script.gBarnedFoxText = TutText("gBarnedFoxText", "Well done, that fox won't be back!", t);
		script.gChickenChainText = TutText("gChickenChainText", "Drag a bird through others of its kind\nto chain them, then pen the whole chain!", t);
		script.gWrongCoupText = TutText("gWrongCoupText", "Wrong coop! Hens and roosters\neach have their own.", t);
		script.gCollectAllText = TutText("gCollectAllText", "Chain all six of a kind\nbefore you pen them!", t);
		script.gWellDoneText = TutText("gWellDoneText", "Well done! Long chains score big.", t);
		script.gTooHecticText = TutText("gTooHecticText", "Too hectic?", t);
		script.gTwoFingersText = TutText("gTwoFingersText", "Spread two fingers to drop a bomb!", t);
		script.gThreeBombsText = TutText("gThreeBombsText", "You get three bombs a round.\nUse them wisely!", t);
		script.gSaveChickensText = TutText("gSaveChickensText", "Now go and save those chickens!", t);
		// The continue prompt starts in the continue colour at alpha 0.
		script.gPressToContinue = GuiText("gPressToContinue", 0.38f, 0.22f, "Tap to continue", new Color(1f, 1f, 0.6f, 0f), t);
		// Two texts the script holds but never shows: they stay off.
		script.gMismatchText.enabled = false;
		script.gChickenPowerText.enabled = false;
	}

	static GUIText TutText(string name, string text, Transform parent)
	{
		// Every tutorial text shares one spot, (0.15, 0.72), one scale and a transparent white.
		GUIText g = GuiText(name, 0.15f, 0.72f, text, new Color(1f, 1f, 1f, 0f), parent);
		g.transform.localScale = V(0.07f, 0.1475737f, 1f);
		return g;
	}
}
