/*
 * Builds the game's scene in code, for the engine driver to start. Load first puts every writable
 * static field of the game's assembly back to the value recorded on the first load. It then hands
 * Build to Engine.Load, which clears the old scene, runs Build and only afterwards wakes the
 * active objects. Build makes template prefabs, the managers, the canvas menus, the game screen
 * and the world, then links the managers to each other. The helpers at the end create named
 * objects under a parent at a local position and attach buttons, blank sprites, clips and animated
 * parts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code as a Unity scene file would hold it: every object that a script reads, wired as
/// the scripts expect, with blank placeholder sprites and clips.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Each static field's value as first seen. It is filled once, so later loads restore the same
    /// starting values rather than whatever the previous run left.
    /// </summary>
    private static Dictionary<FieldInfo, object> _statics;

    /// <summary>
    /// Loads the scene as a fresh start of the game would: the game's static fields at their first values.
    /// </summary>
    public static void Load()
    {
        // Open generic types are skipped because their static fields cannot be read without type
        // arguments. Readonly and const fields are left out, so they are neither recorded nor
        // written back.
        _statics ??= typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsInitOnly && !f.IsLiteral).ToDictionary(f => f, f => f.GetValue(null));
        // This runs before the scene is built, so scripts start from first values. For example,
        // GameManager.videoForUnlock, a static that AdManager sets and clears, begins each load at
        // its initial value.
        foreach (var pair in _statics)
        {
            pair.Key.SetValue(null, pair.Value);
        }
        // Build runs inside Engine.Load, after the old objects are dropped and before any Awake,
        // so fields can be wired in any order.
        Engine.Load(Build);
    }

    private static void Build()
    {
        #region Prefabs

        // One list instance is shared by the destroy-particle prefab, the brick prefab and the
        // turret (set by reflection further down).
        var colors = new List<Color> { new Color(1f, 0.4f, 0.4f), new Color(0.4f, 1f, 0.4f), new Color(0.4f, 0.4f, 1f) };
        // Prefab objects receive no messages themselves; only their copies do.
        var burst = Engine.Prefab("DestroyParticles").AddComponent<DestroyParticles>();
        burst.System = burst.gameObject.AddComponent<ParticleSystem>();
        burst.gameObject.AddComponent<ParticleSystemRenderer>();
        burst.Colors = colors;

        var brick = Engine.Prefab("Brick").AddComponent<Brick>();
        brick.tag = "Brick";
        brick.SpriteRenderer = brick.gameObject.AddComponent<SpriteRenderer>();
        brick.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.7f, 0.7f);
        // Children made under the prefab are copied with it on Instantiate, and the copy's Text
        // and Star fields are remapped to the copied children.
        brick.Text = Make("BrickText", brick.gameObject).AddComponent<TextMesh>();
        brick.Star = Make("Star", brick.gameObject);
        brick.Star.AddComponent<SpriteRenderer>().sprite = Sprite("Star");
        // This is the DestroyParticles prefab component itself, not a scene instance.
        brick.Particles = burst;
        brick.ParticleColors = colors;

        var bullet = Engine.Prefab("Bullet").AddComponent<Bullet>();
        bullet.tag = "Bullet";
        bullet.Speed = 6f;
        bullet.SpriteRenderer = bullet.gameObject.AddComponent<SpriteRenderer>();
        bullet.SpriteRenderer.sprite = Sprite("Bullet");
        // Kinematic, so the body is not moved by gravity.
        bullet.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
        bullet.gameObject.AddComponent<BoxCollider2D>();

        var deathParticles = Engine.Prefab("DeathParticles").AddComponent<ParticleSystem>();
        deathParticles.gameObject.AddComponent<ParticleSystemRenderer>().sharedMaterial = new Material { name = "DeathParticles" };

        // The prefab names "DAMAGE+" and "SPEED+" also serve as the sprite names in the loop
        // below.
        var damageItem = Engine.Prefab("DAMAGE+");
        damageItem.AddComponent<Damage>();
        var speedItem = Engine.Prefab("SPEED+");
        speedItem.AddComponent<Speed>();
        foreach (var item in new[] { damageItem, speedItem })
        {
            item.AddComponent<SpriteRenderer>().sprite = Sprite(item.name);
            // A 0.5 by 0.5 pickup collider on each item.
            item.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        }

        #endregion

        #region Managers

        var googlePlay = Make("GooglePlayManager").AddComponent<GooglePlayManager>();
        var adManager = Make("AdManager").AddComponent<AdManager>();
        // AdManager.Start calls Init on both ad managers and subscribes to Vungle results, so both
        // are attached and allowed here.
        adManager.UnityAddsManager = adManager.gameObject.AddComponent<UnityAddsManager>();
        adManager.UnityAddsManager.isUnityAdsAllowed = true;
        adManager.UnityAddsManager.Properties = new UnityAdsProperties { GameId_Android = "1234567" };
        adManager.VungleAds = adManager.gameObject.AddComponent<VungleAds>();
        adManager.VungleAds.isVungleAllowed = true;
        adManager.VungleAds.Properties = new VungleProperties();
        var game = Make("GameManager").AddComponent<GameManager>();
        // DifficultyManager shares the GameManager's object.
        var difficulty = game.gameObject.AddComponent<DifficultyManager>();
        var purchase = Make("PurchaseManager").AddComponent<PurchaseManager>();
        var menu = Make("MenuManager").AddComponent<MenuManager>();
        var shop = Make("ShopManager").AddComponent<ShopManager>();
        var splash = Make("SplashScreenManager").AddComponent<SplashScreenManager>();

        #endregion

        #region Menus

        var canvas = Make("Canvas");
        splash.SplashScreen = Make("Splash", canvas);
        splash.Particles = Make("SplashParticles", splash.SplashScreen).AddComponent<ParticleSystem>();
        // Origin and target are both zero, so animating the logo leaves it in place.
        splash.OBSANIXAnimator = Animated("Logo", splash.SplashScreen, new Vector3(0f, 0f), new Vector3(0f, 0f));

        var main = Make("MainMenu", canvas);
        // The name slides from y 1000 down to 300.
        splash.NameAnimator = Animated("Name", main, new Vector3(0f, 1000f), new Vector3(0f, 300f));
        // The button group starts inactive and slides from y -1000 up to -200 when animated.
        splash.Buttons = Animated("Buttons", main, new Vector3(0f, -1000f), new Vector3(0f, -200f), false, false);
        var buttons = splash.Buttons.gameObject;
        Button("Play", buttons, game.StartGame);
        Button("Shop", buttons, menu.OnShopClick);
        Button("Hint", buttons, menu.OnHintClick);
        Button("Sounds", buttons, menu.OnSoundClick);
        purchase.NoAdsButton = Button("NoAds", buttons, purchase.BuyNoAds);
        // The Rate component sits on the button group object itself, and its RateUs answers the
        // Rate button.
        Button("Rate", buttons, buttons.AddComponent<Rate>().RateUs);
        var facebook = Make("Facebook", buttons).AddComponent<FacebookPage>();
        (facebook.PageId, facebook.PageLink) = ("fb://page/0", "https://www.facebook.com/");
        facebook.gameObject.AddComponent<Button>().onClick.AddListener(facebook.OnClick);
        menu.FacebookButton = facebook.gameObject;
        // The Settings button gets no listener from the helper. Its handler belongs to the
        // Settings_OLD component added to the button, so the listener is added on the next line.
        var settings = Button("Settings", buttons, null).gameObject.AddComponent<Settings_OLD>();
        settings.GetComponent<Button>().onClick.AddListener(settings.OnClick);
        // The settings icon grows from scale 1 to 1.2.
        var settingsIcon = Animated("SettingsIcon", settings.gameObject, Vector3.one, new Vector3(1.2f, 1.2f, 1f), true);
        var sound = Toggle<Sound>("Sound", settings.gameObject);
        var music = Toggle<Sound>("Music", settings.gameObject);
        var vibration = Toggle<VibrateButtonBehaviour>("Vibration", settings.gameObject);
        sound.GetComponent<Button>().onClick.AddListener(sound.OnClick);
        // Music is a second Sound component wired to OnSFXClick and marked IsSFX, while Sound uses
        // OnClick.
        music.GetComponent<Button>().onClick.AddListener(music.OnSFXClick);
        vibration.GetComponent<Button>().onClick.AddListener(vibration.OnClick);
        music.IsSFX = true;
        (sound.SpriteRenderer, sound.SoundOnSprite, sound.SoundOffSprite) = (sound.GetComponent<Image>(), Sprite("SoundOn"), Sprite("SoundOff"));
        (music.SpriteRenderer, music.SoundOnSprite, music.SoundOffSprite) = (music.GetComponent<Image>(), Sprite("MusicOn"), Sprite("MusicOff"));
        (vibration.SpriteRenderer, vibration.VibrationOnSprite, vibration.VibrationOffSprite) = (vibration.GetComponent<Image>(), Sprite("VibrationOn"), Sprite("VibrationOff"));
        // Toggle returns the added T, not the animator, so each toggle's AnimationCurveBehaviour
        // is fetched from its object here.
        settings.Items = new[] { settingsIcon, sound.GetComponent<AnimationCurveBehaviour>(), music.GetComponent<AnimationCurveBehaviour>(), vibration.GetComponent<AnimationCurveBehaviour>() };

        // The top bar starts inactive, and the splash manager holds it as its only menu item.
        var topBar = Make("TopBar", canvas, 0f, 0f, false);
        splash.MenuItems = new[] { topBar };
        game.TopScoreText = Make("BestScore", topBar).AddComponent<Text>();

        var shopMenu = Make("ShopMenu", canvas, 0f, 0f, false);
        // The shop panel slides in from x 1000 to 0.
        var shopPanel = Animated("ShopPanel", shopMenu, new Vector3(1000f, 0f), Vector3.zero);
        shop.Items = new List<ShopItem>();
        for (var i = 0; i < 3; i++)
        {
            // Three skins at x -300, 0 and 300 (i = 0, 1, 2), with Identifier equal to i and
            // sprites Turret0 to Turret2.
            var item = Make("Skin" + i, shopPanel.gameObject, -300f + 300f * i, 0f).AddComponent<ShopItem>();
            item.Identifier = i;
            item.AdManager = adManager;
            item.Image = item.gameObject.AddComponent<Image>();
            item.Image.sprite = Sprite("Turret" + i);
            item.Background = Make("Background", item.gameObject);
            Make("SelectText", item.Background).AddComponent<Text>().text = "SELECT";
            item.SelectedBakcground = Make("Selected", item.gameObject);
            // The watch button gets no listener here.
            item.WatchButton = Button("Watch" + i, item.gameObject, null);
            shop.Items.Add(item);
        }
        Button("Restore", shopPanel.gameObject, purchase.RestorePurchases);
        Button("ShopBack", shopPanel.gameObject, menu.OnMainMenuClick);

        var hintMenu = Make("HintMenu", canvas, 0f, 0f, false);
        var hintPanel = Animated("HintPanel", hintMenu, new Vector3(1000f, 0f), Vector3.zero);
        Make("HintText", hintPanel.gameObject).AddComponent<Text>().text = "TAP TO FLY, SHOOT THROUGH THE WALLS";
        Button("HintBack", hintPanel.gameObject, menu.OnMainMenuClick);

        var soundMenu = Make("SoundMenu", canvas, 0f, 0f, false);
        var soundPanel = Animated("SoundPanel", soundMenu, new Vector3(1000f, 0f), Vector3.zero);
        Make("SoundCredits", soundPanel.gameObject).AddComponent<Text>().text = "MUSIC AND SOUNDS";
        Button("SoundsBack", soundPanel.gameObject, menu.OnMainMenuClick);

        // The pause menu also holds the game-over score texts. Its Restart button calls StartGame,
        // the same handler as Play.
        var pauseMenu = Make("PauseMenu", canvas, 0f, 0f, false);
        var pausePanel = Animated("PausePanel", pauseMenu, new Vector3(0f, 1000f), Vector3.zero);
        game.GameOverScoreText = Make("GameOverScore", pausePanel.gameObject).AddComponent<Text>();
        game.GameOverBestScore = Make("GameOverBest", pausePanel.gameObject).AddComponent<Text>();
        Button("Restart", pausePanel.gameObject, game.StartGame);
        Button("Home", pausePanel.gameObject, menu.OnMainMenuClick);

        var saveMeMenu = Make("SaveMeMenu", canvas, 0f, 0f, false);
        // SaveME sits on the inactive menu root, and its heart pulses from scale 1 to 1.3.
        var saveMe = saveMeMenu.AddComponent<SaveME>();
        var saveMePanel = Animated("SaveMePanel", saveMeMenu, new Vector3(0f, 1000f), Vector3.zero);
        saveMe.HeartAnimation = Animated("Heart", saveMePanel.gameObject, Vector3.one, new Vector3(1.3f, 1.3f, 1f), true);
        Button("Save", saveMePanel.gameObject, saveMe.OnSaveClick);
        Button("Skip", saveMePanel.gameObject, saveMe.OnSkipClick);

        // Maps each MenuType to its root object and the animators that play when it opens. Main
        // has two: the name and the button group.
        menu.Menus = new List<MenuItemOLD>
        {
            MenuItem(MenuType.Main, main, splash.NameAnimator, splash.Buttons),
            MenuItem(MenuType.Shop, shopMenu, shopPanel),
            MenuItem(MenuType.Hint, hintMenu, hintPanel),
            MenuItem(MenuType.Sound, soundMenu, soundPanel),
            MenuItem(MenuType.Pause, pauseMenu, pausePanel),
            MenuItem(MenuType.SaveMe, saveMeMenu, saveMePanel)
        };

        #endregion

        #region Game screen

        // The score text starts inactive at y 400, and the status text is active at y 300.
        game.Text = Make("Score", canvas, 0f, 400f, false).AddComponent<Text>();
        game.StatusText = Make("Status", canvas, 0f, 300f).AddComponent<Text>();
        game.Bars = new[] { Make("Bar", canvas, 0f, 450f, false) };
        game.PauseButton = Button("Pause", canvas, game.OnPauseClick);
        // The Button helper always makes active objects, so the pause button is switched off
        // afterwards. While loading, this sends no OnDisable.
        game.PauseButton.gameObject.SetActive(false);
        // The beat-score icon scales from 0 to 1 and starts inactive.
        game.BeatScoreIcon = Animated("BeatScore", canvas, Vector3.zero, Vector3.one, true, false);
        game.Finger = Make("Finger", canvas, 0f, 0f, false);
        // The Finger gets a new UnityEvent before a listener is added, and tapping it starts the
        // game as Play does.
        game.Finger.AddComponent<MouseDownBehaviour>().OnClick = new UnityEvent();
        game.Finger.GetComponent<MouseDownBehaviour>().OnClick.AddListener(game.StartGame);
        var pulse = game.Finger.AddComponent<Scale>();
        (pulse.MinSize, pulse.MaxSize, pulse.GrowFactor, pulse.IsLoop, pulse.StartAutomatic) = (0.8f, 1.2f, 1f, true, true);
        game.ShareScreen = Make("ShareScreen", canvas);
        game.ShareBestScore = Make("ShareBest", game.ShareScreen).AddComponent<Text>();
        menu.NotificationPanel = Make("Notification", canvas).AddComponent<NotificationPanel>();
        // The notification box slides from y 1200 down to 800.
        menu.NotificationPanel.AnimBehaviour = Animated("NotificationBox", menu.NotificationPanel.gameObject, new Vector3(0f, 1200f), new Vector3(0f, 800f));
        menu.NotificationPanel.Text = Make("NotificationText", menu.NotificationPanel.AnimBehaviour.gameObject).AddComponent<Text>();

        #endregion

        #region World

        // One snow particle system is shared by the game and menu managers.
        game.SnowParticles = menu.SnowParticles = Make("Snow").AddComponent<ParticleSystem>();

        // The turret's parent stands in for the scaled canvas: its default local position puts it at (-1.5, -0.45).
        var turret = Make("Turret", Make("TurretRoot", null, 634.5f, 547f), -635.9937f, -547.4496f).AddComponent<Turret>();
        turret.tag = "Turret";
        turret.Rigidbody2D = turret.gameObject.AddComponent<Rigidbody2D>();
        turret.Rigidbody2D.gravityScale = 0.5f;
        // A 0.5 solid collider plus a smaller 0.4 trigger inside it.
        turret.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        var deathTrigger = turret.gameObject.AddComponent<BoxCollider2D>();
        deathTrigger.size = new Vector2(0.4f, 0.4f);
        deathTrigger.isTrigger = true;
        turret.SpriteRenderer = turret.gameObject.AddComponent<SpriteRenderer>();
        // The third argument is the clip length in seconds.
        turret.Audio = Audio(turret.gameObject, "Shot", 0.1f);
        turret.TapForce = 200f;
        turret.BulletPrefab = bullet;
        turret.BulletPosition = Make("BulletPosition", turret.gameObject, 0.4f, 0f).transform;
        turret.DeathParticles = deathParticles;
        // Colors is a non-public instance field of Turret, so it is set by reflection. It holds
        // the same list as the particles and bricks.
        typeof(Turret).GetField("Colors", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(turret, colors);

        // The ground sits at y -4.5 with a 20 by 1 collider, so it covers x -10 to 10 and y -5 to
        // -4.
        var ground = Make("Ground", null, 0f, -4.5f);
        ground.tag = "DeathZone";
        ground.AddComponent<BoxCollider2D>().size = new Vector2(20f, 1f);

        // The wall manager starts inactive, with walls entering at x 3.5.
        var wallManager = Make("WallManager", null, 0f, 0f, false).AddComponent<WallManager>();
        wallManager.StartPosition = new Vector3(3.5f, 0f);
        wallManager.ConsumableItems = new List<GameObject> { damageItem, speedItem };
        wallManager.Walls = new List<Wall>();
        // Two brick types, each with four sprites named Brick{t}-{s} (Brick0-0 to Brick0-3,
        // Brick1-0 to Brick1-3) and its own particle material.
        var brickTypes = Enumerable.Range(0, 2).Select(t => new BrickType
        {
            Sprites = Enumerable.Range(0, 4).Select(s => Sprite($"Brick{t}-{s}")).ToList(),
            ParticleMaterial = new Material { name = "Particles" + t }
        }).ToList();
        // Four walls, Wall1 to Wall4, all inactive and all sharing the same brick prefab and
        // brick-type list.
        for (var i = 1; i <= 4; i++)
        {
            var wall = Make("Wall" + i, wallManager.gameObject, 0f, 0f, false).AddComponent<Wall>();
            wall.BrickPrefab = brick;
            wall.BrickSprites = brickTypes;
            wallManager.Walls.Add(wall);
        }

        #endregion

        #region Wiring

        splash.MenuManager = menu;
        menu.TurretScript = turret;
        menu.WallManager = wallManager;
        purchase.IsTestMode = false;
        purchase.ShopManager = shop;
        purchase.AdManager = adManager;
        difficulty.GameManager = game;
        // Rates for the difficulty manager, which is given the game manager it reads.
        difficulty.BrickIncrieseRate = 2;
        difficulty.SpeedIncreaseRate = 3;
        game.DifficultyManager = difficulty;
        game.AdManager = adManager;
        game.VungleAds = adManager.VungleAds;
        game.Turret = turret;
        game.WallManager = wallManager;
        game.ShopManager = shop;
        game.MenuManager = menu;
        // Save-me offers are configured with the single interval 1.
        game.SaveMeIntervals = new List<int> { 1 };
        game.Audio = Audio(game.gameObject, "Hit", 0.2f);
        game.PickupAudio = Audio(game.gameObject, "Pickup", 0.5f);
        game.BeatScoreSound = Audio(game.gameObject, "BeatScore", 1f);
        game.DieSound = Audio(game.gameObject, "Die", 1f);
        game.ButtonAudio = Audio(game.gameObject, "Button", 0.1f);
        // The background source starts without a clip, because Clip(null) gives null. The menu
        // theme (4 s) and game loop (30 s) are handed over separately.
        game.BackgroundAudio = Audio(game.gameObject, null, 0f);
        game.StartBackgroundClip = Clip("MenuTheme", 4f);
        game.BackgroundClip = Clip("GameLoop", 30f);

        #endregion
    }

    #region Helpers

    /// <summary>
    /// The parent's transform, or null for the root, is taken before the local position is set. z
    /// is always 0 and the object is active unless told otherwise.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        go.transform.localPosition = new Vector3(x, y);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Blank sprite carrying only a name, which "show" prints.
    /// </summary>
    private static Sprite Sprite(string name) => new Sprite { name = name };

    /// <summary>
    /// A null name gives no clip rather than an unnamed one.
    /// </summary>
    private static AudioClip Clip(string name, float length) => name == null ? null : new AudioClip { name = name, length = length };

    private static AudioSource Audio(GameObject go, string clip, float length)
    {
        var source = go.AddComponent<AudioSource>();
        source.clip = Clip(clip, length);
        return source;
    }

    /// <summary>
    /// A null onClick leaves the button without a listener, for callers that wire their own handler
    /// afterwards.
    /// </summary>
    private static Button Button(string name, GameObject parent, UnityAction onClick)
    {
        var button = Make(name, parent).AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// A settings toggle: a button with an icon, hidden at zero scale until the settings group opens.
    /// </summary>
    private static T Toggle<T>(string name, GameObject parent) where T : Component
    {
        // Starts at scale zero, with a button and an image for the icon, and returns the added T
        // rather than the animator.
        var toggle = Animated(name, parent, Vector3.zero, Vector3.one, true);
        toggle.gameObject.AddComponent<Button>();
        toggle.gameObject.AddComponent<Image>();
        return toggle.gameObject.AddComponent<T>();
    }

    /// <summary>
    /// The origin is applied at once, so the object starts there before any animation plays.
    /// isScale chooses whether scale or local position is driven.
    /// </summary>
    private static AnimationCurveBehaviour Animated(string name, GameObject parent, Vector3 origin, Vector3 target, bool isScale = false, bool active = true)
    {
        var animated = Make(name, parent, 0f, 0f, active).AddComponent<AnimationCurveBehaviour>();
        (animated.Origin, animated.Target, animated.IsScale) = (origin, target, isScale);
        if (isScale) animated.transform.localScale = origin;
        else animated.transform.localPosition = origin;
        return animated;
    }

    /// <summary>
    /// The params array lets a menu list any number of animators.
    /// </summary>
    private static MenuItemOLD MenuItem(MenuType type, GameObject menu, params AnimationCurveBehaviour[] animated) =>
        new MenuItemOLD { Type = type, Menu = menu, AnimationCurveBehaviours = animated };

    #endregion
}
