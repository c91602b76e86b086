/*
 * Holds one upgrade level of ice tower stats as public ints set by the constructor. TowerSpawner
 * reads radius, damage and speed from TowersData.i.towerIce, with index 0 as level 1.
 */
using UnityEngine;

public class TowerIce
{
    public int level;
    public int price;
    public int radius;
    public int speed;
    public int damage;
    public int shotRadius, shotDelay, effectDuration, slowdown;

    public TowerIce(int level, int price, int radius, int speed, int damage, int shotRadius, int shotDelay,
        int effectDuration, int slowdown)
    {
        this.level = level;
        this.price = price;
        this.radius = radius;
        this.speed = speed;
        this.damage = damage;
        this.shotRadius = shotRadius;
        this.shotDelay = shotDelay;
        this.effectDuration = effectDuration;
        this.slowdown = slowdown;
    }
}
