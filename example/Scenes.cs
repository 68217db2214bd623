/*
 * Builds every scene in code and registers it with the engine. Register fills Engine.scenes in
 * build-index order and hands Engine.Build a routine that makes the ball prefabs. Each scene
 * builder starts from Common, which adds the camera and the backgrounds. Menu then adds the
 * persistent service object, the shared canvas, the leaderboard table and the menu panels. Game
 * adds the court colliders, a shooter and either the single-player or the match controller. Small
 * helpers create named objects under a parent and attach components, tags, colliders and labels,
 * so the fields that the scene scripts read are already wired.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The five scenes as the editor's scene files hold them (objects, components, the fields the scripts
/// use, blank placeholders for art) and the ball prefabs of Resources "Balls/ball_N".
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Clearing first lets Register run again without doubling the list.
        Engine.scenes.Clear();
        // List position is the build index: Menu 0, Arcade 1, Time 2, Distance 3, Match 4.
        // ControllerSingleplayer picks the best-score field by this index.
        Engine.scenes.Add(("Menu", Menu));
        // The three single-player modes share one layout; only the build index tells them apart.
        Engine.scenes.Add(("Arcade", () => Game(false)));
        Engine.scenes.Add(("Time", () => Game(false)));
        Engine.scenes.Add(("Distance", () => Game(false)));
        Engine.scenes.Add(("Match", () => Game(true)));
        Engine.Build(() => {
            // There are three prefabs, ball_1 to ball_3. Shooter loads ball_(currentBallID + 1),
            // so currentBallID must stay in 0..2.
            for (int i = 1; i <= 3; i++)
            {
                GameObject ball = new GameObject("ball_" + i);
                ball.AddComponent<Ball>();
                // The ball stays kinematic until Ball.Throw turns physics on and sets the
                // velocity.
                ball.AddComponent<Rigidbody>().isKinematic = true;
                ball.AddComponent<SphereCollider>();
                Resources.Add("Balls/ball_" + i, ball);
            }
        });
    }

    /// <summary>
    /// A null parent leaves the object at the scene root; active false creates it hidden.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }
    static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        return Obj(name, parent).AddComponent<T>();
    }
    static TextMeshProUGUI Label(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI label = Add<TextMeshProUGUI>(name, parent);
        label.text = text;
        return label;
    }
    /// <summary>
    /// The tag is what Ball.Touch switches on: Floor, Rim, Bird or Goal. A ball ignores any other
    /// tag.
    /// </summary>
    static T Collider<T>(string name, string tag, Vector3 position, bool trigger = false, Transform parent = null) where T : Collider, new()
    {
        T collider = Add<T>(name, parent);
        collider.gameObject.tag = tag;
        collider.isTrigger = trigger;
        collider.transform.position = position;
        return collider;
    }
    /// <summary>
    /// Named empty clips, one for each clip field of SoundController.
    /// </summary>
    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>Camera and the four backgrounds: simple, moon, tropic with yacht and bird, tropic without.</summary>
    static void Common()
    {
        // The MainCamera tag lets scripts reach this camera as the main camera.
        Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
        Setting setting = Add<Setting>("Setting");
        Transform t = setting.transform;
        SettingSimple simple = Add<SettingSimple>("Simple", t);
        // Three colors for the simple background to choose among.
        simple.randomColors = new[] { new Color(0.9f, 0.5f, 0.2f), new Color(0.2f, 0.6f, 0.9f), new Color(0.4f, 0.8f, 0.4f) };
        SettingMoon moon = Add<SettingMoon>("Moon", t);
        moon.stars = Add<Renderer>("Stars", moon.transform);
        SettingTropic tropic = Add<SettingTropic>("Tropic", t);
        tropic.ocean = Add<Renderer>("Ocean", tropic.transform);
        tropic.Yacht = Obj("Yacht", tropic.transform).transform;
        tropic.Yacht.localPosition = new Vector3(-10f, 0f, 60f);
        // Bird gets a non-trigger sphere tagged Bird, so a ball touching it marks its goal as
        // special; the wings are plain children.
        tropic.Bird = Collider<SphereCollider>("Bird", "Bird", Vector3.zero, false, tropic.transform).transform;
        Obj("WingLeft", tropic.Bird);
        Obj("WingRight", tropic.Bird);
        SettingTropic plain = Add<SettingTropic>("TropicPlain", t);
        plain.ocean = Add<Renderer>("Ocean", plain.transform);
        // Setting.settings lists the backgrounds in the order simple, moon, tropic, plain.
        setting.settings = new MonoBehaviour[] { simple, moon, tropic, plain }.Select(s => s.gameObject).ToList();
    }

    static void Menu()
    {
        Common();
        // One object carries all the shared services, so they move together when Service keeps it
        // across scenes.
        GameObject serviceObject = Obj("Service");
        Service service = serviceObject.AddComponent<Service>();
        SharedUIController ui = service.sharedUI = serviceObject.AddComponent<SharedUIController>();
        SoundController sound = serviceObject.AddComponent<SoundController>();
        // Language.Awake reads Service.instance.data, which Service.Awake sets, so Service is
        // added before Language.
        serviceObject.AddComponent<Language>();
        service.playCenter = serviceObject.AddComponent<PlayCenter>();
        service.ads = serviceObject.AddComponent<AdsController>();
        service.settings = serviceObject.AddComponent<SettingsController>();
        service.rateApp = serviceObject.AddComponent<RateApp>();
        // There are two sources: the first plays effects one-shot, and the second plays the music
        // clip when SoundController starts.
        sound.soundSource = serviceObject.AddComponent<AudioSource>();
        sound.musicSource = serviceObject.AddComponent<AudioSource>();
        sound.musicSource.clip = Clip("music");
        sound.goal = Clip("goal");
        sound.clearGoal = Clip("clear_goal");
        sound.clearSpecialGoal = Clip("clear_special_goal");
        sound.gameOver = Clip("game_over");
        sound.coinsFall = Clip("coins_fall");

        Transform canvas = Add<Canvas>("SharedCanvas").transform;
        ui.SharedCanvas = canvas.gameObject;
        ui.StartPanel = Obj("StartPanel", canvas);
        Toggle skip = Add<Toggle>("SkipStartPanel", ui.StartPanel.transform);
        // Any change of the skip toggle, on or off, calls StartPanel_Toggle.
        skip.onValueChanged += (on) => ui.StartPanel_Toggle();
        ui.CompletePanel = Obj("CompletePanel", canvas);
        Transform complete = ui.CompletePanel.transform;
        ui.ResultScoreValue = Label("ResultScoreValue", complete);
        ui.ResultRewardValue = Label("ResultRewardValue", complete);
        ui.RewardIcon = Obj("RewardIcon", complete).transform;
        ui.GetRewardButton = Add<Button>("GetRewardButton", complete).gameObject;
        ui.NewBestScore = Obj("NewBestScore", complete);
        // The info tab sits inside the results panel; the leaders tab sits on the canvas itself.
        ui.Tabs = new[] { Tab("info", complete), Tab("leaders", canvas) };
        ui.ContinueDialog = Obj("ContinueDialog", canvas);
        ui.RateMeDialog = Obj("RateMeDialog", canvas);
        ui.CurrentCoinsIcon = Obj("CurrentCoinsIcon", canvas);
        ui.CurrentCoinsValue = Label("CurrentCoinsValue", canvas);
        ui.CoinsBurst = Add<ParticleSystem>("CoinsBurst", canvas);
        Obj("CoinsTarget", ui.CoinsBurst.transform);
        ui.Arcade_ui = new[] { Label("ArcadeUI", canvas, "Arcade").gameObject };
        ui.Time_ui = new[] { Label("TimeUI", canvas, "Time").gameObject };
        ui.Distance_ui = new[] { Label("DistanceUI", canvas, "Distance").gameObject };
        // The settings window starts hidden.
        service.settings.SettingsWindow = Obj("SettingsWindow", canvas, false);

        // The table sits beside the results panel: its rows must be active when SharedUIController starts.
        Transform leaders = ui.Tabs[1].content.transform;
        // Ten rows, each with Rank, Name, Avatar and Score children.
        ui.LBRowsContainer = Obj("LBRows", leaders).transform;
        for (int i = 1; i <= 10; i++)
        {
            Transform row = Obj("Row" + i, ui.LBRowsContainer).transform;
            Label("Rank", row);
            Label("Name", row);
            Add<RawImage>("Avatar", row);
            Label("Score", row);
        }
        // Both the loading view and the sign-in view start hidden.
        ui.LoadingLBView = Obj("LoadingLBView", leaders, false);
        ui.SignInView = Obj("SignInView", leaders, false);
        // The time-span group (day, week, all) starts on week; the collection group (world,
        // friends) starts on world.
        ui.timeToggles = Toggles(ui, leaders, "TimeSpan", "day", "week", "all");
        ui.collectionToggles = Toggles(ui, leaders, "Collection", "world", "friends");

        MenuController menu = Add<MenuController>("MenuController");
        Transform menuCanvas = Add<Canvas>("MenuCanvas").transform;
        menu.canvas = menuCanvas.GetComponent<Canvas>();
        // The menu opens on the main panel.
        menu.StartUpPanel = MenuController.Panels.main;
        menu.Header = Obj("Header", menuCanvas);
        menu.panelMain = Obj("PanelMain", menuCanvas);
        menu.panelBallStore = Obj("PanelBallStore", menuCanvas);
        menu.panelBallStoreBody = Add<Image>("BallStoreBody", menu.panelBallStore.transform);
        menu.startPlayButton = Add<Button>("StartPlayButton", menu.panelBallStore.transform).gameObject;
        menu.panelShop = Obj("PanelShop", menuCanvas);
        menu.panelRoulette = Obj("PanelRoulette", menuCanvas);
        menu.ballStoreBack = new Sprite { name = "ballStoreBack" };
        menu.ballStoreBackPlay = new Sprite { name = "ballStoreBackPlay" };
        menu.PlayServiceMenu = (RectTransform)Obj("PlayServiceMenu", menuCanvas).transform;
        // offsetMin moves the menu's bottom edge 455 units below its anchor.
        menu.PlayServiceMenu.offsetMin = new Vector2(0f, -455f);
        menu.SignInOutButton = Add<Button>("SignInOutButton", menu.PlayServiceMenu);
        Label("Label", menu.SignInOutButton.transform);
        // A 1×1 texture for the share image.
        menu.shareImage = new Texture2D(1, 1);
        menu.net = Add<Cloth>("Net");

        // DailyReward's message lives on the menu canvas, with Icon as its child.
        DailyReward daily = Add<DailyReward>("DailyReward");
        daily.DailyRewardMessage = Obj("DailyRewardMessage", menuCanvas);
        daily.Icon = Obj("Icon", daily.DailyRewardMessage.transform).transform;
        Add<ShareController>("ShareController");
    }

    static TabUnit Tab(string name, Transform parent)
    {
        // Makes a button named NAMETab and a content object NAME, both under the same parent.
        return new TabUnit { name = name, button = Add<Button>(name + "Tab", parent), content = Obj(name, parent) };
    }

    /// <summary>One group, the first tag on; turning a toggle on reloads the table.</summary>
    static System.Collections.Generic.List<Toggle> Toggles(SharedUIController ui, Transform parent, string group, params string[] tags)
    {
        // The ToggleGroup keeps at most one of its toggles on.
        ToggleGroup toggleGroup = Add<ToggleGroup>(group, parent);
        return tags.Select((tag, i) => {
            // The object name is the tag with its first letter capitalized, so "day" becomes
            // "Day".
            Toggle toggle = Add<Toggle>(char.ToUpper(tag[0]) + tag.Substring(1), toggleGroup.transform);
            toggle.gameObject.tag = tag;
            toggle.group = toggleGroup;
            // With three tags the second starts on, with fewer the first: day/week/all opens on
            // week, and world/friends opens on world.
            toggle.isOn = i == (tags.Length > 2 ? 1 : 0);
            // Only the toggle that turns on reloads, so a switch within the group reloads once and
            // not again for the toggle going off.
            toggle.onValueChanged += (on) => { if (on) ui.ReloadLbTable(); };
            return toggle;
        }).ToList();
    }

    /// <summary>
    /// Shooters stand at (5, 1, 0); playerID is what a match compares with its active player.
    /// </summary>
    static Shooter Shooter(string name, int player)
    {
        Shooter shooter = Add<Shooter>(name);
        shooter.playerID = player;
        shooter.transform.position = new Vector3(5f, 1f, 0f);
        return shooter;
    }

    static void Game(bool match)
    {
        Common();
        GameObject controller = Obj("GameController");
        GameController game = controller.AddComponent<GameController>();
        RectTransform canvas = (RectTransform)Add<Canvas>("GameCanvas").transform;
        game.Canvas = canvas;
        game.GameUI = Obj("GameUI", canvas);
        // The goal trigger is at (0, 3, 0), the rim 0.3 to its side and the floor at the origin.
        // From the shooter at (5, 1, 0), Ball reports a goal distance of √(25 + 4) ≈ 5.39.
        Collider<SphereCollider>("Goal", "Goal", new Vector3(0f, 3f, 0f), true);
        Collider<SphereCollider>("Rim", "Rim", new Vector3(0.3f, 3f, 0f));
        Collider<SphereCollider>("Floor", "Floor", Vector3.zero);
        game.shooter = Shooter("Shooter", 1);
        // Single-player scenes end here with ControllerSingleplayer, and GameController.shooter is
        // their only shooter.
        if (!match)
        {
            controller.AddComponent<ControllerSingleplayer>();
            return;
        }

        ControllerMultiplayer multiplayer = controller.AddComponent<ControllerMultiplayer>();
        controller.AddComponent<AudioSource>();
        // Player one reuses the shooter made above; player two gets a second shooter at the same
        // spot. The match moves the ball point along x with activePos.
        multiplayer.p1_shooter = game.shooter;
        multiplayer.p2_shooter = Shooter("Shooter2", 2);
        multiplayer.startDistance = 5f;
        multiplayer.canvasRect = canvas;
        multiplayer.statsBlockDefColor = Color.white;
        multiplayer.statsBlockGreenColor = new Color(0f, 1f, 0f);
        multiplayer.lobbyPanel = Obj("LobbyPanel", canvas, false);
        multiplayer.roomPanel = Obj("RoomPanel", canvas, false);
        multiplayer.helpPanel = Obj("HelpPanel", canvas, false);
        // The NoShowAgain toggle calls toggleNoShowAgain on any change.
        Add<Toggle>("NoShowAgain", multiplayer.helpPanel.transform).onValueChanged += (on) => multiplayer.toggleNoShowAgain();
        multiplayer.gamePanel = Obj("GamePanel", canvas);
        Transform panel = multiplayer.gamePanel.transform;
        multiplayer.p1_name = Add<Text>("P1Name", panel);
        multiplayer.p2_name = Add<Text>("P2Name", panel);
        multiplayer.p1_scoreTxt = Label("P1Score", panel);
        multiplayer.p2_scoreTxt = Label("P2Score", panel);
        multiplayer.p1_timerFill = Add<Image>("P1Timer", panel);
        multiplayer.p2_timerFill = Add<Image>("P2Timer", panel);
        multiplayer.p1_stats_block = Obj("P1Stats", panel);
        multiplayer.p2_stats_block = Obj("P2Stats", panel);
        multiplayer.p1_stats = Stats(multiplayer.p1_stats_block.transform);
        multiplayer.p2_stats = Stats(multiplayer.p2_stats_block.transform);
        multiplayer.pop_t_targetScore = Label("TargetScorePopup", panel);
        multiplayer.pop_t_playersMove = Label("MovePopup", panel);
    }

    /// <summary>A slot a round: its ball icon, then its value.</summary>
    static GameObject[] Stats(Transform block)
    {
        // Ten slots, Round1 to Round10, each with a Ball marker and a Value label inside a
        // ValueBox.
        return Enumerable.Range(1, 10).Select(i => {
            Image slot = Add<Image>("Round" + i, block);
            Obj("Ball", slot.transform);
            Label("Value", Obj("ValueBox", slot.transform).transform);
            return slot.gameObject;
        }).ToArray();
    }
}
