/*
 * Flies a stone from its catapult toward a target along a parabola, then deals area damage, plays
 * impact sounds and an explosion animation. Until shot is set, Update keeps the stone on the
 * catapult. Once shot, Update times the flight and follows the target, or its last recorded
 * position if the target is gone. It hits when close enough, or otherwise ends the flight after
 * 1.5 seconds and destroys the stone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Stone : MonoBehaviour
{
    public GameObject target;
    public int damage;
    public bool shot;
    public int radius;
    public Transform catapult;
    public Vector3 targetLastPosition;
    public Vector3 targetLastLocalPosition;
    float flightTime;

    public TowerBehaviour parentTower;

    float aimOffset;

    void Start()
    {
        shot = false;
        // The same random offset shifts both x and y of the aim point, within ±0.2.
        aimOffset = UnityEngine.Random.Range(-0.2f, 0.2f);
    }

    bool explosion;
    bool firstTime = true;
    float timeStart;
    void Update()
    {
        if (shot)
        {
            if (firstTime)
            {
                timeStart = Time.time;
                firstTime = false;
            }
            // When the time limit passes, shot is cleared without an explosion, so the next
            // frame's else branch destroys the stone.
            if (Time.time - timeStart > 1.5f)
            {
                shot = false;
                return;
            }
            flightTime += Time.deltaTime;
            // Keeps the parabola parameter flightTime / 1.5 within 0 to 1.
            flightTime %= 1.5f;

            if (target != null)
            {
                // Recorded every frame so the flight can finish toward the last known point if the
                // target disappears.
                targetLastPosition = new Vector3(target.transform.position.x + aimOffset, target.transform.position.y + aimOffset, target.transform.position.z);
                targetLastLocalPosition = new Vector3(target.transform.localPosition.x + aimOffset, target.transform.localPosition.y + aimOffset, target.transform.localPosition.z);
                // The curve parameter is flightTime / 1.5, so 0.75 s of flight gives 0.5.
                transform.position = MathParabola.Parabola(new Vector3(catapult.transform.position.x, catapult.transform.position.y, catapult.transform.position.z), new Vector3(target.transform.position.x +aimOffset, target.transform.position.y + aimOffset, target.transform.position.z), 1.5f, flightTime / 1.5f);
            }
            else
            {
                transform.position = MathParabola.Parabola(new Vector3(catapult.transform.position.x, catapult.transform.position.y, catapult.transform.position.z), new Vector3(targetLastPosition.x, targetLastPosition.y, targetLastPosition.z), 1.5f, flightTime / 1.5f);
            }

            // Only x and y are compared, because the Vector2 conversion drops z.
            if (Vector2.Distance(transform.localPosition, targetLastLocalPosition) < 0.2f)
            {
                // Set before shot is cleared so the else branch doesn't destroy the stone while
                // the explosion plays.
                explosion = true;
                List<EnemyBehaviour> enemies = new List<EnemyBehaviour>();
                // The blast radius is divided by the grid scale, so radius 1 at scale 2 gives 1
                // local unit.
                foreach (GameObject go in SpawnEnemies.i.spawnedEnemies)
                    if (go != null && Vector2.Distance(go.transform.localPosition, transform.localPosition) < radius * 2 /BackgroundResizer.i.grid.transform.localScale.x)
                        enemies.Add(go.GetComponent<EnemyBehaviour>());

                foreach (var enemy in enemies)
                    if (enemy != null)
                        enemy.HitWithoutSound(damage);
                shot = false;
                if (UnityEngine.Random.value < 0.5f)
                {
                    SoundManager.i.PlayOneShot("monster_hurt1");
                }
                else
                {
                    SoundManager.i.PlayOneShot("monster_hurt2");
                }
                SoundManager.i.PlayOneShot("impact_kamen");
                parentTower.stone = null;
                transform.GetChild(0).GetComponent<Animator>().Play("StoneExplosion");
            }
        }else if (!explosion)
        {
            if (catapult == null)
            {
                Destroy(gameObject);
                return;
            }
            transform.position = catapult.transform.position;
            // firstTime is false only after a shot has started, so an unexploded stone that has
            // already flown is removed here.
            if (!firstTime)
                Destroy(gameObject);
        }
    }
}
