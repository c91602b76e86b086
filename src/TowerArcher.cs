/// <summary>
/// Plain data holder for one archer tower level's stats; the constructor copies each argument
/// unchanged into its matching public field.
/// </summary>
public class TowerArcher {
    public int level;
    public int price;
    public int radius;
    public int speed;
    public int damage;
    public int shotDelay;

    public TowerArcher(int level, int price, int radius, int speed, int damage, int shotDelay) {
        this.level = level;
        this.price = price;
        this.radius = radius;
        this.speed = speed;
        this.damage = damage;
        this.shotDelay = shotDelay;
    }
}
