/*
 * Plays level 1 through the Play helper's scripted commands and checks each tutorial step in
 * order: the early-wave prompt, the build-spot hint, tower choice, confirmation and finally one
 * built tower. Time.timeScale is checked between steps: 0 while a choice is waiting, 1 once it is
 * made.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    [Fact]
    public void OnTheFirstMapTheHintsLeadThroughTheFirstTower()
    {
        // The using declaration disposes Play when the test ends, even after a failed assertion.
        using var play = new Play();
        play.Level(1).Do("wait 10");
        Assert.Equal(0, Time.timeScale);
        Assert.Empty(SpawnEnemies.i.spawnedEnemies);
        Assert.True(Play.Object("TutorialIndicator").activeSelf);
        Assert.Equal("Tap the skull to start the wave early and earn bonus coins.", Play.Get<TextMeshProUGUI>("TutorialIndicatorText").text);

        play.Do("tap Skull");
        Assert.Equal(1, Time.timeScale);
        Assert.True(GameData.i.hintBuild.activeSelf);
        Assert.Equal("Tap a build spot to build a tower.", Play.Get<TextMeshProUGUI>("HintText").text);

        play.Do("tap spot1", "wait 1");
        Assert.Equal(0, Time.timeScale);
        Assert.False(GameData.i.hintBuild.activeSelf);
        Assert.True(Play.Object("HintSelect").activeSelf);
        Assert.Equal("Choose a tower.", Play.Get<TextMeshProUGUI>("HintSelectText").text);

        play.Do("tap ArcherButton");
        Assert.False(Play.Object("HintSelect").activeSelf);
        Assert.Equal("Tap the tower again to build it.", Play.Get<TextMeshProUGUI>("HintBuildConfirmText").text);
        Assert.True(Play.Object("HintBuildConfirm").activeSelf);

        // A second tap on the same button is the confirm step; the first tap only selected the
        // tower.
        play.Do("tap ArcherButton");
        Assert.False(Play.Object("HintBuildConfirm").activeSelf);
        Assert.Single(TowerSpawner.i.towersList);
        Assert.Equal(1, Time.timeScale);
    }
}
