/*
 * Runs one defence tower. It loads the tower's stats for its type and level from the TowersData
 * tables, then each frame runs a per-type state machine that finds the nearest spawned enemy in
 * range and attacks it. The searching methods move towerState from Searching to Attacking and set
 * target. The Attacking handlers start a coroutine that switches to Reloading at once, and that
 * coroutine sets Searching again after its waits. Projectiles are spawned under
 * SpawnEnemies.i.spawnParent and given damage and target, lightning hits the enemy directly, and
 * MAGIC towers load stats but do nothing each frame. UpdateTower raises the level, reloads stats
 * and restyles fixed child indices, so the order of the tower's children matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DigitalRuby.LightningBolt;
using UnityEngine;

/// <summary>
/// Attached to the tower root. Child indices from GetChild(0) to GetChild(3) are read directly and
/// mean different parts per tower type, so reordering children in the prefab changes which object
/// fires, animates or is restyled.
/// </summary>
public class TowerBehaviour : MonoBehaviour
{
    public enum TowerType
    {
        ARCHER,
        STONE,
        MAGIC,
        ICE,
        LIGHTNING,
        FIRE
    }

    /// <summary>
    /// Attack cycle: Searching scans every frame, Attacking lasts only for the frame that starts
    /// the attack coroutine, and Reloading is idle until that coroutine sets Searching again.
    /// </summary>
    public enum TowerState
    {
        Searching,
        Reloading,
        Attacking
    }

    public TowerType towerType;
    /// <summary>
    /// One-based: every stats lookup reads index level - 1, so level 1 reads the first table entry
    /// and level 0 would index -1.
    /// </summary>
    public int level;
    public int price;
    public int radius;
    public int speed;
    public int damage;
    /// <summary>
    /// Read as milliseconds by the attack coroutines, which divide it by 1000 to get seconds.
    /// </summary>
    public int shotDelay;
    public int shotRadius;
    public int effectDuration;
    public int slowdown;
    public int effectChance;
    public int effectInterval;
    public int effectDamage;
    public Vector3 position;
    public TowerState towerState;
    public GameObject target;
    /// <summary>
    /// The loaded stone waiting on the catapult. StoneSearching creates one when this is null, and
    /// PerformStoneAttack replaces it after each throw.
    /// </summary>
    public GameObject stone;

    /// <summary>
    /// Filled by SetTowerParams for ARCHER towers. Index 0 sets the aim and the arrow origin, and
    /// index 1 gives the second arrow at level 3.
    /// </summary>
    public List<GameObject> archers = new List<GameObject>();

    // Start is called before the first frame update
    private void Start()
    {
        // Every tower begins searching. The stats load that follows reads level, so level must
        // already be set on the component.
        towerState = TowerState.Searching;
        
        SetTowerParams();
    }
    
    /// <summary>
    /// Copies the stats for the current type and level from the TowersData row at level - 1. Each
    /// type copies only the fields it uses, so any field it skips keeps its earlier value, which is
    /// zero if nothing ever set it.
    /// </summary>
    private void SetTowerParams()
    {
        switch (towerType)
        {
            case TowerType.ARCHER:
                price = TowersData.i.towerArchers[level - 1].price;
                radius = TowersData.i.towerArchers[level - 1].radius;
                speed = TowersData.i.towerArchers[level - 1].speed;
                damage = TowersData.i.towerArchers[level - 1].damage;
                shotDelay = TowersData.i.towerArchers[level - 1].shotDelay;

                // Only direct children tagged Archer are collected, in child order, afresh on each
                // upgrade. Later code indexes archers[0] and archers[1], so the tower needs at least
                // two of them.
                archers.Clear();
                // Enumerating a Transform visits every direct child, active or not, so a
                // deactivated archer child is still collected.
                foreach (Transform child in transform)
                {
                    if (child.tag == "Archer")
                    {
                        archers.Add(child.gameObject);
                    }
                }
                break;

            case TowerType.STONE:
                price = TowersData.i.towerStone[level - 1].price;
                radius = TowersData.i.towerStone[level - 1].radius;
                speed = TowersData.i.towerStone[level - 1].speed;
                damage = TowersData.i.towerStone[level - 1].damage;
                shotRadius = TowersData.i.towerStone[level - 1].shotRadius;
                break;

            case TowerType.MAGIC:
                price = TowersData.i.towerMagic[level - 1].price;
                radius = TowersData.i.towerMagic[level - 1].radius;
                speed = TowersData.i.towerMagic[level - 1].speed;
                damage = TowersData.i.towerMagic[level - 1].damage;
                shotDelay = TowersData.i.towerMagic[level - 1].shotDelay;
                break;

            case TowerType.ICE:
                price = TowersData.i.towerIce[level - 1].price;
                radius = TowersData.i.towerIce[level - 1].radius;
                speed = TowersData.i.towerIce[level - 1].speed;
                damage = TowersData.i.towerIce[level - 1].damage;
                shotRadius = TowersData.i.towerIce[level - 1].shotRadius;
                shotDelay = TowersData.i.towerIce[level - 1].shotDelay;
                effectDuration = TowersData.i.towerIce[level - 1].effectDuration;
                slowdown = TowersData.i.towerIce[level - 1].slowdown;
                break;

            case TowerType.LIGHTNING:
                price = TowersData.i.towerLightning[level - 1].price;
                radius = TowersData.i.towerLightning[level - 1].radius;
                speed = TowersData.i.towerLightning[level - 1].speed;
                damage = TowersData.i.towerLightning[level - 1].damage;
                shotDelay = TowersData.i.towerLightning[level - 1].shotDelay;
                effectChance = TowersData.i.towerLightning[level - 1].effectChance;
                effectDuration = TowersData.i.towerLightning[level - 1].effectDuration;
                break;

            case TowerType.FIRE:
                price = TowersData.i.towerFire[level - 1].price;
                radius = TowersData.i.towerFire[level - 1].radius;
                speed = TowersData.i.towerFire[level - 1].speed;
                damage = TowersData.i.towerFire[level - 1].damage;
                shotRadius = TowersData.i.towerFire[level - 1].shotRadius;
                shotDelay = TowersData.i.towerFire[level - 1].shotDelay;
                effectChance = TowersData.i.towerFire[level - 1].effectChance;
                effectDuration = TowersData.i.towerFire[level - 1].effectDuration;
                effectInterval = TowersData.i.towerFire[level - 1].effectInterval;
                effectDamage = TowersData.i.towerFire[level - 1].effectDamage;
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Refreshed before dispatch so the public field matches this frame's transform.
        position = transform.position;
        switch (towerType)
        {
            case TowerType.ARCHER:
                ArcherBehaviour();
                break;

            case TowerType.STONE:
                CatapultBehaviour();
                break;

            // MAGIC has stats but no per-frame behaviour, so its state never leaves Searching.
            case TowerType.MAGIC:
                break;

            case TowerType.ICE:
                IceBehaviour();
                break;

            case TowerType.LIGHTNING:
                LightningBehaviour();
                break;

            case TowerType.FIRE:
                FireBehaviour();
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    #region ARCHER

    /// <summary>
    /// Per-frame dispatcher. Reloading does nothing here because PerformAttack holds the state
    /// until it sets Searching again.
    /// </summary>
    public void ArcherBehaviour()
    {
        switch (towerState)
        {
            case TowerState.Searching:
                Searching();
                break;

            case TowerState.Attacking:
                Attacking();
                break;

            case TowerState.Reloading:
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Picks the nearest enemy in range. Range is radius * 1.7 divided by the grid's x scale,
    /// measured against the distance between local positions: radius 3 with scale 2 gives 2.55.
    /// Destroyed entries compare equal to null under Unity's operator and are skipped.
    /// </summary>
    public void Searching()
    {
        Dictionary<GameObject, float> distances = new Dictionary<GameObject, float>();

        foreach (GameObject enemy in SpawnEnemies.i.spawnedEnemies)
        {
            if (enemy != null)
            {
                float distance = Vector2.Distance(transform.localPosition, enemy.transform.localPosition);
                if (distance < radius * 1.7f /BackgroundResizer.i.grid.transform.localScale.x)
                {
                    // Keys are GameObjects, so an enemy listed twice in spawnedEnemies would make
                    // Add throw.
                    distances.Add(enemy, distance);
                }
            }
        }

        if (distances.Count > 0)
        {
            towerState = TowerState.Attacking;
            // Sorting by distance and taking the first key gives the closest candidate. The
            // dictionary is non-empty here, so FirstOrDefault never falls back to the default
            // pair.
            target = distances.OrderBy(x => x.Value).FirstOrDefault().Key;
        }
        else
        {
            // No enemy in range: both archers return to their resting pose. This branch needs at
            // least two entries in archers.
            archers[0].transform.rotation = Quaternion.identity;
            archers[0].GetComponent<SpriteRenderer>().flipY = false;

            archers[1].transform.rotation = Quaternion.identity;
            archers[1].GetComponent<SpriteRenderer>().flipY = false;
        }
    }
    
    /// <summary>
    /// Entered for only one frame. StartCoroutine runs PerformAttack up to its first yield at once,
    /// and its first statement sets Reloading, so the next Update does not start a second
    /// coroutine.
    /// </summary>
    public void Attacking()
    {
        StartCoroutine(PerformAttack());
    }

    /// <summary>
    /// One archer volley. It picks the up or down animation, aims the archer sprites, waits one
    /// clip length, spawns one or two arrows, waits out the reload and returns to Searching. Each
    /// return path sets Searching before leaving.
    /// </summary>
    private IEnumerator PerformAttack()
    {
        towerState = TowerState.Reloading;
        
        // The target may have been destroyed since the search frame, and Unity's null comparison
        // catches that.
        if (target == null)
        {
            towerState = TowerState.Searching;
            yield break;
        }

        // Compared in world space with the first archer: a target above it plays fireUp on every
        // archer, and any other target plays fireDown.
        if (target.transform.position.y > archers[0].transform.position.y)
        {
            foreach (GameObject archer in archers)
            {
                archer.GetComponent<Animator>().Play("fireUp");
            }
        }
        else
        {
            foreach (GameObject archer in archers)
            {
                archer.GetComponent<Animator>().Play("fireDown");
            }
        }

        if (target == null)
        {
            towerState = TowerState.Searching;
            yield break;
        }

        // Atan2 gives the world-space angle from the first archer to the target in degrees,
        // between -180 and 180. The arrow keeps this unclamped angle because arrowQuaternion is
        // built before the clamping below.
        Vector3 difference = target.transform.position - archers[0].transform.position;
        float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
        Quaternion arrowQuaternion = Quaternion.Euler(0f, 0f, rotationZ);

        // Below -90 the target lies left and down. The sprite is flipped vertically and the angle
        // is held to -225..-135. Atan2 never goes under -180, so only the upper bound acts: -100
        // becomes -135, while -160 is kept.
        if (rotationZ < -90)
        {
            // The clamp sits inside the loop, but after the first pass rotationZ is already in
            // range, so later passes leave it unchanged.
            foreach (GameObject archer in archers)
            {
                archer.GetComponent<SpriteRenderer>().flipY = true;
                if (rotationZ > 90 - 180 - 45)
                {
                    rotationZ = 90 - 180 - 45;
                } else if (rotationZ < -90 - 90 - 45)
                {
                    rotationZ = -90 - 90 - 45;
                }
            }
        } else if (rotationZ > 90)
        {
            // Above 90 the target lies left and up. The sprite is also flipped and the angle is
            // held to 135..225: 100 becomes 135, while 170 is kept because 225 is outside Atan2's
            // range.
            foreach (GameObject archer in archers)
            {
                archer.GetComponent<SpriteRenderer>().flipY = true;
                if (rotationZ > 90 + 90 + 45)
                {
                    rotationZ = 90 + 90 + 45;
                } else if (rotationZ < 90 + 90 - 45)
                {
                    rotationZ = 90 + 90 - 45;
                }
            }
        }
        else
        {
            // From -90 to 90 the target lies to the right. There is no flip, and the angle is held
            // to -45..45, so 60 becomes 45 and -70 becomes -45.
            foreach (GameObject archer in archers)
            {
                archer.GetComponent<SpriteRenderer>().flipY = false;
                if (rotationZ > 90 - (90 - 45))
                {
                    rotationZ = 90 - (90 - 45);
                } else if (rotationZ < -90 + (90 - 45))
                {
                    rotationZ = -90 + (90 - 45);
                }
            }
        }
        
        // Only the first two archers are turned, both to the same clamped angle.
        archers[0].transform.rotation = Quaternion.Euler(0, 0, rotationZ);
        archers[1].transform.rotation = Quaternion.Euler(0, 0, rotationZ);

        // The wait uses the length of the first clip listed in the archer's controller, whichever
        // of fireUp or fireDown was played.
        float animationDuration = archers[0].GetComponent<Animator>().runtimeAnimatorController.animationClips[0].length;
        yield return new WaitForSeconds(animationDuration);

        // Checked again because the target can die during the animation wait.
        if (target == null)
        {
            towerState = TowerState.Searching;
            yield break;
        }
        
        // The arrow is parented under the enemies' spawn parent and starts at the first child of
        // the first archer.
        GameObject arrow = Instantiate(AssetsContainer.i.arrowPrefab, SpawnEnemies.i.spawnParent);
        arrow.transform.position = archers[0].transform.GetChild(0).transform.position;
        SoundManager.i.PlayOneShot("strelec_luk");

        Arrow arrowClass = arrow.GetComponent<Arrow>();
        // Arrow gets the unclamped angle from arrowQuaternion, not the archer's capped rotation.
        arrowClass.rotation = arrowQuaternion;
        arrowClass.target = target;
        arrowClass.damage = damage;
        // Level 3 adds a second arrow from the second archer, with the same angle, target and
        // damage.
        if (level == 3)
        {
            GameObject bowArrow = Instantiate(AssetsContainer.i.arrowPrefab, SpawnEnemies.i.spawnParent);
            bowArrow.transform.position = archers[1].transform.GetChild(0).transform.position;
            SoundManager.i.PlayOneShot("strelec_luk");

            Arrow bowArrowClass = bowArrow.GetComponent<Arrow>();
            bowArrowClass.rotation = arrowQuaternion;
            bowArrowClass.target = target;
            bowArrowClass.damage = damage;
        }

        // Reload is shotDelay in milliseconds, doubled: 500 gives 1 second before the next search.
        yield return new WaitForSeconds(shotDelay / 1000f*2);
        towerState = TowerState.Searching;
    }

    #endregion
    
    #region CATAPULT

    public void CatapultBehaviour()
    {
        switch (towerState)
        {
            case TowerState.Searching:
                StoneSearching();
                break;

            case TowerState.Attacking:
                StoneAttacking();
                break;

            case TowerState.Reloading:
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    
    /// <summary>
    /// Makes sure a stone is loaded, then picks the nearest enemy within radius * 1.5 divided by
    /// the grid's x scale, a shorter reach than the 1.7 factor the other towers use. With nothing
    /// in range it stays in Searching and leaves the catapult alone.
    /// </summary>
    public void StoneSearching()
    {
        
        if (stone == null)
        {
            // The stone is spawned at child 2 of the catapult, which is child 1 of the tower. It
            // gets a Stone component set up with this tower's damage and shot radius.
            stone = Instantiate(AssetsContainer.i.stonePrefab, SpawnEnemies.i.spawnParent);
            stone.transform.position = transform.GetChild(1).GetChild(2).transform.position;
            stone.AddComponent(typeof(Stone));
            Stone stoneClass = stone.GetComponent<Stone>();
            stoneClass.damage = damage;
            stoneClass.catapult = transform.GetChild(1);
            stoneClass.radius = shotRadius;
            stoneClass.parentTower = this;
        }
        
        Dictionary<GameObject, float> distances = new Dictionary<GameObject, float>();

        foreach (GameObject enemy in SpawnEnemies.i.spawnedEnemies)
        {
            if (enemy != null)
            {
                float distance = Vector2.Distance(transform.localPosition, enemy.transform.localPosition);
                if (distance < radius *1.5f/BackgroundResizer.i.grid.transform.localScale.x)
                {
                    distances.Add(enemy, distance);
                }
            }
        }

        if (distances.Count > 0)
        {
            towerState = TowerState.Attacking;
            target = distances.OrderBy(x => x.Value).FirstOrDefault().Key;
        }
    }

    public void StoneAttacking()
    {
        StartCoroutine(PerformStoneAttack());
    }

    /// <summary>
    /// One throw. It gives the loaded stone a snapshot of the target, plays the catapult's Shot
    /// animation, releases the stone after the first clip, loads a new stone after the second clip,
    /// then waits a fixed 2 seconds. shotDelay is not read here, so the cycle length comes from the
    /// two clip lengths plus 2 seconds.
    /// </summary>
    private IEnumerator PerformStoneAttack()
    {
        towerState = TowerState.Reloading;
        if (target == null)
        {
            towerState = TowerState.Searching;
            yield break;
        }
        
        // stone is non-null here because StoneSearching loads one before it can switch to
        // Attacking.
        Stone stoneClass = stone.GetComponent<Stone>();
        // The target's world and local positions are copied at throw time, so the Stone keeps the
        // spot the enemy stood on even if the enemy moves or dies later.
        stoneClass.targetLastPosition = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z);
        stoneClass.targetLastLocalPosition = new Vector3(target.transform.localPosition.x, target.transform.localPosition.y, target.transform.localPosition.z);
        stoneClass.radius = shotRadius;
        stoneClass.target = target;
        stoneClass.parentTower = this;

        Animator stoneAnimator = transform.GetChild(1).GetComponent<Animator>();
        SoundManager.i.PlayOneShot("hod_kamenom");
        stoneAnimator.Play("Shot");

        float animationDuration = stoneAnimator.runtimeAnimatorController.animationClips[0].length;
        // The first clip's length serves as the wind-up, and the stone is flagged as shot only
        // after it has passed.
        yield return new WaitForSeconds(animationDuration);

        // From here the thrown stone is left to its Stone component, and this coroutine no longer
        // touches it.
        stoneClass.shot = true;

        animationDuration = stoneAnimator.runtimeAnimatorController.animationClips[1].length;
        yield return new WaitForSeconds(animationDuration);

        // The thrown stone is dropped from the stone field and a new one is loaded the same way
        // StoneSearching does, so the next attack finds a stone ready.
        stone = null;
        stone = Instantiate(AssetsContainer.i.stonePrefab, SpawnEnemies.i.spawnParent);
        stone.transform.position = transform.GetChild(1).GetChild(2).transform.position;
        stone.AddComponent(typeof(Stone));
        Stone reloadedStoneClass = stone.GetComponent<Stone>();
        reloadedStoneClass.damage = damage;
        reloadedStoneClass.catapult = transform.GetChild(1);
        reloadedStoneClass.radius = shotRadius;
        reloadedStoneClass.parentTower = this;
        yield return new WaitForSeconds(2);
        towerState = TowerState.Searching;
    }

    #endregion
    
    #region ICE

    public void IceBehaviour()
    {
        switch (towerState)
        {
            case TowerState.Searching:
                IceSearching();
                break;

            case TowerState.Attacking:
                IceAttacking();
                break;

            case TowerState.Reloading:
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    
    /// <summary>
    /// Same nearest-in-range search with the 1.7 factor, but unlike the archer there is no idle
    /// pose to restore when nothing is found.
    /// </summary>
    public void IceSearching()
    {
        Dictionary<GameObject, float> distances = new Dictionary<GameObject, float>();

        foreach (GameObject enemy in SpawnEnemies.i.spawnedEnemies)
        {
            if (enemy != null)
            {
                float distance = Vector2.Distance(transform.localPosition, enemy.transform.localPosition);
                if (distance < radius *1.7f/BackgroundResizer.i.grid.transform.localScale.x)
                {
                    distances.Add(enemy, distance);
                }
            }
        }

        if (distances.Count > 0)
        {
            towerState = TowerState.Attacking;
            target = distances.OrderBy(x => x.Value).FirstOrDefault().Key;
        }
    }
    
    public void IceAttacking()
    {
        StartCoroutine(PerformIceAttack());
    }

    /// <summary>
    /// One ice shot. The projectile is spawned at child 0 and given the tower transform, target,
    /// damage and effectDuration, then the tower waits shotDelay / 1000 seconds before searching.
    /// </summary>
    private IEnumerator PerformIceAttack()
    {
        towerState = TowerState.Reloading;
        
        GameObject ice = Instantiate(AssetsContainer.i.icePrefab, SpawnEnemies.i.spawnParent);
        ice.transform.position = transform.GetChild(0).transform.position;
        SoundManager.i.PlayOneShot("strelec_luk");

        Ice iceClass = ice.GetComponent<Ice>();
        // Ice takes the tower's Transform here, whereas Arrow takes a Quaternion.
        iceClass.rotation = transform;
        iceClass.target = target;
        iceClass.damage = damage;
        iceClass.duration = effectDuration;

        // shotDelay 1200 gives a 1.2 second reload. Unlike the archer, this value is not doubled.
        yield return new WaitForSeconds(shotDelay / 1000f);
        towerState = TowerState.Searching;
    }
    
    #endregion
    
    #region FIRE

    public void FireBehaviour()
    {
        switch (towerState)
        {
            case TowerState.Searching:
                FireSearching();
                break;

            case TowerState.Attacking:
                FireAttacking();
                break;

            case TowerState.Reloading:
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    
    /// <summary>
    /// Same nearest-in-range search as the ice tower, with the 1.7 factor.
    /// </summary>
    public void FireSearching()
    {
        Dictionary<GameObject, float> distances = new Dictionary<GameObject, float>();

        foreach (GameObject enemy in SpawnEnemies.i.spawnedEnemies)
        {
            if (enemy != null)
            {
                float distance = Vector2.Distance(transform.localPosition, enemy.transform.localPosition);
                if (distance < radius * 1.7f / BackgroundResizer.i.grid.transform.localScale.x)
                {
                    distances.Add(enemy, distance);
                }
            }
        }

        if (distances.Count > 0)
        {
            towerState = TowerState.Attacking;
            target = distances.OrderBy(x => x.Value).FirstOrDefault().Key;
        }
    }
    
    public void FireAttacking()
    {
        StartCoroutine(PerformFireAttack());
    }

    /// <summary>
    /// One fire bomb from child 0. Of the fire stats loaded by SetTowerParams, it carries only
    /// damage and effectChance.
    /// </summary>
    private IEnumerator PerformFireAttack()
    {
        towerState = TowerState.Reloading;
        
        GameObject fireBomb = Instantiate(AssetsContainer.i.firePrefab, SpawnEnemies.i.spawnParent);
        // Child 0 is the spawn point that SetFireSprites moves together with child 2 on upgrade.
        fireBomb.transform.position = transform.GetChild(0).transform.position;
        SoundManager.i.PlayOneShot("strelec_luk");

        Fire fireBombClass = fireBomb.GetComponent<Fire>();
        fireBombClass.rotation = transform;
        fireBombClass.target = target;
        fireBombClass.damage = damage;
        fireBombClass.effectChance = effectChance;

        yield return new WaitForSeconds(shotDelay / 1000f);
        towerState = TowerState.Searching;
    }
    
    #endregion
    
    #region LIGHTNING

    public void LightningBehaviour()
    {
        switch (towerState)
        {
            case TowerState.Searching:
                LightningSearching();
                break;

            case TowerState.Attacking:
                LightningAttacking();
                break;

            case TowerState.Reloading:
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    
    public void LightningSearching()
    {
        Dictionary<GameObject, float> distances = new Dictionary<GameObject, float>();

        foreach (GameObject enemy in SpawnEnemies.i.spawnedEnemies)
        {
            if (enemy != null)
            {
                float distance = Vector2.Distance(transform.localPosition, enemy.transform.localPosition);
                if (distance < radius *1.7f/BackgroundResizer.i.grid.transform.localScale.x)
                {
                    distances.Add(enemy, distance);
                }
            }
        }

        if (distances.Count > 0)
        {
            towerState = TowerState.Attacking;
            target = distances.OrderBy(x => x.Value).FirstOrDefault().Key;
        }
    }
    
    public void LightningAttacking()
    {
        StartCoroutine(PerformLightningAttack());
    }

    /// <summary>
    /// Lightning hits directly, with no projectile. The bolt is aimed at the target and kept hidden
    /// for 0.3 s, then shown while damage and the lightning effect are applied, kept visible for
    /// 0.5 s and hidden again. The last wait subtracts those 0.8 s so the whole cycle lasts
    /// shotDelay: 2000 ms gives 0.3 + 0.5 + 1.2 = 2.0 s.
    /// </summary>
    private IEnumerator PerformLightningAttack()
    {
        towerState = TowerState.Reloading;
        if (target != null)
        {
            LightningBoltScript lightning = transform.GetChild(0).gameObject.GetComponent<LightningBoltScript>();
            // The bolt script on child 0 is pointed at the enemy, and the LineRenderer on the same
            // child shows or hides it.
            lightning.EndObject = target;

            LineRenderer lightningRenderer = transform.GetChild(0).gameObject.GetComponent<LineRenderer>();
            lightningRenderer.enabled = false;
            
            yield return new WaitForSeconds(0.3f);

            // If the enemy died during the 0.3 s wind-up, the hit is skipped and the renderer
            // stays hidden.
            if (target == null)
            {
                towerState = TowerState.Searching;
                yield break;
            }
        
            lightningRenderer.enabled = true;

            SoundManager.i.PlayOneShot("blesk");

            // Damage and the effect roll are handled by the enemy's EnemyBehaviour, and
            // effectChance and effectDuration are passed through unchanged.
            EnemyBehaviour enemyClass = target.GetComponent<EnemyBehaviour>();
            enemyClass.Hit(damage);
            enemyClass.Lightning(effectChance, effectDuration);
            
            yield return new WaitForSeconds(0.5f);

            lightningRenderer.enabled = false;

            yield return new WaitForSeconds(shotDelay / 1000f - 0.8f);
        }

        // With no target, all waits are skipped and the tower returns to Searching in the same
        // step.
        towerState = TowerState.Searching;
    }
    
    #endregion

    /// <summary>
    /// Raises the level by one, then reloads stats before changing visuals. For archers this
    /// rebuilds the archers list from the children. The new level needs an entry in its TowersData
    /// table.
    /// </summary>
    public void UpdateTower()
    {
        level += 1;
        SetTowerParams();
        SetTowerSprites();
    }

    /// <summary>
    /// Dispatches upgrade visuals. MAGIC has none, and each per-type method acts only on levels 2
    /// and 3.
    /// </summary>
    private void SetTowerSprites()
    {
        switch (towerType)
        {
            case TowerType.ARCHER:
                SetArcherSprites();
                break;

            case TowerType.STONE:
                SetStoneSprites();
                break;

            case TowerType.MAGIC:
                break;

            case TowerType.ICE:
                SetIceSprites();
                break;

            case TowerType.LIGHTNING:
                SetLightningSprites();
                break;

            case TowerType.FIRE:
                SetFireSprites();
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Child 1 is the tower body. Children 2 and 0 are moved to the same local position, so the
    /// origin PerformFireAttack reads from child 0 stays on child 2.
    /// </summary>
    private void SetFireSprites()
    {
        if (level == 2)
        {
            transform.GetChild(1).gameObject.GetComponent<SpriteRenderer>().sprite =
                AssetsContainer.i.towerFirelvl2;
            transform.GetChild(2).localPosition = new Vector3(-0.037f, 1.206f, 0);
            transform.GetChild(0).localPosition = new Vector3(-0.037f, 1.206f, 0);
        } else if (level == 3)
        {
            transform.GetChild(1).gameObject.GetComponent<SpriteRenderer>().sprite =
                AssetsContainer.i.towerFirelvl3;
            transform.GetChild(2).gameObject.GetComponent<SpriteRenderer>().sprite =
                AssetsContainer.i.towerBallFirelvl3;
            transform.GetChild(2).localPosition = new Vector3(-0.037f, 1.125f, 0);
            transform.GetChild(0).localPosition = new Vector3(-0.037f, 1.125f, 0);
        }
    }

    /// <summary>
    /// Child 2 gets the body sprite and children 1 and 3 are moved. Child 0, which carries the bolt
    /// used by PerformLightningAttack, keeps its position.
    /// </summary>
    private void SetLightningSprites()
    {
        if (level == 2)
        {
            transform.GetChild(2).gameObject.GetComponent<SpriteRenderer>().sprite =
                AssetsContainer.i.towerLightninglvl2;
            transform.GetChild(1).localPosition = new Vector3(-0.084f, 0.804f, 0);
            transform.GetChild(3).localPosition = new Vector3(-0.084f, 0.804f, -0.001f);
        } else if (level == 3)
        {
            transform.GetChild(2).gameObject.GetComponent<SpriteRenderer>().sprite =
                AssetsContainer.i.towerLightninglvl3;
            transform.GetChild(3).gameObject.GetComponent<SpriteRenderer>().sprite =
                AssetsContainer.i.towerConeLightninglvl3;
            transform.GetChild(1).localPosition = new Vector3(-0.052f, 0.958f, 0);
            transform.GetChild(3).localPosition = new Vector3(-0.029f, 0.824f, 0);
        }
    }

    /// <summary>
    /// Both levels move children 2 and 0 to the same point and differ only in the body sprite.
    /// Child 0 is where the ice projectile starts.
    /// </summary>
    private void SetIceSprites()
    {
        if (level == 2)
        {
            transform.GetChild(1).gameObject.GetComponent<SpriteRenderer>().sprite =
                AssetsContainer.i.towerIcelvl2;
            transform.GetChild(2).localPosition = new Vector3(-0.072f, 0.835f, 0);
            transform.GetChild(0).localPosition = new Vector3(-0.072f, 0.835f, 0);
        } else if (level == 3)
        {
            transform.GetChild(1).gameObject.GetComponent<SpriteRenderer>().sprite =
                AssetsContainer.i.towerIcelvl3;
            transform.GetChild(2).localPosition = new Vector3(-0.072f, 0.835f, 0);
            transform.GetChild(0).localPosition = new Vector3(-0.072f, 0.835f, 0);
        }
    }

    /// <summary>
    /// Child 0 is the base, and children 0 and 1 of the catapult are restyled. The stone spawn
    /// point, catapult child 2, is not moved.
    /// </summary>
    private void SetStoneSprites()
    {
        if (level == 2)
        {
            transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite =
                AssetsContainer.i.towerStonelvl2;
            transform.GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().sprite =
                AssetsContainer.i.towerUpStonelvl2;
            transform.GetChild(1).GetChild(1).GetComponent<SpriteRenderer>().sprite =
                AssetsContainer.i.towerBottomStonelvl2;
        } else if (level == 3)
        {
            transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite =
                AssetsContainer.i.towerStonelvl3;
            transform.GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().sprite =
                AssetsContainer.i.towerUpStonelvl3;
            transform.GetChild(1).GetChild(1).GetComponent<SpriteRenderer>().sprite =
                AssetsContainer.i.towerBottomStonelvl3;
        }
    }

    /// <summary>
    /// Child 0 is hidden on every upgrade. Level 2 restyles the body and the first archer. Level 3
    /// also moves that archer and activates a second archer at the same height, both running the
    /// level 3 controller.
    /// </summary>
    private void SetArcherSprites()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        if (level == 2)
        {
            transform.GetChild(3).gameObject.GetComponent<SpriteRenderer>().sprite =
                AssetsContainer.i.towerArcherlvl2;
            transform.GetChild(1).GetComponent<Animator>().runtimeAnimatorController =
                AssetsContainer.i.towerArcherControllerlvl2;
            transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = 6;
        } else if (level == 3)
        {
            transform.GetChild(3).gameObject.GetComponent<SpriteRenderer>().sprite =
                AssetsContainer.i.towerArcherlvl3;
            transform.GetChild(1).GetComponent<Animator>().runtimeAnimatorController =
                AssetsContainer.i.towerArcherControllerlvl3;
            transform.GetChild(1).transform.localPosition = new Vector3(-0.148f, 0.682f, 0);
            transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = 6;
            // The archers list was rebuilt before this runs, but that scan includes inactive
            // children, so this archer is already in the list if it is tagged Archer.
            transform.GetChild(2).gameObject.SetActive(true);
            transform.GetChild(2).GetComponent<Animator>().runtimeAnimatorController =
                AssetsContainer.i.towerArcherControllerlvl3;
            transform.GetChild(2).transform.localPosition = new Vector3(0.079f, 0.682f, 0);
            transform.GetChild(2).GetComponent<SpriteRenderer>().sortingOrder = 6;

        }
    }
}
