/*
 * Holds the stat tables for six tower types as public lists, reachable through a static instance.
 * Each list is filled in Start with three entries in ascending level order, so index 0 is the
 * first level.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowersData : MonoBehaviour
{
    public static TowersData i;

    /// <summary>
    /// Awake runs before any Start in the scene, so other scripts can reach the instance in their
    /// Start.
    /// </summary>
    void Awake()
    {
        i = this;
    }

    /// <summary>
    /// The lists stay empty until this runs, so code reading them from Awake sees no entries.
    /// </summary>
    void Start()
    {
        towerArchers.Add(new TowerArcher(1, 100, 200, 10, 7, 400));
        towerArchers.Add(new TowerArcher(2, 110, 210, 12, 9, 350));
        towerArchers.Add(new TowerArcher(3, 200, 220, 15, 13, 300));

        towerStone.Add(new TowerStone(1, 150, 150, 5, 8, 50));
        towerStone.Add(new TowerStone(2, 200, 160, 6, 14, 55));
        towerStone.Add(new TowerStone(3, 300, 170, 7, 20, 60));

        towerMagic.Add(new TowerMagic(1, 150, 160, 10, 5, 600));
        towerMagic.Add(new TowerMagic(2, 150, 160, 10, 8, 600));
        towerMagic.Add(new TowerMagic(3, 200, 160, 10, 10, 600));

        towerIce.Add(new TowerIce(1, 180, 150, 15, 3, 40, 800, 500, 70));
        towerIce.Add(new TowerIce(2, 240, 150, 14, 5, 45, 800, 500, 70));
        towerIce.Add(new TowerIce(3, 300, 150, 13, 7, 50, 500, 500, 70));

        towerLightning.Add(new TowerLightning(0, 220, 150, 4, 3, 800, 30, 300));
        towerLightning.Add(new TowerLightning(1, 340, 150, 3, 5, 700, 40, 400));
        towerLightning.Add(new TowerLightning(2, 460, 150, 2, 8, 600, 50, 500));

        towerFire.Add(new TowerFire(1, 200, 150, 17, 10, 40, 800, 20, 1000, 500, 2));
        towerFire.Add(new TowerFire(2, 300, 160, 16, 13, 45, 800, 30, 1000, 500, 2));
        towerFire.Add(new TowerFire(3, 400, 170, 15, 25, 50, 800, 40, 1000, 500, 2));
    }

    /// <summary>
    /// Because public lists are serialized, entries set in the Inspector stay ahead of the three
    /// added in Start.
    /// </summary>
    public List<TowerArcher> towerArchers = new List<TowerArcher>();

    public List<TowerStone> towerStone = new List<TowerStone>();

    public List<TowerMagic> towerMagic = new List<TowerMagic>();

    public List<TowerIce> towerIce = new List<TowerIce>();

    public List<TowerLightning> towerLightning = new List<TowerLightning>();

    public List<TowerFire> towerFire = new List<TowerFire>();
}
