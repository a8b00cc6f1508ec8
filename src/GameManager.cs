using System;
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Game manager.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// If true than ad on video ready is for unlocking skin, else for lifes.
    /// </summary>
    public static bool videoForUnlock = false; 
    
    /// <summary>
    /// True if it's resumt game.
    /// </summary>
    public static bool videoForContinue = false;
    
    #region Public fields

    /// <summary>
    /// Ad manager.
    /// </summary>
    public AdManager AdManager;
    
    /// <summary>
    /// Game text.
    /// </summary>
    public Text Text;

    /// <summary>
    /// Turret manager.
    /// </summary>
    public Turret Turret;

    /// <summary>
    /// Game over score text.
    /// </summary>
    public Text GameOverScoreText;
    
    /// <summary>
    /// Top score text.
    /// </summary>
    public Text TopScoreText;

    /// <summary>
    /// Staus bonus text.
    /// </summary>
    public Text StatusText;

    public Text ShareBestScore;
    
    public Text GameOverBestScore;

    /// <summary>
    /// Pause button.
    /// </summary>
    public Button PauseButton;

    /// <summary>
    /// Snow animation particales.
    /// </summary>
    public ParticleSystem SnowParticles;

    /// <summary>
    /// Tutorial finger.
    /// </summary>
    public GameObject Finger;

    /// <summary>
    /// Manager of walls.
    /// </summary>
    public WallManager WallManager;

    /// <summary>
    /// Shop manager.
    /// </summary>
    public ShopManager ShopManager;

    /// <summary>
    /// Menu manager.
    /// </summary>
    public MenuManager MenuManager;

    /// <summary>
    /// Audio source.
    /// </summary>
    public AudioSource Audio;

    /// <summary>
    /// Pickup sound.
    /// </summary>
    public AudioSource PickupAudio;

    /// <summary>
    /// Background song for menu.
    /// </summary>
    public AudioClip StartBackgroundClip;

    /// <summary>
    /// Background song for game.
    /// </summary>
    public AudioClip BackgroundClip;
    
    /// <summary>
    /// Background source audio.
    /// </summary>
    public AudioSource BackgroundAudio;

    /// <summary>
    /// Beat score sound.
    /// </summary>
    public AudioSource BeatScoreSound;

    /// <summary>
    /// Die sound.
    /// </summary>
    public AudioSource DieSound;

    /// <summary>
    /// Clicking sound.
    /// </summary>
    public AudioSource ButtonAudio;

    /// <summary>
    /// Control difficulty manager.
    /// </summary>
    public DifficultyManager DifficultyManager;

    /// <summary>
    /// Default score value.
    /// </summary>
    public int Score;

    /// <summary>
    /// Is player dead.
    /// </summary>
    public bool IsDead;

    public int BestScore;

    /// <summary>
    /// Is game on pause.
    /// </summary>
    public static bool IsPause;

    #endregion
    
    #region Private fields

    /// <summary>
    /// How many times player died since last ad.
    /// </summary>
    private int _deathCount;

    /// <summary>
    /// How much deth utill we can show ad.
    /// </summary>
    private int _deathsUntilAd = 3;
    
    /// <summary>
    /// Is game save me screen was used.
    /// </summary>
    private bool _isSaveMe;

    /// <summary>
    /// Is save me screen.
    /// </summary>
    private bool _isSaveMeScreenOpen;

    /// <summary>
    /// Game bars.
    /// </summary>
    public GameObject[] Bars;
    
    /// <summary>
    /// Animation curve to best score item.
    /// </summary>
    public AnimationCurveBehaviour BeatScoreIcon;

    /// <summary>
    /// Vungle ads manager.
    /// </summary>
    public VungleAds VungleAds;
    
    /// <summary>
    /// Is user beat best score;
    /// </summary>
    private bool _isBestScoreBeaten;

    /// <summary>
    /// Save me intervals.
    /// </summary>
    public List<int> SaveMeIntervals;
    private int _currentSaveMeIndex;

    /// <summary>
    /// Is first death.
    /// </summary>
    private bool _isFirstDeath = true;

    #endregion
    #region Score formats

    private const string DefaultScoreFormat = "{0}";

    private const string KScoreFormat = "{0:0.0} k";

    private const string K10ScoreFormat = "{0} k";

    private const string MScoreFormat = "{0} m";

    #endregion

    /// <summary>
    /// Share screen.
    /// </summary>
    public GameObject ShareScreen;


    #region Unity Methods

    /// <summary>
    /// Method which call when world start.
    /// </summary>
    public void Start()
    {
        GameAnalytics.Initialize();
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        ShareScreen.gameObject.SetActive(false);
        GeneralSettings.IsSoundOn = Convert.ToBoolean(PlayerPrefs.GetInt("IsSoundOn", 1));
        GeneralSettings.IsSFXOn = Convert.ToBoolean(PlayerPrefs.GetInt("IsSFXOn", 1));
        if (GeneralSettings.IsSFXOn)
        {
            PlayBackgroundMusic(false);
        }
        ButtonAudio.volume = Convert.ToInt32(GeneralSettings.IsSoundOn);
        Turret.gameObject.SetActive(false);
        ShopManager.UpdateSelected();
        WallManager.gameObject.SetActive(false);
        UpdateScore();
        UpdateScoreText();
        if (GooglePlayManager.Instance.IsLogin)
        {
            GooglePlayManager.Instance.OnAddScoreToLeaderBoard(BestScore);
        }
    }
    #endregion

    #region Public static methods
    /// <summary>
    /// Method which change turret sprite.
    /// </summary>
    /// <param name="sprite">Turret sprite.</param>
    public static void SetTurret(Sprite sprite)
    {
        Instance.Turret.SetSprite(sprite);
    }

    /// <summary>
    /// Method which control difficulty manager.
    /// </summary>
    public static void UpDifficulty()
    {
        Instance.DifficultyManager.UpDifficulty();
    }
    /// <summary>
    /// Method which start the game.
    /// </summary>
    public void StartGame()
    {
        if (MenuManager.IsBlockInput)
        {
            return;
        }
        
        MenuManager.HideAll();
        // A resume from pause starts at once; a new run or continue waits one second after the
        // menus hide.
        StartCoroutine(IsPause ? _Start() : _Start(1f));
    }

    private IEnumerator _Start(float delay = 0f)
    {
        yield return new WaitForSeconds(delay);
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start,"game");
        videoForContinue = false;
        BeatScoreIcon.gameObject.SetActive(false);
        _isBestScoreBeaten = false;
        IsDead = false;
        Finger.gameObject.SetActive(false);
        Text.gameObject.SetActive(true);
        foreach (var bar in Bars)
        {
            bar.gameObject.SetActive(true);
        }
        Turret.gameObject.SetActive(true);
        Turret.SetMode(true, !_isSaveMe && !IsPause);
        UpdateScoreText();
        if (SnowParticles.isPlaying)
        {
            SnowParticles.Stop(true);
        }
        PauseButton.gameObject.SetActive(true);

        // Only a fresh run resets score, difficulty and the continue counter; a continue keeps
        // them and grants a power-up.
        if (!_isSaveMe && !IsPause)
        {
            _currentSaveMeIndex = 0;
            Score = 0;
            DifficultyManager.Reset();
            GeneralSettings.Reset();
            Text.text = Score.ToString();
            WallManager.gameObject.SetActive(true);
        }
        else if (IsPause)
        {
            IsPause = false;
        }
        else
        {
            WallManager.IsBonusMissed = false;
            ActivateBonus();
            _isSaveMeScreenOpen = false;
            _isSaveMe = false;
            WallManager.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Method which call when pause button click.
    /// </summary>
    public void OnPauseClick()
    {
        IsPause = true;
        MenuManager.Open(MenuType.Pause);
    }

    public static void Death()
    {
        Instance.OnDeath();
    }

    /// <summary>
    /// Method which call on player death.
    /// </summary>
    public void OnDeath(bool isCounting = true)
    {
        PauseButton.gameObject.SetActive(false);
        StatusText.text = string.Empty;
        foreach (var bar in Bars)
        {
            bar.gameObject.SetActive(false);
        }
        Text.gameObject.SetActive(false);

        IsDead = true;
        if (CheckSaveMe())
        {
            return;
        }

        // Score saving runs through the main-thread dispatcher, so the best score and its texts
        // update on a later frame.
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            UpdateScore();
            UpdateScoreText();
        });
        if(GeneralSettings.IsVibrationOn && isCounting)
        {
            VibrateUtils.Vibrate(500);
        }

        if (GeneralSettings.IsSoundOn && isCounting)
        {
            DieSound.Play();
        }

        Turret.gameObject.SetActive(false);
        Turret.SetMode(false, true);
        _isSaveMeScreenOpen = false;
        MenuManager.Open(MenuType.Pause);
        // The banner is requested once per session, on the first death while no banner is showing.
        if (_isFirstDeath && !AdManager.IsBannerShowing)
        {
            _isFirstDeath = false;
            AdManager.RequestBanner();
        }
        CheckDeathCount(isCounting);
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete,"game", Score);
    }

    private void CheckDeathCount(bool isCounting = true)
    {
        // Deaths that arrive with isCounting false, or while the continue screen is open, do not
        // advance the ad counter.
        if (!_isSaveMeScreenOpen && isCounting)
        {
            _deathCount++;
        }
        
        // Every third counted death shows an interstitial and resets the counter.
        if (_deathCount >= _deathsUntilAd)
        {
            _deathCount = 0;
            Debug.Log("Showing ad");
            AdManager.ShowAdd();
        }
    }

    /// <summary>
    /// Method which call when we choose diplay reward video to safe us.
    /// </summary>
    public void OnSaveMeClick()
    {
        videoForContinue = true;
        if (Application.isEditor)
        {
            _isSaveMe = true;
            SaveMe();
            return;
        }
        // If the rewarded video cannot be shown, the run ends as an uncounted death with no sound
        // or vibration.
        if (!AdManager.ShowRewardVideoForLife())
        {
            videoForContinue = false;
            OnDeath(false);
        }
    }

    public void CountinueGame()
    {
        videoForContinue = false;
        _isSaveMe = true;
        SaveMe();
    }
    
    /// <summary>
    /// Method which call when we decline watch reawrd video.
    /// </summary>
    public void OnSkipClick()
    {
        AdManager.ShowAdd();
        OnDeath(false);
    }
    
    /// <summary>
    /// Method which call when we successfuly watched reawrd video.
    /// </summary>
    public void SaveMe()
    {
        MenuManager.HideAll();
        WallManager.gameObject.SetActive(false);
        Turret.gameObject.SetActive(true);
        // The turret waits in a non-playing mode with the tutorial finger shown until the player
        // restarts the run.
        Turret.SetMode(false, false);
        Finger.gameObject.SetActive(true);
    }

    /// <summary>
    /// Method which check can we displat reward video for safe us.
    /// </summary>
    /// <returns>True if reward video is ready and player didn't used reawrd video on that runnin.</returns>
    private bool CheckSaveMe()
    {
        if (!AdManager.IsRewardVideoReady() || !ConnectionUtils.Instance.IsConnected)
        {
            return false;
        }
        // The continue offer is refused once SaveMeIntervals is used up or while its screen is
        // already open.
        if (_currentSaveMeIndex >= SaveMeIntervals.Count || _isSaveMeScreenOpen)
        {
            return false;
        }

        var result = false;
        // This loop moves the index to the end of the list in one call, so after one offer no
        // further continue is given in that run.
        for (var i = _currentSaveMeIndex; i < SaveMeIntervals.Count; i++)
        {
            result = true;
            _currentSaveMeIndex++;
        }

        if (!result)
        {
            return false;
        }
        
        MenuManager.Open(MenuType.SaveMe);
        _isSaveMeScreenOpen = true;
        return true;
    }


    /// <summary>
    /// Method which set score value.
    /// </summary>
    /// <param name="value">New score value.</param>
    public static void AddScore(int value)
    {
        Instance.Score += value;
        Instance.Text.text = FormatScore(Instance.Score);
        // A best score of zero counts as none, so a first ever run never plays the beat-score
        // effect; it fires at most once per run.
        if (Instance.BestScore != 0 && Instance.Score > Instance.BestScore && !Instance._isBestScoreBeaten)
        {
            if (GeneralSettings.IsSoundOn)
            {
                Instance.BeatScoreSound.Play();
            }
            Instance._isBestScoreBeaten = true;
            Instance.BeatScoreIcon.gameObject.SetActive(true);
            Instance.BeatScoreIcon.StartAnimate();
        }
    }

    private void UpdateScoreText()
    {
        var score =  FormatScore(Score);
        var bestScore = FormatScore(BestScore);
        TopScoreText.text = bestScore;
        GameOverScoreText.text = score;
        GameOverBestScore.text = bestScore;
        ShareBestScore.text = bestScore;
    }

    public static string FormatScore(int score)
    {
        var text = string.Empty;
        // 1000 prints as "1000"; 1500 prints as "1.5 k"; 25000 as "25 k"; 2500000 as "2 m" since
        // the last two use integer division.
        if (score <= 1000)
        {
            text = string.Format(DefaultScoreFormat, score);
        }
        else if (score > 1000 && score <= 10000)
        {
            text = string.Format(KScoreFormat, score / 1000d);

        }
        else if (score > 10000 && score < 1000000)
        {
            text = string.Format(K10ScoreFormat, score / 1000);
        }
        else if (score >= 1000000)
        {
            text = string.Format(MScoreFormat, score / 1000000);
            
        }

        return text;
    }

    private void UpdateScore()
    {
        // The stored best is reread first so a value written by UpdateBestScore is not overwritten
        // by a stale field.
        BestScore = PlayerPrefs.GetInt("BestScore", 0);
        GameOverScoreText.text = FormatScore(Score);
        if (Score > BestScore)
        {
            BestScore = Score;
            PlayerPrefs.SetInt("BestScore", BestScore);
        }
        if (GooglePlayManager.Instance.IsLogin)
        {
            GooglePlayManager.Instance.OnAddScoreToLeaderBoard(BestScore);
        }
    }

    /// <summary>
    /// Method which update best score.
    /// </summary>
    /// <param name="score">Best score.</param>
    public void UpdateBestScore(int score)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            // A value of -1 means reload the stored best rather than store a new one.
            if (score == -1)
            {
                BestScore = PlayerPrefs.GetInt("BestScore", 0);
            }
            else
            {
                BestScore = score;
                PlayerPrefs.SetInt("BestScore", BestScore);
            }
            
            UpdateScoreText();
        });
    }

    /// <summary>
    /// Method which set top text.
    /// </summary>
    /// <param name="text">Status text.</param>
    public void SetStatusText(string text)
    {
        StartCoroutine(_SetStatusText(text));
    }

    private IEnumerator _SetStatusText(string text)
    {
        StatusText.text = text;
        yield return new WaitForSeconds(2f);
        StatusText.text = string.Empty;
    }
    
    #region Bonus

    /// <summary>
    /// Coroutine which reset bonus after some time.
    /// </summary>
    private Coroutine _resetBonusCoroutine;

    /// <summary>
    /// Method which give player random bonus.
    /// </summary>
    public void ActivateBonus()
    {
        // The previous four-second timer is stopped so it cannot end a newly granted power-up
        // early.
        if (_resetBonusCoroutine != null)
        {
            StopCoroutine(_resetBonusCoroutine);
        }
        ResetBonus();
        var random = Random.value;
        Turret.Properties.IsPowerUp = true;
        // Roughly 30% speed, 40% triple shot, 30% double damage; only one kind is active at a time
        // because ResetBonus runs first.
        if (random <= 0.3f)
        {
            Turret.Properties.SpeedMultiplier = 0.5f;
            SetStatusText("SUPER SPEED");
        }
        else if (random > 0.3f && random < 0.7f)
        {
            Turret.Properties.IsTripleShot = true;
            SetStatusText("TRIPLE SHOT");
        }
        else if (random >= 0.7f)
        {
            Turret.Properties.DamageMultiplier = 2;
            SetStatusText("SUPER DAMAGE");
        }

        _resetBonusCoroutine = StartCoroutine(_ResetBonus());
    }

    /// <summary>
    /// Coroutine which reset bonus after delay.
    /// </summary>
    private IEnumerator _ResetBonus()
    {
        yield return new WaitForSeconds(4f);
        ResetBonus();
    }

    /// <summary>
    /// Method which reset turret status.
    /// </summary>
    private void ResetBonus()
    {
        Turret.Properties.SpeedMultiplier = 1f;
        Turret.Properties.DamageMultiplier = 1;
        Turret.Properties.IsTripleShot = false;
        Turret.Properties.IsPowerUp = false;
    }
    #endregion

    /// <summary>
    /// Method which play damage audio.
    /// </summary>
    public void PlayDamageSound()
    {
        if (GeneralSettings.IsSoundOn)
        {
            Audio.Play();
        }
    }

    /// <summary>
    /// Method which play pickup audio.
    /// </summary>
    public void PlayPickupSound()
    {
        if (GeneralSettings.IsSoundOn)
        {   
            PickupAudio.Play();
        }
    }

    /// <summary>
    /// Method which call when sound click
    /// </summary>
    public void OnSoundClick()
    {
        GeneralSettings.IsSoundOn = !GeneralSettings.IsSoundOn;
        ButtonAudio.volume = Convert.ToInt32(GeneralSettings.IsSoundOn);
        PlayerPrefs.SetInt("IsSoundOn", GeneralSettings.IsSoundOn ? 1 : 0);
    }

    /// <summary>
    /// Method which call when sfx click.
    /// </summary>
    public void OnSFXClick()
    {
        GeneralSettings.IsSFXOn = !GeneralSettings.IsSFXOn;
        if (GeneralSettings.IsSFXOn)
        {
            PlayBackgroundMusic(false);
        }
        else
        {
            StopBackgroundMusic(false);
        }
        PlayerPrefs.SetInt("IsSFXOn", GeneralSettings.IsSFXOn ? 1 : 0);
    }
    #region Background audio

    /// <summary>
    /// Coroutine which control aiduo.
    /// </summary>
    private Coroutine _backgroundCoroutine;

    /// <summary>
    /// Method which play background music.
    /// </summary>
    /// <param name="isPaused">Is game paused.</param>
    public void PlayBackgroundMusic(bool isPaused)
    {
        if (!isPaused)
        {
            // Starting normal music first tears down any running playback so two music coroutines
            // never overlap.
            StopBackgroundMusic(false);
        }
        _backgroundCoroutine = StartCoroutine(_PlayBackgroundMusic(isPaused));
    }

    public void StopBackgroundMusic(bool isPause)
    {
        if (_backgroundCoroutine != null)
        {
            StopCoroutine(_backgroundCoroutine);
        }
        // isPause true only pauses the current clip so it can resume; false clears the clip and
        // loop settings.
        if (!isPause)
        {
            BackgroundAudio.Stop();
            BackgroundAudio.clip = null;
            BackgroundAudio.loop = false;
            _backgroundCoroutine = null;
            return;
        }

        if (BackgroundAudio.isPlaying)
        {
            BackgroundAudio.Pause();
        }
    }

    private IEnumerator _PlayBackgroundMusic(bool isPaused)
    {
        if (isPaused)
        {
            BackgroundAudio.loop = true;
            if (!BackgroundAudio.isPlaying)
            {
                BackgroundAudio.Play();
            }
            yield break;
        }
        
        BackgroundAudio.loop = false;
        BackgroundAudio.clip = StartBackgroundClip;
        BackgroundAudio.Play();
        // Waits until the menu clip finishes, then switches to the looping game clip unless music
        // was turned off meanwhile.
        yield return CheckPlaying();
        if (!GeneralSettings.IsSFXOn)
        {
            BackgroundAudio.clip = null;
            BackgroundAudio.loop = false;
            BackgroundAudio.Stop();
            yield break;
        }
        BackgroundAudio.clip = BackgroundClip;
        BackgroundAudio.loop = true;
        BackgroundAudio.Play();
    }

    private IEnumerator CheckPlaying()
    {
        // Polls roughly once per frame and recurses until the source stops playing.
        yield return new WaitForSeconds(Time.deltaTime);
        if (! BackgroundAudio.isPlaying)
        {
            yield break;
        }

        yield return CheckPlaying();
    }
    #endregion
    #endregion
}
