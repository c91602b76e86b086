/*
 * Loads levels through Play and checks what the loaded scene holds in GameData, GameController,
 * SpawnEnemies, CastleHP and the UI. This covers routes and build spots read from the map, the map
 * fitted to the camera, the per-route wave countdowns, the Skull's early start and its coin
 * reward, and enemies spawning, walking, healing and spawning others. Where a test needs an enemy
 * at once, it calls SpawnEnemies.SpawnEnemiesPerWave directly instead of waiting out a countdown.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>A level (scene 1): loading the map and its data, the wave countdown, the enemies.</summary>
public class LevelTests
{
    [Fact]
    public void LoadingReadsTheChosenMapsRoutesAndSpotsAndFitsItToTheScreen()
    {
        using var play = new Play(Play.Level2Open);
        play.Level(2);

        Assert.Equal("mapLava2", MapLoader.i.selectedMap.name);
        // Route numbers are sorted first, so the check does not depend on the order in which the
        // map lists its routes.
        Assert.Equal(new[] { 0, 1 }, GameData.i.paths.Select(p => p.path).OrderBy(p => p));
        Path second = GameData.i.paths.First(p => p.path == 1);
        Assert.Equal(new[] { "route1_point0", "route1_point1", "route1_point2", "route1_point3" }, second.points.Select(p => p.Transform.name));
        Assert.Equal(new[] { "spot1", "spot2", "spot3", "spot4" }, GameData.i.towerButtons.Select(b => b.name));
        Assert.Equal(400, GameController.i.coins);
        Assert.Equal("1/3", Play.Get<TextMeshProUGUI>("WavesText").text);
        Assert.True(Play.Object("IceSpell").activeSelf && Play.Object("FireSpell").activeSelf && Play.Object("PoisonSpell").activeSelf);
        Assert.Equal("music_lava", SoundManager.i.musicSource.clip.name);

        // With a camera half height of 5 on a 16:9 screen, the half width is 5 * 16 / 9 ≈ 8.89.
        // The map must therefore span 17.78 units, starting at x -8.89, with its top on the
        // screen's top edge at y 5.
        Bounds map = GameObject.Find("bg").GetComponent<UnityEngine.Tilemaps.TilemapRenderer>().bounds;
        Assert.Equal(2 * 5f * 16 / 9, map.size.x, 2);
        Assert.Equal(-5f * 16 / 9, map.min.x, 2);
        Assert.Equal(5f, map.max.y, 2);
    }

    [Fact]
    public void RoutePointsWithoutPropertiesOrWithOnlyAnIdAreRouteZeroInIdOrder()
    {
        using var play = new Play();
        play.Level(1);

        Path route = Assert.Single(GameData.i.paths);
        Assert.Equal(0, route.path);
        // Six points, numbered 0 to 5 in order, all land in route 0 even though level 1's points
        // give no route number.
        Assert.Equal(Enumerable.Range(0, 6), route.points.Select(p => p.id));
        Assert.Equal("route0_point0", route.points[0].Transform.name);
        Assert.Equal("route0_point4", route.points[4].Transform.name);
    }

    [Fact]
    public void ACountdownAtEachRouteOfTheWaveStartsItWhenItRunsOut()
    {
        using var play = new Play(Play.Level2Open);
        play.Level(2);

        // Only the timers of routes used by the coming wave are active. Level 2 has two routes,
        // hence two timers.
        var timers = GameController.i.waweTimers.Where(t => t.activeSelf).ToList();
        Assert.Equal(2, timers.Count);
        Assert.Equal(new[] { "route0_point0", "route1_point0" }, timers.Select(t => t.GetComponent<Timer>().pathRootTransform.name));
        // Each sits at its route's start, held 210 canvas units above the bottom edge at the lowest.
        Assert.All(timers, t => Assert.Equal(t.GetComponent<Timer>().pathRootTransform.position.x, t.transform.position.x, 2));
        // The first timer sits exactly at its route's start height, so the 210-unit floor did not
        // move it.
        Assert.Equal(Play.Object("route0_point0").transform.position.y, timers[0].transform.position.y, 2);
        Assert.Equal(210, ((RectTransform)timers[1].transform).anchoredPosition.y, 2);
        Assert.Contains("casovac", SoundManager.i.loopSource.played);

        // The countdown lasts 6 s, so at 5 s nothing has spawned yet, and by 6.5 s the wave is out
        // and every timer is hidden.
        play.Do("wait 5");
        Assert.Empty(SpawnEnemies.i.spawnedEnemies);
        play.Do("wait 1.5");
        Assert.NotEmpty(SpawnEnemies.i.spawnedEnemies);
        Assert.All(GameController.i.waweTimers, t => Assert.False(t.activeSelf));
        Assert.Contains("zaciatok_bitky", SoundManager.i.oneShotSource.played);
    }

    [Fact]
    public void TheSkullStartsTheWaveEarlyAndPaysForTheTimeLeft()
    {
        using var play = new Play(Play.Level2Open);
        play.Level(2).Do("wait 3", "tap Skull");

        // About 3.5 s of the 6 s countdown gone leaves 0.42 of it, which pays round((0.42 + 0.1) * 10) * 5 = 25.
        Assert.Equal(425, GameController.i.coins);
        // The reward shown in CoinAmount is the same 25 that was added to the coins.
        Assert.Equal("+25", Play.Get<TextMeshProUGUI>("CoinAmount").text);
        Assert.All(GameController.i.waweTimers, t => Assert.False(t.activeSelf));
        play.Do("wait 0.2");
        Assert.NotEmpty(SpawnEnemies.i.spawnedEnemies);
    }

    [Fact]
    public void EnemiesSpawnWithTheirDelaysWalkTheirRouteAndHitTheCastle()
    {
        using var play = new Play();
        // The Skull skips the countdown. The wave's first enemy is out within 1 s and the second
        // by 2.5 s, which shows their different spawn delays.
        play.Level(1).Do("tap Skull", "wait 1");
        Assert.Single(SpawnEnemies.i.spawnedEnemies);
        play.Do("wait 1.5");
        Assert.Equal(2, SpawnEnemies.i.spawnedEnemies.Count);

        EnemyBehaviour first = SpawnEnemies.i.spawnedEnemies[0].GetComponent<EnemyBehaviour>();
        Assert.Equal(25, first.life);
        Assert.Equal(10, first.speed);
        Vector3 corner = Play.Object("route0_point1").transform.localPosition;
        // Reaching within 0.25 of route0_point1 shows that the enemy walks toward the route's
        // corner rather than straight to the castle.
        Assert.True(play.Until(() => Vector2.Distance(first.transform.localPosition, corner) < 0.25f, 20));
        Assert.True(play.Until(() => first.transform.localPosition.y > -5f, 10));

        Assert.True(play.Until(() => CastleHP.i.hp < 500, 90));
        // The check runs at the first drop below 500, so one enemy reaching the castle costs it 2
        // hp, and the text shows the same number.
        Assert.Equal(498, CastleHP.i.hp);
        Assert.Equal("498", Play.Get<TextMeshProUGUI>("CastleHpText").text);
    }

    [Fact]
    public void ARegeneratingEnemyHealsAShareOfItsLifeAndShowsItsMark()
    {
        using var play = new Play(Play.Level2Open);
        play.Level(2);
        // Wave index 1 is spawned directly and contains at least one enemy of type "heavy".
        SpawnEnemies.i.SpawnEnemiesPerWave(1);
        play.Do("wait 0.2");
        EnemyBehaviour troll = SpawnEnemies.i.spawnedEnemies.Select(e => e.GetComponent<EnemyBehaviour>()).First(e => e.type == "heavy");

        troll.HitWithoutSound(30);
        play.Do("wait 2");
        // Two seconds after the hit its hp reads 75 and its first child, the mark, is shown. After
        // 12 more seconds it reads 100 and the mark is hidden again.
        Assert.Equal(75, troll.currentHp);
        Assert.True(troll.transform.GetChild(0).gameObject.activeSelf);
        play.Do("wait 12");
        Assert.Equal(100, troll.currentHp);
        Assert.False(troll.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void ABossBringsOutSmallerEnemiesThatWalkOnFromWhereItIs()
    {
        using var play = new Play(Play.Level2Open);
        play.Level(2);
        SpawnEnemies.i.SpawnEnemiesPerWave(2);
        play.Do("wait 0.2");
        // The first enemy of wave index 2 is the boss, with a life of 750.
        EnemyBehaviour boss = SpawnEnemies.i.spawnedEnemies[0].GetComponent<EnemyBehaviour>();
        Assert.Equal(750, boss.life);

        play.Do("wait 5");
        // After 5 s exactly one enemy is marked selfSpawned.
        EnemyBehaviour child = SpawnEnemies.i.spawnedEnemies.Select(e => e.GetComponent<EnemyBehaviour>()).Single(e => e.selfSpawned);
        Assert.Equal("light", child.type);
        // The new enemy starts next to the boss. The points after its first are route 0's points 1
        // to 3, so it continues along the boss's route instead of starting over.
        Assert.True(Vector2.Distance(child.transform.localPosition, boss.transform.localPosition) < 0.5f);
        Assert.Equal(new[] { "route0_point1", "route0_point2", "route0_point3" }, child.pathPoints.Skip(1).Select(p => p.Transform.name));
        // The extra enemies do not change the game state; it stays Running.
        Assert.Equal(GameController.GameState.Running, GameController.i.gameState);
    }
}
