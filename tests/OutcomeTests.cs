/*
 * Plays levels to their end and checks the castle's damage sprites, the failed and win panels, the
 * stars and unlock keys saved to PlayerPrefs, and what NextLevel loads. Real fights advance on the
 * game's own clock through Until, which runs frames until a condition holds. Win instead sets the
 * castle's hit points and the end state directly, so the star rules can be checked without a
 * fight.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The castle, losing and winning a level, and what a win saves and offers.</summary>
public class OutcomeTests
{
    /// <summary>
    /// The name of the castle's current sprite, which changes with its damage stage.
    /// </summary>
    static string CastleSprite => GameObject.Find("castle").GetComponent<SpriteRenderer>().sprite.name;

    [Fact]
    public void TheCastleShowsItsDamageSmokesOnceAndAtZeroTheLevelIsLost()
    {
        using var play = new Play();
        // Skull starts the first wave and FastForward speeds it up. No tower is built, so the
        // enemies reach the castle.
        play.Level(1).Do("tap Skull", "tap FastForward");
        Assert.Equal("fullHp", CastleSprite);

        // Below 400 hit points the sprite turns midHp and below 200 lowHp. Each 0.1 s wait gives
        // the castle frames to swap its sprite after the hit.
        Assert.True(play.Until(() => CastleHP.i.hp < 400, 120));
        play.Do("wait 0.1");
        Assert.Equal("midHp", CastleSprite);
        Assert.True(play.Until(() => CastleHP.i.hp < 200, 60));
        play.Do("wait 0.1");
        Assert.Equal("lowHp", CastleSprite);
        // Exactly one smoke clone exists at the low stage, so it is spawned once and not on every
        // hit.
        Assert.Single(PlayerLoop.SceneObjects(false), o => o.name == "CastleSmoke(Clone)");

        // At zero hit points the failed panel opens, timeScale drops to 0 and level 2 stays
        // locked.
        Assert.True(play.Until(() => Play.Object("FailedPanel").activeSelf, 60));
        Assert.Equal(0, CastleHP.i.hp);
        Assert.Equal("0", Play.Get<TextMeshProUGUI>("CastleHpText").text);
        Assert.Equal("Level failed", Play.Get<TextMeshProUGUI>("LevelFailed").text);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, PlayerPrefs.GetInt("2unlocked"));
        Assert.Contains("buttons: FailedRestart, FailedLevelSelect", play.Show());
    }

    [Fact]
    public void ClearingEveryWaveWinsWithStarsSavesThemAndOpensTheNextLevel()
    {
        using var play = new Play();
        // One archer tower on spot1 (the first tap chooses it, the second builds it) holds the
        // whole level, and the castle keeps all 500 hit points.
        play.Level(1).Do("tap Skull", "tap spot1", "wait 1", "tap ArcherButton", "tap ArcherButton");
        Assert.True(play.Until(() => Play.Object("WinPanel").activeSelf, 150));

        Assert.True(GameController.i.win);
        Assert.Equal(500, CastleHP.i.hp);
        Assert.True(Play.Object("Star1").activeSelf && Play.Object("Star2").activeSelf && Play.Object("Star3").activeSelf);
        // Full hit points give 3 stars, saved under the map name plus "stars", and "2unlocked"
        // opens the next level.
        Assert.Equal(3, PlayerPrefs.GetInt("mapWood1stars"));
        Assert.Equal(1, PlayerPrefs.GetInt("2unlocked"));
        // The third star's sound is played a moment after the panel opens, hence the wait.
        play.Do("wait 1");
        Assert.Contains("hviezda3", SoundManager.i.oneShotSource.played);

        // NextLevel goes from level 1 straight to mapLava2 and sets timeScale back to 1.
        play.Do("tap NextLevel", "wait 0.1");
        Assert.Equal("mapLava2", MapLoader.i.selectedMapName);
        Assert.Equal(2, PlayerPrefsController.levelId);
        Assert.Equal(1, Time.timeScale);
    }

    /// <summary>Ends the level as the game does once its last wave is cleared.</summary>
    static void Win(Play play, int castleHp)
    {
        CastleHP.i.hp = castleHp;
        GameController.i.win = true;
        // The game reacts to EndGame with win true. The 0.1 s wait lets it open the win panel and
        // save the stars.
        GameController.i.gameState = GameController.GameState.EndGame;
        play.Do("wait 0.1");
    }

    [Fact]
    public void StarsFollowTheCastlesHitPointsAndTheSavedCountOnlyRises()
    {
        using var play = new Play();
        play.Level(1);
        // 300 hit points earn 2 stars and 100 earn 1, and the lower result leaves the saved 2
        // unchanged.
        Win(play, 300);
        Assert.Equal(2, PlayerPrefs.GetInt("mapWood1stars"));
        Assert.False(Play.Object("Star3").activeSelf);

        // WinRestart reloads the level, so coins are back at the starting 150.
        play.Do("tap WinRestart", "wait 0.1");
        Assert.Equal(150, GameController.i.coins);
        Win(play, 100);
        Assert.True(Play.Object("Star1").activeSelf);
        Assert.False(Play.Object("Star2").activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("mapWood1stars"));
    }

    [Fact]
    public void AfterTheLastLevelNextLevelOpensTheLevelSelect()
    {
        // Level2Open saves "2unlocked" before the start, so level 2 can be chosen.
        using var play = new Play(Play.Level2Open);
        play.Level(2);
        Win(play, 500);
        // After level 2, NextLevel returns to scene 0 with levelId 0. The level select is shown
        // with the menu hidden, and level 2's new stars appear there.
        play.Do("tap NextLevel", "wait 0.1");

        Assert.Equal(0, PlayerLoop.activeScene);
        Assert.Equal(0, PlayerPrefsController.levelId);
        Assert.False(Play.Object("Menu").activeSelf);
        Assert.True(Play.Object("Level2Star2").activeInHierarchy);
        Assert.Equal(3, PlayerPrefs.GetInt("mapLava2stars"));
    }
}
