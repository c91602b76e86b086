// The start (example/): the host's part that Unity's player and editor play for the game in src/. See README.md.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The two scenes, built in code from the game's own classes when they load, in the order that lets
/// each Awake and Start find what it reads: scene 0 the menu, scene 1 a level.
/// </summary>
public class Scenes
{
    /// <summary>
    /// Anchors are fractions of the parent's rect: (0, 0) is its bottom-left corner and (1, 1) its
    /// top-right corner.
    /// </summary>
    static readonly Vector2 Centre = new Vector2(0.5f, 0.5f);
    static readonly Vector2 TopLeft = new Vector2(0, 1);
    static readonly Vector2 TopRight = new Vector2(1, 1);
    static readonly Vector2 Bottom = new Vector2(0.5f, 0);
    /// <summary>
    /// This is the orthographic half-height in world units, so the camera sees 10 units from top to
    /// bottom. Canvas scales the UI to the same height.
    /// </summary>
    const float CameraSize = 5;

    /// <summary>
    /// The assets are built on the first scene load and reused by every later load through ??=. The
    /// prefabs, and the maps that Assets' constructor registers under "Maps/", are therefore made
    /// once.
    /// </summary>
    Assets assets;

    public void Register()
    {
        PlayerLoop.RegisterScene(0, Menu);
        PlayerLoop.RegisterScene(1, Level);
    }

    /// <summary>
    /// A new list is built on each read, but Placeholder caches by name, so the sprites are the
    /// same objects each time. Index i lines up with Assets.LanguageOrder, which the flag-button
    /// loops in Menu and Panels also follow.
    /// </summary>
    List<Sprite> Flags => Assets.LanguageOrder.Select(code => Placeholder("flag_" + code)).ToList();

    static void Camera()
    {
        // The MainCamera tag is what Camera.main looks up, and Game.Tap converts points with
        // Camera.main. A z of -10 puts the camera in front of everything built at z 0.
        GameObject camera = Node("Main Camera", null);
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().orthographicSize = CameraSize;
    }

    /// <summary>The objects that the menu keeps through scene loads; the level's copies remove themselves.</summary>
    void Kept()
    {
        var prefs = Node("PlayerPrefsController", null).AddComponent<PlayerPrefsController>();
        // Level ids count from 1: the level at index 0 gets id 1. LevelFlag in Menu numbers the
        // levels the same way.
        for (int i = 0; i < assets.levels.levels.Count; i++)
            prefs.maps.Add(new PlayerPrefsController.Maps { levelName = assets.levels.levels[i].tileMap, levelId = i + 1 });

        GameObject soundObject = Node("SoundManager", null);
        var sound = soundObject.AddComponent<SoundManager>();
        // All three sources sit on one object and are assigned in this order. Game.Show reads them
        // back through these same fields.
        sound.musicSource = soundObject.AddComponent<AudioSource>();
        sound.oneShotSource = soundObject.AddComponent<AudioSource>();
        sound.loopSource = soundObject.AddComponent<AudioSource>();
        // The fixed clip names are joined by every level's music. Distinct adds a track only once
        // when two levels share it or SoundNames already holds it.
        foreach (string name in Assets.SoundNames.Concat(assets.levels.levels.Select(l => l.music)).Distinct())
            sound.sounds.Add(new SoundManager.Sound { name = name, audio = AudioClip.Create(name) });
    }

    /// <summary>The root RectTransform: the screen's size in canvas units, scaled to cover the camera's view.</summary>
    static Transform Canvas()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        // This is the world height of one canvas unit. If Screen.height were 1080, the scale would
        // be 10 / 1080 ≈ 0.00926, so 1080 canvas units would span the camera's 10-unit view. The
        // canvas sits at the origin, under the camera.
        float scale = 2f * CameraSize / Screen.height;
        canvas.transform.localScale = new Vector3(scale, scale, 1);
        canvas.transform.position = Vector3.zero;
        return canvas.transform;
    }

    void Menu()
    {
        assets ??= new Assets();
        Camera();
        Kept();
        // The holder's open and closed flag sprites are set here, before the level flags below are
        // built. Each flag starts with the open sprite.
        var holder = Node("MenuAssetHolder", null).AddComponent<MenuAssetHolder>();
        holder.flagOpenedSprite = Placeholder("flag_open");
        holder.flagClosedSprite = Placeholder("flag_closed");
        var controller = Node("MenuController", null).AddComponent<MenuController>();
        var languageSelection = Node("LanguageSelection", null).AddComponent<LanguageSelection>();

        Transform canvas = Canvas();
        canvas.gameObject.AddComponent<CanvasScaler>();
        canvas.gameObject.AddComponent<MenuCanvasScaler>();

        // LevelSelect is built first. Every later child of the canvas, the Menu panel first of
        // all, is drawn over it, and Game.CoveredBy relies on this child order.
        Transform select = Panel("LevelSelect", canvas).transform;
        for (int i = 0; i < assets.levels.levels.Count; i++)
        {
            // Flags are spaced 300 canvas units apart from x = -300: level 1 sits at -300 and
            // level 2 at 0.
            GameObject flag = Ui("Level" + (i + 1), select, Centre, -300 + 300 * i, 0);
            flag.AddComponent<Image>().sprite = holder.flagOpenedSprite;
            var levelFlag = flag.AddComponent<LevelFlag>();
            levelFlag.levelName = assets.levels.levels[i].tileMap;
            levelFlag.levelId = i + 1;
            flag.AddComponent<Button>().onClick.AddPersistentListener(levelFlag, "OnFlagClick");
            Text("Level" + (i + 1) + "Number", flag.transform);
            for (int star = 1; star <= 3; star++)
            {
                // The three stars sit at x -20, 20 and 60 under their flag and start hidden.
                // LevelFlag.stars keeps them in star order.
                GameObject starObject = Ui("Level" + (i + 1) + "Star" + star, flag.transform, Centre, -60 + 40 * star, -70, 30, 30, false);
                starObject.AddComponent<Image>().sprite = Placeholder("star");
                levelFlag.stars.Add(starObject);
            }
        }
        Button("LevelSelectBack", select, new Vector2(0, 0), 100, 100, controller, "OnLevelSelectBackClick", null);

        GameObject menu = Panel("Menu", canvas.transform);
        controller.menu = menu;
        controller.menuObjects.Add(Button("Play", menu.transform, 0, 100, controller, "OnPlayButtonClick", null));
        controller.menuObjects.Add(Button("Hint", menu.transform, -150, -100, controller, "OnHintClick", null));
        GameObject language = Button("Language", menu.transform, 0, -100, controller, "OnLanguageClick", null);
        controller.menuObjects.Add(language);
        // The Sound button is made without calls and given its listener afterwards, because the
        // argument it passes is the button's own Image, which exists only once Button has built
        // it.
        GameObject sound = Button("Sound", menu.transform, 150, -100);
        sound.GetComponent<Button>().onClick.AddPersistentListener(controller, "OnSoundButtonClick", sound.GetComponent<Image>());
        controller.menuObjects.Add(sound);
        controller.languageButton = language.GetComponent<Image>();
        controller.languageSprites = Flags;
        controller.soundButton = sound.GetComponent<Image>();
        controller.soundOn = Placeholder("sound_on");
        controller.soundOff = Placeholder("sound_off");

        // The hint and language panels start inactive, but they are later children of the canvas
        // than Menu, so once shown they cover it.
        controller.hint = Panel("HintPanel", canvas, false);
        languageSelection.hint1 = Text("Hint1", controller.hint.transform, 0, 200);
        languageSelection.hint2 = Text("Hint2", controller.hint.transform, 0, 100);
        languageSelection.hint3 = Text("Hint3", controller.hint.transform, 0, 0);
        Button("HintBack", controller.hint.transform, new Vector2(0, 0), 100, 100, controller, "OnHintBackClick", null);

        // Flags are spaced 150 units apart from x = -450, so en sits at -450 and ru at 450.
        controller.language = Panel("LanguagePanel", canvas, false);
        for (int i = 0; i < Assets.LanguageOrder.Length; i++)
        {
            string code = Assets.LanguageOrder[i];
            // Each flag has two persistent calls that run in this order: LanguageSelection first,
            // with the language code, then the controller, with no argument.
            GameObject flag = Button("Flag_" + code, controller.language.transform, -450 + 150 * i, 0,
                languageSelection, "OnLanguageButtonClick", code, controller, "OnLanguageFlagClick", null);
            flag.GetComponent<Image>().sprite = controller.languageSprites[i];
        }
    }

    void Level()
    {
        assets ??= new Assets();
        Camera();
        Kept();
        var mapLoader = Node("MapLoader", null).AddComponent<MapLoader>();
        // The paths "Maps/" + tileMap match the names under which Assets registers each built map.
        mapLoader.maps = assets.levels.levels.Select(l => new MapLoader.Map(l.tileMap) { path = "Maps/" + l.tileMap }).ToList();
        Node("GameData", null).AddComponent<GameData>().hammerPrefab = assets.hammer;
        Node("TowersData", null).AddComponent<TowersData>();
        Container();
        // Enemy prefabs are listed under their sprite name, the key Assets.enemies uses.
        var spawner = Node("SpawnEnemies", null).AddComponent<SpawnEnemies>();
        foreach (var enemy in assets.enemies)
            spawner.enemyPrefabs.Add(new SpawnEnemies.EnemyPrefab { enemyName = enemy.Key, prefab = enemy.Value });
        var controller = Node("GameController", null).AddComponent<GameController>();
        var towerSpawner = Node("TowerSpawner", null).AddComponent<TowerSpawner>();
        var touch = Node("TowerTouchController", null).AddComponent<TowerTouchController>();
        var spells = Node("SpellsManager", null).AddComponent<SpellsManager>();
        var gameUI = Node("GameUI", null).AddComponent<GameUI>();

        // A tap on one of the level's buttons also plays the button sound.
        object[] Calls(params object[] calls) => calls.Concat(new object[] { controller, "PlayButtonSound", null }).ToArray();

        Transform canvas = Canvas();
        // ScrollView, Viewport and Content are full-screen panels built without an Image.
        // CoveredBy only looks for Images, so these holders never block a tap on the map or on
        // what lies beneath them.
        GameObject scrollView = Panel("ScrollView", canvas, true, false);
        scrollView.tag = "ScrollRect";
        touch.scrollRect = scrollView.AddComponent<ScrollRect>();
        // Content and MapParent pivot at their top-left corner, so the map hangs down and to the
        // right from the top-left of the content. ScrollReferenceObject is anchored at the
        // opposite, bottom-right corner.
        GameObject content = Panel("Content", Panel("Viewport", scrollView.transform, true, false).transform, true, false);
        content.tag = "ScrollViewContent";
        ((RectTransform)content.transform).pivot = TopLeft;
        mapLoader.mapParent = Ui("MapParent", content.transform, TopLeft, 0, 0, 0, 0).transform;
        ((RectTransform)mapLoader.mapParent).pivot = TopLeft;
        Ui("ScrollReferenceObject", content.transform, new Vector2(1, 0), 0, 0, 0, 0).tag = "ScrollReferenceObject";

        controller.waweTimerPrefab = assets.waveTimer;
        // This is a full-screen holder for wave timers, built without an Image for the same reason
        // as the scroll view.
        controller.waweTimerParent = Panel("WaveTimers", canvas, true, false).transform;

        // This full-screen panel has an Image and starts inactive. Once active, it covers
        // everything built before it, the map among them. It is built before the pop-up so the
        // pop-up stays above it. Its call is added directly, without the button sound.
        touch.towerHideButton = Panel("TowerHideButton", canvas, false);
        touch.towerHideButton.AddComponent<Button>().onClick.AddPersistentListener(touch, "HideTowerPopUp");
        PopUp(canvas, touch, towerSpawner);

        // The three status texts run along the top of the canvas, 300 units apart.
        controller.coinsText = Text("CoinsText", canvas, -810, 490);
        controller.wavesText = Text("WavesText", canvas, -510, 490);
        controller.castleHpText = Text("CastleHpText", canvas, -210, 490);
        // The top-right buttons are placed 100 units apart, leftward from the corner: -60, -160
        // and -260.
        Button("Pause", canvas, TopRight, -60, -60, Calls(gameUI, "OnPauseButtonClick", null));
        GameObject fastForward = Button("FastForward", canvas, TopRight, -160, -60, Calls(gameUI, "OnFastForwardClick", null));
        gameUI.selectedFastForward = Ui("SelectedFastForward", fastForward.transform, Centre, 0, 0, 90, 90, false);
        GameObject sound = Button("Sound", canvas, TopRight, -260, -60);
        controller.soundButton = sound.GetComponent<Image>();
        // These two listeners are added directly, in the same order Calls would give: the toggle
        // first, then the sound.
        sound.GetComponent<Button>().onClick.AddPersistentListener(controller, "OnSoundButtonClick", controller.soundButton);
        sound.GetComponent<Button>().onClick.AddPersistentListener(controller, "PlayButtonSound");
        controller.soundOn = Placeholder("sound_on");
        controller.soundOff = Placeholder("sound_off");

        // Panels are built after Spells, so the panels are later children of the canvas and cover
        // the spell buttons when shown.
        Spells(canvas, spells, Calls);
        Panels(canvas, gameUI, Calls);
    }

    /// <summary>Every prefab, sprite and animator controller AssetsContainer declares.</summary>
    void Container()
    {
        var container = Node("AssetsContainer", null).AddComponent<AssetsContainer>();
        // Reflection gives each public Sprite-typed field of AssetsContainer a placeholder
        // carrying that field's name.
        foreach (var field in typeof(AssetsContainer).GetFields().Where(f => f.FieldType == typeof(Sprite)))
            field.SetValue(container, Placeholder(field.Name));
        container.towerArcherControllerlvl1 = assets.archerController1;
        container.towerArcherControllerlvl2 = assets.archerController2;
        container.towerArcherControllerlvl3 = assets.archerController3;
        container.healthBar = assets.healthBar;
        container.arrowPrefab = assets.arrow;
        container.stonePrefab = assets.stone;
        container.icePrefab = assets.ice;
        container.firePrefab = assets.fire;
        container.coinPrefab = assets.coin;
        container.freezeSpellPrefab = assets.freezeSpell;
        container.fireSpellPrefab = assets.fireSpell;
        container.poisonSpellPrefab = assets.poisonSpell;
        container.hintPrefab = assets.hint;
        container.castleSmoke = assets.castleSmoke;
    }

    /// <summary>
    /// The tower pop-up: the range circle, a build button per tower type, upgrade and sell, the
    /// description and the tutorial hints. Its clips scale it in and out.
    /// </summary>
    void PopUp(Transform canvas, TowerTouchController touch, TowerSpawner spawner)
    {
        Transform parent = Panel("PopUpParent", canvas, true, false).transform;
        // The pop-up is anchored at the bottom-left of its holder.
        GameObject popUp = Ui("TowerPopUp", parent, Vector2.zero, 0, 0, 300, 300);
        // Scale 0 keeps the pop-up invisible until its show clip scales it to 1, and keeps it out
        // of Game.Seen meanwhile.
        popUp.transform.localScale = Vector3.zero;
        // Both clips take 0.2 s: towerPopUpHide runs the scale from 1 to 0, and towerPopUpShow
        // from 0 to 1.
        Build.Animator(popUp, "towerPopUp", AnimatorUpdateMode.Normal,
            ScaleClip("towerPopUpHide", 0.2f, 1, 0), ScaleClip("towerPopUpShow", 0.2f, 0, 1));
        // The same pop-up object is shared by the touch controller and the spawner.
        touch.towerPopUp = spawner.towerPopUp = popUp;

        spawner.radius = Ui("Radius", popUp.transform, Centre, 0, 0, 400, 400, false);
        spawner.radius.AddComponent<Image>().sprite = Placeholder("radius");

        GameObject TowerButton(string name, string method)
        {
            // Each tower button starts hidden at the pop-up's centre. A BoxCollider2D is sized to
            // its 80 × 80 rect.
            GameObject button = Ui(name, popUp.transform, Centre, 0, 0, 80, 80, false);
            button.tag = "UITowerButton";
            button.AddComponent<Image>().sprite = Placeholder(name);
            button.AddComponent<BoxCollider2D>().size = new Vector2(80, 80);
            Text(name + "PriceText", Ui(name + "Price", button.transform, Centre, 0, -50, 80, 30).transform);
            GameObject select = Ui(name + "Select", button.transform, Centre, 0, 0, 90, 90, false);
            select.AddComponent<Image>().sprite = Placeholder("selected");
            // The hidden Select child is passed as the argument to the spawner method that the
            // button calls.
            button.AddComponent<Button>().onClick.AddPersistentListener(spawner, method, select);
            return button;
        }
        foreach (var (type, name) in new[]
        {
            (TowerBehaviour.TowerType.ARCHER, "Archer"), (TowerBehaviour.TowerType.STONE, "Stone"), (TowerBehaviour.TowerType.ICE, "Ice"),
            (TowerBehaviour.TowerType.FIRE, "Fire"), (TowerBehaviour.TowerType.LIGHTNING, "Lightning"),
        })
            touch.towerButtons.Add(new TowerTouchController.TowerButtons { towerType = type, button = TowerButton(name + "Button", "Spawn" + name + "Tower") });
        // The build buttons stay at the centre, while Upgrade and Sell are moved 100 units above
        // and below it.
        touch.upgradeButton = spawner.updateButton = TowerButton("UpgradeButton", "OnUpgradeButtonClick");
        ((RectTransform)touch.upgradeButton.transform).anchoredPosition = new Vector2(0, 100);
        touch.sellButton = spawner.sellButton = TowerButton("SellButton", "OnSellButtonClick");
        ((RectTransform)touch.sellButton.transform).anchoredPosition = new Vector2(0, -100);

        // Each tower type's level-1 prefab comes from Assets. The field names stand as the spawner
        // declares them.
        spawner.archerTowerLvl1 = assets.archerTower;
        spawner.archerStoneLvl1 = assets.stoneTower;
        spawner.archerIceLvl1 = assets.iceTower;
        spawner.archerFireLvl1 = assets.fireTower;
        spawner.archerLightningLvl1 = assets.lightningTower;

        touch.decription = Ui("Description", popUp.transform, Centre, 0, -186.6f, 400, 200, false);
        spawner.towerNameText = Text("TowerName", touch.decription.transform, 0, 60);
        spawner.towerDescText = Text("TowerDesc", touch.decription.transform, 0, 20);
        spawner.towerDamageText = Text("TowerDamage", touch.decription.transform, -100, -40);
        spawner.towerTimeText = Text("TowerTime", touch.decription.transform, 100, -40);

        // The two tutorial hints share one position above the pop-up and both start hidden.
        touch.hintSelect = Ui("HintSelect", popUp.transform, Centre, 0, 250, 300, 80, false);
        Text("HintSelectText", touch.hintSelect.transform);
        touch.hintBuild = Ui("HintBuildConfirm", popUp.transform, Centre, 0, 250, 300, 80, false);
        Text("HintBuildConfirmText", touch.hintBuild.transform);
    }

    /// <summary>The spell buttons (hidden until the level allows them), their recharge masks and the description.</summary>
    static void Spells(Transform canvas, SpellsManager spells, System.Func<object[], object[]> calls)
    {
        Transform parent = Panel("Spells", canvas, true, false).transform;
        GameObject Spell(string name, string method, out Image mask)
        {
            // All three spell buttons are anchored at the bottom centre, at the same spot, and
            // start hidden.
            GameObject button = Button(name, parent, Bottom, 0, 65, calls(new object[] { spells, method, null }));
            button.SetActive(false);
            // The mask covers its whole button. The out parameter hands it straight to the
            // matching SpellsManager field.
            mask = Ui(name + "Mask", button.transform, Centre, 0, 0, 80, 80).AddComponent<Image>();
            Ui(name + "Selected", button.transform, Centre, 0, 0, 90, 90, false).AddComponent<Image>().sprite = Placeholder("selected");
            return button;
        }
        spells.iceSpell = Spell("IceSpell", "OnIceClick", out spells.iceSpellMask);
        spells.fireSpell = Spell("FireSpell", "OnFireClick", out spells.fireSpellMask);
        spells.toxicSpell = Spell("PoisonSpell", "OnPoisonClick", out spells.toxicSpellMask);

        // The spell description shares the buttons' anchor and starts hidden.
        spells.description = Ui("SpellDescription", parent, Bottom, 0, 65, 300, 200, false);
        spells.spellName = Text("SpellName", spells.description.transform, 0, 60);
        spells.spellDesc = Text("SpellDesc", spells.description.transform, 0, 20);
        spells.spellDamage = Text("SpellDamage", spells.description.transform, -80, -40);
        spells.spellTime = Text("SpellTime", spells.description.transform, 80, -40);
    }

    /// <summary>The pause, reset, hint, language, failed and win panels, each button calling its handler.</summary>
    void Panels(Transform canvas, GameUI gameUI, System.Func<object[], object[]> calls)
    {
        GameObject ButtonOn(string name, GameObject panel, float x, float y, string method, object argument = null)
        {
            // Every panel button goes through calls, so the button sound follows its handler.
            return Button(name, panel.transform, x, y, calls(new object[] { gameUI, method, argument }));
        }

        gameUI.pause = Panel("PausePanel", canvas, false);
        gameUI.reset = Panel("ResetPanel", canvas, false);
        // Pause and reset each get a UIEvents that refers to both panels. Their animators run in
        // unscaled time, so the clips still play while Time.timeScale is 0. The Away clip fires
        // its end event at 0.3 s, its last moment.
        foreach (var (panel, clip, end) in new[] { (gameUI.pause, "Pause", "InactivateObject"), (gameUI.reset, "Reset", "InactivateResetObject") })
        {
            UIEvents events = panel.AddComponent<UIEvents>();
            events.pause = gameUI.pause;
            events.reset = gameUI.reset;
            Build.Animator(panel, clip, AnimatorUpdateMode.UnscaledTime,
                AnimationClip.Create(clip + "Show", 0.3f), AnimationClip.Create(clip + "Away", 0.3f, Event(0.3f, end)));
        }
        ButtonOn("Resume", gameUI.pause, 0, 200, "OnPlayButtonClick");
        ButtonOn("Restart", gameUI.pause, 0, 100, "OnRestartButtonClick");
        ButtonOn("LevelSelect", gameUI.pause, 0, 0, "OnLevelSelectButtonClick");
        ButtonOn("PauseHint", gameUI.pause, -100, -100, "OnHintButtonClick");
        // The language button's Image is kept so GameUI can swap in the flag sprite from
        // languageSprites.
        gameUI.languageButton = ButtonOn("PauseLanguage", gameUI.pause, 100, -100, "OnLanguageButtonClick").GetComponent<Image>();
        gameUI.languageSprites = Flags;

        gameUI.reset1 = Text("Reset1", gameUI.reset.transform, 0, 200);
        gameUI.reset2 = Text("Reset2", gameUI.reset.transform, 0, 140);
        gameUI.yes = Text("YesText", ButtonOn("Yes", gameUI.reset, -100, 0, "OnRestartYesButtonClick").transform);
        gameUI.no = Text("NoText", ButtonOn("No", gameUI.reset, 100, 0, "OnRestartNoButtonClick").transform);

        gameUI.hint = Panel("HintPanel", canvas, false);
        gameUI.hint1 = Text("Hint1", gameUI.hint.transform, 0, 200);
        gameUI.hint2 = Text("Hint2", gameUI.hint.transform, 0, 100);
        gameUI.hint3 = Text("Hint3", gameUI.hint.transform, 0, 0);
        ButtonOn("HintBack", gameUI.hint, 0, -200, "OnHintBackButtonClick");

        gameUI.language = Panel("LanguagePanel", canvas, false);
        // Each flag button passes its language code to OnLanguageFlagButtonClick and shows the
        // flag at the same index.
        for (int i = 0; i < Assets.LanguageOrder.Length; i++)
            ButtonOn("Flag_" + Assets.LanguageOrder[i], gameUI.language, -450 + 150 * i, 0, "OnLanguageFlagButtonClick", Assets.LanguageOrder[i])
                .GetComponent<Image>().sprite = gameUI.languageSprites[i];

        gameUI.failed = Panel("FailedPanel", canvas, false);
        gameUI.levelFailed = Text("LevelFailed", gameUI.failed.transform, 0, 250);
        gameUI.levelFailed1 = Text("TryAgain1", gameUI.failed.transform, 0, 180);
        gameUI.levelFailed2 = Text("TryAgain2", gameUI.failed.transform, 0, 120);
        ButtonOn("FailedRestart", gameUI.failed, -100, -100, "OnRestartEndGameClick");
        ButtonOn("FailedLevelSelect", gameUI.failed, 100, -100, "OnLevelSelectButtonClick");

        gameUI.win = Panel("WinPanel", canvas, false);
        gameUI.levelCompleted = Text("LevelCompleted", gameUI.win.transform, 0, 250);
        gameUI.levelCompleted1 = Text("GoodJob1", gameUI.win.transform, 0, 180);
        gameUI.levelCompleted2 = Text("GoodJob2", gameUI.win.transform, 0, 120);
        GameObject[] stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // The three stars are 120 units apart, start hidden, and each has its own clip. Each
            // clip fires PlaySoundStar1, 2 or 3 at its end, 0.5 s, in unscaled time.
            stars[i] = Ui("Star" + (i + 1), gameUI.win.transform, Centre, -120 + 120 * i, 20, 100, 100, false);
            stars[i].AddComponent<Image>().sprite = Placeholder("star");
            stars[i].AddComponent<UIEvents>();
            Build.Animator(stars[i], "star", AnimatorUpdateMode.UnscaledTime,
                AnimationClip.Create("Star" + (i + 1), 0.5f, Event(0.5f, "PlaySoundStar" + (i + 1))));
        }
        gameUI.star1 = stars[0];
        gameUI.star2 = stars[1];
        gameUI.star3 = stars[2];
        // From left to right the win panel's buttons are LevelSelect at -150, Restart at 0 and
        // NextLevel at 150.
        ButtonOn("NextLevel", gameUI.win, 150, -100, "OnNextLevelClick");
        ButtonOn("WinRestart", gameUI.win, 0, -100, "OnRestartEndGameClick");
        ButtonOn("WinLevelSelect", gameUI.win, -150, -100, "OnLevelSelectButtonClick");
    }
}
