/*
 * Holds one level of stone tower stats as public ints set by the constructor. TowerSpawner reads
 * radius, damage and speed from TowersData.i.towerStone.
 */
using UnityEngine;
public class TowerStone
{
    public int level;
    public int price;
    public int radius;
    public int speed;
    public int damage;
    public int shotRadius;

    public TowerStone(int level, int price, int radius, int speed, int damage, int shotRadius)
    {
        this.level = level;
        this.price = price;
        this.radius = radius;
        this.speed = speed;
        this.damage = damage;
        this.shotRadius = shotRadius;
    }
}
