/*
 * Drives level 2 through Play's scripted steps (taps, keys, waits) and checks the time scale,
 * which panel of the pause menu is open, and the coins after each step. Most tests start from
 * Play.Level2Open and call Level(2) before tapping anything.
 */
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Pause, resume, fast forward and restart in a level, and the pause menu's panels.</summary>
public class ControlTests
{
    [Fact]
    public void PauseByButtonEscapeOrTheApplicationStopsTimeUntilResumed()
    {
        using var play = new Play(Play.Level2Open);
        play.Level(2).Do("tap Pause");
        Assert.True(Play.Object("PausePanel").activeSelf);
        Assert.Equal(0, Time.timeScale);
        play.Do("tap Resume", "wait 0.5");
        Assert.False(Play.Object("PausePanel").activeSelf);
        Assert.Equal(1, Time.timeScale);

        play.Do("key Escape");
        Assert.True(Play.Object("PausePanel").activeSelf);
        // The bare "pause" step comes after a resume, so the panel it opens, with time stopped, is
        // the one the application's own pause brings up.
        play.Do("tap Resume", "wait 0.5", "pause");
        Assert.True(Play.Object("PausePanel").activeSelf);
        Assert.Equal(0, Time.timeScale);
        // Only the button sound is checked, and only that it was played at some point during the
        // run.
        Assert.Contains("button", SoundManager.i.oneShotSource.played);
    }

    [Fact]
    public void FastForwardDoublesTimeAndAResumeKeepsIt()
    {
        using var play = new Play(Play.Level2Open);
        play.Level(2).Do("tap FastForward");
        Assert.Equal(2, Time.timeScale);
        Assert.True(Play.Object("SelectedFastForward").activeSelf);

        // Opening and closing the pause menu returns to the doubled speed, not to 1. A second tap
        // on FastForward turns the speed and its highlight off.
        play.Do("tap Pause", "tap Resume", "wait 0.5");
        Assert.Equal(2, Time.timeScale);
        play.Do("tap FastForward");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Play.Object("SelectedFastForward").activeSelf);
    }

    [Fact]
    public void RestartAsksFirstNoKeepsTheLevelAndYesStartsItAgain()
    {
        using var play = new Play(Play.Level2Open);
        // Building on spot1 spends 100 of the 400 starting coins before the pause menu opens, so
        // the coins show whether the level was started again.
        play.Level(2).Do("tap spot1", "wait 0.5", "tap ArcherButton", "tap ArcherButton", "tap Pause", "tap Restart");
        Assert.True(Play.Object("ResetPanel").activeSelf);
        Assert.Equal("Restart the level?", Play.Get<TextMeshProUGUI>("Reset1").text);

        play.Do("tap No", "wait 0.5");
        Assert.False(Play.Object("ResetPanel").activeSelf);
        Assert.Equal(300, GameController.i.coins);

        // Yes brings back the starting 400 coins, leaves no towers and sets the speed back to 1,
        // even though the menu had stopped time.
        play.Do("tap Restart", "tap Yes", "wait 0.1");
        Assert.Equal(400, GameController.i.coins);
        Assert.Empty(TowerSpawner.i.towersList);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheHintAndLanguagePanelsOfThePauseMenuReturnToIt()
    {
        using var play = new Play(Play.Level2Open);
        play.Level(2).Do("tap Pause", "tap PauseHint", "wait 0.5");
        Assert.True(Play.Object("HintPanel").activeSelf);
        Assert.False(Play.Object("PausePanel").activeSelf);
        // Time stays stopped while the hint panel replaces the pause panel.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Build towers on the build spots along the road.", Play.Get<TextMeshProUGUI>("Hint1").text);

        // HintBack hides the hint panel and shows the pause panel again, and the language panel
        // opens from there in the same way.
        play.Do("tap HintBack");
        Assert.False(Play.Object("HintPanel").activeSelf);
        Assert.True(Play.Object("PausePanel").activeSelf);
        play.Do("tap PauseLanguage", "wait 0.5");
        Assert.True(Play.Object("LanguagePanel").activeSelf);
        Assert.Equal(0, Time.timeScale);
    }
}
