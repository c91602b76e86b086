/*
 * Holds one upgrade level of lightning tower stats as public ints set by the constructor.
 * TowerSpawner reads radius, damage and speed from TowersData.i.towerLightning, with index 0 as
 * level 1.
 */
using UnityEngine;
public class TowerLightning
{
    public int level;
    public int price;
    public int radius;
    public int speed;
    public int damage;
    public int shotDelay, effectChance, effectDuration;

    public TowerLightning(int level, int price, int radius, int speed, int damage, int shotDelay,
        int effectChance, int effectDuration)
    {
        this.level = level;
        this.price = price;
        this.radius = radius;
        this.speed = speed;
        this.damage = damage;
        this.shotDelay = shotDelay;
        this.effectChance = effectChance;
        this.effectDuration = effectDuration;
    }
}
