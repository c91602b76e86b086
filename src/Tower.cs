/*
 * Records a tower's type and level and supplies a fixed price table keyed by type and level.
 * GetTowerPrice is static, so callers can price a tower without an instance.
 */
using System;
using UnityEngine;

[Serializable]
public class Tower : MonoBehaviour {

    public TowerBehaviour.TowerType towerType;
    public int level;

    public Tower(TowerBehaviour.TowerType towerType, int level) {
        this.towerType = towerType;
        this.level = level;
    }

    /// <summary>
    /// Levels 1 and 2 have their own prices, and every other level, including 0, negative values or
    /// anything above 3, gets the third price. Example: LIGHTNING costs 340 at level 2 and 460 at
    /// level 5; MAGIC costs 150 at both level 1 and level 2.
    /// </summary>
    public static int GetTowerPrice(int level, TowerBehaviour.TowerType towerType) {
        switch (towerType) {
            case TowerBehaviour.TowerType.ARCHER:

                if (level == 1) {
                    return 100;
                }
                else if (level == 2) {
                    return 110;
                }
                else {
                    return 200;
                }
            case TowerBehaviour.TowerType.STONE:
                if (level == 1) {
                    return 150;
                }
                else if (level == 2) {
                    return 200;
                }
                else {
                    return 300;
                }
            case TowerBehaviour.TowerType.MAGIC:
                if (level == 1) {
                    return 150;
                }
                else if (level == 2) {
                    return 150;
                }
                else {
                    return 200;
                }
            case TowerBehaviour.TowerType.ICE:
                if (level == 1) {
                    return 180;
                }
                else if (level == 2) {
                    return 240;
                }
                else {
                    return 300;
                }
            case TowerBehaviour.TowerType.LIGHTNING:
                if (level == 1) {
                    return 220;
                }
                else if (level == 2) {
                    return 340;
                }
                else {
                    return 460;
                }
            case TowerBehaviour.TowerType.FIRE:
                if (level == 1) {
                    return 200;
                }
                else if (level == 2) {
                    return 300;
                }
                else {
                    return 400;
                }
            // A tower type with no case here throws instead of returning a price, so every new
            // type needs its own case.
            default:
                throw new ArgumentOutOfRangeException(nameof(towerType), towerType, null);
        }
    }
}
