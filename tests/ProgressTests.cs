/*
 * Checks that saved state survives a restart. The first run picks German, turns sound off and wins
 * level 1 with 300 hit points by setting the end state directly. A second Play built on the first
 * run's prefs file then starts like a new program, reading the language, sound, level 2's unlock
 * and level 1's two stars.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests
{
    [Fact]
    public void UnlockedLevelsStarsLanguageAndSoundSurviveARestart()
    {
        using var first = new Play();
        first.Do("tap Language", "wait 1", "tap Flag_de", "tap Sound").Level(1);
        CastleHP.i.hp = 300;
        GameController.i.win = true;
        GameController.i.gameState = GameController.GameState.EndGame;
        first.Do("wait 0.1");

        using var restarted = new Play(prefsFile: first.PrefsFile);
        Assert.Equal("Baue Türme auf den Bauplätzen entlang des Weges.", Play.Get<TextMeshProUGUI>("Hint1").text);
        Assert.Equal("sound_off", Play.Get<Image>("Sound").sprite.name);
        Assert.Equal(0, SoundManager.i.musicSource.volume);
        restarted.Do("tap Play", "wait 1");
        Assert.True(Play.Get<Button>("Level2").enabled);
        Assert.Equal("flag_open", Play.Get<Image>("Level2").sprite.name);
        Assert.True(Play.Object("Level1Star3").activeSelf);
        Assert.False(Play.Object("Level1Star2").activeSelf);
    }
}
