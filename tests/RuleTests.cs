/*
 * Checks game rules through the GameTest helpers: score text formatting, damage against a brick,
 * brick sprite choice by health, difficulty rises, and the continue and shop reward-video flows.
 * Each test starts a run or launch, sets values on Game or GeneralSettings directly, advances time
 * with Run, then asserts on health, score, active UI objects, log counts or PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class RuleTests : GameTest
{
    [Theory]
    [InlineData(1000, "1000")]
    [InlineData(1500, "1.5 k")]
    [InlineData(25000, "25 k")]
    [InlineData(2500000, "2 m")]
    public void FormatScore_ByRange(int score, string text)
    {
        Assert.Equal(text, GameManager.FormatScore(score));
    }

    [Fact]
    public void Damage_CappedAtRemainingHp()
    {
        StartRun();
        // Damage 5 against 3 health expects health 0 and score 3, so only the damage the brick
        // could absorb is scored.
        Game.Turret.Properties.Damage = 5;
        var brick = RowBrick();
        brick.HealthPoints = 3;
        Run(1.2f);
        Assert.Equal(0, brick.HealthPoints);
        Assert.Equal(3, Game.Score);
    }

    [Theory]
    [InlineData(1, 101, 60, "-2")]
    [InlineData(1, 101, 100, "-3")]
    [InlineData(1, 3, 2, "-1")]
    public void BrickSprite_ChosenByHp(int min, int max, int healthPoints, string sprite)
    {
        StartRun();
        var brick = RowBrick();
        (GeneralSettings.MinBrickValue, GeneralSettings.MaxBrickValue, brick.HealthPoints) = (min, max, healthPoints);
        // The values are set directly, so UpdateText is called by name to refresh the sprite and
        // text.
        brick.SendMessage("UpdateText", null);
        Assert.EndsWith(sprite, brick.SpriteRenderer.sprite.name);
        Assert.Equal(healthPoints.ToString(), brick.Text.text);
    }

    [Fact]
    public void UpDifficulty_RaisesMoreFrom1000Points()
    {
        Launch();
        var difficulty = Game.DifficultyManager;
        // With max 40, score 100 expects max 43 and min 5, while score 3000 expects 45 and 10: a
        // larger rise from 1000 points.
        foreach (var (score, max, min) in new[] { (100, 43, 5), (3000, 45, 10) })
        {
            difficulty.Reset();
            (Game.Score, GeneralSettings.MaxBrickValue) = (score, 40);
            difficulty.UpDifficulty();
            Assert.Equal((max, min), (GeneralSettings.MaxBrickValue, GeneralSettings.MinBrickValue));
        }
        // No Reset here, so this continues from 45 and expects 54.
        difficulty.UpDifficulty();
        Assert.Equal(54, GeneralSettings.MaxBrickValue);
        difficulty.UpDifficulty();
        Assert.Equal(1.01f, GeneralSettings.WallsSpeed, 5);
    }

    [Fact]
    public void Continue_RefusedWithoutReadyVideo_OfferedThroughVungleWithoutUnityAds()
    {
        // With both networks disallowed, a fall goes straight to PauseMenu; the second run
        // disallows only Unity Ads, so Save must play through Vungle.
        StartRun(() => (Game.AdManager.UnityAddsManager.isUnityAdsAllowed, Game.VungleAds.isVungleAllowed) = (false, false));
        Fall();
        Assert.True(Active("PauseMenu"));
        Assert.False(Active("SaveMeMenu"));
        StartRun(() => Game.AdManager.UnityAddsManager.isUnityAdsAllowed = false);
        Fall();
        Click("Save");
        Run(0.2f);
        Assert.Equal(1, Logged("Vungle: playing"));
        Assert.True(Active("Finger"));
    }

    [Fact]
    public void RewardedVideoNotWatchedToEnd_EndsRunUncounted_LeavesSkinLocked_UnlockWithoutVideoLeavesContinue()
    {
        StartRun(() => Game.VungleAds.isVungleAllowed = false);
        Fall();
        // A skipped video ends the run: PauseMenu, no Finger and no vibrate log.
        Advertisement.NextResult = ShowResult.Skipped;
        Click("Save");
        Run(0.2f);
        Assert.True(Active("PauseMenu"));
        Assert.False(Active("Finger"));
        Assert.Equal(0, Logged("Handheld: vibrate"));
        Click("Home");
        Run(0.5f);
        Click("Shop");
        Run(0.5f);
        Advertisement.NextResult = ShowResult.Failed;
        Click("Watch1");
        Assert.True(Active("Watch1"));
        Assert.Equal(0, PlayerPrefs.GetInt("ShopItem1"));
        // Clicking while Unity Ads is disallowed must still leave ShopItem1 at 0, and the later
        // Save still shows Finger.
        Game.AdManager.UnityAddsManager.isUnityAdsAllowed = false;
        Click("Watch1");
        Game.AdManager.UnityAddsManager.isUnityAdsAllowed = true;
        Click("ShopBack");
        Run(0.5f);
        Play();
        Fall();
        Click("Save");
        Run(0.2f);
        Assert.True(Active("Finger"));
        Assert.Equal(0, PlayerPrefs.GetInt("ShopItem1"));
    }
}
