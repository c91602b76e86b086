/*
 * Tests spells in level 2. Level2 starts the first wave, Goblin finds the first live light enemy,
 * and GoblinNear waits until it is near a named route point. Tapping a spell button selects the
 * spell. A tap near a route casts it only once it has recharged (its mask fill is 0). Casting
 * spawns the effect clone, plays its sound and deselects the spell.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Spells: selecting one, its recharge, and casting it by a tap near a route.</summary>
public class SpellTests
{
    /// <summary>
    /// Destroyed enemies leave null entries in the list, so nulls are skipped before reading
    /// components.
    /// </summary>
    static EnemyBehaviour Goblin() => SpawnEnemies.i.spawnedEnemies.Where(e => e != null).Select(e => e.GetComponent<EnemyBehaviour>()).FirstOrDefault(e => e.type == "light");

    /// <summary>
    /// Waits on game time until the goblin is within distance of the point, re-finding it on each
    /// check.
    /// </summary>
    static bool GoblinNear(Play play, string point, float distance, float seconds) =>
        play.Until(() => Goblin() != null && Vector2.Distance(Goblin().transform.localPosition, Play.Object(point).transform.localPosition) < distance, seconds);

    /// <summary>Level 2, its first wave started; a goblin walks route 0 towards route0_point1.</summary>
    static Play Level2()
    {
        var play = new Play(Play.Level2Open);
        play.Level(2).Do("tap Skull");
        return play;
    }

    [Fact]
    public void AReadySpellSelectedAndCastNearARouteSlowsTheEnemiesThere()
    {
        using var play = Level2();
        play.Do("tap IceSpell");
        Assert.True(Play.Object("IceSpellSelected").activeSelf);
        Assert.True(Play.Object("SpellDescription").activeSelf);
        Assert.Equal("Ice", Play.Get<TextMeshProUGUI>("SpellName").text);

        play.Do("tap route0_point1");
        // Right after the start the spell isn't ready: the tap casts nothing, and the mask empties
        // within 13 s.
        Assert.Null(Play.Object("FreezeSpell(Clone)"));
        Assert.True(play.Until(() => Play.Get<UnityEngine.UI.Image>("IceSpellMask").fillAmount == 0, 13));

        Assert.True(GoblinNear(play, "route0_point1", 1.5f, 20));
        play.Do("tap route0_point1");
        Assert.NotNull(Play.Object("FreezeSpell(Clone)"));
        Assert.Contains("lad_spell", SoundManager.i.oneShotSource.played);
        Assert.False(Play.Object("IceSpellSelected").activeSelf);
        // Ice halves the goblin's speed from 10 to 5. Within 3 s the speed is back to 10 and the
        // effect is gone.
        Assert.True(play.Until(() => Goblin().speed == 5, 1));
        play.Do("wait 3");
        Assert.Equal(10, Goblin().speed);
        Assert.Null(Play.Object("FreezeSpell(Clone)"));
    }

    [Fact]
    public void FireHurtsAndPoisonHurtsOverTime()
    {
        using var play = Level2();
        Assert.True(GoblinNear(play, "route0_point1", 1f, 25));
        EnemyBehaviour goblin = Goblin();

        play.Do("tap PoisonSpell", "tap route0_point1", "wait 3");
        Assert.Contains("poison", SoundManager.i.oneShotSource.played);
        // Cast half a second into the spell's clip, then 2 each second: 25 - 3 * 2.
        Assert.Equal(19, goblin.currentHp);
        // Fire cast on the poisoned goblin takes its remaining 19 hit points within a second.
        play.Do("tap FireSpell", "tap route0_point1", "wait 1");
        Assert.Contains("ohen_magic", SoundManager.i.oneShotSource.played);
        Assert.True(goblin.currentHp <= 0);
    }

    [Fact]
    public void ATapAwayFromTheRoutesCastsNothing()
    {
        using var play = Level2();
        // After 10 s the spell is ready. The click at 1500, 950 is away from every route, so
        // nothing spawns and the spell stays selected until a route point is tapped.
        play.Do("wait 10", "tap PoisonSpell", "click 1500 950");
        Assert.Null(Play.Object("PoisonSpell(Clone)"));
        Assert.True(Play.Object("PoisonSpellSelected").activeSelf);
        play.Do("tap route0_point0");
        Assert.NotNull(Play.Object("PoisonSpell(Clone)"));
    }
}
