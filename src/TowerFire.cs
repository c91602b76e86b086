/*
 * Holds one upgrade level of fire tower stats as public ints copied from the constructor
 * arguments. TowerSpawner reads radius, damage and speed from TowersData.i.towerFire entries,
 * where index 0 holds level 1.
 */
using UnityEngine;

public class TowerFire
{
    public int level;
    public int price;
    public int radius;
    public int speed;
    public int damage;
    public int shotRadius, shotDelay, effectChance, effectDuration, effectInterval, effectDamage;

    /// <summary>
    /// Every argument is an int assigned by position, so callers must pass them in the declared
    /// order.
    /// </summary>
    public TowerFire(int level, int price, int radius, int speed, int damage, int shotRadius, int shotDelay,
        int effectChance, int effectDuration, int effectInterval, int effectDamage)
    {
        this.level = level;
        this.price = price;
        this.radius = radius;
        this.speed = speed;
        this.damage = damage;
        this.shotRadius = shotRadius;
        this.shotDelay = shotDelay;
        this.effectChance = effectChance;
        this.effectDuration = effectDuration;
        this.effectInterval = effectInterval;
        this.effectDamage = effectDamage;
    }
}
