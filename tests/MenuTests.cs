/*
 * Drives the menu scene through the Play harness: each test builds a fresh game, issues typed
 * commands such as "tap X" and "wait N" through Do, and checks scene objects looked up by name,
 * SoundManager's audio sources and PlayerPrefs. Play clears the game's static singletons and gives
 * each instance its own new prefs file, so no test sees another's saved language, sound or stars.
 * A callback passed to the constructor runs before the game starts, so keys it saves are what the
 * menu reads on its first frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu (scene 0): start, level select, hint and language panels, sound.</summary>
public class MenuTests
{
    [Fact]
    public void StartShowsTheMenuWithItsMusicInTheSavedLanguageAndSound()
    {
        // The lambda runs after the singletons are cleared and before Game.Start, so "lang" de and
        // "Sounds" 0 are already saved when the menu sets its texts, flag and volume.
        using var play = new Play(() =>
        {
            PlayerPrefs.SetString("lang", "de");
            PlayerPrefs.SetInt("Sounds", 0);
        });

        Assert.True(Play.Object("Menu").activeSelf);
        Assert.Equal("Baue Türme auf den Bauplätzen entlang des Weges.", Play.Get<TextMeshProUGUI>("Hint1").text);
        Assert.Equal("flag_de", Play.Get<Image>("Language").sprite.name);
        Assert.Equal("sound_off", Play.Get<Image>("Sound").sprite.name);
        // Sound saved off still starts the menu music: it is playing at volume 0 rather than
        // stopped.
        Assert.Equal("music_menu", SoundManager.i.musicSource.clip.name);
        Assert.True(SoundManager.i.musicSource.isPlaying);
        Assert.Equal(0, SoundManager.i.musicSource.volume);
    }

    [Fact]
    public void WithNothingSavedTheLanguageComesFromTheSystemElseEnglish()
    {
        // Each using block disposes its Play before the next one is built, so both runs start with
        // an empty prefs file and differ only in the UI culture.
        using (new Play(culture: "fr-FR"))
        {
            // With no "lang" key saved, the language comes from the UI culture, so fr-FR gives
            // "fr" and the French flag.
            Assert.Equal("fr", LocalizationManager.i._currentLanguage);
            Assert.Equal("flag_fr", Play.Get<Image>("Language").sprite.name);
        }
        using (new Play(culture: "ja-JP"))
        {
            // ja-JP falls back to "en".
            Assert.Equal("en", LocalizationManager.i._currentLanguage);
            Assert.Equal("Build towers on the build spots along the road.", Play.Get<TextMeshProUGUI>("Hint1").text);
            // An unknown id yields an empty string, not the id and not an exception.
            Assert.Equal("", LocalizationManager.i.GetText("NO_SUCH_ID"));
        }
    }

    [Fact]
    public void PlayFadesTheMenuOutToTheLevelSelectAndBackFadesItIn()
    {
        using var play = new Play();
        // At 0.2 s the fade is under way: the menu image's alpha is below 1 but the menu is still
        // active. After another second it is deactivated and only the level-select buttons are
        // tappable.
        play.Do("tap Play", "wait 0.2");
        Assert.True(Play.Get<Image>("Menu").color.a < 1);
        play.Do("wait 1");
        Assert.False(Play.Object("Menu").activeSelf);
        // Show clears the output buffer before printing, so the string holds only the current
        // button list.
        Assert.Contains("buttons: Level1, LevelSelectBack", play.Show());

        // Back fades the menu in again, and by the end of the second the Play button's alpha is
        // above 0.95.
        play.Do("tap LevelSelectBack", "wait 1");
        Assert.True(Play.Object("Menu").activeSelf);
        Assert.True(Play.Get<Image>("Play").color.a > 0.95f);
        Assert.Contains("buttons: Play, Hint, Language, Sound", play.Show());
    }

    [Fact]
    public void FlagsShowNumberLockAndStarsAndOnlyAnOpenOneStartsItsLevel()
    {
        // Two stars are saved for mapWood1, and the flag shows Star1 and Star3 with Star2 hidden.
        using var play = new Play(() => PlayerPrefs.SetInt("mapWood1stars", 2));
        play.Do("tap Play", "wait 1");

        Assert.Equal("1", Play.Get<TextMeshProUGUI>("Level1Number").text);
        Assert.Equal("2", Play.Get<TextMeshProUGUI>("Level2Number").text);
        Assert.True(Play.Object("Level1Star1").activeSelf);
        Assert.False(Play.Object("Level1Star2").activeSelf);
        Assert.True(Play.Object("Level1Star3").activeSelf);
        // With no "2unlocked" key, level 2 is closed: it has the closed sprite, a disabled button
        // and no stars.
        Assert.Equal("flag_closed", Play.Get<Image>("Level2").sprite.name);
        Assert.False(Play.Get<Button>("Level2").enabled);
        Assert.False(Play.Object("Level2Star1").activeSelf);

        // Tapping the disabled button only writes a notice to the output, and the active scene
        // stays 0.
        play.Do("tap Level2", "wait 0.5");
        Assert.Contains("Level2 is disabled", play.output.ToString());
        Assert.Equal(0, PlayerLoop.activeScene);

        // An open flag loads scene 1 with that level's map name and levelId.
        play.Do("tap Level1", "wait 0.5");
        Assert.Equal(1, PlayerLoop.activeScene);
        Assert.Equal("mapWood1", MapLoader.i.selectedMapName);
        Assert.Equal(1, PlayerPrefsController.levelId);
    }

    [Fact]
    public void HintPanelOpensAndCloses()
    {
        using var play = new Play();
        // While the hint panel is open it replaces the Play button, and HintBack restores it.
        play.Do("tap Hint", "wait 1");
        Assert.True(Play.Object("HintPanel").activeSelf);
        Assert.False(Play.Object("Play").activeSelf);
        Assert.Equal("Tap a tower to upgrade or sell it.", Play.Get<TextMeshProUGUI>("Hint2").text);

        play.Do("tap HintBack", "wait 1");
        Assert.False(Play.Object("HintPanel").activeSelf);
        Assert.True(Play.Object("Play").activeSelf);
    }

    [Fact]
    public void AFlagChangesEveryTextAndTheFlagSpriteAndIsSaved()
    {
        using var play = new Play();
        play.Do("tap Language", "wait 1");
        Assert.True(Play.Object("LanguagePanel").activeSelf);

        // Choosing a flag closes the panel, re-texts labels already on screen, swaps the Language
        // sprite and saves "lang".
        play.Do("tap Flag_fr", "wait 1");
        Assert.False(Play.Object("LanguagePanel").activeSelf);
        Assert.True(Play.Object("Play").activeSelf);
        Assert.Equal("Construisez des tours sur les emplacements le long de la route.", Play.Get<TextMeshProUGUI>("Hint1").text);
        Assert.Equal("flag_fr", Play.Get<Image>("Language").sprite.name);
        Assert.Equal("fr", PlayerPrefs.GetString("lang"));

        // A level's pause panel reaches the same language panel. A flag chosen there closes only
        // the language panel and updates the PauseLanguage button, and the pause panel stays open.
        play.Level(1).Do("tap Pause", "tap PauseLanguage", "wait 0.5", "tap Flag_it");
        Assert.Equal("Ricominciare il livello?", Play.Get<TextMeshProUGUI>("Reset1").text);
        Assert.Equal("flag_it", Play.Get<Image>("PauseLanguage").sprite.name);
        Assert.True(Play.Object("PausePanel").activeSelf);
        Assert.False(Play.Object("LanguagePanel").activeSelf);
        Assert.Equal("it", PlayerPrefs.GetString("lang"));
    }

    [Fact]
    public void SoundTurnsOffInTheMenuAndOnInALevel()
    {
        using var play = new Play();
        // In the menu, one tap sets both music and one-shot volumes to 0 and saves "Sounds" 0. The
        // default of 1 passed to GetInt proves the key was written.
        play.Do("tap Sound");
        Assert.Equal(0, SoundManager.i.musicSource.volume);
        Assert.Equal(0, SoundManager.i.oneShotSource.volume);
        Assert.Equal("sound_off", Play.Get<Image>("Sound").sprite.name);
        Assert.Equal(0, PlayerPrefs.GetInt("Sounds", 1));

        // The level reads the saved state, so its Sound button starts off. A tap there sets the
        // loop source to 1 and saves 1, which the default of 0 again proves.
        play.Level(1);
        Assert.Equal("sound_off", Play.Get<Image>("Sound").sprite.name);
        play.Do("tap Sound");
        Assert.Equal(1, SoundManager.i.loopSource.volume);
        Assert.Equal("sound_on", Play.Get<Image>("Sound").sprite.name);
        Assert.Equal(1, PlayerPrefs.GetInt("Sounds", 0));
    }
}
