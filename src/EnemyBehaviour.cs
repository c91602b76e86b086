/*
 * Enemy is the serialized wave entry, and EnemyBehaviour is the runtime component built from one.
 * Start loads and sorts the path, builds a hidden health bar, and starts Run, plus Regeneration
 * and SelfSpawnEnemies when their delays are positive. Run walks the path points and, at the end,
 * starts Attack, which damages the castle repeatedly. Projectiles and spells call Hit, Fire,
 * Lightning, Freeze and Poison, which lower currentHp or speed. Update watches currentHp and
 * starts Die once, which pays out money and destroys the object. speedHolder keeps the base speed
 * that each slowing effect restores.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the same fields that SelfSpawnEnemies copies onto a new EnemyBehaviour. spawn can nest
/// further enemies.
/// </summary>
[System.Serializable]
public class Enemy
{
    public string type;
    public string sprite;
    public int delay;
    public bool doNotDie;
    public int path;
    public Regeneration regen;
    public Spawn spawn;
}

public class EnemyBehaviour : MonoBehaviour
{
    public string type;
    public string sprite;
    public int delay;
    public bool doNotDie;
    public int path;
    public Regeneration regen;
    public Spawn spawn;

    //ON SPAWN
    public int life;
    /// <summary>
    /// Run moves speed/22 local units per second, so speed 44 gives 2 units per second. Freeze and
    /// Lightning overwrite it and later restore speedHolder.
    /// </summary>
    public float speed;
    public int attack;
    public int money;

    public GameObject healthBar;
    public GameObject health;

    /// <summary>
    /// Starts at life. Damage can push it below zero, Regeneration caps it at life, and Update
    /// treats any value of 0 or less as death.
    /// </summary>
    public float currentHp;

    public List<PathPoint> pathPoints;

    private Animator animator;

    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// Lets Update start Die only once. It also ends the castle attack loop in RemoveHpOnAttack.
    /// </summary>
    private bool isAlive;

    /// <summary>
    /// Index of the path point last reached. Run advances it, and SelfSpawnEnemies uses it to cut
    /// the path handed to children.
    /// </summary>
    private int index;
    /// <summary>
    /// When true, Start keeps the pathPoints the spawner assigned instead of loading the full path
    /// from GameData.
    /// </summary>
    public bool selfSpawned;

    public Vector3 position;

    /// <summary>
    /// Base speed captured at the end of Start. Every effect that ends restores speed to this
    /// value, even while another effect is still running.
    /// </summary>
    private float speedHolder;

    private Vector3 offset;

    void Start()
    {
        currentHp = life;
        isAlive = true;

        if (!selfSpawned)
        {
            // The path number must exist in GameData.i.paths. Points are sorted by id because Run
            // walks them in list order.
            pathPoints = GameData.i.paths.FirstOrDefault(x => x.path == path).points;
            pathPoints = pathPoints.OrderBy(x => x.id).ToList();
        }

        if (type == "boss")
        {
            offset = new Vector2(0.5f, 0);
            animator = transform.GetComponent<Animator>();
            spriteRenderer = transform.GetComponent<SpriteRenderer>();
        }
        else
        {
            offset = Vector2.zero;
            animator = transform.GetComponent<Animator>();
            spriteRenderer = transform.GetComponent<SpriteRenderer>();
        }

        // Parented to this enemy, so it follows it. Its first child is the fill that Update
        // scales.
        healthBar = Instantiate(AssetsContainer.i.healthBar, transform, false);

        health = healthBar.transform.GetChild(0).gameObject;

        // Sits at sprite height above the pivot, but bosses use a fixed offset. The bar stays
        // hidden until the first hit shows it.
        healthBar.transform.localPosition = new Vector3(0, spriteRenderer.bounds.size.y, 0);

        if (type == "boss")
        {
            healthBar.transform.localPosition = new Vector3(-0.25f, 2.9f, 0);
        }

        healthBar.SetActive(false);

        StartCoroutine(Run());

        // Both delays are in milliseconds, and a value of zero or less disables that loop.
        if (regen.delay > 0)
            StartCoroutine(Regeneration());

        if (spawn.delay > 0)
            StartCoroutine(SelfSpawnEnemies());

        speedHolder = speed;
    }

    IEnumerator Regeneration()
    {
        while (true)
        {
            yield return new WaitForSeconds(regen.delay / 1000f);

            // Hidden on every tick and shown again only after a heal, so this child stays visible
            // for one interval after each heal.
            transform.GetChild(0).gameObject.SetActive(false);

            if (currentHp < life)
            {
                // With life 100, perc 10 and delay 2000, it waits 2 s, adds 10 hp, then clamps to
                // life.
                currentHp += life * (regen.perc / 100f);

                if (currentHp > life)
                {
                    currentHp = life;
                }

                transform.GetChild(0).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Every spawn.delay ms, spawns each entry of spawn.enemies at this enemy's current spot,
    /// jittered by up to 0.2 on x and y, and hands each one the rest of this path.
    /// </summary>
    IEnumerator SelfSpawnEnemies()
    {
        while (true)
        {
            yield return new WaitForSeconds(spawn.delay / 1000f);

            foreach (Enemy enemy in spawn.enemies)
            {
                // Uses this enemy's transform with id index, so after sorting it becomes the
                // child's first point. With index 3 and ids 0 to 7, ids 4 to 7 remain, so the
                // child starts here and heads for point 4.
                PathPoint point = new PathPoint(transform, path, index);

                // The prefab is looked up by the entry's sprite name, and the object is parented
                // under SpawnEnemies.i.spawnParent.
                GameObject spawned = Instantiate(SpawnEnemies.i.enemyPrefabs.FirstOrDefault(x => x.enemyName == enemy.sprite).prefab, SpawnEnemies.i.spawnParent, false);
                spawned.tag = "Enemy";
                spawned.transform.localPosition = new Vector3(point.Transform.localPosition.x + Random.Range(-0.2f, 0.2f), point.Transform.localPosition.y + Random.Range(-0.2f, 0.2f), point.Transform.localPosition.z);

                EnemyBehaviour e = spawned.GetComponent<EnemyBehaviour>();

                e.type = enemy.type;
                e.sprite = enemy.sprite;
                e.delay = enemy.delay;
                e.doNotDie = enemy.doNotDie;
                e.path = enemy.path;
                e.regen = enemy.regen;
                // Nested spawn data is copied too, so a child with spawn.delay above 0 spawns
                // children of its own.
                e.spawn = enemy.spawn;
                e.selfSpawned = true;

                List<PathPoint> transformPath = new List<PathPoint>();

                // Built as a new list, so RemoveAll and the sort leave GameData's list unchanged.
                foreach (var p in GameData.i.paths.FirstOrDefault(x => x.path == path).points)
                {
                    transformPath.Add(new PathPoint(p.Transform, p.path, p.id));
                }

                transformPath.RemoveAll(x => x.id <= index);

                transformPath.Add(point);

                transformPath = transformPath.OrderBy(x => x.id).ToList();

                e.pathPoints = transformPath;

                SpawnEnemies.EnemyData enemyData = SpawnEnemies.i.enemyData.FirstOrDefault(x => x.type == enemy.type);

                // Stats come from the SpawnEnemies table matched by type, not from the Enemy
                // entry.
                e.life = enemyData.life;
                e.speed = enemyData.speed;
                e.attack = enemyData.attack;
                e.money = enemyData.money;

                SpawnEnemies.i.spawnedEnemies.Add(spawned);

                GameController.i.gameState = GameController.GameState.Running;
            }
        }
    }

    void Update()
    {
        // Mirrors the world position each frame so other code can read it.
        position = transform.position;

        healthBar.transform.localPosition = new Vector3(0, spriteRenderer.bounds.size.y, 0);

        if (type == "boss")
        {
            healthBar.transform.localPosition = new Vector3(-0.25f, 2.9f, 0);
        }

        // Sets fill width to currentHp / life. For example, 30 of 120 hp gives 0.25, and 0 hp
        // gives 0.
        health.transform.localScale = new Vector3(1f / (life / currentHp), health.transform.localScale.y, health.transform.localScale.z);

        // isAlive makes this run once, even though hp stays at 0 or below during the death
        // animation, when any further hits only lower it more.
        if (currentHp <= 0 && isAlive)
        {
            isAlive = false;

            healthBar.SetActive(false);

            StartCoroutine(Die());
        }
    }

    private IEnumerator Die()
    {
        animator.Play("Die");

        // The wait uses the second clip in the controller's list (index 1), not a clip looked up
        // by name, so the list needs at least two clips.
        float animationLength = animator.runtimeAnimatorController.animationClips[1].length;

        yield return new WaitForSeconds(animationLength);

        // The coin popup is a sibling, so it outlives this object's Destroy. Its nested text shows
        // "+" followed by money.
        GameObject coinAnim = Instantiate(AssetsContainer.i.coinPrefab, transform.parent);

        coinAnim.transform.localPosition = transform.localPosition;

        coinAnim.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = "+" + money;

        GameController.i.AddCoins(money);

        // Picks one of two death sounds with equal odds, then plays the coin sound.
        if (Random.value < 0.5f)
        {
            SoundManager.i.PlayOneShot("monster_death1");
        }
        else
        {
            SoundManager.i.PlayOneShot("monster_death2");
        }

        SoundManager.i.PlayOneShot("minca");

        Destroy(gameObject);
    }

    private IEnumerator Run()
    {
        index = 0;

        while (true)
        {
            // Each leg targets the next point. The modulo never wraps, because the last leg ends
            // the coroutine first.
            Vector3 endPosition = pathPoints[(index + 1) % pathPoints.Count].Transform.localPosition;

            if (type == "boss")
            {
                endPosition = new Vector3(endPosition.x, endPosition.y, endPosition.y);
            }
            else
            {
                float endY = endPosition.y + Random.Range(-0.2f, 0.2f);
                // Non-boss targets are jittered by up to 0.2 on x and y. For every enemy, z is set
                // equal to y.
                endPosition = new Vector3(endPosition.x + Random.Range(-0.2f, 0.2f), endY, endY);
            }

            // Faces right when the target lies to the right. An equal x keeps the current facing.
            if (transform.localPosition.x < endPosition.x)
            {
                spriteRenderer.flipX = false;
            }
            else if (transform.localPosition.x != endPosition.x)
            {
                spriteRenderer.flipX = true;
            }

            while (Vector2.Distance(transform.localPosition, endPosition) >= 0.001f)
            {
                float speedMulti = (speed / 22f) * Time.deltaTime;

                transform.localPosition = Vector2.MoveTowards(transform.localPosition, endPosition, speedMulti);

                // Keeps z equal to y on every frame of the move.
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.y);

                yield return null;
            }

            // Snaps exactly onto the target once within 0.001.
            transform.localPosition = endPosition;

            // With 5 points (0 to 4), the leg with index 3 reaches point 4, the last one, and then
            // Attack starts.
            if (index == pathPoints.Count - 2)
            {
                Attack();

                yield break;
            }
            else
            {
                index = (index + 1) % pathPoints.Count;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Uses the length of the last clip whose name contains "Attack", or 0 if none match, as the
    /// interval between castle hits.
    /// </summary>
    private void Attack()
    {
        AnimationClip[] animationClips = animator.runtimeAnimatorController.animationClips;

        float animationLength = 0;

        foreach (AnimationClip clip in animationClips)
        {
            if (clip.name.Contains("Attack"))
            {
                animationLength = clip.length;
            }
        }

        animator.Play("Attack");

        StartCoroutine(RemoveHpOnAttack(animationLength));
    }

    private IEnumerator RemoveHpOnAttack(float interval)
    {
        // Keeps damaging the castle every interval until Die clears isAlive or the object is
        // destroyed.
        while (isAlive)
        {
            yield return new WaitForSeconds(interval);
            CastleHP.i.RemoveHp(attack);
        }
    }

    /// <summary>
    /// Same as Hit but plays no sound. Death is still detected by Update.
    /// </summary>
    public void HitWithoutSound(int amount)
    {
        healthBar.SetActive(true);

        currentHp = currentHp - amount;
    }

    /// <summary>
    /// Any hit reveals the health bar. Death is checked in Update, not here.
    /// </summary>
    public void Hit(int amount)
    {
        healthBar.SetActive(true);

        currentHp = currentHp - amount;

        if (Random.value < 0.5f)
        {
            SoundManager.i.PlayOneShot("monster_hurt1");
        }
        else
        {
            SoundManager.i.PlayOneShot("monster_hurt2");
        }
    }

    //ICE
    public void Freeze(float duration, float slowdown)
    {
        StartCoroutine(FreezeCoroutine(duration, slowdown));
    }

    IEnumerator FreezeCoroutine(float duration, float slowdown)
    {
        // slowdown is the percent of base speed kept, so speedHolder 40 with slowdown 25 gives 10.
        // duration is in ms. When freezes overlap, the first to end restores full speed and white
        // color.
        speed = ((speedHolder / 100) * slowdown);
        spriteRenderer.color = new Color(0.3632075f, 0.7064882f, 1f);
        yield return new WaitForSeconds(duration / 1000);
        spriteRenderer.color = Color.white;
        speed = speedHolder;
    }

    //POISON
    public void Poison(float duration)
    {
        StartCoroutine(PoisonCoroutine(duration));
    }

    /// <summary>
    /// duration is in seconds here. Hit(2) runs right away and then once a second, so duration 3
    /// gives about 3 hits for 6 damage.
    /// </summary>
    IEnumerator PoisonCoroutine(float duration)
    {
        spriteRenderer.color = new Color(0.4009434f, 1f, 5.566049e+06f);

        float startTime = Time.time;

        while (Time.time - startTime < duration)
        {
            Hit(2);
            yield return new WaitForSeconds(1);
        }

        spriteRenderer.color = Color.white;
    }

    //FIRE
    public void Fire(int damage, int effectChance)
    {
        Hit(damage);

        // Random.Range(0, 1000) gives 0 to 999, and the effect runs when the result is at most
        // effectChance*10. So chance 25 passes on 251 of 1000 rolls, and chance 0 still passes on
        // 1.
        if (Random.Range(0, 1000) > (effectChance * 10))
            return;

        StartCoroutine(FireEffect());
    }

    /// <summary>
    /// Tints the enemy, then deals 2 damage twice, half a second apart, before clearing the tint.
    /// </summary>
    IEnumerator FireEffect()
    {
        spriteRenderer.color = new Color(0.990566f, 0.3869292f, 0.2663314f);
        yield return new WaitForSeconds(0.5f);
        Hit(2);
        yield return new WaitForSeconds(0.5f);
        Hit(2);
        spriteRenderer.color = Color.white;
    }

    //LIGHTNING
    public void Lightning(int effectChance, int effectDuration)
    {
        // Uses the same percent roll as Fire. effectDuration is in ms.
        if (Random.Range(0, 1000) > (effectChance * 10))
            return;

        StartCoroutine(LightningEffect(effectDuration));
    }

    IEnumerator LightningEffect(int effectDuration)
    {
        float startTime = Time.time;

        // The loop keeps forcing zero so other effects cannot restart movement; the enemy's normal
        // speed, not a stunned or slowed one, is put back after.
        spriteRenderer.color = new Color(0.3404236f, 0.9622642f, 0.9314442f);

        while (Time.time - startTime < (effectDuration / 1000f))
        {
            speed = 0f;

            yield return null;
        }

        spriteRenderer.color = Color.white;

        speed = speedHolder;
    }
}
