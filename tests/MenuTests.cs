/*
 * Tests for the main menu, level grids, game menu and NPC talks, driven through the Engine test
 * host. The constructor clears the menu classes' statics and registers scene builders that read
 * this class's fields when a scene loads, so each test sets those fields first and then calls
 * StartMenu or StartLevel. Buttons get persistent listeners, so Engine.Click runs the real handler
 * methods. The talk tests build their own camera rig, player and NPC trigger on top of a game
 * scene.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Main menu, level grids and loading progress, game menu, talking with an NPC.
/// </summary>
public class MenuTests : EngineTest
{
    /// <summary>
    /// Read by BuildMenu and BuildGame only when a scene loads, so a test must set them before
    /// StartMenu or StartLevel. The default of 3 levels matches the three level scenes registered
    /// below.
    /// </summary>
    bool login, oldGrid, oneScene;
    int levelsCount = 3, addReplays;
    /// <summary>
    /// Kept so the talk tests can use Assert.Same to check which controller the player's animator
    /// holds during and after a talk.
    /// </summary>
    RuntimeAnimatorController talkAnim, standardAnim;

    /// <summary>
    /// Runs after the base constructor's reset. Every settable static of the three menu classes is
    /// cleared: value types get their default through Activator.CreateInstance (0, false), and
    /// reference types get null. Constants and readonly fields are skipped.
    /// </summary>
    public MenuTests()
    {
        // A fresh run of the game starts with these statics unset.
        foreach (var t in new[] { typeof(MainMenu), typeof(LevelsManager), typeof(GameMenu) })
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly)
                    f.SetValue(null, f.FieldType.IsValueType ? System.Activator.CreateInstance(f.FieldType) : null);
        // The builders are lambdas over this instance, so they read the field values as they are
        // at load time, not at registration. The SOLDEDEX scene holds only a bare object, which is
        // enough to check that its scene loaded.
        Engine.RegisterScene("Menu", () => BuildMenu());
        foreach (var s in new[] { "Level1", "Level2", "Level3" })
            Engine.RegisterScene(s, () => BuildGame());
        Engine.RegisterScene("SOLDEDEX", () => new GameObject("Soldedex"));
    }

    static string Scene => SceneManager.GetActiveScene().name;
    static GameObject Find(string name) => GameObject.Find(name);

    /// <summary>
    /// The returned child lets callers keep the object itself, as shopButton does, or take its
    /// Button, as exitButton does.
    /// </summary>
    static GameObject Btn(GameObject parent, string name, UnityAction call)
    {
        var go = Child(parent, name);
        Engine.AddPersistentListener(go.AddComponent<Button>().onClick, call);
        return go;
    }


    /// <summary>
    /// One frame runs after the key goes down, so code that reads input in Update acts on the key
    /// before the next assertion.
    /// </summary>
    static void Press(KeyCode key)
    {
        Engine.PressKey(key);
        Engine.Frame();
    }

    /// <summary>
    /// The prefab is built under an inactive root, so no Awake or Start runs on it. The private
    /// fields are set by reflection: stars gets the three child images Star0 to Star2, and each
    /// sprite field gets the Resources sprite of the same name. Tests can then read sprite.name,
    /// such as "fill" or "lockImage", to see the state the component chose.
    /// </summary>
    static T LevelPrefab<T>() where T : Component
    {
        var root = new GameObject("PrefabRoot");
        root.SetActive(false);
        var b = Child(root, "Button");
        b.AddComponent<Image>();
        var stars = Enumerable.Range(0, 3).Select(i => Child(b, "Star" + i).AddComponent<Image>()).ToArray();
        Child(b, "Label").AddComponent<Text>();
        T c = b.AddComponent<T>();
        Set(c, "stars", stars);
        foreach (var s in new[] { "unlockImage", "lockImage", "empty", "fill" })
            Set(c, s, Resources.Load<Sprite>(s));
        Engine.MakePrefab(b);
        return c;
    }

    /// <summary>
    /// Notify and Confirm sit under the init panel. The loading panel's only Text starts as
    /// "Loading..." so a test can see it change to a percentage.
    /// </summary>
    MainMenu BuildMenu()
    {
        var go = new GameObject("MainMenu");
        go.AddComponent<Canvas>();
        var m = go.AddComponent<MainMenu>();
        m.login = login;
        m.initPanel = Child(go, "Init"); m.mainPanel = Child(go, "Main"); m.settingsPanel = Child(go, "SettingsPanel");
        m.levelsPanel = Child(go, "Levels"); m.exitPanel = Child(go, "ExitPanel"); m.loadingPanel = Child(go, "LoadingPanel");
        m.socialPanel = Child(go, "Social"); m.emailPanel = Child(go, "EmailPanel");
        m.notify = Child(m.initPanel, "Notify").AddComponent<Text>();
        m.confirmButton = Child(m.initPanel, "Confirm");
        Child(m.loadingPanel, "Progress").AddComponent<Text>().text = "Loading...";
        m.shopButton = Btn(m.mainPanel, "Shop", m.ShopButton_OnClick);
        Btn(m.mainPanel, "Play", m.PlayButton);
        Btn(m.mainPanel, "Settings", m.SettingsButton);
        Btn(m.mainPanel, "Collection", m.CollectionButton_OnClick);
        Btn(m.mainPanel, "SOLDEDEX", m.SOLDEDEXButton_OnClick);
        m.exitButton = Btn(m.exitPanel, "Quit", m.ExitButton).GetComponent<Button>();
        Btn(m.socialPanel, "EmailButton", m.EmailButton_OnClick);
        m.emailInputField = Child(m.emailPanel, "Field").AddComponent<InputField>();
        Btn(m.emailPanel, "ConfirmEmail", m.ConfirmEmailButton_OnClick);
        m.followUsButton = Child(go, "Follow").AddComponent<OpenURL>();
        m.moreAppsButton = Child(go, "MoreApps").AddComponent<OpenURL>();

        // LevelsManager lives on its own object outside the menu canvas, and its grid container
        // sits under the levels panel.
        var lm = new GameObject("LevelsManager").AddComponent<LevelsManager>();
        lm.hasLevels = lm.useStars = true;
        lm.levelsCount = levelsCount;
        lm.onlyOneLvlsScene = oneScene;
        lm.container = Child(m.levelsPanel, "Grid");
        lm.customLevelsGrid = !oldGrid;
        // oldGrid selects the Level prefab with customLevelsGrid off. Otherwise LevelsUI builds
        // LevelButton copies into the same container.
        if (oldGrid)
            lm.buttonPrefab = LevelPrefab<Level>();
        else
        {
            var ui = m.levelsPanel.AddComponent<LevelsUI>();
            ui.buttonPrefab = LevelPrefab<LevelButton>();
            ui.container = lm.container;
        }

        // The shop window starts inactive. CloseMagazeBtn gets the window's transform, and its
        // click is wired like the other buttons.
        var shop = Child(go, "ShopWindow");
        go.AddComponent<ShopUI>().window = shop;
        var close = Child(shop, "CloseShop").AddComponent<CloseMagazeBtn>();
        close.magaz = shop.transform;
        Engine.AddPersistentListener(close.gameObject.AddComponent<Button>().onClick, close.ClickBtn);
        shop.SetActive(false);
        go.AddComponent<CollectionUI>().window = Child(go, "CollectionWindow");
        go.GetComponent<CollectionUI>().window.SetActive(false);
        return m;
    }

    /// <summary>
    /// The revive buttons start inactive. The replay test checks that a loss with addReplays above
    /// 0 turns both of them on.
    /// </summary>
    GameMenu BuildGame()
    {
        var go = new GameObject("GameMenu");
        go.AddComponent<Canvas>();
        var g = go.AddComponent<GameMenu>();
        g.addReplaysAmount = addReplays;
        g.gamePanel = Child(go, "Game"); g.pausePanel = Child(go, "Pause"); g.endPanel = Child(go, "End");
        g.userPanel = Child(go, "User"); g.loadingPanel = Child(go, "Loading");
        g.replayRequestPanel = Child(go, "ReplayRequest"); g.replayDonePanel = Child(go, "ReplayDone");
        g.FacebookLoginButton = Child(g.replayRequestPanel, "FB");
        g.RewardedVideoButton = Child(g.replayRequestPanel, "RV");
        g.FacebookLoginButton.SetActive(false);
        g.RewardedVideoButton.SetActive(false);
        g.finalLabel = Child(g.endPanel, "Final").AddComponent<Text>();
        Btn(g.endPanel, "Next", g.OnNextLevel);
        Btn(g.endPanel, "Restart", g.OnRestart);
        return g;
    }

    /// <summary>
    /// LoadScene takes effect on the next frame, and that frame also runs the Menu builder, so
    /// MainMenu.Instance is read only afterwards.
    /// </summary>
    static MainMenu StartMenu()
    {
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        return MainMenu.Instance;
    }

    /// <summary>
    /// The level index is zero-based: StartLevel(2) opens scene Level3. Going through the menu
    /// first creates the LevelsManager, and one second of run time lets the load finish.
    /// </summary>
    static GameMenu StartLevel(int level)
    {
        StartMenu();
        LevelsManager.LoadGameLevel(level);
        Engine.Run(1f);
        return GameMenu.Instance;
    }

    /// <summary>
    /// The extra frame lets the grid be built after Play switches the state.
    /// </summary>
    static void OpenLevels()
    {
        Engine.Click(Find("Play"));
        Engine.Frame();
    }

    // Main menu

    [Fact]
    public void PlayShowsTheSavedGridAndAnUnlockedLevelLoadsWithProgress()
    {
        // Status index 1 is the second level, so level3 stays locked. Progress (0, 2) gives the
        // first level two stars, which shows as fill, fill, empty.
        LevelsManager.SetStatus(1, true);
        LevelsManager.SetProgress(0, 2);
        var m = StartMenu();
        Assert.Equal(MainMenu.State.Menu, m.state);

        OpenLevels();
        Assert.Equal(MainMenu.State.Levels, m.state);
        var first = Find("level1").GetComponent<LevelButton>();
        Assert.Equal("1", first.GetComponentInChildren<Text>().text);
        Assert.Equal(new[] { "fill", "fill", "empty" }, first.stars.Select(s => s.sprite.name));
        var third = Find("level3").GetComponent<LevelButton>();
        Assert.Equal("lockImage", third.GetComponent<Image>().sprite.name);
        Assert.False(third.GetComponentInChildren<Text>().enabled);
        // Clicking a locked level leaves the menu in the Levels state.
        Engine.Click(third.gameObject);
        Assert.Equal(MainMenu.State.Levels, m.state);

        // The loading panel shows at once, and after one frame its text reads "Loading N%". After
        // a second, scene Level2 is active and CurrentLevel holds its zero-based index 1.
        Engine.Click(Find("level2"));
        Assert.True(m.loadingPanel.activeSelf);
        var progress = m.loadingPanel.GetComponentInChildren<Text>();
        Engine.Frame();
        Assert.Matches("^Loading [0-9]+%$", progress.text);
        Engine.Run(1f);
        Assert.Equal("Level2", Scene);
        Assert.Equal(1, LevelsManager.CurrentLevel);
    }

    [Fact]
    public void LevelsInfoGridCountsFromOneWithSavedStatusAndStars()
    {
        // This is the Level-component grid. Labels still count from 1, and three stars of progress
        // on index 1 fill all three images.
        oldGrid = true;
        LevelsManager.SetStatus(1, true);
        LevelsManager.SetProgress(1, 3);
        StartMenu();
        OpenLevels();
        var levels = new[] { "level1", "level2", "level3" }.Select(n => Find(n).GetComponent<Level>()).ToArray();
        Assert.Equal(new[] { true, true, false }, levels.Select(l => l.unlocked));
        Assert.Equal("2", levels[1].GetComponentInChildren<Text>().text);
        Assert.Equal(new[] { "fill", "fill", "fill" }, levels[1].stars.Select(s => s.sprite.name));
        Assert.Equal("lockImage", levels[2].GetComponent<Image>().sprite.name);
        Engine.Click(levels[1].gameObject);
        Engine.Run(1f);
        Assert.Equal("Level2", Scene);
    }

    [Fact]
    public void MoreLevelsThanScenesAreCutToTheBuild()
    {
        // Nine levels is more than the registered scenes can hold, so the manager logs the quoted
        // error and LevelsCount reads 4.
        levelsCount = 9;
        StartMenu();
        Assert.Contains("ERROR: 'LevelsCount > Application.levelCount + 1'", Engine.Logs);
        Assert.Equal(4, LevelsManager.LevelsCount);
    }

    [Fact]
    public void OneSceneModeLoadsLevel1AndKeepsTheLevelNumber()
    {
        // In one-scene mode every level opens scene Level1. CurrentLevel keeps the zero-based 2,
        // and GetCurrentLevel returns the one-based 3.
        oneScene = true;
        LevelsManager.SetStatus(2, true);
        StartMenu();
        OpenLevels();
        Engine.Click(Find("level3"));
        Engine.Run(1f);
        Assert.Equal("Level1", Scene);
        Assert.Equal(2, LevelsManager.CurrentLevel);
        Assert.Equal(3, LevelsManager.GetCurrentLevel());
    }

    [Fact]
    public void BackAndEscapeWalkTheMenuStates()
    {
        // Escape steps from settings back to the menu, and from the menu to the exit prompt.
        // ExitButton asks the app to quit, and a further Escape leaves the prompt for the menu.
        var m = StartMenu();
        Engine.Click(Find("Settings"));
        Assert.True(m.settingsPanel.activeSelf);
        Press(KeyCode.Escape);
        Assert.Equal(MainMenu.State.Menu, m.state);
        Press(KeyCode.Escape);
        Assert.Equal(MainMenu.State.Exit, m.state);
        m.ExitButton();
        Assert.True(Engine.QuitRequested);
        Press(KeyCode.Escape);
        Assert.Equal(MainMenu.State.Menu, m.state);
    }

    [Fact]
    public void SocialPanelShowsOncePerRunAndArmsTheNextInterstitial()
    {
        // The second StartMenu in the same test skips the social panel. The statics that remember
        // this are cleared only by the constructor, and leaving the panel stores ShowDiscardADS =
        // 1.
        login = true;
        var m = StartMenu();
        Assert.Equal(MainMenu.State.Social, m.state);
        Press(KeyCode.Escape);
        Assert.Equal(MainMenu.State.Menu, m.state);
        Assert.Equal(1, PlayerPrefs.GetInt("ShowDiscardADS", 0));
        Assert.Equal(MainMenu.State.Menu, StartMenu().state);
    }

    [Fact]
    public void ARegisteredUserSkipsTheSocialPanel()
    {
        login = true;
        // Once a user is registered, the login flow goes straight to the menu.
        AppUsers.Instance.LoginEmailAndRegisterUser("a@b.com", null, null);
        Assert.Equal(MainMenu.State.Menu, StartMenu().state);
    }

    /// <summary>
    /// The invalid cases are a domain without a dot, a space in the name and an empty string. A
    /// valid address closes the email panel, registers the user and leaves the text as typed. An
    /// invalid one keeps the Email state and replaces the field text with the error message.
    /// </summary>
    [Theory]
    [InlineData("player@mail.com", true)]
    [InlineData("player@mail", false)]
    [InlineData("player mail@x.com", false)]
    [InlineData("", false)]
    public void EmailIsCheckedBeforeRegistration(string email, bool valid)
    {
        login = true;
        var m = StartMenu();
        Engine.Click(Find("EmailButton"));
        m.emailInputField.text = email;
        Engine.Click(Find("ConfirmEmail"));
        Assert.Equal(valid ? MainMenu.State.Menu : MainMenu.State.Email, m.state);
        Assert.Equal(valid, AppUsers.IsRegistered);
        Assert.Equal(valid ? email : "Invalid e-mail...", m.emailInputField.text);
    }

    [Fact]
    public void ShopCollectionAndSoldedexButtons()
    {
        // GameObject.Find returns only active objects, so finding ShopWindow after the click shows
        // that Shop opened it.
        var m = StartMenu();
        Assert.True(m.shopButton.activeSelf);
        Engine.Click(Find("Shop"));
        var shop = Find("ShopWindow");
        Assert.NotNull(shop);
        Engine.Click(Find("CloseShop"));
        Assert.False(shop.activeSelf);
        Engine.Click(Find("Collection"));
        Assert.NotNull(Find("CollectionWindow"));
        Engine.Click(Find("SOLDEDEX"));
        Engine.Run(1f);
        Assert.Equal("SOLDEDEX", Scene);
    }

    // Game menu

    [Fact]
    public void WinUnlocksTheNextLevelAwardsAndShowsTheEndPanelAfterTheDelay()
    {
        // OnEnd is called twice, yet gold and XP show a single award, so a second end call grants
        // nothing. The win unlocks status index 1.
        var g = StartLevel(0);
        g.OnEnd(true, 100, 1500);
        g.OnEnd(true, 100, 1500);
        Assert.True(LevelsManager.GetStatus(1));
        Assert.Equal(100, AchievementsManager.CurrentGold);
        Assert.Equal(1500, AchievementsManager.CurrentXP);
        // The end panel stays hidden until endDelay has passed. Then it replaces the game panel
        // and time stops at scale 0.
        Engine.Run(g.endDelay - 0.5f);
        Assert.False(g.endPanel.activeSelf);
        Engine.Run(1f);
        Assert.True(g.endPanel.activeSelf && !g.gamePanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // A loss reported after the win leaves the gold unchanged.
        g.OnEnd(false, 500);
        Assert.Equal(100, AchievementsManager.CurrentGold);

        Engine.Click(Find("Next"));
        Engine.Run(1f);
        Assert.Equal("Level2", Scene);
        Assert.Equal(1, LevelsManager.CurrentLevel);
    }

    [Fact]
    public void OnTheLastLevelNextStaysAndRestartReloadsIt()
    {
        // On the last level, Next keeps the same GameMenu instance, so no scene loads. Restart
        // reloads Level3 with a new instance and the same level index.
        var g = StartLevel(2);
        Assert.True(g.IsLastLevel);
        g.OnEnd(true);
        Engine.Run(g.endDelay + 0.5f);
        Engine.Click(Find("Next"));
        Engine.Run(1f);
        Assert.Same(g, GameMenu.Instance);
        Engine.Click(Find("Restart"));
        Engine.Run(1f);
        Assert.NotSame(g, GameMenu.Instance);
        Assert.Equal("Level3", Scene);
        Assert.Equal(2, LevelsManager.CurrentLevel);
    }

    [Fact]
    public void EscapePausesResumesSkipsTheReviveOfferAndLeavesForTheMenu()
    {
        // With one replay allowed, a loss opens the replay request with both revive buttons shown
        // instead of ending the level.
        addReplays = 1;
        var g = StartLevel(0);
        Press(KeyCode.Escape);
        Assert.Equal(GameMenu.State.Pause, g.state);
        Assert.Equal(0f, Time.timeScale);
        Press(KeyCode.Escape);
        Assert.Equal(GameMenu.State.Normal, g.state);
        Assert.Equal(1f, Time.timeScale);
        g.OnEnd(false);
        Engine.Run(g.endDelay + 0.5f);
        Assert.Equal(GameMenu.State.ReplayRequest, g.state);
        Assert.True(g.FacebookLoginButton.activeSelf && g.RewardedVideoButton.activeSelf);
        // Escape declines the offer and moves to Complete. A second Escape starts loading the menu
        // scene.
        Press(KeyCode.Escape);
        Assert.Equal(GameMenu.State.Complete, g.state);
        Press(KeyCode.Escape);
        Assert.Equal(GameMenu.State.Loading, g.state);
        Engine.Run(1f);
        Assert.Equal("Menu", Scene);
    }

    /// <summary>
    /// In debug, F3 ends the level with 1000 gold and XP and unlocks the next level. F5 shows the
    /// end panel with no award or unlock. Without debug, F3 does nothing.
    /// </summary>
    [Theory]
    [InlineData(true, KeyCode.F3, 1000)]
    [InlineData(true, KeyCode.F5, 0)]
    [InlineData(false, KeyCode.F3, 0)]
    public void DebugKeysEndTheLevelOnlyInDebug(bool debug, KeyCode key, int award)
    {
        var g = StartLevel(0);
        g.debug = debug;
        Press(key);
        Engine.Run(g.endDelay + 0.5f);
        Assert.Equal(award, AchievementsManager.CurrentGold);
        Assert.Equal(award, AchievementsManager.CurrentXP);
        Assert.Equal(award > 0, LevelsManager.GetStatus(1));
        Assert.Equal(debug, g.endPanel.activeSelf);
    }

    // Talking with an NPC

    TalkingWithNPC BuildTalk(string playerTag, int steps, bool destroyAfterEnd, out GameObject player)
    {
        // BuildGame supplies the GameMenu whose canvas the talk hides. The camera sits under Rig
        // so the tests can see it detach and return, and the player starts at z = 20, outside the
        // trigger.
        BuildGame();
        var cam = Child(new GameObject("Rig"), "Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        player = new GameObject("Player") { tag = playerTag };
        player.transform.position = new Vector3(0, 0, 20);
        player.AddComponent<CapsuleCollider>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<Animator>();
        var actor = new GameObject("Actor");
        actor.transform.position = new Vector3(2, 0, 0);
        actor.AddComponent<Rigidbody>();
        var npc = new GameObject("NPC");
        // The unit box trigger at the origin, scaled by 3, spans ±1.5 on each axis. Moving the
        // player to the NPC's position enters it, and z = 20, 40 or -20 stays outside.
        npc.transform.localScale = new Vector3(3, 3, 3);
        npc.AddComponent<BoxCollider>().isTrigger = true;
        var t = npc.AddComponent<TalkingWithNPC>();
        Set(t, "_actors", new List<Animator> { actor.AddComponent<Animator>() });
        Set(t, "_talkingAnimator", talkAnim = new RuntimeAnimatorController());
        Set(t, "_standartAnimator", standardAnim = new RuntimeAnimatorController());
        Set(t, "destroyAfterEnd", destroyAfterEnd);
        var messages = new[] { "talk number one", "bye" };
        for (int i = 0; i < steps; i++)
            t.Steps.Add(new TalkingWithNPC.TalkingStep { message = messages[i], actorIsPlayer = i == 1 });
        // One frame runs Start on the new components before any test moves the player.
        Engine.Frame();
        return t;
    }

    [Fact]
    public void PlayerInTheTriggerTalksStepByStepAndTheEndRestoresTheScene()
    {
        GameObject player;
        var t = BuildTalk("Player", 2, true, out player);
        var anim = player.GetComponent<Animator>();
        // Entering the trigger detaches the camera, places it, hides the game canvas, gives the
        // player the talking controller and makes its body kinematic.
        player.transform.position = t.transform.position;
        Engine.Frame();
        var ui = Object.FindObjectOfType<TalkingUI>();
        Assert.NotNull(ui);
        Assert.Null(Camera.main.transform.parent);
        Assert.Equal(new Vector3(3, 1.5f, 2), Camera.main.transform.position);
        Assert.False(GameMenu.Instance.GetComponent<Canvas>().enabled);
        Assert.Same(talkAnim, anim.runtimeAnimatorController);
        Assert.True(player.GetComponent<Rigidbody>().isKinematic);

        var text = ui.GetComponentInChildren<Text>();
        // After 0.35 s only the opening letters of the first message are checked. After the first
        // Next and 2 s, the second message is shown whole.
        Engine.Run(0.35f);
        Assert.StartsWith("ta", text.text);
        var next = ui.transform.Find("Next").gameObject;
        Engine.Click(next);
        Engine.Run(2f);
        Assert.Equal("bye", text.text);

        // Next on the last step closes the UI and restores the camera, canvas, controller and
        // physics. destroyAfterEnd removes the NPC, which Unity's overloaded == reports as null.
        Engine.Click(next);
        Engine.Frame();
        Assert.Null(Object.FindObjectOfType<TalkingUI>());
        Assert.Equal("Rig", Camera.main.transform.parent.name);
        Assert.True(GameMenu.Instance.GetComponent<Canvas>().enabled);
        Assert.Equal(Vector3.zero, Camera.main.transform.localPosition);
        Assert.Same(standardAnim, anim.runtimeAnimatorController);
        Assert.False(player.GetComponent<Rigidbody>().isKinematic);
        Assert.True(t == null);
    }

    [Fact]
    public void EachEntryTalksWithTheNpcEnteredFromTheFirstStep()
    {
        GameObject player;
        var first = BuildTalk("Player", 2, false, out player);
        // The copy at z = -20 keeps its steps. Because destroyAfterEnd is false, it survives each
        // talk and can be entered again.
        var t = Object.Instantiate(first, new Vector3(0, 0, -20), Quaternion.identity);
        for (int talk = 0; talk < 2; talk++)
        {
            // Each pass starts at the first message, and two Next clicks end the talk. Moving the
            // player to z = 40 leaves the trigger, so the next pass is a new entry.
            player.transform.position = t.transform.position;
            Engine.Frame();
            var ui = Object.FindObjectOfType<TalkingUI>();
            Engine.Run(0.35f);
            Assert.StartsWith("ta", ui.GetComponentInChildren<Text>().text);
            Engine.Click(ui.transform.Find("Next").gameObject);
            Engine.Click(ui.transform.Find("Next").gameObject);
            Engine.Frame();
            Assert.Null(Object.FindObjectOfType<TalkingUI>());
            player.transform.position = new Vector3(0, 0, 40);
            Engine.Frame();
        }
    }

    [Theory]
    [InlineData("Player", 0)]
    [InlineData("Untagged", 2)]
    public void OnlyThePlayerStartsATalkThatHasSteps(string tag, int steps)
    {
        GameObject player;
        // A tagged player with no steps, or two steps with an untagged player: neither opens the
        // talk UI nor moves the camera off Rig.
        var t = BuildTalk(tag, steps, false, out player);
        player.transform.position = t.transform.position;
        Engine.Frame();
        Assert.Null(Object.FindObjectOfType<TalkingUI>());
        Assert.Equal("Rig", Camera.main.transform.parent.name);
    }
}
