/*
 * Exercises the game's gold, experience and purchase code through small scenes built in each test:
 * a slot machine, character stats, skill upgrades, shop items, ammo buying, restore spots, and a
 * few UI and world components. Helpers at the top build the objects, read the shared gold balance
 * and answer the one open `DialogWindow` by its accept or discard button. Most tests follow the
 * same order: seed gold or XP, build the scene, run at least one frame so start-up code runs, then
 * click and check gold, texts, saved prefs, analytics events or quest results.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

/// <summary>
/// Casino, character stats, skill points, shop and ammo, restore spots and small parts.
/// </summary>
public class EconomyTests : EngineTest
{
	CasinoController controller;
	CasinoUI ui;
	GameObject panel, showButton, play, plus, minus, close;

	/// <summary>
	/// Reads the shared balance that the casino, skill purchases and shop charge and pay.
	/// </summary>
	static int Gold { get { return AchievementsManager.CurrentGold; } }

	static GameObject Btn (GameObject parent, string name, UnityAction call)
	{
		var go = Child (parent, name);
		go.AddComponent<Button> ().onClick.AddListener (call);
		return go;
	}

	/// <summary>
	/// Null when no dialog is open, which tests use to check that a dialog has closed.
	/// </summary>
	static DialogWindow Dialog { get { return Object.FindObjectOfType<DialogWindow> (); } }

	static string DialogText { get { return Dialog.GetComponentInChildren<Text> ().text; } }

	/// <summary>
	/// Null when no notification object exists, so tests can check that a notice has gone.
	/// </summary>
	static string Notice {
		get {
			var n = Object.FindObjectOfType<UINotification> ();
			return n == null ? null : n.GetComponentInChildren<Text> ().text;
		}
	}

	/// <summary>
	/// Runs one frame after the click so the dialog's callbacks and its removal take effect before
	/// the caller asserts.
	/// </summary>
	static void Answer (bool accept)
	{
		Engine.Click (Dialog.transform.Find (accept ? "AcceptButton" : "DiscardButton").gameObject);
		Engine.Frame ();
	}

	/// <summary>
	/// With `body` false only the parameters component is added, for tests that need stored values
	/// but no physics, health or character movement.
	/// </summary>
	static CharParameters_Kostil Player (bool body = true)
	{
		var go = new GameObject ("Player");
		go.tag = "Player";
		if (body) {
			go.AddComponent<CapsuleCollider> ();
			go.AddComponent<Rigidbody> ().useGravity = false;
			go.AddComponent<Animator> ();
			go.AddComponent<CharLife> ();
			go.AddComponent<GTAThirdPersonCharacter> ();
		}
		return go.AddComponent<CharParameters_Kostil> ();
	}

	/// <summary>
	/// A slot machine of one barrel per symbol given, every cell of a barrel showing that symbol, so the centre row is
	/// known whatever the spin.
	/// </summary>
	void Casino (params int[] symbols)
	{
		// A `SoundPlayer` is added to the scene so sounds from the casino, such as the error clip,
		// reach an `AudioSource` the tests can inspect.
		var root = new GameObject ("Casino");
		new GameObject ("Sound").AddComponent<SoundPlayer> ();
		controller = root.AddComponent<CasinoController> ();
		panel = Child (root, "Panel");
		// The panel starts hidden, and the Show button sits on the root outside the panel, so
		// opening goes through the controller.
		panel.SetActive (false);
		controller.casinoPanel = panel.AddComponent<RectTransform> ();
		ui = panel.AddComponent<CasinoUI> ();
		ui.rateText = Child (panel, "Rate").AddComponent<Text> ();
		ui.moneyText = Child (panel, "Money").AddComponent<Text> ();
		ui.wonText = Child (panel, "Won").AddComponent<Text> ();
		play = Btn (panel, "Play", ui.PlayButton_OnClick);
		ui.playButton = play.GetComponent<Button> ();
		plus = Btn (panel, "Plus", ui.PlusButton_OnClick);
		minus = Btn (panel, "Minus", ui.MinusButton_OnClick);
		close = Btn (panel, "Close", ui.CloseButton_OnClick);
		showButton = Btn (root, "Show", controller.Show);
		// Each barrel gets five cells named after its symbol, so every visible cell shows the same
		// symbol.
		for (int b = 0; b < symbols.Length; b++) {
			var barrel = Child (panel, "Barrel" + b);
			barrel.AddComponent<RectTransform> ();
			barrel.AddComponent<Barrel> ().cellSize = 100;
			for (int i = 0; i < 5; i++)
				Child (barrel, "" + symbols [b]).AddComponent<Image> ().gameObject.AddComponent<BarrelElement> ();
		}
	}

	/// <summary>
	/// One frame after the click lets the controller show the panel and pause time before the test
	/// reads the texts.
	/// </summary>
	void Open ()
	{
		Engine.Click (showButton);
		Engine.Frame ();
	}

	// Casino
	[Fact]
	public void Casino_BetSpinPayAdDoubleAndQuest ()
	{
		// Worked path: 1000 gold and a bet of 100 gives 900, five equal symbols pay 2000 for 2900,
		// and accepting the rewarded-video offer pays another 2000 for 4900, which meets the
		// quest's `wonCount` of 2000.
		AchievementsManager.AddGold (1000);
		Casino (7, 7, 7, 7, 7);
		new GameObject ("Quest").AddComponent<CasinoQuest> ().wonCount = 2000;
		bool? passed = null;
		GTAQuestSystem.OnQuestCompleted += s => passed = s;

		Open ();
		// Opening shows the current gold and pauses the game with `Time.timeScale` 0.
		Assert.Equal ("1000", ui.moneyText.text);
		Assert.Equal (0, Time.timeScale);
		// The rate moves by 25 from its default of 100, and `minus` returns it to 100 before the
		// spin.
		Engine.Click (plus);
		Assert.Equal ("125", ui.rateText.text);
		Engine.Click (minus);
		Assert.Equal ("100", ui.rateText.text);

		// The bet is taken as soon as the spin starts, before any result, so `wonText` shows the
		// loss of -100.
		Engine.Click (play);
		Assert.Equal (900, Gold);
		Assert.Equal ("-100", ui.wonText.text);
		// Close is ignored while the reels are still spinning.
		Engine.Click (close);
		Assert.True (panel.activeSelf);

		// After eight seconds the reels must have stopped: one more frame leaves the cell where it
		// was.
		Engine.Run (8);
		var cell = Object.FindObjectOfType<BarrelElement> ().transform;
		float stopped = cell.localPosition.y;
		Engine.Frame ();
		Assert.Equal (stopped, cell.localPosition.y);
		Assert.Equal (2900, Gold);
		Assert.Equal ("2000", ui.wonText.text);
		Assert.Equal ("You win money: 2000", Notice);
		// The quest is not decided by the base win alone, only after the doubling offer is
		// answered.
		Assert.Null (passed);

		Answer (true);
		Assert.Equal (4900, Gold);
		Assert.True (passed);
		Assert.Null (Dialog);
		Assert.Contains ("CasinoStartSpinButton", Engine.AnalyticsEvents);
		Assert.Contains ("CasinoRewardedVideo", Engine.AnalyticsEvents);

		// Once idle, Close hides the panel and restores normal time.
		Engine.Click (close);
		Assert.False (panel.activeSelf);
		Assert.Equal (1, Time.timeScale);
	}

	/// <summary>
	/// Each case starts with 100 gold, bets the default 100, and declines every offer dialog, so
	/// the final gold equals the base payout. Equal centre symbols are paid per group: one pair
	/// pays 150, two pairs pay 300 (150 + 150), three of a kind pays 200, four pays 500 and five
	/// pays 2000.
	/// </summary>
	[Theory]
	[InlineData (new[] { 1, 2, 3, 4, 5 }, 0)]
	[InlineData (new[] { 1, 1, 2, 3, 4 }, 150)]
	[InlineData (new[] { 1, 1, 2, 2, 3 }, 300)]
	[InlineData (new[] { 1, 1, 1, 2, 3 }, 200)]
	[InlineData (new[] { 1, 1, 1, 1, 2 }, 500)]
	[InlineData (new[] { 1, 1, 1, 1, 1 }, 2000)]
	public void Casino_PaysEachGroupOfEqualCentreSymbols (int[] symbols, int gold)
	{
		AchievementsManager.AddGold (100);
		Casino (symbols);
		Open ();
		Engine.Click (play);
		Engine.Run (8);
		// Declining repeats until no dialog is left, in case a win opens more than one.
		while (Dialog != null)
			Answer (false);
		Assert.Equal (gold, Gold);
	}

	[Fact]
	public void Casino_BetAboveGoldIsRefusedAndLeavingFailsTheQuest ()
	{
		// With 50 gold the default bet of 100 cannot be placed, so the spin is refused and no gold
		// moves.
		AchievementsManager.AddGold (50);
		Casino (1, 1, 1, 1, 1);
		new GameObject ("Quest").AddComponent<CasinoQuest> ().wonCount = 100;
		// Disabled quests must not report, so exactly one completion is counted when the panel is
		// closed.
		new GameObject ("Disabled").AddComponent<CasinoQuest> ().enabled = false;
		bool? passed = null;
		int ended = 0;
		GTAQuestSystem.OnQuestCompleted += s => { passed = s; ended++; };
		controller.errorSound = new AudioClip ();
		Open ();
		Engine.Click (play);
		Engine.Run (8);
		Assert.Equal (50, Gold);
		Engine.Click (close);
		Assert.False (passed);
		Assert.Equal (1, ended);
		// The refused spin plays the controller's `errorSound`, and no start-spin analytics event
		// is sent.
		Assert.Same (controller.errorSound, Object.FindObjectOfType<AudioSource> ().lastPlayedClip);
		Assert.DoesNotContain ("CasinoStartSpinButton", Engine.AnalyticsEvents);
	}

	/// <summary>
	/// Two clicks from the start rate: 490 goes up to 515, and the second click is refused because
	/// 515 is already past the upper limit. Likewise 60 goes down to 35 and stays there.
	/// </summary>
	[Theory]
	[InlineData (490, true, "515")]
	[InlineData (60, false, "35")]
	public void Casino_RateStepsBy25UntilPastItsLimit (int start, bool up, string rate)
	{
		Casino (1, 2, 3, 4, 5);
		controller.startRate = start;
		Open ();
		Engine.Click (up ? plus : minus);
		Engine.Click (up ? plus : minus);
		Assert.Equal (rate, ui.rateText.text);
	}

	[Fact]
	public void Casino_BonusOncePerDay ()
	{
		// The bonus pays 500 once per calendar day; a second click on the same day pays nothing.
		Casino (1, 2, 3, 4, 5);
		Open ();
		var bonus = Btn (panel, "Bonus", controller.GetBonus);
		Engine.Click (bonus);
		Engine.Click (bonus);
		Assert.Equal (500, Gold);
		// Moving the saved `BonusDate` back one day makes the next click pay again, for 1000 in
		// total.
		PlayerPrefs.SetString ("BonusDate", System.DateTime.Now.AddDays (-1).ToString ("yyyy-MM-dd"));
		Engine.Click (bonus);
		Assert.Equal (1000, Gold);
	}

	// Character stats
	[Fact]
	public void CharParameters_LoadApplySaveAndOKey ()
	{
		// Stats are read from prefs keys ending in "WhiteMan". A saved speed of 9 gives an
		// animation multiplier of 1 + √2, strength 4 passes straight through, missing stamina
		// defaults to 1, and health 2 gives a `MaxHealth` of 200.
		PlayerPrefs.SetFloat ("max_speedWhiteMan", 9);
		PlayerPrefs.SetFloat ("max_strangthWhiteMan", 4);
		PlayerPrefs.SetFloat ("max_healthWhiteMan", 2);
		PlayerPrefs.SetInt ("inventarKnifeWhiteMan", 1);
		var chp = Player ();
		Engine.Frame ();
		Assert.Equal (1 + Mathf.Sqrt (2), chp.tpc.m_AnimSpeedMultiplier);
		Assert.Equal (4, chp.tpc.strangthParam);
		Assert.Equal (1, chp.tpc.staminaParam);
		Assert.Equal (200, chp.clf.MaxHealth);
		Assert.Equal (1, chp.InventarKnife);

		// Setting a stat applies it to the character at once. Speed 3 gives a multiplier of 2, and
		// raising health to 3 also refills current health from 20 to 300.
		chp.Max_speed = 3;
		Assert.Equal (2, chp.tpc.m_AnimSpeedMultiplier);
		chp.Max_stamina = 2;
		Assert.Equal (2, chp.tpc.staminaMaxParam);
		chp.clf.currentHealth = 20;
		chp.Max_health = 3;
		Assert.Equal (300, chp.clf.currentHealth);

		// Pressing O grants experience: the first press gives 500 after two frames. The second
		// press reaches level 1, which grants 2 points.
		Engine.PressKey (KeyCode.O);
		Engine.Frame ();
		Engine.Frame ();
		Assert.Equal (500, chp.Expirence);
		Engine.PressKey (KeyCode.O);
		Engine.Frame ();
		Assert.Equal (1, chp.Level);
		Assert.Equal (2, chp.ExpirencePoints);
		// The save is forced so that a new player object loads the raised values.
		chp.ForceToSave ();

		Object.DestroyImmediate (chp.gameObject);
		var again = Player ();
		Assert.Equal (2, again.ExpirencePoints);
		Assert.Equal (300, again.clf.MaxHealth);
		Assert.Equal (2, again.tpc.staminaParam);
		Assert.Equal (2, again.tpc.staminaMaxParam);
		// 1000 more experience reaches another level, so the reloaded player has 4 points. The
		// destroyed object's own field still holds 2.
		again.AddExp (1000);
		Assert.Equal (4, again.ExpirencePoints);
		Assert.Equal (2, chp.ExpirencePoints);
	}

	/// <summary>
	/// Each level reached grants 2 points, and the total is saved: 999 XP reaches no level, 900 +
	/// 100 reaches one, and 2500 from zero reaches two.
	/// </summary>
	[Theory]
	[InlineData (0, 999, 0)]
	[InlineData (900, 100, 2)]
	[InlineData (0, 2500, 4)]
	public void CharParameters_TwoPointsForEachLevelReached (int xp, int add, int points)
	{
		AchievementsManager.AddXP (xp);
		var chp = Player (false);
		chp.AddExp (add);
		Assert.Equal (points, chp.ExpirencePoints);
		Assert.Equal (points, PlayerPrefs.GetInt ("expirencePointsWhiteMan"));
	}

	// Skill points
	static BuySkillPoint Skill ()
	{
		// The plus and minus children exist before the component is added, and one frame runs its
		// start-up code.
		var go = new GameObject ("Skill");
		Child (go, "ButtonPlus");
		Child (go, "ButtonMinus");
		var buy = go.AddComponent<BuySkillPoint> ();
		Engine.Frame ();
		return buy;
	}

	/// <summary>
	/// Prices asked per current point: 300 at 0, 336 at 2 and 414 at 3.
	/// </summary>
	[Theory]
	[InlineData (0, 300, true)]
	[InlineData (2, 336, true)]
	[InlineData (3, 414, false)]
	public void BuySkillPoint_DialogPriceThenPaidUpgrade (int point, int price, bool accept)
	{
		AchievementsManager.AddGold (1000);
		int paidAt = -1;
		bool discarded = false;
		// `paidAt` records gold inside the accept callback, which shows the price is taken before
		// that callback runs. Declining calls the discard callback and takes nothing.
		Assert.True (Skill ().Buy (point, () => paidAt = Gold, () => discarded = true));
		Assert.Equal ("Upgrade this skill for " + price + " gold?", DialogText);
		Answer (accept);
		Assert.Equal (accept ? 1000 - price : -1, paidAt);
		Assert.Equal (!accept, discarded);
		Assert.Equal (accept ? 1000 - price : 1000, Gold);
	}

	[Fact]
	public void BuySkillPoint_GoldCheckedOnAcceptShowsNotice ()
	{
		AchievementsManager.AddGold (1000);
		bool accepted = false, discarded = false;
		// Gold is checked when the player accepts, not when the dialog opens. Dropping to 100 gold
		// in between turns the accept into a discard with a "Not enough gold" notice, and nothing
		// is charged.
		Skill ().Buy (2, () => accepted = true, () => discarded = true);
		AchievementsManager.RemoveGold (900);
		Answer (true);
		Assert.False (accepted);
		Assert.True (discarded);
		Assert.Equal (100, Gold);
		Assert.Equal ("Not enough gold", Notice);

		// The notice disappears within 3.1 seconds even while `Time.timeScale` is 0.
		Time.timeScale = 0;
		Engine.Run (3.1f);
		Assert.Null (Notice);
	}

	/// <summary>
	/// `CheckLevel` returns true when the player's level is too low for the given point, and then
	/// shows a notice naming the required level. For example, point 2 needs more than 1000 XP, and
	/// 2000 is enough.
	/// </summary>
	[Theory]
	[InlineData (2, 1000, "Reach level 3 to upgrade this skill")]
	[InlineData (2, 2000, null)]
	[InlineData (5, 3000, "Reach level 5 to upgrade this skill")]
	[InlineData (7, 9000, null)]
	[InlineData (10, 16000, "Reach level 18 to upgrade this skill")]
	[InlineData (4, 0, null)]
	public void LimitSkillPoints_BlocksBelowTheLevel (int point, int xp, string message)
	{
		AchievementsManager.AddXP (xp);
		Assert.Equal (message != null, LimitSkillPointsOnLevelTable.CheckLevel (point));
		Engine.Frame ();
		Assert.Equal (message, Notice);
	}

	// Shop and ammo
	static GameObject ShopItem (GameObject shop, string tovar)
	{
		var item = Child (shop, tovar);
		item.AddComponent<Image> ();
		item.AddComponent<Button> ();
		item.AddComponent<ShopBuyKnife> ().tovarName = tovar;
		return item;
	}

	[Fact]
	public void Shop_BuysKnifeOnceAndCloses ()
	{
		// The knife costs 100: 150 becomes 50. The second click buys nothing because the knife is
		// already owned, and its image is hidden.
		AchievementsManager.AddGold (150);
		var chp = Player (false);
		var shop = new GameObject ("Shop");
		var knife = ShopItem (shop, "knife");
		var label = Child (shop, "Count").AddComponent<Text> ();
		label.gameObject.AddComponent<CurKnifeCount> ();
		var closer = new GameObject ("Closer").AddComponent<CloseMagazeBtn> ();
		closer.magaz = shop.transform;
		var closeButton = Btn (closer.gameObject, "Close", closer.ClickBtn);
		// One frame lets the count label read the current stock, which is 0 before any purchase.
		Engine.Frame ();
		Assert.Equal ("0", label.text);

		Engine.Click (knife);
		Engine.Click (knife);
		Engine.Frame ();
		Assert.Equal (50, Gold);
		Assert.Equal (1, chp.InventarKnife);
		Assert.Equal (1, PlayerPrefs.GetInt ("inventarKnifeWhiteMan"));
		Assert.False (knife.GetComponent<Image> ().enabled);
		Assert.Equal ("1", label.text);

		// The closer hides the `Transform` it was given as `magaz`.
		Engine.Click (closeButton);
		Assert.False (shop.activeSelf);
	}

	[Theory]
	[InlineData ("ammo_gun_10", "gun", "20")]
	[InlineData ("ammo_rpg_rocket", "rpg", "2")]
	[InlineData ("aid", "aid", "2")]
	public void Shop_ConsumablesUntilGoldRunsShort (string tovar, string type, string count)
	{
		// 250 gold covers two purchases at 100 each. The item stays visible after the first, is
		// hidden after the second because 50 is left, and the third click changes nothing. The
		// count label shows stock for its `type`, for example 2 × 10 = 20 gun ammo.
		AchievementsManager.AddGold (250);
		Player (false);
		var item = ShopItem (new GameObject ("Shop"), tovar);
		var label = Child (item, "Count").AddComponent<Text> ();
		label.gameObject.AddComponent<CurKnifeCount> ().type = type;
		Engine.Frame ();
		Engine.Click (item);
		Assert.True (item.GetComponent<Image> ().enabled);
		Engine.Click (item);
		Assert.False (item.GetComponent<Image> ().enabled);
		Engine.Click (item);
		Engine.Frame ();
		Assert.Equal (50, Gold);
		Assert.Equal (count, label.text);
	}

	/// <summary>
	/// Items already owned start disabled: a shotgun count of 1, or armour at 100. Armour at 99 can
	/// still be bought.
	/// </summary>
	[Theory]
	[InlineData ("shotgun", "inventarShotgunWhiteMan", 1, false)]
	[InlineData ("ammo_armor", "inventarArmorWhiteMan", 100, false)]
	[InlineData ("ammo_armor", "inventarArmorWhiteMan", 99, true)]
	public void Shop_OwnedItemsCannotBeBought (string tovar, string key, int owned, bool buyable)
	{
		AchievementsManager.AddGold (1000);
		PlayerPrefs.SetInt (key, owned);
		Player (false);
		var item = ShopItem (new GameObject ("Shop"), tovar);
		Engine.Frame ();
		Assert.Equal (buyable, item.GetComponent<Button> ().enabled);
		Assert.Equal (buyable, item.GetComponent<Image> ().enabled);
	}

	[Fact]
	public void Patrons_HundredAmmoForHundredBalance ()
	{
		// A new game: nothing saved, the balance at its initial value.
		typeof (Balance).TypeInitializer.Invoke (null, null);
		// `Balance` starts at 1000. Each click on Buy spends 100 for 100 shotgun ammo, so ten
		// clicks use the whole balance and the eleventh is refused, leaving 0 balance and 1000
		// ammo.
		var chp = Player (false);
		var hud = new GameObject ("Hud");
		var balance = Child (hud, "Balance").AddComponent<Text> ();
		balance.gameObject.AddComponent<Balance> ();
		var patrons = Child (hud, "Patrons").AddComponent<Text> ();
		patrons.gameObject.AddComponent<PatronsText> ();
		var buy = Btn (hud, "Buy", hud.AddComponent<BayPatrons> ().OnClick);
		Engine.Frame ();
		Assert.Equal ("1000", balance.text);

		for (int i = 0; i < 11; i++)
			Engine.Click (buy);
		// Running 0.6 seconds gives the balance and ammo texts time to refresh, and the balance is
		// saved under "balance".
		Engine.Run (0.6f);
		Assert.Equal ("0", balance.text);
		Assert.Equal (0, PlayerPrefs.GetInt ("balance"));
		Assert.Equal (1000, chp.InventarPatronsShotgun);
		Assert.Equal ("1000", patrons.text);
	}

	[Fact]
	public void ShowAdsByBtn_ThousandAfterTheVideo ()
	{
		// Clicking pays 1000 money after the video and hides the button's parent offer.
		var chp = Player (false);
		var offer = new GameObject ("Offer");
		var button = Child (offer, "Watch");
		button.AddComponent<Button> ();
		button.AddComponent<ShowAdsByBtn> ();
		Engine.Frame ();
		Engine.Click (button);
		Assert.Equal (1000, chp.Money);
		Assert.False (offer.activeSelf);
	}

	// Restore spots
	static T Spot<T> (string message) where T : Component
	{
		// The trigger sits 20 units from the origin, where the player starts, so the player is
		// outside it until `Walk` moves them in.
		var spot = new GameObject ("Spot");
		spot.transform.position = new Vector3 (20, 0, 0);
		spot.AddComponent<BoxCollider> ().isTrigger = true;
		T trigger = spot.AddComponent<T> ();
		// `Set` is given the component, the name `_messageWithAds` and the message, which is the
		// question the dialog later shows.
		Set (trigger, "_messageWithAds", message);
		Engine.Frame ();
		return trigger;
	}

	static void Walk (Component who, Vector3 to)
	{
		who.transform.position = to;
		Engine.Frame ();
	}

	[Fact]
	public void RestoreSpot_AcceptRestoresHealthAndCompletesEateryJob ()
	{
		// Accepting restores health from 20 to 100, completes the eatery job's quest and sends the
		// "OpenHotdog" analytics event.
		var chp = Player ();
		var spot = Spot<RestoreParametersTrigger> ("Eat a hot dog?");
		Set (spot, "_restoreHealth", true);
		var job = new GameObject ("Eatery");
		job.AddComponent<EateryJob> ();
		job.AddComponent<BaseQuest> ();
		bool? passed = null;
		GTAQuestSystem.OnQuestCompleted += s => passed = s;
		chp.clf.currentHealth = 20;

		Walk (chp, spot.transform.position);
		Assert.Equal ("Eat a hot dog?", DialogText);
		Answer (true);
		Assert.Equal (100, chp.clf.currentHealth);
		Assert.True (passed);
		Assert.Contains ("OpenHotdog", Engine.AnalyticsEvents);
	}

	[Fact]
	public void RestoreSpot_CancelRestoresNothingAndStillCoolsDown ()
	{
		var chp = Player ();
		var spot = Spot<RestoreParametersTrigger> ("Eat a hot dog?");
		Set (spot, "_restoreHealth", true);
		chp.clf.currentHealth = 20;

		// Declining restores nothing but still starts the cooldown: re-entering at once opens no
		// dialog, while re-entering after 30 seconds opens it again.
		Walk (chp, spot.transform.position);
		Answer (false);
		Assert.Equal (20, chp.clf.currentHealth);
		Walk (chp, Vector3.zero);
		Walk (chp, spot.transform.position);
		Assert.Null (Dialog);

		Walk (chp, Vector3.zero);
		Engine.Run (30);
		Walk (chp, spot.transform.position);
		Assert.NotNull (Dialog);
	}

	[Fact]
	public void Cinema_OnlyThePlayerGetsStaminaAndCinimaJob ()
	{
		// An NPC without the "Player" tag opens no dialog. When the player accepts, stamina is
		// refilled from 0 to its maximum and the cinema job's quest passes.
		var chp = Player ();
		var cinema = Spot<CinimaTrigger> ("Watch a film?");
		var job = new GameObject ("Cinema");
		job.AddComponent<CinimaJob> ();
		job.AddComponent<BaseQuest> ();
		bool? passed = null;
		GTAQuestSystem.OnQuestCompleted += s => passed = s;
		var npc = new GameObject ("Npc");
		npc.AddComponent<CapsuleCollider> ();
		npc.AddComponent<Rigidbody> ().useGravity = false;

		Walk (npc.transform, cinema.transform.position);
		Assert.Null (Dialog);
		chp.tpc.staminaParam = 0;
		Walk (chp, cinema.transform.position);
		Answer (true);
		Assert.Equal (chp.tpc.staminaMaxParam, chp.tpc.staminaParam);
		Assert.True (passed);
	}

	[Theory]
	[InlineData (true)]
	[InlineData (false)]
	public void CinemaMessage_YesRestoresAfterVideo (bool yes)
	{
		var chp = Player ();
		Engine.Frame ();
		chp.clf.currentHealth = 10;
		var go = new GameObject ("UICinimaMessage");
		var message = go.AddComponent<UICinimaMessage> ();
		message.restoreHealth = true;
		message.questionText = Child (go, "Question").AddComponent<Text> ();
		int viewed = 0;
		message.OnViewCinima.AddListener (() => viewed++);
		var button = yes ? Btn (go, "Yes", message.OnClickYes) : Btn (go, "No", message.OnClickExit);

		// `Setup` appends "..." to the question and pauses the game.
		message.Setup ("Loading");
		Assert.Equal ("Loading...", message.questionText.text);
		Assert.Equal (0, Time.timeScale);
		// Either button resumes time and destroys the message. Only Yes restores health from 10 to
		// 100 and fires `OnViewCinima` once.
		Engine.Click (button);
		Engine.Frame ();
		Assert.Equal (1, Time.timeScale);
		Assert.True (go == null);
		Assert.Equal (yes ? 100 : 10, chp.clf.currentHealth);
		Assert.Equal (yes ? 1 : 0, viewed);
	}

	// Small parts
	[Fact]
	public void Backlight_FlashesOnLevelUpUntilStopped ()
	{
		var go = new GameObject ("CharPanel");
		var image = go.AddComponent<Image> ();
		image.color = new Color (1, 1, 1, 0);
		var backlight = go.AddComponent<BacklightCharacterPanel> ();
		backlight.charPanel = image;
		// The first 500 gold does not level up, so the panel stays transparent. The second click
		// reaches a level, sending "LevelUp" and starting the flash.
		var add = Btn (go, "Add", backlight.Add500Gold);
		Engine.Frame ();
		Engine.Click (add);
		Engine.Frame ();
		Assert.Equal (0, image.color.a);

		Engine.Click (add);
		Assert.Contains ("LevelUp", Engine.AnalyticsEvents);
		float top = 0;
		// Over 20 frames the alpha reaches 1 but does not stay there, which shows it pulses.
		// `StopLevelUp` sets it back to 0.
		for (int i = 0; i < 20; i++) {
			Engine.Frame ();
			top = Mathf.Max (top, image.color.a);
		}
		Assert.Equal (1, top);
		Assert.True (image.color.a < 1);
		backlight.StopLevelUp ();
		Engine.Frame ();
		Assert.Equal (0, image.color.a);
	}

	[Fact]
	public void Fade_HoldsThenFadesAway ()
	{
		var go = new GameObject ("Fade");
		var image = Child (go, "Image").AddComponent<Image> ();
		go.AddComponent<Fade> ().startColor = Color.black;
		// The image is held fully opaque for just under 3 seconds, is mostly faded 0.6 seconds
		// later, and the object is destroyed by about 4.5 seconds.
		Engine.Run (2.9f);
		Assert.Equal (1, image.color.a);
		Engine.Run (0.6f);
		Assert.True (image.color.a < 0.6f);
		Engine.Run (1);
		Assert.True (go == null);
	}

	[Fact]
	public void SoundPlayer_ScalesByGameVolume ()
	{
		var player = new GameObject ("Sound").AddComponent<SoundPlayer> ();
		Engine.Frame ();
		var clip = new AudioClip ();
		player.Play (clip);
		// The played volume is the requested volume times `MSound.volume`: 0.5 × 0.8 = 0.4, for
		// both `Play` and `PlayAtPoint`.
		Assert.Equal (1, player.GetComponent<AudioSource> ().lastPlayedVolume);
		MSound.volume = 0.8f;
		player.Play (clip, 0.5f);
		Assert.Equal (0.4f, player.GetComponent<AudioSource> ().lastPlayedVolume, 4);
		player.PlayAtPoint (clip, 0.5f, Vector3.one);
		Assert.Equal (0.4f, AudioSource.lastClipAtPointVolume, 4);
	}

	[Theory]
	[InlineData (true)]
	[InlineData (false)]
	public void RateButton_AcceptOpensTheAppPage (bool accept)
	{
		// Only accepting opens a URL, and it opens `AppInfo.Instance.AppUrl` exactly once. Either
		// answer closes the dialog.
		var rate = new GameObject ("Rate");
		rate.AddComponent<RateButton> ();
		Engine.Click (rate);
		Assert.Equal ("Did you like our app?", DialogText);
		Answer (accept);
		Assert.Equal (accept ? new[] { AppInfo.Instance.AppUrl } : new string[0], Engine.OpenedUrls);
		Assert.Null (Dialog);
	}

	[Fact]
	public void Gidrant_BrokenJointSpraysAndFarOneSleeps ()
	{
		var cam = new GameObject ("Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera> ();
		var gidrant = new GameObject ("Gidrant");
		var model = Child (gidrant, "Model");
		var body = model.AddComponent<Rigidbody> ();
		// A force of 1000 exceeds the joint's `breakForce` of 100. Once the joint breaks, the hose
		// turns on and the model is destroyed about 5 seconds later.
		model.AddComponent<FixedJoint> ().breakForce = 100;
		var hose = Child (gidrant, "Hose");
		hose.AddComponent<ParticleSystem> ();
		hose.SetActive (false);
		gidrant.AddComponent<GidrantLife> ();
		Engine.Frame ();

		body.AddForce (Vector3.up * 1000);
		Engine.Run (0.1f);
		Assert.True (hose.activeSelf);
		Engine.Run (5.1f);
		Assert.True (model == null);

		// At 100 units from the camera the hydrant deactivates itself within about a second, and
		// moving it back reactivates it.
		gidrant.transform.position = new Vector3 (100, 0, 0);
		Engine.Run (1.1f);
		Assert.False (gidrant.activeSelf);
		gidrant.transform.position = Vector3.zero;
		Engine.Run (1.1f);
		Assert.True (gidrant.activeSelf);
	}
}
