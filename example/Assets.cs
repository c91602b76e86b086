// The start (example/): the host's part that Unity's player and editor play for the game in src/. See README.md.
using System.Collections.Generic;
using System.Linq;
using SuperTiled2Unity;
using UnityEngine;
using UnityEngine.Tilemaps;
using static Build;

/// <summary>
/// The engine assets the scenes use, made in code in place of the editor's: blank named sprites and
/// clips, the prefabs, and the maps as SuperTiled2Unity lays out an imported Tiled map. Prefabs are
/// kept out of play and only Instantiate brings them in.
/// </summary>
public class Assets
{
    /// <summary>Every clip name a script plays; each level's music is added from the level data.</summary>
    public static readonly string[] SoundNames =
    {
        "button", "music_menu", "casovac", "zaciatok_bitky", "minca", "monster_death1", "monster_death2",
        "monster_hurt1", "monster_hurt2", "strelec_luk", "hod_kamenom", "impact_kamen", "blesk",
        "polozenie_defense", "not_enough_money", "upgrade1", "upgrade2", "lad_spell", "ohen_magic", "poison",
        "hviezda1", "hviezda2", "hviezda3",
    };

    /// <summary>Flag sprites in the order MenuController.SetLanguageButton and GameUI read them.</summary>
    public static readonly string[] LanguageOrder = { "en", "de", "es", "fr", "it", "pt", "ru" };

    public readonly GameData.SerializedLevels levels;
    public readonly Dictionary<string, GameObject> enemies = new Dictionary<string, GameObject>();
    public GameObject waveTimer, coin, healthBar, arrow, stone, ice, fire, freezeSpell, fireSpell, poisonSpell, hint, castleSmoke, hammer;
    public GameObject archerTower, stoneTower, iceTower, fireTower, lightningTower;
    public RuntimeAnimatorController archerController1, archerController2, archerController3;

    public Assets()
    {
        levels = JsonUtility.FromJson<GameData.SerializedLevels>(Resources.Load<TextAsset>("LevelsJSON").text);
        foreach (string map in levels.levels.Select(l => l.tileMap))
            Resources.Register("Maps/" + map, Map(map));

        var sprites = new HashSet<string>();
        foreach (Enemy enemy in levels.levels.SelectMany(l => l.waves).SelectMany(w => w.enemies))
        {
            sprites.Add(enemy.sprite);
            sprites.UnionWith(enemy.spawn.enemies.Select(e => e.sprite));
        }
        foreach (string sprite in sprites)
            enemies[sprite] = EnemyPrefab(sprite);

        waveTimer = Prefab(WaveTimer());
        coin = Prefab(Node("CoinText", null));
        coin.AddComponent<UIEvents>();
        Animator(coin, "coin", AnimatorUpdateMode.Normal, AnimationClip.Create("coinUp", 1f, Event(1f, "DestroyOnAnimationEnd")));
        Text("CoinAmount", Node("Coin", coin.transform).transform);

        healthBar = Prefab(Node("HealthBar", null));
        Sprite("Health", healthBar.transform, Placeholder("health", 1, 0.1f));

        arrow = Prefab(Sprite("Arrow", null, Placeholder("arrow", 0.5f, 0.1f)));
        arrow.AddComponent<Arrow>();
        stone = Prefab(Sprite("Stone", null, Placeholder("stone", 0.3f, 0.3f)));
        GameObject explosion = Node("StoneFx", stone.transform);
        explosion.AddComponent<UIEvents>();
        Animator(explosion, "stone", AnimatorUpdateMode.Normal, AnimationClip.Create("StoneIdle", 0.1f),
            AnimationClip.Create("StoneExplosion", 0.4f, Event(0.4f, "DestroyParentOnAnimationEnd")));
        ice = Prefab(Sprite("IceShot", null, Placeholder("iceShot", 0.3f, 0.3f)));
        ice.AddComponent<Ice>();
        fire = Prefab(Sprite("FireShot", null, Placeholder("fireShot", 0.3f, 0.3f)));
        fire.AddComponent<Fire>();

        freezeSpell = Spell<FreezeSpell>("FreezeSpell", "IceTrigger");
        fireSpell = Spell<FireSpell>("FireSpell", "FireTrigger");
        poisonSpell = Spell<PoisonSpell>("PoisonSpell", "PoisonTrigger");

        hint = Prefab(Ui("Hint", null, new Vector2(0.5f, 0.5f), 0, 0, 200, 80));
        Text("HintText", hint.transform);
        castleSmoke = Prefab(Sprite("CastleSmoke", null, Placeholder("castleSmoke")));
        hammer = Prefab(Sprite("Hammer", null, Placeholder("hammer", 0.5f, 0.5f)));

        archerController1 = Archers("archer1");
        archerController2 = Archers("archer2");
        archerController3 = Archers("archer3");
        archerTower = Prefab(Node("ArcherTower", null));
        Sprite("ArcherFlag", archerTower.transform, Placeholder("archerFlag"));
        Archer("Archer1", archerTower, -0.15f, true);
        Archer("Archer2", archerTower, 0.08f, false);
        Sprite("ArcherBody", archerTower.transform, Placeholder("towerArcherlvl1"));

        stoneTower = Prefab(Node("StoneTower", null));
        Sprite("StoneBody", stoneTower.transform, Placeholder("towerStonelvl1"));
        GameObject arm = Node("Catapult", stoneTower.transform, 0, 0.6f);
        Animator(arm, "catapult", AnimatorUpdateMode.Normal, AnimationClip.Create("Shot", 0.5f), AnimationClip.Create("Return", 1.6f));
        Sprite("CatapultUp", arm.transform, Placeholder("towerUpStonelvl1"));
        Sprite("CatapultBottom", arm.transform, Placeholder("towerBottomStonelvl1"));
        Node("StoneSeat", arm.transform, 0.2f, 0.3f);

        iceTower = ShooterTower("IceTower", "towerIcelvl1");
        fireTower = ShooterTower("FireTower", "towerFirelvl1");

        lightningTower = Prefab(Node("LightningTower", null));
        GameObject bolt = Node("Bolt", lightningTower.transform, 0, 0.8f);
        bolt.AddComponent<DigitalRuby.LightningBolt.LightningBoltScript>();
        bolt.AddComponent<LineRenderer>().enabled = false;
        Node("BoltOrigin", lightningTower.transform, 0, 0.8f);
        Sprite("LightningBody", lightningTower.transform, Placeholder("towerLightninglvl1"));
        Sprite("LightningCone", lightningTower.transform, Placeholder("lightningCone"), 0, 0.8f);
    }

    static RuntimeAnimatorController Archers(string name)
    {
        return RuntimeAnimatorController.Create(name, AnimationClip.Create("fireUp", 0.3f), AnimationClip.Create("fireDown", 0.3f));
    }

    void Archer(string name, GameObject tower, float x, bool active)
    {
        GameObject archer = Sprite(name, tower.transform, Placeholder("towerUpArcherlvl1", 0.4f, 0.4f), x, 0.7f, active);
        archer.tag = "Archer";
        Animator(archer, name, AnimatorUpdateMode.Normal).runtimeAnimatorController = archerController1;
        Node("BowTip", archer.transform, 0.2f, 0);
    }

    /// <summary>The ice and fire towers: the shot point at child 0, the body at 1, the top at 2.</summary>
    static GameObject ShooterTower(string name, string body)
    {
        GameObject tower = Prefab(Node(name, null));
        Node("ShotPoint", tower.transform, 0, 0.8f);
        Sprite(name + "Body", tower.transform, Placeholder(body));
        Sprite(name + "Top", tower.transform, Placeholder(name + "Top", 0.3f, 0.3f), 0, 0.8f);
        return tower;
    }

    /// <summary>A spell: its own clip gives its life, and a child's clip calls the trigger that casts it.</summary>
    static GameObject Spell<T>(string name, string trigger) where T : MonoBehaviour
    {
        GameObject spell = Prefab(Sprite(name, null, Placeholder(name, 2, 2)));
        Animator animator = Animator(spell, name, AnimatorUpdateMode.Normal, AnimationClip.Create(name + "Play", 1.5f));
        typeof(T).GetField("animator").SetValue(spell.AddComponent<T>(), animator);
        GameObject child = Node(name + "Trigger", spell.transform);
        child.AddComponent<SpellsTrigger>();
        Animator(child, trigger, AnimatorUpdateMode.Normal, AnimationClip.Create(trigger, 1f, Event(0.5f, trigger)));
        return spell;
    }

    /// <summary>The pooled countdown: ring at child 0, skull button at child 1, tutorial indicator at child 2.</summary>
    static GameObject WaveTimer()
    {
        GameObject timer = Ui("WaveTimer", null, Vector2.zero, 0, 0, 120, 120, false);
        Timer script = timer.AddComponent<Timer>();
        GameObject ring = Ui("Ring", timer.transform, new Vector2(0.5f, 0.5f), 0, 0, 120, 120);
        script.radiusImage = ring.AddComponent<UnityEngine.UI.Image>();
        Button("Skull", timer.transform, 0, 0, script, "OnSkullButtonClick", null);
        GameObject indicator = Ui("TutorialIndicator", timer.transform, new Vector2(0.5f, 0.5f), 200, 0, 300, 100, false);
        Text("TutorialIndicatorText", indicator.transform);
        return timer;
    }

    /// <summary>An enemy: the walk, "Die" and an attack clip, and child 0 the hidden regeneration mark.</summary>
    static GameObject EnemyPrefab(string sprite)
    {
        GameObject enemy = Prefab(Sprite(sprite, null, Placeholder(sprite, 0.8f, 0.8f)));
        enemy.AddComponent<EnemyBehaviour>();
        Animator(enemy, sprite, AnimatorUpdateMode.Normal, AnimationClip.Create(sprite + "Walk", 0.6f),
            AnimationClip.Create("Die", 0.5f), AnimationClip.Create("Attack", 1f));
        Sprite("Regeneration", enemy.transform, Placeholder("regeneration"), 0, 0, false);
        return enemy;
    }

    /// <summary>A route point, the tower spots and where the castle stands, in the map's own units.</summary>
    class MapLayout
    {
        public float width, height;
        public (string name, float x, float y, string[] properties)[] points;
        public (string spot, float x, float y)[] spots;
        public float castleX, castleY;
    }

    /// <summary>
    /// The two maps. Route points use each form GameData reads: no property (route 0, point 0), a single
    /// "idx" (route 0), a single "path" (point 0), and idx then path.
    /// </summary>
    static readonly Dictionary<string, MapLayout> layouts = new Dictionary<string, MapLayout>
    {
        ["mapWood1"] = new MapLayout
        {
            width = 20, height = 12, castleX = 18.8f, castleY = -8,
            points = new[]
            {
                ("route0_point0", 0.5f, -6f, new string[0]),
                ("route0_point1", 6f, -6f, new[] { "idx", "1" }),
                ("route0_point2", 6f, -2.5f, new[] { "idx", "2" }),
                ("route0_point3", 13f, -2.5f, new[] { "idx", "3" }),
                ("route0_point4", 13f, -8f, new[] { "idx", "4", "path", "0" }),
                ("route0_point5", 18f, -8f, new[] { "idx", "5" }),
            },
            spots = new[] { ("spot1", 4f, -4.3f), ("spot2", 9.5f, -4.5f), ("spot3", 15.5f, -5.8f) },
        },
        ["mapLava2"] = new MapLayout
        {
            width = 20, height = 12, castleX = 18.8f, castleY = -7,
            points = new[]
            {
                ("route0_point0", 0.5f, -3f, new[] { "path", "0" }),
                ("route0_point1", 8f, -3f, new[] { "idx", "1", "path", "0" }),
                ("route0_point2", 8f, -7f, new[] { "idx", "2", "path", "0" }),
                ("route0_point3", 18f, -7f, new[] { "idx", "3", "path", "0" }),
                ("route1_point0", 0.5f, -10f, new[] { "path", "1" }),
                ("route1_point1", 5f, -10f, new[] { "idx", "1", "path", "1" }),
                ("route1_point2", 5f, -7f, new[] { "idx", "2", "path", "1" }),
                ("route1_point3", 18f, -7f, new[] { "idx", "3", "path", "1" }),
            },
            spots = new[] { ("spot1", 3f, -5f), ("spot2", 10f, -5f), ("spot3", 13f, -9f), ("spot4", 6.8f, -8.8f) },
        },
    };

    /// <summary>
    /// A map as the importer lays it out: the root named after the map, a grid, the tile layers bg and
    /// road, and an object layer with the route points, the tower spots (three children deep), the
    /// castle, "logic" and the MapReferenceObject at the bottom-right corner.
    /// </summary>
    static GameObject Map(string name)
    {
        MapLayout layout = layouts[name];
        GameObject map = Prefab(Node(name, null));
        GameObject grid = Node("Grid", map.transform);
        foreach (string layer in new[] { "bg", "road" })
        {
            GameObject tiles = Node(layer, grid.transform);
            tiles.AddComponent<SuperTileLayer>();
            tiles.AddComponent<TilemapRenderer>().size = new Vector2(layout.width, layout.height);
        }
        Transform objects = Node("Objects", grid.transform).transform;
        objects.gameObject.AddComponent<SuperObjectLayer>();
        foreach (var (pointName, x, y, properties) in layout.points)
        {
            GameObject point = Node(pointName, objects, x, y);
            point.AddComponent<SuperObject>().m_Type = "poi";
            var custom = point.AddComponent<SuperCustomProperties>();
            for (int i = 0; i < properties.Length; i += 2)
                custom.m_Properties.Add(new CustomProperty { m_Name = properties[i], m_Value = properties[i + 1] });
        }
        foreach (var (spot, x, y) in layout.spots)
        {
            GameObject tower = Node("tower_" + spot, objects, x, y);
            tower.AddComponent<SuperObject>().m_Type = "tower";
            Transform tile = Node("tile_" + spot, Node("ground_" + spot, tower.transform).transform).transform;
            Sprite(spot, tile, Placeholder("buildSpot"));
        }
        Sprite("castle", objects, Placeholder("castle", 2, 2), layout.castleX, layout.castleY);
        Node("logic", objects);
        Node("MapReferenceObject", objects, layout.width, -layout.height);
        return map;
    }
}
