/*
 * Homing frost shot. Each frame it turns toward its target and moves 2.5 units per second, and
 * within 0.3 it damages and freezes the enemy, then destroys itself. It also destroys itself once
 * the target is gone.
 */
using UnityEngine;

public class Ice : MonoBehaviour 
{
    public GameObject target;

    public Transform rotation;

    public int damage;
    
    public float duration;

    private void Start() 
    {
        transform.rotation = rotation.rotation;
    }

    private void Update()
    {
        if (target != null)
        {
            Vector3 vectorToTarget = target.transform.position - transform.position;
            float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;

            transform.rotation = Quaternion.Euler(0f, 0f, angle);
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position, 2.5f * Time.deltaTime);
            if (Vector3.Distance(transform.localPosition, target.transform.localPosition) < .3f) 
            {
                EnemyBehaviour eb = target.GetComponent<EnemyBehaviour>();
                eb.Hit(damage);
                eb.Freeze(duration, 70f);
                // Removing the shot right after the hit makes it strike only once.
                Destroy(gameObject);
            }
        }
        else 
        {
            Destroy(gameObject);
        }
    }
}
