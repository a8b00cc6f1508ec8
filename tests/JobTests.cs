using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class JobTests : GameTest
{
    [Fact]
    public void Launch_SplashThenMainMenuWithHoveringTurretAndSavedState()
    {
        PlayerPrefs.SetInt("BestScore", 1500);
        PlayerPrefs.SetInt("ShopItem2", 1);
        PlayerPrefs.SetInt("SelectedTurret", 2);
        PlayerPrefs.SetInt("IsSFXOn", 0);
        // Loads without Launch so the splash can be checked at 1 s, before the remaining 6 s
        // (Launch's 7 s in all) reach the main menu. The prefs are set first so the game reads
        // them when it starts.
        Scene.Load();
        Run(1f);
        Assert.True(Active("Splash"));
        Assert.False(Active("Play"));
        Run(6f);
        Assert.True(Active("Play"));
        Assert.Equal(300f, Find<Transform>("Name").localPosition.y);
        // A best score of 1500 is shown divided by 1000 with a " k" suffix, giving "1.5 k".
        Assert.Equal("1.5 k", Find<Text>("BestScore").text);
        Assert.Equal("Turret2", Game.Turret.SpriteRenderer.sprite.name);
        // IsSFXOn at 0 gives the Music button its off icon, so Music goes with that pref
        // (Settings_ below clears it with the Music click).
        Assert.Equal("MusicOff", Find<Image>("Music").sprite.name);
        // Samples the hovering menu turret six times over 3 s. Each time its local y must lie
        // between -547 and -546.
        for (var i = 0; i < 6; i++)
        {
            Run(0.5f);
            Assert.InRange(Game.Turret.transform.localPosition.y, -547f, -546f);
        }
        Assert.False(Game.Turret.IsGame);
    }

    [Fact]
    public void Run_WallsScrollInTurretFiresFromPoolAndTapsLift()
    {
        Launch();
        Click("Play");
        // IsGame is still false 0.9 s after Play and true by 1.2 s, which bounds when the run
        // begins.
        Run(0.9f);
        Assert.False(Game.Turret.IsGame);
        Run(0.3f);
        Assert.True(Game.Turret.IsGame);
        Assert.True(Active("Pause"));
        var wall = Find<Transform>("Wall1");
        var x = wall.position.x;
        // One tap must give the turret an upward velocity within 0.1 s.
        Engine.Tap();
        Run(0.1f);
        Assert.True(Game.Turret.Rigidbody2D.velocity.y > 0f);
        Run(0.5f);
        Assert.True(wall.position.x < x);
        Assert.True(Engine.Live.Count(o => o.name == "Bullet(Clone)" && o.activeSelf) > 0);
        // Held still, the turret keeps firing for 3 s, yet between 1 and 8 Bullet(Clone) objects,
        // active or not, may exist, so bullets are reused rather than made anew for each shot.
        Hold();
        Run(3f);
        Assert.InRange(Engine.Live.Count(o => o.name == "Bullet(Clone)"), 1, 8);
    }

    [Fact]
    public void Shooting_BulletTakesHpAndAddsScore_BrickAtZeroBurstsAndGoes()
    {
        StartRun();
        var brick = RowBrick();
        // The brick in the held turret's row gets 30 HP so it survives the first 1.2 s. Each point
        // lost adds one to Score: HP 30 down to 22 must give Score 8, also shown in the Score
        // text.
        brick.HealthPoints = 30;
        Run(1.2f);
        Assert.InRange(brick.HealthPoints, 1, 29);
        Assert.Equal(30 - brick.HealthPoints, Game.Score);
        Assert.Equal(Game.Score.ToString(), Find<Text>("Score").text);
        // Five more seconds of fire take the rest of its HP. The brick is then inactive and an
        // active DestroyParticles clone remains.
        Run(5f);
        Assert.False(brick.gameObject.activeSelf);
        Assert.Contains(Engine.Live, o => o.name == "DestroyParticles(Clone)" && o.activeInHierarchy);
    }

    [Fact]
    public void StarBrick_GivesPowerUpForFourSeconds()
    {
        StartRun();
        var brick = RowBrick();
        brick.SetStar();
        var frames = 0;
        // Polls one frame at a time, up to 300 frames (5 s at 60 fps), so timing starts near the
        // frame the power-up begins. It must still be on 3.9 s later and off by 4.1 s, with
        // DamageMultiplier back at 1.
        while (!Game.Turret.Properties.IsPowerUp && frames++ < 300)
        {
            Run(1f / 60);
        }
        Assert.False(brick.gameObject.activeSelf);
        Assert.Contains(Find<Text>("Status").text, new[] { "SUPER SPEED", "TRIPLE SHOT", "SUPER DAMAGE" });
        Run(3.9f);
        Assert.True(Game.Turret.Properties.IsPowerUp);
        Run(0.2f);
        Assert.False(Game.Turret.Properties.IsPowerUp);
        Assert.Equal(1, Game.Turret.Properties.DamageMultiplier);
    }

    [Fact]
    public void Items_UpgradeTurret_MissedOneComesAgain()
    {
        StartRun();
        var turret = Game.Turret.transform.position;
        // The first two consumables are placed in the turret's row, 1 and 2 units ahead. Within
        // 1.5 s both must be taken: Damage 2 and BulletDelay 0.135 to four decimal places.
        Object.Instantiate(Game.WallManager.ConsumableItems[0], turret + new Vector3(1f, 0f), Quaternion.identity);
        Object.Instantiate(Game.WallManager.ConsumableItems[1], turret + new Vector3(2f, 0f), Quaternion.identity);
        Run(1.5f);
        Assert.Equal(2, Game.Turret.Properties.Damage);
        Assert.Equal(0.135f, Game.Turret.Properties.BulletDelay, 4);
        // This one is placed at y 3, away from the held turret's row at y 0.05, so it is missed.
        // Within 2 s IsBonusMissed is set and no "+(Clone)" object exists; 2.5 s later one appears
        // and the flag is clear again.
        Object.Instantiate(Game.WallManager.ConsumableItems[0], new Vector3(0f, 3f), Quaternion.identity);
        Run(2f);
        Assert.True(WallManager.IsBonusMissed);
        Assert.DoesNotContain(Engine.Live, o => o.name.EndsWith("+(Clone)"));
        Run(2.5f);
        Assert.Contains(Engine.Live, o => o.name.EndsWith("+(Clone)"));
        Assert.False(WallManager.IsBonusMissed);
    }

    [Fact]
    public void Difficulty_RisesWithWalls()
    {
        StartRun();
        // MaxBrickValue starts at 4 and is 5 after 5.2 s. WallsSpeed is then 1 + 1/60, about
        // 1.0167 to four places.
        Assert.Equal(4, GeneralSettings.MaxBrickValue);
        Run(5.2f);
        Assert.Equal(5, GeneralSettings.MaxBrickValue);
        Assert.Equal(1f + 1f / 60, GeneralSettings.WallsSpeed, 4);
    }

    [Fact]
    public void Death_GameOverBestScoreSoundVibrationLeaderboardBannerAndEveryThirdAd()
    {
        // The device goes offline in beforeStart, after the scene loads but before the 7 s that
        // reach the menu.
        StartRun(() => Application.internetReachability = NetworkReachability.NotReachable);
        Run(2.5f);
        Fall();
        var score = Game.Score;
        Assert.True(score > 0);
        Assert.True(Active("PauseMenu"));
        Assert.False(Game.Turret.gameObject.activeSelf);
        Assert.Equal(score.ToString(), Find<Text>("GameOverScore").text);
        // The first death sets the best, so GameOverBest, GameOverScore and the BestScore pref all
        // hold the same score.
        Assert.Equal(score.ToString(), Find<Text>("GameOverBest").text);
        Assert.Equal(score, PlayerPrefs.GetInt("BestScore"));
        Assert.True(Game.DieSound.isPlaying);
        Assert.Equal(1, Logged("Handheld: vibrate"));
        Assert.Equal(1, Logged($"Social: score {score} reported"));
        Assert.True(Game.AdManager.IsBannerShowing);
        // For deaths 2 and 3, no interstitial is logged before either restart, and exactly one is
        // logged after the third death. Across all three deaths "banner shown" is logged once.
        for (var death = 2; death <= 3; death++)
        {
            Assert.Equal(0, Logged("interstitial"));
            Click("Restart");
            Run(1.5f);
            Fall();
        }
        Assert.Equal(1, Logged("interstitial"));
        Assert.Equal(1, Logged("banner shown"));
        // The two shorter restarted runs must not replace the first run's best.
        Assert.Equal(score, PlayerPrefs.GetInt("BestScore"));
    }

    [Fact]
    public void Continue_OfferedOncePerRun_SaveContinuesWithPowerUp_SkipEndsWithAd()
    {
        Launch();
        Click("Play");
        Run(1.5f);
        // The first death of a run offers SaveMeMenu instead of PauseMenu.
        Fall();
        Assert.True(Active("SaveMeMenu"));
        Assert.False(Active("PauseMenu"));
        // After Save, the Finger prompt shows while the run waits with IsGame false. Its scale
        // changes within 0.1 s, and clicking it resumes play with a power-up.
        Click("Save");
        Run(0.5f);
        Assert.True(Active("Finger"));
        Assert.False(Game.Turret.IsGame);
        var scale = Find<Transform>("Finger").localScale.x;
        Run(0.1f);
        Assert.NotEqual(scale, Find<Transform>("Finger").localScale.x);
        Click("Finger");
        Run(1.2f);
        Assert.True(Game.Turret.IsGame);
        Assert.True(Game.Turret.Properties.IsPowerUp);
        // A second death in the same run goes straight to PauseMenu, so the offer comes once per
        // run.
        Fall();
        Assert.True(Active("PauseMenu"));
        Assert.False(Active("SaveMeMenu"));
        // A new run offers it again. Left alone for 5 s, the offer gives way to PauseMenu and logs
        // one interstitial.
        Click("Restart");
        Run(1.5f);
        Fall();
        Assert.True(Active("SaveMeMenu"));
        Run(5f);
        Assert.True(Active("PauseMenu"));
        Assert.Equal(1, Logged("interstitial"));
    }

    [Fact]
    public void Pause_FreezesRun_RestartResumesIt_HomeThenPlayStartsFresh()
    {
        StartRun();
        // Taking an item first gives Damage 2. This shows that Restart from pause keeps upgrades
        // and that Home then Play drops them.
        Object.Instantiate(Game.WallManager.ConsumableItems[0], Game.Turret.transform.position + new Vector3(1f, 0f), Quaternion.identity);
        Run(1f);
        Click("Pause");
        Run(0.5f);
        Assert.True(GameManager.IsPause);
        Assert.True(Active("PauseMenu"));
        var wall = Find<Transform>("Wall1");
        var x = wall.position.x;
        var score = Game.Score;
        // While paused, Wall1's x must not move over a whole second.
        Run(1f);
        Assert.Equal(x, wall.position.x);
        // Restart from the pause menu resumes the same run: score and Damage 2 are kept and the
        // walls move again.
        Click("Restart");
        Run(0.2f);
        Assert.False(GameManager.IsPause);
        Assert.True(Game.Turret.IsGame);
        Assert.Equal(score, Game.Score);
        Assert.True(wall.position.x < x);
        Assert.Equal(2, Game.Turret.Properties.Damage);
        Click("Pause");
        Run(0.5f);
        // Home then Play begins a fresh run: score 0, Damage 1, and a Wall1 present again.
        Click("Home");
        Run(1f);
        Play();
        Assert.Equal(0, Game.Score);
        Assert.Equal(1, Game.Turret.Properties.Damage);
        Assert.True(Active("Wall1"));
    }

    [Fact]
    public void Shop_SelectSkinKept_LockedSkinUnlocksByVideo()
    {
        Launch();
        Click("Shop");
        Run(0.5f);
        // At first Skin1 shows its Watch button and Skin0 shows none. Clicking Skin1 hides Watch1
        // and stores ShopItem1 as 1.
        Assert.True(Active("Watch1"));
        Assert.False(Active("Watch0"));
        Click("Skin1");
        Run(0.1f);
        Assert.False(Active("Watch1"));
        Assert.Equal(1, PlayerPrefs.GetInt("ShopItem1"));
        // Watch2 stores ShopItem2 as 1 in the same frame, with no Run between the click and the
        // check.
        Click("Watch2");
        Assert.Equal(1, PlayerPrefs.GetInt("ShopItem2"));
        Click("Skin1");
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedTurret"));
        Assert.Equal("Turret1", Game.Turret.SpriteRenderer.sprite.name);
        // A second Launch reloads the scene from prefs, so the Turret1 sprite shows the selection
        // was kept.
        Launch();
        Assert.Equal("Turret1", Game.Turret.SpriteRenderer.sprite.name);
    }

    [Fact]
    public void NoAds_DeclinedByStore_PaidPurchaseUnlocksAllAndStopsAds()
    {
        Launch();
        // Without TakeNextPayment the stub store declines, so OnPurchaseFailed is logged once and
        // the NoAds button stays.
        Click("NoAds");
        Run(0.1f);
        Assert.Equal(1, Logged("OnPurchaseFailed"));
        Assert.True(Active("NoAds"));
        Assert.False(GeneralSettings.NoAds);
        // Once paid, the button hides, NoAds and both ShopItem prefs become 1, and later ShowAdd
        // and RequestBanner calls log neither an interstitial nor a banner.
        UnityPurchasing.TakeNextPayment();
        Click("NoAds");
        Run(0.1f);
        Assert.False(Active("NoAds"));
        Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("ShopItem1"), PlayerPrefs.GetInt("ShopItem2")));
        Game.AdManager.ShowAdd();
        Game.AdManager.RequestBanner();
        Assert.Equal(0, Logged("interstitial") + Logged("banner shown"));
        Launch();
        Assert.True(GeneralSettings.NoAds);
    }

    [Fact]
    public void Settings_SoundMusicVibrationToggleIconsAndPrefs()
    {
        Launch();
        Assert.Equal("GameLoop", Game.BackgroundAudio.clip.name);
        Assert.True(Game.BackgroundAudio.isPlaying && Game.BackgroundAudio.loop);
        // One click each from the default state turns all three prefs to 0. They are read with
        // default 1, so an unset key would count as on.
        Click("Sound");
        Click("Music");
        Click("Vibration");
        Assert.Equal((0, 0, 0), (PlayerPrefs.GetInt("IsSoundOn", 1), PlayerPrefs.GetInt("IsSFXOn", 1), PlayerPrefs.GetInt("IsVibrationOn", 1)));
        Assert.Equal(0f, Game.ButtonAudio.volume);
        Assert.False(Game.BackgroundAudio.isPlaying);
        Assert.Equal("SoundOff VibrationOff", Find<Image>("Sound").sprite.name + " " + Find<Image>("Vibration").sprite.name);
        // Turning Music back on plays MenuTheme first; within 4.1 s GameLoop takes over.
        Click("Music");
        Assert.Equal("MenuTheme", Game.BackgroundAudio.clip.name);
        Run(4.1f);
        Assert.Equal("GameLoop", Game.BackgroundAudio.clip.name);
        // After relaunch only the music pref is on, as it was switched back.
        Launch();
        Assert.False(GeneralSettings.IsSoundOn || GeneralSettings.IsVibrationOn);
        Assert.True(GeneralSettings.IsSFXOn);
    }

    [Fact]
    public void Menus_NavigateBackToMainWithSnow_NotificationAndSettingsGroup()
    {
        Launch();
        // Each menu hides MainMenu while open, and its back button restores it; 0.5 s is allowed
        // for each change.
        foreach (var (open, menu, back) in new[] { ("Shop", "ShopMenu", "ShopBack"), ("Hint", "HintMenu", "HintBack"), ("Sounds", "SoundMenu", "SoundsBack") })
        {
            Click(open);
            Run(0.5f);
            Assert.True(Active(menu));
            Assert.False(Active("MainMenu"));
            Click(back);
            Run(0.5f);
            Assert.True(Active("MainMenu"));
            Assert.False(Active(menu));
        }
        // Settings toggles a group: after the first click Vibration's scale x is 1, after the
        // second it is 0, with 1.1 s for each change.
        Click("Settings");
        Run(1.1f);
        Assert.Equal(1f, Find<Transform>("Vibration").localScale.x);
        Click("Settings");
        Run(1.1f);
        Assert.Equal(0f, Find<Transform>("Vibration").localScale.x);
        // The notification shows its text with the box at local y 800 after 1.1 s, and the text is
        // cleared again within the next 5 s.
        Game.MenuManager.ShowNotification("HELLO");
        Run(1.1f);
        Assert.Equal("HELLO", Find<Text>("NotificationText").text);
        Assert.Equal(800f, Find<Transform>("NotificationBox").localPosition.y);
        Run(5f);
        Assert.Equal(string.Empty, Find<Text>("NotificationText").text);
        Click("Play");
        Run(1.5f);
        // Snow stops during play and plays again after dying and pressing Home.
        Assert.False(Game.SnowParticles.isPlaying);
        Application.internetReachability = NetworkReachability.NotReachable;
        Fall();
        Click("Home");
        Run(0.5f);
        Assert.True(Game.SnowParticles.isPlaying);
        Assert.False(Game.Turret.IsGame);
    }

    [Fact]
    public void Links_RateOpensStore_FacebookOpensAppThenWebUnlessAppWasLeft()
    {
        Launch();
        Click("Rate");
        Assert.Equal(1, Logged("OpenURL: market://details?id="));
        Click("Facebook");
        Run(1.1f);
        Assert.Equal(1, Logged("OpenURL: fb://page/0"));
        Assert.Equal(1, Logged("OpenURL: https://www.facebook.com/"));
        Click("Facebook");
        // A pause right after the click stands for the app link taking the user away, so the web
        // page is not opened a second time.
        Engine.ApplicationPause(true);
        Run(1.1f);
        Assert.Equal(2, Logged("OpenURL: fb://page/0"));
        Assert.Equal(1, Logged("OpenURL: https://www.facebook.com/"));
    }

    [Fact]
    public void AdsStartUp_BothInitialise_VungleVideoPausesAndResumesMusic()
    {
        Launch();
        Assert.True(Advertisement.isInitialized && Game.AdManager.UnityAddsManager.IsInitialized);
        Assert.True(Game.VungleAds.IsInitialized && Game.VungleAds.IsRewardVideoReady);
        Assert.True(Game.BackgroundAudio.isPlaying);
        // Music stops when the Vungle video starts and plays again once the stub reports the ad
        // finished on the next frame.
        Game.VungleAds.PlayRewardVideo();
        Assert.False(Game.BackgroundAudio.isPlaying);
        Run(0.1f);
        Assert.True(Game.BackgroundAudio.isPlaying);
    }

    [Fact]
    public void Helpers_GetOrAddComponentAddsOnce_SingletonFindsOrMakesOne()
    {
        Launch();
        var holder = new GameObject("Holder");
        var added = holder.transform.GetOrAddComponent<AudioSource>();
        Assert.Same(added, holder.transform.GetOrAddComponent<AudioSource>());
        Assert.Single(holder.GetComponents<AudioSource>());
        Assert.Same(Object.FindObjectOfType<GameManager>(), GameManager.Instance);
        var made = Singleton<ChangeTheName>.Instance;
        Assert.Equal("ChangeTheName", made.name);
        Assert.Same(made, Singleton<ChangeTheName>.Instance);
        // A second GooglePlayManager must be destroyed within 0.1 s, leaving the first one as
        // Instance. The check uses == so that a destroyed component counts as null.
        var duplicate = new GameObject().AddComponent<GooglePlayManager>();
        Run(0.1f);
        Assert.True(duplicate == null);
        Assert.True(GooglePlayManager.Instance != null);
        // Inside Engine.Load's callback, a newly added GooglePlayManager is the Instance, and the
        // instance's GameObject must be among Engine.KeptOnLoad.
        Engine.Load(() => Assert.Same(new GameObject().AddComponent<GooglePlayManager>(), GooglePlayManager.Instance));
        Assert.Contains(GooglePlayManager.Instance.gameObject, Engine.KeptOnLoad);
    }
}
