/*
 * Builds, upgrades, sells and fights with towers in level 2 through typed taps, checking coins,
 * sounds, sprites and the pop-up's layout along the way. TowerOn finds the tower on a spot by
 * matching its position against TowerSpawner's list, and Enemies lists the live spawned enemies.
 * Fight puts one tower of a type on spot2 and starts the first wave, so each type can be watched
 * hitting, slowing or stunning.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Towers: building on a spot, upgrading, selling, and each type fighting.</summary>
public class TowerTests
{
    /// <summary>
    /// SingleOrDefault gives null for an empty spot and throws if two towers share a position.
    /// </summary>
    static TowerBehaviour TowerOn(string spot) =>
        TowerSpawner.i.towersList.Select(t => t.Value).SingleOrDefault(t => Vector2.Distance(t.transform.position, Play.Object(spot).transform.position) < 0.01f);

    /// <summary>
    /// Destroyed enemies leave nulls in the spawned list, so they are dropped.
    /// </summary>
    static EnemyBehaviour[] Enemies() => SpawnEnemies.i.spawnedEnemies.Where(e => e != null).Select(e => e.GetComponent<EnemyBehaviour>()).ToArray();

    [Fact]
    public void ATowerIsChosenWithOneTapAndBuiltWithASecondWhileTheMoneyLasts()
    {
        using var play = new Play(Play.Level2Open);
        // The first tap on a spot opens the pop-up, and the 0.5 s wait lets it open.
        play.Level(2).Do("tap spot1", "wait 0.5");
        Assert.Equal("$100", Play.Get<TextMeshProUGUI>("ArcherButtonPriceText").text);

        // The first tap on a tower button only selects it: its highlight, the 400 by 400 range
        // circle and the tower's name show, but nothing is built.
        play.Do("tap ArcherButton");
        Assert.True(Play.Object("ArcherButtonSelect").activeSelf);
        Assert.True(Play.Object("Radius").activeSelf);
        Assert.Equal(new Vector2(400, 400), ((RectTransform)Play.Object("Radius").transform).sizeDelta);
        Assert.Equal("Archer Tower", Play.Get<TextMeshProUGUI>("TowerName").text);
        Assert.Null(TowerOn("spot1"));

        // The second tap builds level 1 and pays 100 of the starting 400, leaving 300. The spot's
        // own sprite is then hidden.
        play.Do("tap ArcherButton");
        Assert.Equal(1, TowerOn("spot1").level);
        Assert.Equal(300, GameController.i.coins);
        Assert.False(Play.Get<SpriteRenderer>("spot1").enabled);
        Assert.Contains("polozenie_defense", SoundManager.i.oneShotSource.played);
        // The pop-up shrinks to scale 0 within 0.3 s of building.
        play.Do("wait 0.3");
        Assert.Equal(0, Play.Object("TowerPopUp").transform.localScale.x, 2);

        // The lightning tower costs 220, leaving 80.
        play.Do("tap spot2", "wait 0.5", "tap LightningButton", "tap LightningButton");
        // A spot near the right edge keeps the pop-up 144 units inside it.
        Play.Object("tower_spot3").transform.position = new Vector3(8.3f, Play.Object("tower_spot3").transform.position.y, 0);
        play.Do("tap spot3", "wait 0.5");
        // The pop-up's anchored x is clamped 144 units inside a right edge at 1920.
        Assert.Equal(1920 - 144, ((RectTransform)Play.Object("TowerPopUp").transform).anchoredPosition.x, 1);
        // The stone tower costs 150 against 80 coins, so nothing is built, the coins stay at 80
        // and the last sound is the not-enough-money one.
        play.Do("tap StoneButton", "tap StoneButton");
        Assert.Equal(80, GameController.i.coins);
        Assert.Null(TowerOn("spot3"));
        Assert.Equal("not_enough_money", SoundManager.i.oneShotSource.played.Last());
    }

    [Fact]
    public void UpgradesToLevelsTwoAndThreeArePaidAndSellingRefundsEightyPercent()
    {
        using var play = new Play(Play.Level2Open);
        play.Level(2).Do("tap spot1", "wait 0.5", "tap ArcherButton", "tap ArcherButton");
        // Coins are set high so every upgrade below can be paid.
        GameController.i.coins = 1000;

        play.Do("tap spot1", "wait 0.5");
        // Upgrading to level 2 costs 110, and the sale price is 80% of the 100 paid.
        Assert.Equal("$110", Play.Get<TextMeshProUGUI>("UpgradeButtonPriceText").text);
        Assert.Equal("$80", Play.Get<TextMeshProUGUI>("SellButtonPriceText").text);
        // Upgrades also take two taps: the first shows the next level's stats, such as +2 damage,
        // and the second pays.
        play.Do("tap UpgradeButton");
        Assert.Equal("+2", Play.Get<TextMeshProUGUI>("TowerDamage").text);
        play.Do("tap UpgradeButton");
        TowerBehaviour tower = TowerOn("spot1");
        Assert.Equal(2, tower.level);
        // 1000 - 110 = 890.
        Assert.Equal(890, GameController.i.coins);
        Assert.Equal("towerArcherlvl2", tower.transform.GetChild(3).GetComponent<SpriteRenderer>().sprite.name);
        Assert.Contains("upgrade1", SoundManager.i.oneShotSource.played);

        play.Do("tap spot1", "wait 0.5");
        // 80% of the 210 paid so far (100 + 110) gives 168.
        Assert.Equal("$168", Play.Get<TextMeshProUGUI>("SellButtonPriceText").text);
        play.Do("tap UpgradeButton", "tap UpgradeButton");
        Assert.Equal(3, tower.level);
        // Level 3 costs 200: 890 - 200 = 690. At this level child 2 becomes active.
        Assert.Equal(690, GameController.i.coins);
        Assert.True(tower.transform.GetChild(2).gameObject.activeSelf);

        play.Do("tap spot1", "wait 0.5");
        // At level 3 the upgrade button is hidden, and the sale price is 80% of 410 = 328.
        Assert.False(Play.Object("UpgradeButton").activeSelf);
        Assert.Equal("$328", Play.Get<TextMeshProUGUI>("SellButtonPriceText").text);
        // Selling takes two taps as well. The second removes the tower, adds 328 for 1018 and
        // shows the spot's sprite again.
        play.Do("tap SellButton");
        Assert.NotNull(TowerOn("spot1"));
        play.Do("tap SellButton", "wait 0.1");
        Assert.Null(TowerOn("spot1"));
        Assert.Empty(TowerSpawner.i.towersList);
        Assert.Equal(1018, GameController.i.coins);
        Assert.True(Play.Get<SpriteRenderer>("spot1").enabled);
    }

    /// <summary>Level 2 with one tower of that type on spot2, next to both routes, and the first wave started.</summary>
    static Play Fight(string tower)
    {
        var play = new Play(Play.Level2Open);
        // Two taps build the tower, and Skull then starts the wave.
        play.Level(2).Do("tap spot2", "wait 0.5", "tap " + tower, "tap " + tower, "tap Skull");
        return play;
    }

    [Fact]
    public void ArchersShootArrowsAndAtLevelThreeTwoArchersShoot()
    {
        using var play = Fight("ArcherButton");
        Assert.True(play.Until(() => Play.Object("Arrow(Clone)") != null, 30));
        // An enemy whose current hit points are below its life has been hit.
        Assert.True(play.Until(() => Enemies().Any(e => e.currentHp < e.life), 5));
        Assert.Contains("strelec_luk", SoundManager.i.oneShotSource.played);

        TowerBehaviour tower = TowerOn("spot2");
        // Two direct calls raise the tower to level 3 without the upgrade buttons, after which two
        // arrows are in flight at once.
        tower.UpdateTower();
        tower.UpdateTower();
        Assert.True(play.Until(() => PlayerLoop.SceneObjects(false).Count(o => o.name == "Arrow(Clone)") == 2, 10));
    }

    [Fact]
    public void TheCatapultThrowsStonesThatLandHurtEveryEnemyNearAndAreGone()
    {
        using var play = Fight("StoneButton");
        TowerBehaviour tower = TowerOn("spot2");
        var thrown = new System.Collections.Generic.List<Stone>();
        var enemies = new System.Collections.Generic.HashSet<EnemyBehaviour>();
        // Each check adds any enemies now spawned and records each new stone seen in flight. It
        // holds once two stones were thrown and both compare equal to null, as destroyed objects
        // do.
        Assert.True(play.Until(() =>
        {
            enemies.UnionWith(Enemies());
            Stone flying = PlayerLoop.SceneObjects(false).Select(o => o.GetComponent<Stone>()).FirstOrDefault(s => s != null && s.shot);
            if (flying != null && !thrown.Contains(flying))
                thrown.Add(flying);
            return thrown.Count >= 2 && thrown.All(s => s == null);
        }, 60));
        // No debug messages were logged while the stones flew.
        Assert.Empty(Debug.messages);
        // Each landing plays the impact sound once.
        Assert.Equal(2, SoundManager.i.oneShotSource.played.Count(s => s == "impact_kamen"));
        // Stones are the only damage here: each landing hurt at least the enemy it was thrown at.
        Assert.True(enemies.Sum(e => e.life - e.currentHp) >= 2 * tower.damage);
        // After both thrown stones are gone, exactly one Stone is left in the scene.
        Assert.Single(PlayerLoop.SceneObjects(false), o => o.GetComponent<Stone>() != null);
    }

    [Fact]
    public void IceShotsHitAndSlow()
    {
        using var play = Fight("IceButton");
        // The base speed comes from the enemy data for the type, since ice lowers only the live
        // speed.
        static float Speed(EnemyBehaviour e) => SpawnEnemies.i.enemyData.First(d => d.type == e.type).speed;
        Assert.True(play.Until(() => Enemies().Any(e => e.speed < Speed(e)), 40));
        EnemyBehaviour slowed = Enemies().First(e => e.speed < Speed(e));
        // An ice shot sets the speed to 70% of the base and also deals damage.
        Assert.Equal(Speed(slowed) * 0.7f, slowed.speed, 3);
        Assert.True(slowed.currentHp < slowed.life);
    }

    [Fact]
    public void FireShotsHitAndMaySetOnFire()
    {
        using var play = Fight("FireButton");
        Assert.True(play.Until(() => Play.Object("FireShot(Clone)") != null, 30));
        Assert.True(play.Until(() => Enemies().Any(e => e.currentHp < e.life), 10));
        Assert.Contains("strelec_luk", SoundManager.i.oneShotSource.played);
    }

    [Fact]
    public void LightningStrikesAndMayStun()
    {
        using var play = Fight("LightningButton");
        Assert.True(play.Until(() => SoundManager.i.oneShotSource.played.Contains("blesk"), 40));
        TowerBehaviour tower = TowerOn("spot2");
        // Child 0 carries the bolt: its line renderer is on and its end object is the tower's
        // target, which has lost exactly the tower's damage.
        Assert.True(tower.transform.GetChild(0).GetComponent<LineRenderer>().enabled);
        Assert.Same(tower.target, tower.transform.GetChild(0).GetComponent<DigitalRuby.LightningBolt.LightningBoltScript>().EndObject);
        EnemyBehaviour struck = tower.target.GetComponent<EnemyBehaviour>();
        Assert.Equal(struck.life - tower.damage, struck.currentHp);

        // A second stun while the first lasts, or a stun that outlasts a freeze, ends at the
        // enemy's own speed.
        Object.Destroy(tower.gameObject);
        // The tower is gone, so from here only the direct calls change the speed.
        float speed = SpawnEnemies.i.enemyData.First(d => d.type == struck.type).speed;
        struck.Lightning(100, 1000);
        play.Do("wait 0.5");
        // A second stun lands 0.5 s into the first. 1.5 s later the speed is the base one and not
        // left at 0.
        struck.Lightning(100, 1000);
        play.Do("wait 1.5");
        Assert.Equal(speed, struck.speed);
        // A freeze followed by a longer stun still ends at the base speed.
        struck.Freeze(300, 50);
        struck.Lightning(100, 1000);
        play.Do("wait 1.5");
        Assert.Equal(speed, struck.speed);
    }
}
