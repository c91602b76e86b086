using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Type = TowerBehaviour.TowerType;

/// <summary>The rules that the menu and the levels rest on, and the helpers other code may call.</summary>
public class RuleTests
{
    /// <summary>
    /// Checks game rules and helpers outside play: tower prices, the distance to a route segment,
    /// parabolic flight, list cloning and RectTransform edge insets. The last test checks two enemy
    /// effects in a running level. Most tests call static methods directly. The edge test resets
    /// the engine itself instead of building a Play, and the effects test uses Play only to get a
    /// live goblin.
    /// </summary>
    [Fact]
    public void EachTowerCostsItsPriceByLevelAndAnyOtherLevelTheThird()
    {
        // Prices for levels 1, 2 and 3 of each tower type.
        var prices = new Dictionary<Type, int[]>
        {
            [Type.ARCHER] = new[] { 100, 110, 200 }, [Type.STONE] = new[] { 150, 200, 300 }, [Type.MAGIC] = new[] { 150, 150, 200 },
            [Type.ICE] = new[] { 180, 240, 300 }, [Type.LIGHTNING] = new[] { 220, 340, 460 }, [Type.FIRE] = new[] { 200, 300, 400 },
        };
        foreach (var (type, price) in prices)
        {
            Assert.Equal(price, new[] { 1, 2, 3 }.Select(level => Tower.GetTowerPrice(level, type)));
            // Level 0 costs the same as level 3.
            Assert.Equal(price[2], Tower.GetTowerPrice(0, type));
        }
        // A type with no price throws instead of returning a price.
        Assert.Throws<ArgumentOutOfRangeException>(() => Tower.GetTowerPrice(1, (Type)99));
    }

    [Fact]
    public void TheDistanceToARouteSegmentIsToItsNearestPoint()
    {
        var a = new Vector2(0, 0);
        var b = new Vector2(4, 0);
        // On the segment from (0,0) to (4,0), the point (2,3) projects inside it, so its distance
        // is 3. The points (-3,4) and (7,-4) project past an end and measure to that endpoint,
        // giving 5 (a 3-4-5 triangle). A segment with a as both ends measures to a.
        Assert.Equal(3, SpellsManager.DistancePointToLineSegment(new Vector2(2, 3), a, b), 4);
        Assert.Equal(5, SpellsManager.DistancePointToLineSegment(new Vector2(-3, 4), a, b), 4);
        Assert.Equal(5, SpellsManager.DistancePointToLineSegment(new Vector2(7, -4), a, b), 4);
        Assert.Equal(5, SpellsManager.DistancePointToLineSegment(new Vector2(3, 4), a, a), 4);
    }

    [Fact]
    public void AParabolaRisesByItsHeightAtMidFlightAndMeetsBothEnds()
    {
        var start = new Vector3(0, 1, 2);
        var end = new Vector3(4, 3, 2);
        // At t 0.5 the straight-line midpoint (2,2,2) is lifted by the full height 1.5 to y 3.5.
        // At t 0 and t 1 the results are the endpoints.
        Vector3 mid = MathParabola.Parabola(start, end, 1.5f, 0.5f);
        Assert.Equal(2, mid.x, 4);
        Assert.Equal(2 + 1.5f, mid.y, 4);
        Assert.Equal(start.y, MathParabola.Parabola(start, end, 1.5f, 0).y, 4);
        Assert.Equal(end.x, MathParabola.Parabola(start, end, 1.5f, 1).x, 4);
        // A quarter of the way: 1.5 * 4 * 0.25 * 0.75 above the straight line at y 1.5.
        Vector2 quarter = MathParabola.Parabola(new Vector2(0, 1), new Vector2(4, 3), 1.5f, 0.25f);
        Assert.Equal(1, quarter.x, 4);
        Assert.Equal(1.5f + 1.125f, quarter.y, 4);
    }

    /// <summary>
    /// Cell implements ICloneable so that Extensions.Clone has something to clone. NotSame shows
    /// the elements are new objects and not shared.
    /// </summary>
    class Cell : ICloneable
    {
        public int value;
        public object Clone() => new Cell { value = value };
    }

    [Fact]
    public void CloneCopiesEveryElement()
    {
        var list = new List<Cell> { new Cell { value = 1 }, new Cell { value = 2 } };
        IList<Cell> copy = Extensions.Clone(list);
        Assert.Equal(new[] { 1, 2 }, new[] { copy[0].value, copy[1].value });
        Assert.NotSame(list[0], copy[0]);
    }

    [Fact]
    public void EdgeSettersTakeInsetsFromTheParentsEdges()
    {
        // Objects are built directly on a reset engine. With anchors 0 to 1 and zero sizeDelta the
        // child fills its parent, whose width and height here are the screen's.
        PlayerLoop.Reset();
        var parent = new GameObject("parent", typeof(RectTransform));
        var child = new GameObject("child", typeof(RectTransform));
        child.transform.SetParent(parent.transform, false);
        var rect = (RectTransform)child.transform;
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.sizeDelta = Vector2.zero;

        // Left and bottom go into offsetMin as given, while right and top go into offsetMax
        // negated. The width loses 10 + 20 and the height 5 + 7.
        rect.SetLeft(10);
        rect.SetRight(20);
        rect.SetTop(5);
        rect.SetBottom(7);
        Assert.Equal(new Vector2(10, 7), rect.offsetMin);
        Assert.Equal(new Vector2(-20, -5), rect.offsetMax);
        Assert.Equal(Screen.width - 30, rect.rect.width, 3);
        Assert.Equal(Screen.height - 12, rect.rect.height, 3);
    }

    [Fact]
    public void FireBurnsAndLightningStunsOnlyByTheirChance()
    {
        using var play = new Play(Play.Level2Open);
        play.Level(2).Do("tap Skull", "wait 1");
        // The first spawned enemy of level 2's first wave, whose speed is 10.
        EnemyBehaviour goblin = SpawnEnemies.i.spawnedEnemies[0].GetComponent<EnemyBehaviour>();

        // Fire(5, 0) deals its 5 but never burns. Fire(5, 100) always burns: the hit points fall
        // from 20 to 11 within 1.1 s, which is 5 from the hit and 4 from burning.
        goblin.Fire(5, 0);
        play.Do("wait 1.1");
        Assert.Equal(20, goblin.currentHp);
        goblin.Fire(5, 100);
        play.Do("wait 1.1");
        Assert.Equal(11, goblin.currentHp);

        // At chance 0 the speed stays 10. At chance 100 the goblin stops, and its speed is back at
        // 10 by 0.6 s after the call.
        goblin.Lightning(0, 500);
        play.Do("wait 0.1");
        Assert.Equal(10, goblin.speed);
        goblin.Lightning(100, 500);
        play.Do("wait 0.1");
        Assert.Equal(0, goblin.speed);
        play.Do("wait 0.5");
        Assert.Equal(10, goblin.speed);
    }
}
