/*
 * Spawns wave enemies after per-enemy delays and keeps the shared list of spawned enemies that
 * spells read. Start fills a stat table by enemy type. SpawnEnemiesPerWave starts one delayed
 * coroutine for each enemy in the wave. Each coroutine builds an enemy at the start of its path,
 * copies the wave entry's settings onto its EnemyBehaviour, and takes life, speed, attack and
 * money from the table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class SpawnEnemies : MonoBehaviour
{
    [Serializable]
    public class EnemyPrefab
    {
        public string enemyName;
        public GameObject prefab;
    }
    
    [Serializable]
    public class EnemyData
    {
        public string type;
        public int life;
        public int speed;
        public int attack;
        public int money;

        public EnemyData(string type, int life, int speed, int attack, int money)
        {
            this.type = type;
            this.life = life;
            this.speed = speed;
            this.attack = attack;
            this.money = money;
        }
    }
    

    /// <summary>
    /// Set in Awake. The spell classes reach spawnedEnemies and spawnParent through this instance.
    /// </summary>
    public static SpawnEnemies i;

    public List<EnemyPrefab> enemyPrefabs;
    public Transform spawnParent;
    /// <summary>
    /// Readers such as the spells check entries for null before using them.
    /// </summary>
    public List<GameObject> spawnedEnemies;
    public List<EnemyData> enemyData;

    public void Awake()
    {
        i = this;
    }

    /// <summary>
    /// The inspector value of spawnParent is replaced by the object named "logic". The table
    /// entries are appended, so any inspector entries come first and win a type lookup.
    /// </summary>
    void Start()
    {
        spawnParent = GameObject.Find("logic").transform;
        
        // Arguments are type, life, speed, attack and money, in that order.
        enemyData.Add(new EnemyData("light",25,10,2,10));
        enemyData.Add(new EnemyData("medium",50,7,3,12));
        enemyData.Add(new EnemyData("heavy",100,5,4,15));
        enemyData.Add(new EnemyData("boss",750,5,20,100));
        enemyData.Add(new EnemyData("speed",15,18,1,5));
        
        // The castle is moved under the same parent as the enemies.
        CastleHP.i.transform.SetParent(spawnParent);
        CastleHP.i.SetLocalZPosition();
    }

    public void SpawnEnemiesPerWave(int waveIndex)
    {
        // All coroutines start at once, so each delay counts from this call and not from the
        // previous enemy.
        foreach (Enemy ene in GameData.i.activeLevelsData.waves[waveIndex].enemies)
        {
            StartCoroutine(SpawnEnemiesRoutine(ene.delay, ene));
        }
        // The wave index advances at once, before any enemy of this wave has appeared.
        GameController.i.currentWaveIndex++;
    }

    private IEnumerator SpawnEnemiesRoutine(float delay, Enemy enemy)
    {
        // Delay is in milliseconds, e.g. 1500 waits 1.5 seconds.
        yield return new WaitForSeconds(delay / 1000);

        // The start is the point with id 0 on the path whose name matches. If no path matches,
        // reading points on the null result throws.
        PathPoint firstPoint = GameData.i.paths.FirstOrDefault(x => x.path == enemy.path).points.FirstOrDefault(x => x.id == 0);
        
        // The prefab is chosen by the entry's sprite name, and stats are chosen separately by
        // type.
        GameObject spawned = Instantiate(enemyPrefabs.FirstOrDefault(x => x.enemyName == enemy.sprite).prefab,
            spawnParent,
            false
        );

        spawned.tag = "Enemy";
        
        // Bosses sit exactly on the start point. Others get a random offset of up to 0.2 on x and
        // y, so enemies spawned together don't share one position.
        if (enemy.type == "boss")
        {
            spawned.transform.localPosition = new Vector3(firstPoint.Transform.localPosition.x, firstPoint.Transform.localPosition.y, firstPoint.Transform.localPosition.z);
        }
        else
        {
            spawned.transform.localPosition = new Vector3(firstPoint.Transform.localPosition.x + Random.Range(-0.2f, 0.2f), firstPoint.Transform.localPosition.y + Random.Range(-0.2f, 0.2f), firstPoint.Transform.localPosition.z);
        }

        
        EnemyBehaviour eb = spawned.GetComponent<EnemyBehaviour>();

        eb.type = enemy.type;
        eb.sprite = enemy.sprite;
        eb.delay = enemy.delay;
        eb.doNotDie = enemy.doNotDie;
        eb.path = enemy.path;
        eb.regen = enemy.regen;
        eb.spawn = enemy.spawn;
        // Marks this enemy as spawned from a wave.
        eb.selfSpawned = false;

        // A type with no table entry leaves data null, and the next line throws.
        EnemyData data = enemyData.FirstOrDefault(x => x.type == enemy.type);
        eb.life = data.life;
        eb.speed = data.speed;
        eb.attack = data.attack;
        eb.money = data.money;

        spawnedEnemies.Add(spawned);
        // Every spawn sets the game state to Running.
        GameController.i.gameState = GameController.GameState.Running;
    }



}
