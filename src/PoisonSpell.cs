/*
 * Poison effect that, when CastSpell is called, poisons every non-null enemy within a scaled
 * radius of its local position, then destroys itself after its first animation clip's length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoisonSpell : MonoBehaviour
{
    public Animator animator;
    
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(WaitForAnimationEnd());
    }
    
    IEnumerator WaitForAnimationEnd()
    {
        var length = animator.runtimeAnimatorController.animationClips[0].length;
        yield return new WaitForSeconds(length);
        Destroy(gameObject);
    }
    
    public void CastSpell()
    {
        Vector2 localPoint = new Vector2(transform.localPosition.x, transform.localPosition.y);
        foreach (var enemy in SpawnEnemies.i.spawnedEnemies)
        {
            // Widest of the three spells: 300 over the grid's x scale, e.g. scale 2 gives 150.
            if (enemy != null && Vector2.Distance(new Vector2(enemy.transform.localPosition.x, enemy.transform.localPosition.y), localPoint) < 300 / BackgroundResizer.i.grid.transform.localScale.x)
            {
                // Each enemy in range gets the same Poison call with 5.0.
                enemy.GetComponent<EnemyBehaviour>().Poison(5.0f);
            }
        }
    }
}
