/*
 * Builds each scene in code. Every top-level object made through Go starts inactive and is queued
 * in roots, while children are parented under it. Components are added and their fields and button
 * listeners wired, and Wake then activates the roots, so every component wakes with its references
 * already set. BuildMenu and BuildLevel1 each clear Panels first, because it is static and
 * outlives a scene, and each ends with Wake. Panel, Btn, Txt, Window and Link are the shared
 * builders they call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// The two scenes of the build, made of the game's own classes as the engine's scene files hold them. Every
/// object of a scene is made and wired while inactive, then the scene wakes, as when a scene file is read.
/// </summary>
static class Scenes
{
	/// <summary>The panels of the current scene, for the console's status line.</summary>
	public static readonly List<GameObject> Panels = new List<GameObject>();
	/// <summary>
	/// Top-level objects of the scene being built, held inactive until Wake, which empties the list
	/// so the next build starts with none.
	/// </summary>
	static readonly List<GameObject> roots = new List<GameObject>();

	static GameObject Go(string name, GameObject parent = null)
	{
		// A root is deactivated before anything is added to it, so components added to it or its
		// children do not wake yet. A child is not queued, because it wakes with its root, and
		// passing false keeps its local position rather than its world one.
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		else { go.SetActive(false); roots.Add(go); }
		return go;
	}

	static void Wake()
	{
		// Roots activate in creation order, so in the menu LevelsManager's component wakes before
		// the Canvas's components.
		foreach (GameObject go in roots) go.SetActive(true);
		roots.Clear();
	}

	static GameObject Panel(string name, GameObject parent)
	{
		GameObject go = Go(name, parent);
		go.AddComponent<RectTransform>();
		// Deactivating the panel itself keeps it hidden after Wake activates its root, until code
		// shows it.
		go.SetActive(false);
		Panels.Add(go);
		return go;
	}

	static Button Btn(string name, GameObject parent, UnityAction onClick)
	{
		GameObject go = Go(name, parent);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		// A null listener lets the caller hook up a component added to the button afterwards, as
		// Window, Link and the shop do.
		if (onClick != null) button.onClick.AddListener(onClick);
		return button;
	}

	static Text Txt(string name, GameObject parent, string text)
	{
		Text t = Go(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>A hidden window with a close button (CloseMagazeBtn).</summary>
	static GameObject Window(string name, GameObject parent, string closeName)
	{
		GameObject window = Panel(name, parent);
		Button close = Btn(closeName, window, null);
		// The listener is added only once the component exists, because ClickBtn must be bound to
		// this instance; magaz points it at the window it belongs to.
		CloseMagazeBtn closer = close.gameObject.AddComponent<CloseMagazeBtn>();
		closer.magaz = window.transform;
		close.onClick.AddListener(closer.ClickBtn);
		return window;
	}

	static OpenURL Link(string name, GameObject parent)
	{
		Button button = Btn(name, parent, null);
		// OpenURL's OnClick becomes the button's only listener.
		OpenURL link = button.gameObject.AddComponent<OpenURL>();
		button.onClick.AddListener(link.OnClick);
		return link;
	}

	public static void BuildMenu()
	{
		Panels.Clear();
		// Created first, so it is the first root to wake.
		LevelsManager levels = Go("LevelsManager").AddComponent<LevelsManager>();
		levels.hasLevels = true;
		levels.levelsCount = 1;
		levels.customLevelsGrid = true;

		GameObject canvas = Go("Canvas");
		canvas.AddComponent<Canvas>();
		MainMenu m = canvas.AddComponent<MainMenu>();
		m.initPanel = Panel("initPanel", canvas);
		m.notify = Txt("Notify", m.initPanel, "");
		// The init panel's Confirm button runs the same handler as every Back button.
		m.confirmButton = Btn("Confirm", m.initPanel, m.BackButton).gameObject;

		m.mainPanel = Panel("mainPanel", canvas);
		Btn("Play", m.mainPanel, m.PlayButton);
		Btn("Levels", m.mainPanel, m.LevelsButton);
		Btn("Settings", m.mainPanel, m.SettingsButton);
		m.shopButton = Btn("Shop", m.mainPanel, m.ShopButton_OnClick).gameObject;
		Btn("Collection", m.mainPanel, m.CollectionButton_OnClick);
		m.soldedexButton = Btn("SOLDEDEX", m.mainPanel, m.SOLDEDEXButton_OnClick).gameObject;
		m.exitButton = Btn("Exit", m.mainPanel, m.ExitButton);
		m.followUsButton = Link("FollowUs", m.mainPanel);
		m.moreAppsButton = Link("MoreApps", m.mainPanel);

		m.settingsPanel = Panel("settingsPanel", canvas);
		Btn("Back", m.settingsPanel, m.BackButton);

		m.levelsPanel = Panel("levelsPanel", canvas);
		Btn("Back", m.levelsPanel, m.BackButton);
		LevelsUI grid = m.levelsPanel.AddComponent<LevelsUI>();
		grid.container = Go("Grid", m.levelsPanel);
		grid.buttonPrefab = LevelButtonPrefab();

		m.exitPanel = Panel("exitPanel", canvas);
		Btn("Quit", m.exitPanel, m.ExitButton);
		Btn("Back", m.exitPanel, m.BackButton);

		m.loadingPanel = Panel("loadingPanel", canvas);
		Txt("Progress", m.loadingPanel, "Loading...");

		m.socialPanel = Panel("socialPanel", canvas);
		m.facebookButtonH = Btn("FacebookH", m.socialPanel, m.FBButton_OnClick).gameObject;
		m.facebookButtonV = Btn("FacebookV", m.socialPanel, m.FBButton_OnClick).gameObject;
		Btn("Email", m.socialPanel, m.EmailButton_OnClick);
		Btn("Back", m.socialPanel, m.BackButton);

		m.emailPanel = Panel("emailPanel", canvas);
		m.emailInputField = Go("EmailInput", m.emailPanel).AddComponent<InputField>();
		Btn("ConfirmEmail", m.emailPanel, m.ConfirmEmailButton_OnClick);
		Btn("Back", m.emailPanel, m.BackButton);

		// Both components sit on the canvas rather than on their hidden windows, so their Awake
		// runs at Wake while the windows stay hidden.
		canvas.AddComponent<ShopUI>().window = Window("ShopWindow", canvas, "CloseShop");
		canvas.AddComponent<CollectionUI>().window = Window("CollectionWindow", canvas, "CloseCollection");
		Wake();
	}

	/// <summary>The grid's button asset: Button, Image and a Text label.</summary>
	static LevelButton LevelButtonPrefab()
	{
		// The inactive holder keeps the button's components from waking. Being a child, the button
		// is never queued in roots, so Wake leaves it alone.
		var holder = new GameObject("Prefabs");
		holder.SetActive(false);
		GameObject go = Go("LevelButton", holder);
		go.AddComponent<Image>();
		LevelButton button = go.AddComponent<LevelButton>();
		Txt("Label", go, "");
		Engine.MakePrefab(go);
		Object.DestroyImmediate(holder);
		return button;
	}

	public static void BuildLevel1()
	{
		Panels.Clear();
		GameObject ground = Go("Terrain");
		// A unit box centred at y -0.5 and scaled to 200 by 1 by 200 spans y -1 to 0, so the
		// ground's top is at 0 and the player placed at y 1 starts above it.
		ground.transform.position = new Vector3(0, -0.5f, 0);
		ground.transform.localScale = new Vector3(200, 1, 200);
		ground.AddComponent<BoxCollider>();

		GameObject player = Go("Player");
		player.tag = "Player";
		player.transform.position = new Vector3(0, 1, 0);
		Rigidbody body = player.AddComponent<Rigidbody>();
		player.AddComponent<CapsuleCollider>();
		player.AddComponent<Animator>();
		player.AddComponent<CharLife>();
		player.AddComponent<GTAThirdPersonCharacter>();
		player.AddComponent<GTAThirdPersonUserControl>();
		player.AddComponent<CharParameters_Kostil>();
		player.AddComponent<CarDetecting>();

		GameObject cam = Go("Main Camera");
		// This tag is what Camera.main looks for.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 1.5f, -2);
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraFollowChar>().target = body;
		// It starts disabled while CameraFollowChar follows the player's Rigidbody.
		cam.AddComponent<RCC_Camera>().enabled = false;

		GameObject events = Go("EventMasters");
		events.AddComponent<NPCEventMaster>();
		events.AddComponent<TrafficEventMaster>();
		Go("SoundPlayer").AddComponent<SoundPlayer>();

		GameObject canvas = Go("Canvas");
		canvas.AddComponent<Canvas>();
		GameMenu gm = canvas.AddComponent<GameMenu>();
		gm.addReplaysAmount = 1;
		CasinoController casino = canvas.AddComponent<CasinoController>();
		ShopUI shopUI = canvas.AddComponent<ShopUI>();
		GTAUIManager ui = canvas.AddComponent<GTAUIManager>();
		canvas.AddComponent<CarEnterBtn_Kostil>();

		gm.gamePanel = Panel("gamePanel", canvas);
		Btn("Pause", gm.gamePanel, gm.OnPause);
		Btn("Casino", gm.gamePanel, casino.Show);
		Btn("ShopButton", gm.gamePanel, ShopUI.Show);
		// No listener here: GTAUIManager.Awake adds OnCarEnterBtn to this button when the scene
		// wakes.
		ui.carEnterBtn = Btn("CarEnter", gm.gamePanel, null);
		ui.charControllerPanel = Go("CharControls", gm.gamePanel);
		ui.carControllerPanel = Go("CarControls", gm.gamePanel);
		// Only the character controls show at start, which matches UseCharControllerPanel being
		// true.
		ui.carControllerPanel.SetActive(false);

		gm.userPanel = Panel("userPanel", canvas);
		Txt("Balance", gm.userPanel, "").gameObject.AddComponent<Balance>();
		Txt("PatronsText", gm.userPanel, "").gameObject.AddComponent<PatronsText>();
		Txt("CurKnifeCount", gm.userPanel, "").gameObject.AddComponent<CurKnifeCount>();

		gm.pausePanel = Panel("pausePanel", canvas);
		Btn("Back", gm.pausePanel, gm.OnBack);
		Btn("Restart", gm.pausePanel, gm.OnRestart);
		Btn("Menu", gm.pausePanel, gm.OnMenu);

		gm.endPanel = Panel("endPanel", canvas);
		gm.finalLabel = Txt("FinalLabel", gm.endPanel, "");
		Btn("Next", gm.endPanel, gm.OnNextLevel);
		Btn("Restart", gm.endPanel, gm.OnRestart);
		Btn("Menu", gm.endPanel, gm.OnMenu);

		gm.replayRequestPanel = Panel("replayRequestPanel", canvas);
		gm.FacebookLoginButton = Btn("Facebook", gm.replayRequestPanel, gm.FBButton_OnClick).gameObject;
		gm.RewardedVideoButton = Btn("Revive", gm.replayRequestPanel, gm.RVButton_OnClick).gameObject;
		Btn("Back", gm.replayRequestPanel, gm.OnBack);

		gm.replayDonePanel = Panel("replayDonePanel", canvas);
		Btn("Continue", gm.replayDonePanel, gm.OnBack);

		gm.loadingPanel = Panel("loadingPanel", canvas);
		Txt("Progress", gm.loadingPanel, "Loading...");

		GameObject panel = Panel("casinoPanel", canvas);
		// Panel gave this object a RectTransform, so the cast holds.
		casino.casinoPanel = (RectTransform)panel.transform;
		CasinoUI cui = panel.AddComponent<CasinoUI>();
		// The text shows casino.startRate as it is at build time, which is the field's initial
		// value.
		cui.rateText = Txt("Rate", panel, casino.startRate.ToString());
		cui.moneyText = Txt("Money", panel, "");
		cui.wonText = Txt("Won", panel, "");
		cui.playButton = Btn("Spin", panel, cui.PlayButton_OnClick);
		Btn("Plus", panel, cui.PlusButton_OnClick);
		Btn("Minus", panel, cui.MinusButton_OnClick);
		Btn("Close", panel, cui.CloseButton_OnClick);
		Btn("Bonus", panel, casino.GetBonus);
		// The payout reads five centre symbols: five barrels of five symbols named 1..5.
		for (int b = 1; b <= 5; b++)
		{
			GameObject barrel = Go("Barrel" + b, panel);
			barrel.AddComponent<RectTransform>();
			Barrel strip = barrel.AddComponent<Barrel>();
			strip.cellSize = 100;
			strip.offset = 10;
			for (int e = 1; e <= 5; e++)
			{
				// Elements are named 1 to 5, and each barrel holds all five.
				GameObject element = Go(e.ToString(), barrel);
				element.AddComponent<Image>();
				element.AddComponent<BarrelElement>();
			}
		}

		GameObject shop = Window("shopPanel", canvas, "CloseShop");
		shopUI.window = shop;
		// Each entry makes one ShopBuyKnife button; for example BuyGun gets tovarName gun and
		// price 300.
		foreach (var (name, item, price) in new[] { ("BuyKnife", "knife", 100), ("BuyGun", "gun", 300),
			("BuyShotgun", "shotgun", 500), ("BuyPistolAmmo", "ammo_gun_10", 50), ("BuyAid", "aid", 100) })
		{
			ShopBuyKnife buy = Btn(name, shop, null).gameObject.AddComponent<ShopBuyKnife>();
			buy.tovarName = item;
			buy.price = price;
		}
		Button ammo = Btn("BuyAmmo", shop, null);
		// The BayPatrons component is added on the spot, and its OnClick is bound as the button's
		// listener.
		ammo.onClick.AddListener(ammo.gameObject.AddComponent<BayPatrons>().OnClick);
		// ShowAdsByBtn is added with no listener wired here.
		Btn("WatchAd", shop, null).gameObject.AddComponent<ShowAdsByBtn>();
		Wake();
	}
}
