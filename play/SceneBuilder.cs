/*
 * Builds in code the whole object graph the game's Unity scene would hold, and returns a Scene
 * record of what the console host needs from it. Build runs in a fixed order: engine reset, prefab
 * assets, managers and settings, cameras, arena, GameManager wiring, the UI, and last
 * Engine.BeginPlay. Everything is therefore assigned before Startup runs on the first frame. The
 * helpers Panel, Canvas, Btn and Field register what they create into the static Scene s: buttons
 * by handler name, input fields, UI roots and panels. That is how `press` and `show` later find
 * them. Lifetime destroys effect clones after a fixed time.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using Greyman;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// What the host needs of the built scene.
public class Scene
{
	// Each handler's buttons: `press` taps the one that is shown.
	public Dictionary<string, List<Button>> buttons = new Dictionary<string, List<Button>>();
	/// <summary>
	/// Keyed by the onEndEdit handler's name. Registering a second field under the same key would
	/// replace the first.
	/// </summary>
	public Dictionary<string, InputField> inputs = new Dictionary<string, InputField>();
	// The UI roots `show` walks, and the objects it prints as panels.
	public List<GameObject> uiRoots = new List<GameObject>();
	/// <summary>
	/// Membership decides which objects `show` prints as bracketed sections, and which ones it
	/// checks for an off-screen position.
	/// </summary>
	public HashSet<GameObject> panels = new HashSet<GameObject>();
	/// <summary>
	/// These manager references are read by Show, Cell and Drag after Build returns.
	/// </summary>
	public GameManager game;
	public MenuManager menu;
	public PlayersManager players;
	public OffScreenIndicator indicator;
}

// Stands in for the effect prefabs' own animations: the clone goes away after its time.
public class Lifetime : MonoBehaviour
{
	/// <summary>
	/// Time in seconds from the clone's first Update until it is destroyed.
	/// </summary>
	public float seconds = 1;
	float age;

	void Update()
	{
		age += Time.deltaTime;
		// Uses >=, so a 2 s lifetime with 0.5 s frames ends on the fourth Update, when age reaches
		// exactly 2.
		if (age >= seconds) Destroy(gameObject);
	}
}

// Builds the objects the game's Unity scene holds: the start class and managers, cameras, the arena with its
// spawn points, floor, out trigger, hill and crown position, the prefabs (spinner per skin, crown, effects),
// the palette, the skin market, and the canvases with every panel, text and button MenuManager uses.
public static class SceneBuilder
{
	/// <summary>
	/// The Scene being filled. It is set at the start of Build, and the registering helpers write
	/// into it, so they are only valid during a build. A later Build replaces it.
	/// </summary>
	static Scene s;

	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent);
		// Set after parenting, so x, y and z are local to the parent, not world coordinates.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Add<T>(string name, Transform parent) where T : Component => Obj(name, parent).AddComponent<T>();

	static Text Txt(string name, Transform parent, string text)
	{
		var t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	static Image Img(string name, Transform parent) => Add<Image>(name, parent);

	static MeshRenderer Mesh(GameObject go, Color c)
	{
		var mr = go.AddComponent<MeshRenderer>();
		// Each renderer gets its own material, so recolouring one part leaves the others
		// unchanged.
		mr.material = new Material { color = c };
		return mr;
	}

	// A panel: a GameObject with an Image that `show` prints as a section.
	static GameObject Panel(string name, Transform parent, bool active = true, float x = 0, float y = 0)
	{
		var go = Obj(name, parent, x, y);
		go.AddComponent<Image>();
		// The active flag is applied after the Image is added. Panels built with active false are
		// hidden until a MenuManager method shows them, and `press` treats their buttons as
		// hidden.
		go.SetActive(active);
		s.panels.Add(go);
		return go;
	}

	static CanvasGroup Canvas(string name, Transform parent = null)
	{
		var go = Obj(name, parent);
		go.AddComponent<Image>();
		// Only parentless canvases become UI roots, so a canvas nested under another
		// (tournamentRewardPopUp) is printed inside its parent's section, not separately.
		if (parent == null) s.uiRoots.Add(go);
		s.panels.Add(go);
		// Every canvas is also a panel, and the CanvasGroup on it is what MenuManager's canvas
		// fields hold.
		return go.AddComponent<CanvasGroup>();
	}

	// A button with an Image and a Text label named like it; registered under the handler's name.
	static Button Btn(string handler, Transform parent, string label, Action action, string name = null)
	{
		// The object is named after the handler unless a name is given. The handler name is always
		// the registry key, so differently named buttons with one handler share a list.
		var go = Obj(name ?? handler, parent);
		go.AddComponent<Image>();
		var b = go.AddComponent<Button>();
		// The label Text is created right after the Button, before any other child, which makes it
		// child 0. Label relies on this.
		Txt(go.name, go.transform, label);
		// Wrapped in a lambda so the given Action is called on each click.
		if (action != null) b.onClick.AddListener(() => action());
		// Creates the handler's list on first use and then appends, keeping registration order.
		// `press` searches in that order.
		if (!s.buttons.TryGetValue(handler, out List<Button> list)) s.buttons[handler] = list = new List<Button>();
		list.Add(b);
		return b;
	}

	static Text Label(Button b) => b.transform.GetChild(0).GetComponent<Text>();

	static InputField Field(string handler, Transform parent, Action<string> onEnd)
	{
		var go = Obj(handler, parent);
		go.AddComponent<Image>();
		var f = go.AddComponent<InputField>();
		// The listener receives the text onEndEdit passes, which Press sets to the field's current
		// text.
		if (onEnd != null) f.onEndEdit.AddListener(v => onEnd(v));
		s.inputs[handler] = f;
		return f;
	}

	static GameObject Prefab(GameObject root)
	{
		// The same root object is returned, so callers can keep configuring it or chain it.
		Engine.MakePrefab(root);
		return root;
	}

	static GameObject ParticlePrefab(string name, float seconds)
	{
		var root = Obj(name);
		root.AddComponent<ParticleSystem>();
		// The clone's ParticleSystem has no animation of its own here, and Lifetime removes clones
		// after the given seconds.
		root.AddComponent<Lifetime>().seconds = seconds;
		return Prefab(root);
	}

	static GameObject RagePrefab(string name)
	{
		var root = Obj(name);
		var rp = root.AddComponent<RageParticle>();
		// The ParticleSystem sits on the root itself and is also stored as the rage particle's
		// main particle.
		rp.mainParticle = root.AddComponent<ParticleSystem>();
		return Prefab(root);
	}

	static GameObject SpinnerPrefab(string name, Color color, bool colorChange, SpinnerProduct.SpinnerType type, GameObject burst)
	{
		var root = Obj(name);
		var sp = root.AddComponent<Spinner>();
		sp.rb = root.AddComponent<Rigidbody>();
		// Linear drag stands in for the floor's friction: the start impulse carries a top about 15 m.
		sp.rb.drag = 2;
		sp.sphere = root.AddComponent<SphereCollider>();
		sp.sphere.radius = 1;
		sp.trail = root.AddComponent<TrailRenderer>();
		sp.trail.material = new Material { color = color };
		sp.spinner = root.transform;
		sp.speed = 20;
		// speed 20 with multiplier 1 is the same for every skin. Skins differ only in colour,
		// type, burst and colorChange.
		sp.speedMultipier = 1;
		sp.spinnerType = type;
		sp.particleBurst = burst;

		var body = Obj("body", root.transform);
		sp.spinnerRoot = body.AddComponent<SpinnerRoot>();
		sp.spinnerRoot.colorChange = colorChange;
		sp.spinnerRoot.parts = new List<MeshRenderer>();
		for (int i = 0; i < 3; i++)
			sp.spinnerRoot.parts.Add(Mesh(Obj("part" + i, body.transform, 0, -0.3f + 0.3f * i, 0), color));

		var nameGo = Obj("nameHolder", root.transform, 0, 2.5f, 0);
		sp.nameHolder = nameGo.AddComponent<TextMesh>();
		// The name holder gets a white renderer, and Show checks that the renderer is enabled to
		// decide whether the name is shown.
		Mesh(nameGo, Color.white);

		sp.crownRoot = Obj("crownRoot", root.transform, 0, 1.5f, 0).transform;
		// The crown model under crownRoot starts inactive.
		Mesh(Obj("crown_model", sp.crownRoot), Color.yellow).gameObject.SetActive(false);
		return Prefab(root);
	}

	public static Scene Build(GameManager.GameMode mode)
	{
		// Resets the engine first so a rebuild starts from an empty world.
		Engine.Reset();
		s = new Scene();

		// ---- prefabs (assets) ----
		var burst = ParticlePrefab("ParticleBurst", 1);
		var confetti = ParticlePrefab("Confetti", 3);
		var plusOne = Obj("PlusOne");
		plusOne.AddComponent<Text>().text = "+1";
		plusOne.AddComponent<Lifetime>().seconds = 1;
		// The +1 popup is a UI Text that removes itself after 1 s.
		Prefab(plusOne);
		var rageNuke = RagePrefab("RageNuke");
		// Only the nuke effect gets a Lifetime. The fire trail has none.
		rageNuke.AddComponent<Lifetime>().seconds = 2;
		var rageFireTrail = RagePrefab("RageFireTrail");

		var crownPrefab = Obj("Crown");
		var crown = crownPrefab.AddComponent<Crown>();
		var crownCol = crownPrefab.AddComponent<SphereCollider>();
		crownCol.radius = 1.5f;
		// The crown's trigger sphere (radius 1.5) is larger than a spinner's collider (radius 1).
		crownCol.isTrigger = true;
		crown.crown = Obj("crown", crownPrefab.transform, 0, 1, 0);
		Mesh(crown.crown, Color.yellow);
		Prefab(crownPrefab);

		var palette = ScriptableObject.CreateInstance<ColorPalette>();
		// Six palette colours, one per skin below. Skin i takes colour i, so the palette must have
		// at least as many entries as the skins table.
		foreach (var c in new[] { Color.red, Color.blue, Color.green, Color.yellow, Color.cyan, Color.magenta })
			palette.stageColorsList.Add(new StageColor { playerColor = c });

		var market = ScriptableObject.CreateInstance<SpinnerMarketList>();
		market.products = new List<SpinnerProduct>();
		// The fields of each entry are sku, store type, need, and whether the skin's body parts
		// change colour.
		var skins = new (string sku, SpinnerProduct.SpinnerType type, int need, bool colorChange)[]
		{
			("spinner_classic", SpinnerProduct.SpinnerType.free, 0, true),
			("spinner_blade", SpinnerProduct.SpinnerType.coin, 500, true),
			("spinner_storm", SpinnerProduct.SpinnerType.coin, 1500, true),
			("spinner_ghost", SpinnerProduct.SpinnerType.rewarded, 2, true),
			("spinner_flame", SpinnerProduct.SpinnerType.rewarded, 3, false),
			("spinner_king", SpinnerProduct.SpinnerType.crown, 3, true),
		};
		for (int i = 0; i < skins.Length; i++)
		{
			var k = skins[i];
			// Every skin shares the same ParticleBurst prefab.
			var prefab = SpinnerPrefab(k.sku, palette.stageColorsList[i].playerColor, k.colorChange, k.type, burst);
			market.products.Add(new SpinnerProduct
			{
				storeID = k.sku, spinnerType = k.type, need = k.need, prefab = prefab, icon = Resources.Load<Sprite>(k.sku)
			});
		}

		// ---- managers ----
		Obj("Startup").AddComponent<Startup>();
		var game = s.game = Add<GameManager>("GameManager", null);
		var menu = s.menu = Add<MenuManager>("MenuManager", null);
		var players = s.players = Add<PlayersManager>("PlayersManager", null);
		players.rageNuke = rageNuke;
		players.rageFireTrail = rageFireTrail;
		var settings = Add<SettingsManager>("SettingsManager", null);
		settings.use = true;
		// The four AI counts, 3 + 3 + 1 + 2, add up to the opponent count of 9.
		settings.oponnentCount = 9;
		settings.defaultCount = 3;
		settings.aggresiveCount = 3;
		settings.aggresive2Count = 1;
		settings.centerCount = 2;
		settings.shrinkArena = true;
		settings.physicsChange = false;
		settings.rageOn = true;
		settings.rageForce = 1.5f;
		settings.rageSpeed = 1.5f;
		settings.joystickOn = true;
		settings.useRevive = true;
		settings.normalModeRevive = true;
		Add<LocalizationManager>("LocalizationManager", null);
		Add<DataManager>("DataManager", null);
		Add<ProgressManager>("ProgressManager", null);
		var tournament = Add<TournamentManager>("TournamentManager", null);
		// The values are kept in ascending order.
		tournament.possibleCoinsArrray = new[] { 100, 200, 300, 500, 1000 };
		Add<AdsManager>("AdsManager", null);
		Add<PurchaseManager>("PurchaseManager", null);
		// Host.Invoke uses EventSystem.current to select the pressed button, so this object must
		// exist before any command runs.
		Add<EventSystem>("EventSystem", null);

		// ---- cameras ----
		var cam = Obj("Main Camera", null, 0, 30, -25);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		// The main camera and the virtual camera share one pose: 30 up, 25 back, pitched 50
		// degrees down toward the arena.
		cam.transform.rotation = Quaternion.Euler(50, 0, 0);
		var vcamGo = Obj("CM vcam", null, 0, 30, -25);
		vcamGo.transform.rotation = Quaternion.Euler(50, 0, 0);
		var vcam = vcamGo.AddComponent<CinemachineVirtualCamera>();
		vcam.AddCinemachineComponent<CinemachineFramingTransposer>().m_CameraDistance = 39.93f;

		// ---- arena ----
		var arenaGo = Obj("Arena");
		var arena = arenaGo.AddComponent<Arena>();
		var floor = Obj("floor", arenaGo.transform, 0, -0.5f, 0);
		// The 40 by 40 floor box is centred at y -0.5, so its top face is at y 0.
		floor.AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);
		arena.mesh = Mesh(floor, Color.gray);
		var outGo = Obj("out", arenaGo.transform, 0, 8, 0);
		outGo.tag = "out";
		var outBox = outGo.AddComponent<BoxCollider>();
		// The out trigger covers the floor's footprint from y -2 to y 18.
		outBox.size = new Vector3(40, 20, 40);
		outBox.isTrigger = true;
		arena.spawnPositions = new Transform[10];
		for (int i = 0; i < 10; i++)
		{
			// The ten spawn points are spaced 36 degrees apart on a 15-unit circle. For i = 0, a =
			// 0 gives (0, 0.5, -15), the side nearest the camera. For i = 5, a = π gives about (0,
			// 0.5, 15).
			float a = i * Mathf.PI * 2 / 10;
			arena.spawnPositions[i] = Obj("spawn" + i, arenaGo.transform, -15 * Mathf.Sin(a), 0.5f, -15 * Mathf.Cos(a)).transform;
		}
		arena.crownPosition = Obj("crownPosition", arenaGo.transform, 0, 0.5f, 0).transform;
		arena.start_cam = Obj("start_cam", arenaGo.transform, 0, 20, -30);
		arena.parts = new List<GameObject>();
		for (int i = 0; i < 3; i++)
		{
			var part = Obj("part" + i, arenaGo.transform, 0, 0, 0);
			Mesh(part, Color.white);
			arena.parts.Add(part);
		}
		// Three floor colours, matching the three arena parts and the three environments.
		arena.floorColors = new List<Color> { new Color(0.8f, 0.8f, 0.8f), new Color(0.6f, 0.8f, 1f), new Color(1f, 0.85f, 0.6f) };

		var ground = Obj("ground", null, 0, -30, 0);
		ground.tag = "ground";
		// A 1000 by 1000 box at y -30 under the arena.
		ground.AddComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);

		var hill = Add<Hill>("Hill", null);
		hill.top = Obj("top", hill.transform, 0, 0.5f, 0);

		var environments = Obj("Environments").transform;
		for (int i = 0; i < 3; i++) Obj("environment" + i, environments);
		var chunks = Obj("Chunks").transform;

		var indicator = s.indicator = Add<OffScreenIndicator>("OffScreenIndicator", null);

		// ---- GameManager ----
		game.environments = environments;
		game.gameTime = 60;
		// Matches the total opponent count set on SettingsManager.
		game.playerCount = 9;
		game.gameMode = mode;
		// Starts empty.
		game.spinnersPrefab = new List<GameObject>();
		game.plusOne = plusOne;
		game.vCam = vcam;
		game.chunks = chunks;
		game.crownPrefab = crownPrefab;
		game.palet = palette;
		game.spinnerMarketList = market;
		game.confetti = confetti;
		game.offScreenIndicator = indicator;

		// The UI is built after the managers and arena, because its buttons bind listeners to
		// MenuManager and GameManager methods.
		BuildUI(menu, game, tournament);

		// Called last, after every reference is assigned.
		Engine.BeginPlay();
		return s;
	}

	static void BuildUI(MenuManager m, GameManager g, TournamentManager tm)
	{
		// ---- loader ----
		m.loaderCanvas = Canvas("LoaderCanvas");
		// The loader GameObject and the loader canvas are the same object.
		m.loader = m.loaderCanvas.gameObject;
		Txt("loading", m.loader.transform, "Loading...");

		// ---- main menu ----
		m.menuCanvas = Canvas("MenuCanvas");
		var menu = m.menuCanvas.transform;
		m.coinCountText = Txt("coins", menu, "0");
		m.crownCountText = Txt("crowns", menu, "0");
		m.totalWinCountText = Txt("wins", menu, "0");
		m.playerLevelText = Txt("level", menu, "1");
		m.rankFiller = Img("rankFiller", menu);
		// No end-edit handler, so `press displayField` only sets the text.
		m.displayField = Field("displayField", menu, null);

		var playHolder = Obj("play_button_holder", menu);
		Img("play_shadow", playHolder.transform);
		m.playButton = Btn("OnPlayButtonPressed", playHolder.transform, "Play", m.OnPlayButtonPressed, "play_button");
		// These are added after the label, so the play button's label stays at child 0.
		m.playButtonTextObject = Img("play_icon", m.playButton.transform).gameObject;
		m.playButtonLockImageObject = Img("play_lock", m.playButton.transform).gameObject;

		var skins = Btn("OpenAlternateStorePanel", menu, "Skins", m.OpenAlternateStorePanel, "skins_button");
		m.notifyBubble = Panel("notifyBubble", skins.transform, false);
		Txt("notifyBubble", m.notifyBubble.transform, "!");
		var settingsButton = Btn("OnSettingsButtonPressed", menu, "Settings", m.OnSettingsButtonPressed, "settings_button");
		var tournamentButton = Btn("OpenTournamentCanvas", menu, "Tournament", m.OpenTournamentCanvas, "tournament_button");
		Btn("OnLeftArrowPressed", menu, "<", m.OnLeftArrowPressed);
		Btn("OnRightArrowPressed", menu, ">", m.OnRightArrowPressed);
		Btn("OnZENTETRAButtonPressed", menu, "ZENTETRA", m.OnZENTETRAButtonPressed);
		Btn("OpenPromoCanvas", menu, "VIP", m.OpenPromoCanvas, "promo_button");
		m.vipPromobutton = Panel("vipPromobutton", menu, false);
		Txt("vipPromobutton", m.vipPromobutton.transform, "VIP");
		m.vipIndicator = Panel("vipIndicator", menu, false);
		Txt("vipIndicator", m.vipIndicator.transform, "VIP member");
		m.noAdsButton = Btn("OnNoAdsButtonPressed", menu, "No Ads", m.OnNoAdsButtonPressed, "noAdsButton").gameObject;
		// The four main menu buttons, kept in a list on MenuManager.
		m.buttons = new List<Button> { m.playButton, skins, settingsButton, tournamentButton };

		var colorHolder = Img("color_holder", menu);
		colorHolder.color = new Color(0.5f, 0.5f, 0.5f);
		m.colorPaletButton = Btn("OnColorChange", colorHolder.transform, "Color", m.OnColorChange, "color_button");
		m.colorPaletImage = Img("color_icon", m.colorPaletButton.transform);

		// store info for the skin shown on the menu
		m.storeInfoHolder = Panel("storeInfoHolder", menu);
		var info = m.storeInfoHolder.transform;
		m.storeSpinnerImage = Img("storeSpinnerImage", info);
		m.storeDisplayText = Txt("storeDisplayText", info, "");
		m.storeSlider = Img("storeSlider", info);
		m.storeSliderOwnNeedText = Txt("storeSliderOwnNeedText", info, "");
		m.storeRewardedButton = Obj("storeRewardedButton", info);
		m.storeRewardedButton.AddComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
		m.rewardedButton = Btn("OnRewardedStoreButtonPressed", m.storeRewardedButton.transform, "Watch Ad", m.OnRewardedStoreButtonPressed, "rewardedButton");
		m.rewardedImage = Img("rewarded_icon", m.rewardedButton.transform);

		// settings panel
		m.settingsPanel = Panel("settingsPanel", menu, false);
		var sp = m.settingsPanel.transform;
		var vibrate = Btn("OnVibratebuttonPressed", sp, "Vibrate", m.OnVibratebuttonPressed, "vibrate_button");
		m.vibrateButtonImage = Img("vibrate_icon", vibrate.transform);
		Btn("OnSettingsPanelExitButtonPressed", sp, "Close", m.OnSettingsPanelExitButtonPressed);
		Btn("OpenRateUsPanel", sp, "Rate Us", m.OpenRateUsPanel);
		Btn("OpenDisqualifyPanel", sp, "Disqualify", m.OpenDisqualifyPanel);
		// The field's text is preset, and pressing it passes that text to OpenURL unless an
		// argument replaces it.
		Field("OpenURL", sp, m.OpenURL).text = "https://example.com/privacy";

		// debug settings panel
		m.zentetraSettingsPanel = Panel("zentetraSettingsPanel", menu, false);
		var zp = m.zentetraSettingsPanel.transform;
		m.zentetraOpponentInput = Field("ChangeOpponentsCount", zp, m.ChangeOpponentsCount);
		m.zentetraAggressiveInput = Field("ChangeAggressiveAICount", zp, m.ChangeAggressiveAICount);
		m.zentetraDefaultInput = Field("ChangeDefaultAICount", zp, m.ChangeDefaultAICount);
		m.zentetraAggresive2Input = Field("ChangeAggresive2Count", zp, m.ChangeAggresive2Count);
		m.gjgjCenterInput = Field("ChangeCenterCount", zp, m.ChangeCenterCount);

		// new-skin notification (slides down from above) and double coin info (slides in from the left):
		// each on a canvas of its own that stays open, as they also open while the menu is closed
		m.notificationPanel = Panel("notificationPanel", Canvas("NotificationCanvas").transform, false, 0, 250);
		Txt("notification_title", m.notificationPanel.transform, "New Skin Unlocked");
		m.notificationImage = Img("notificationImage", m.notificationPanel.transform);
		Btn("OnNotificationButtonPressed", m.notificationPanel.transform, "Equip", m.OnNotificationButtonPressed);

		m.doubleCoinPanel = Panel("doubleCoinPanel", Canvas("DoubleCoinCanvas").transform, false, -1150, 0);
		m.doubleCoinPanelText = Txt("doubleCoinPanelText", m.doubleCoinPanel.transform, "");

		// skins panel: starts 1450 below the screen and slides up when opened
		m.storeAlternatePanel = Panel("storeAlternatePanel", menu, true, 0, -1450);
		var store = m.storeAlternatePanel.transform;
		Btn("CloseAlternateStorePanel", store, "Close", m.CloseAlternateStorePanel);
		// Buttons 1 to 7 of this panel are hidden when it opens: the IAP and ad buttons.
		Btn("OpenPromoCanvas", store, "VIP", m.OpenPromoCanvas, "store_vip");
		Btn("OnNoAdsButtonPressed", store, "No Ads", m.OnNoAdsButtonPressed, "store_noads");
		m.store2InfoPanelHolder = Panel("store2InfoPanelHolder", store, false);
		m.store2InfoPop = Obj("store2InfoPop", m.store2InfoPanelHolder.transform).transform;
		var pop = m.store2InfoPop;
		Btn("CloseStore2Panel", pop, "OK", m.CloseStore2Panel);
		var rewardedHolder = Img("store2_rewarded_holder", pop);
		rewardedHolder.color = new Color(0.5f, 0.5f, 0.5f);
		m.store2RewardedButton = Btn("OnStore2RewardedButtonPressed", rewardedHolder.transform, "Watch Ad", m.OnStore2RewardedButtonPressed, "store2RewardedButton");
		m.store2RewardedImage = Img("store2_rewarded_icon", m.store2RewardedButton.transform);
		m.tryButtonOnly = Panel("tryButtonOnly", pop);
		// Two Try buttons share one handler. `press` taps whichever one's holder panel is active.
		Btn("OnTrySkinRewardedButtonPressed", m.tryButtonOnly.transform, "Try", m.OnTrySkinRewardedButtonPressed, "try_button");
		m.buyTryButtonsTogether = Panel("buyTryButtonsTogether", pop);
		Btn("OnTrySkinRewardedButtonPressed", m.buyTryButtonsTogether.transform, "Try", m.OnTrySkinRewardedButtonPressed, "try_button2");
		var buy2 = BuyButton(m, m.buyTryButtonsTogether.transform, "buy_button2");
		m.store2InfoDisplay = Panel("store2InfoDisplay", pop);
		var disp = m.store2InfoDisplay.transform;
		Txt("to_unlock", disp, "To Unlock");
		m.store2SpinnerIcon = Img("store2SpinnerIcon", disp);
		m.store2SpinnerDisplayText = Txt("store2SpinnerDisplayText", disp, "");
		m.store2SpinnerSliderFiller = Img("store2SpinnerSliderFiller", disp);
		m.store2SpinnerSliderDisplayText = Txt("store2SpinnerSliderDisplayText", disp, "");
		m.buyButtonOnly = Panel("buyButtonOnly", pop);
		var buy1 = BuyButton(m, m.buyButtonOnly.transform, "buy_button");
		m.store2CoinButtons = new List<Button> { buy1, buy2 };
		// Buy buttons and their labels are paired by index: 0 is buy_button, 1 is buy_button2.
		m.store2CoinText = new List<Text> { Label(buy1), Label(buy2) };
		Btn("RandomSkin", store, "Random", m.RandomSkin);
		m.store2SkinsSliderFill = Img("store2SkinsSliderFill", store);
		m.store2SkinsSliderText = Txt("store2SkinsSliderText", store, "");
		m.store2NotifyBubble = Panel("store2NotifyBubble", store, false);
		Txt("store2NotifyBubble", m.store2NotifyBubble.transform, "!");
		// A plain holder with no Image. The cells placed under it are what `cell N` counts and
		// taps.
		m.storeCellHolder = Obj("storeCellHolder", store).transform;
		m.cellPrefab = CellPrefab();

		// daily bonus (VIP), level up
		m.dailyBonusBackground = Canvas("DailyBonusCanvas");
		m.showDailyBonus = true;
		// Starts active but 1500 below, so it reads as off screen until moved.
		m.dailyBonusPopUp = Panel("dailyBonusPopUp", m.dailyBonusBackground.transform, true, 0, -1500);
		Txt("daily_title", m.dailyBonusPopUp.transform, "Daily Bonus +1000");
		Btn("OnDailyBonusConnectButtonPressed", m.dailyBonusPopUp.transform, "Collect", m.OnDailyBonusConnectButtonPressed);
		m.levelUpHolder = Canvas("LevelUpCanvas");
		Txt("level_up_title", m.levelUpHolder.transform, "Level Up");
		m.levelUpText = Txt("levelUpText", m.levelUpHolder.transform, "");
		Btn("OnCloseLevelUp", m.levelUpHolder.transform, "OK", m.OnCloseLevelUp);

		// ---- pre-game ----
		m.preGameCanvas = Canvas("PreGameCanvas");
		var pre = m.preGameCanvas.transform;
		m.tipObject = Panel("tipObject", pre);
		Txt("tip", m.tipObject.transform, "Knock everyone out of the arena!");
		Txt("drag_tip", m.tipObject.transform, "Drag to move");
		m.lightBulp = Img("lightBulp", m.tipObject.transform).gameObject;
		m.joinedText = Txt("joinedText", pre, "");
		m.countDownText = Txt("countDownText", pre, "3");

		// ---- in game ----
		m.inGameCanvas = Canvas("InGameCanvas");
		var ing = m.inGameCanvas.transform;
		m.killCountText = Txt("killCountText", ing, "Kill : 0");
		m.timerObject = Panel("timerObject", ing);
		m.inGameTimerText = Txt("inGameTimerText", m.timerObject.transform, "01:00");
		m.kingDisplayerObject = Panel("kingDisplayerObject", ing);
		var kingBanner = Obj("king_banner", m.kingDisplayerObject.transform);
		Txt("king_title", kingBanner.transform, "King");
		m.kingText = Txt("kingText", kingBanner.transform, "N/A");
		m.arenaShrinkingDisplay = Panel("arenaShrinkingDisplay", ing, false).transform;
		m.arenaShrinkingText = Txt("arenaShrinkingText", m.arenaShrinkingDisplay, "");
		m.rageDisplay = Panel("rageDisplay", ing);
		m.rageInside = Img("rageInside", m.rageDisplay.transform);
		m.rageFiller = Img("rageFiller", m.rageDisplay.transform);
		// Starts empty.
		m.rageFiller.fillAmount = 0;
		m.rageOnColor = Color.red;
		m.rageOffColor = Color.white;
		m.joyHolder = Panel("joyHolder", ing, false);
		m.joyOut = Img("joyOut", m.joyHolder.transform).gameObject;
		m.joyMid = Img("joyMid", m.joyHolder.transform).gameObject;

		// ---- end of match ----
		m.rewardedButtonColors = new[] { new Color(0.2f, 0.8f, 0.2f), new Color(0.9f, 0.3f, 0.9f), new Color(0.2f, 0.6f, 1f) };
		m.endGameCanvas = Canvas("EndGameCanvas");
		var end = m.endGameCanvas.transform;
		m.endGameHeader = Txt("endGameHeader", end, "");
		m.endGameIcon = Img("endGameIcon", end);
		m.endKillText = Txt("endKillText", end, "Kill : 0");
		var earned1 = Txt("coins_earned", end, "");
		var multi1 = Txt("multiplier", end, "x2");
		m.endGameRewarded = Btn("OnDoubleCoinRewardedButtonPressed", end, "Claim", m.OnDoubleCoinRewardedButtonPressed, "endGameRewarded");
		var shadow1 = Img("shadow", m.endGameRewarded.transform);
		m.endGameNoads = Panel("endGameNoads", end, false);
		// Continue appears on both end canvases under one handler. `press Continue` taps whichever
		// is active.
		Btn("Continue", end, "Continue", g.Continue, "continue_button");

		m.playerDiesInstantCanvas = Canvas("PlayerDiesInstantCanvas");
		var dies = m.playerDiesInstantCanvas.transform;
		m.playerDiesInstantHeader = Txt("playerDiesInstantHeader", dies, "");
		m.playerDiesInstantRankText = Txt("playerDiesInstantRankText", dies, "");
		m.playerDiesInstantEndKillText = Txt("playerDiesInstantEndKillText", dies, "Kill : 0");
		var earned2 = Txt("coins_earned", dies, "");
		var multi2 = Txt("multiplier", dies, "x2");
		m.playerDiesRewarded = Btn("OnDoubleCoinRewardedButtonPressed", dies, "Claim", m.OnDoubleCoinRewardedButtonPressed, "playerDiesRewarded");
		var shadow2 = Img("shadow", m.playerDiesRewarded.transform);
		m.playerDiesNoads = Panel("playerDiesNoads", dies, false);
		Btn("Continue", dies, "Continue", g.Continue, "continue_button");
		// All four lists and arrays are paired by index: 0 belongs to EndGameCanvas, 1 to
		// PlayerDiesInstantCanvas.
		m.endGameCoinEarnedTexts = new List<Text> { earned1, earned2 };
		m.endGameRewardedMultiplierText = new List<Text> { multi1, multi2 };
		m.rewardedButtonMainImages = new[] { m.endGameRewarded.GetComponent<Image>(), m.playerDiesRewarded.GetComponent<Image>() };
		m.rewardedButtonShadowImages = new[] { shadow1, shadow2 };

		// ---- revive ----
		m.reviveCanvas = Canvas("ReviveCanvas");
		m.revivePanel = Panel("revivePanel", m.reviveCanvas.transform);
		var rv = m.revivePanel.transform;
		Txt("revive_title", rv, "Revive?");
		m.reviveFiller = Img("reviveFiller", rv);
		m.reviveWatchLaterButton = Btn("OnReviveButtonPressed", rv, "Revive", m.OnReviveButtonPressed, "reviveWatchLaterButton").gameObject;
		m.reviveNoadsButton = Btn("OnReviveButtonPressedNoAds", rv, "Revive", m.OnReviveButtonPressedNoAds, "reviveNoadsButton").gameObject;
		Btn("OnCloseReviveButtonPressed", rv, "No thanks", m.OnCloseReviveButtonPressed);

		// ---- promo ----
		m.promoCanvas = Canvas("PromoCanvas");
		var promo = m.promoCanvas.transform;
		m.promoRenderer = Obj("promoRenderer", promo);
		m.promoText = Txt("promoText", promo, "");
		Btn("OnPromoButtonPressed", promo, "Become VIP", m.OnPromoButtonPressed);
		Btn("OnPromoRestoreButtonPressed", promo, "Restore", m.OnPromoRestoreButtonPressed);
		Btn("ClosePromoCanvas", promo, "Close", m.ClosePromoCanvas);
		// Deactivated only after its buttons are registered, so `press` finds them but reports
		// them hidden until the canvas is opened.
		m.promoCanvas.gameObject.SetActive(false);
		m.promoRenderer.SetActive(false);

		// ---- tournament ----
		m.tournamentCanvas = Canvas("TournamentCanvas");
		var tour = m.tournamentCanvas.transform;
		Txt("tournament_title", tour, "Tournament");
		Btn("OnTournamentPlayButtonPressed", tour, "Play", m.OnTournamentPlayButtonPressed);
		// The collect button is also handed to TournamentManager.
		tm.tournamentCollectBonusButton = Btn("OnTournamentCollectButtonPressed", tour, "Collect", m.OnTournamentCollectButtonPressed);
		Btn("OnTournamentRewardPassButton", tour, "Pass (Ad)", m.OnTournamentRewardPassButton);
		Btn("OnTournamentNoAdsRewardButton", tour, "Pass", m.OnTournamentNoAdsRewardButton);
		Btn("CloseTournamentCanvas", tour, "Close", m.CloseTournamentCanvas);
		// Nested under the tournament canvas, so it is a section there rather than a UI root.
		m.tournamentRewardPopUp = Canvas("tournamentRewardPopUp", tour);
		m.tournamentRewardCoinText = Txt("tournamentRewardCoinText", m.tournamentRewardPopUp.transform, "");
		Btn("OnTournamentPopUpOkButtonPressed", m.tournamentRewardPopUp.transform, "OK", m.OnTournamentPopUpOkButtonPressed);

		// ---- rate us, disqualify ----
		m.rateUsCanvas = Canvas("RateUsCanvas");
		m.rateUsPoPUp = Panel("rateUsPoPUp", m.rateUsCanvas.transform);
		Txt("rate_title", m.rateUsPoPUp.transform, "Enjoying the game?");
		Btn("OnRateUsButtonPressed", m.rateUsPoPUp.transform, "Rate", m.OnRateUsButtonPressed);
		Btn("CloseRateUsPanel", m.rateUsPoPUp.transform, "Later", m.CloseRateUsPanel);
		m.disqualifyCanvas = Canvas("DisqualifyCanvas");
		Txt("disqualify_title", m.disqualifyCanvas.transform, "Disqualified");
		// The third button registered under OnNoAdsButtonPressed.
		m.disqualifyNoads = Btn("OnNoAdsButtonPressed", m.disqualifyCanvas.transform, "No Ads", m.OnNoAdsButtonPressed, "disqualifyNoads").gameObject;
		Btn("CloseDisqualifyPanel", m.disqualifyCanvas.transform, "Close", m.CloseDisqualifyPanel);
	}

	// A coin buy button; its label is also one of store2CoinText, so it needs an Image two levels up.
	static Button BuyButton(MenuManager m, Transform holder, string name)
	{
		return Btn("OnBuySkinButtonPressed", holder, "Buy", m.OnBuySkinButtonPressed, name);
	}

	static GameObject CellPrefab()
	{
		var root = Obj("Cell");
		// The Image goes on the root with the Button, as on buttons made by Btn.
		root.AddComponent<Image>();
		var button = root.AddComponent<Button>();
		var cell = root.AddComponent<Cell>();
		cell.icon = Img("icon", root.transform);
		cell.lockObject = Img("lock", root.transform).gameObject;
		cell.selectedIndicator = Img("selected", root.transform).gameObject;
		// Children in order: icon, lock, selected, new. Show reads the last three by reference to
		// print a cell's flags.
		cell.usedDisplay = Txt("new", root.transform, "NEW").gameObject;
		// Wired directly, not through Btn, so cells are not in the button registry. They are
		// reached with `cell N`, which goes through Click with the same hidden and interactable
		// checks.
		button.onClick.AddListener(cell.OnSpinnerButtonPressed);
		return Prefab(root);
	}
}
