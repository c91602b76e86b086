/*
 * Holds one level of magic tower stats as public ints, each copied unchanged from the matching
 * constructor argument.
 */
using UnityEngine;
public class TowerMagic
{
    public int level;
    public int price;
    public int radius;
    public int speed;
    public int damage;
    public int shotDelay;

    public TowerMagic(int level, int price, int radius, int speed, int damage, int shotDelay)
    {
        this.level = level;
        this.price = price;
        this.radius = radius;
        this.speed = speed;
        this.damage = damage;
        this.shotDelay = shotDelay;
    }
}
