/*
 * Fire effect that deals 25 damage to every enemy within a radius of its own local position, then
 * destroys itself once its first animation clip has played. Start begins the timed self-destruct.
 * CastSpell is called from outside, by SpellsTrigger on the parent object, and reads the shared
 * enemy list on SpawnEnemies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class FireSpell : MonoBehaviour
{
    public Animator animator;
    
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(WaitForAnimationEnd());
    }

    IEnumerator WaitForAnimationEnd()
    {
        // Only clip 0 of the controller is used, so the object lives exactly that clip's length,
        // whatever other clips exist.
        var length = animator.runtimeAnimatorController.animationClips[0].length;
        yield return new WaitForSeconds(length);
        Destroy(gameObject);
    }

    public void CastSpell()
    {
        bool once = true;
        Vector2 localPoint = new Vector2(transform.localPosition.x, transform.localPosition.y);
        foreach (var enemy in SpawnEnemies.i.spawnedEnemies)
        {
            // Radius is 120 divided by the grid's x scale, e.g. scale 2 gives 60 local units; null
            // entries in the shared list are skipped.
            if (enemy != null && Vector2.Distance(new Vector2(enemy.transform.localPosition.x, enemy.transform.localPosition.y), localPoint) < 120 / BackgroundResizer.i.grid.transform.localScale.x)
            {
                enemy.GetComponent<EnemyBehaviour>().HitWithoutSound(25);
                // The hurt sound plays at most once per cast, chosen at random from two clips,
                // however many enemies are hit.
                if (once)
                {
                    once = false;
                    if (Random.value < 0.5)
                    {
                        SoundManager.i.PlayOneShot("monster_hurt1");
                    }
                    else
                    {
                        SoundManager.i.PlayOneShot("monster_hurt2");
                    }
                }
            }
        }
    }
}
