/*
 * Slow homing fireball that turns to face its target around z, moves 2.5 units per second toward
 * it, and within 0.3 units calls EnemyBehaviour.Fire with its damage and effect chance before
 * destroying itself. It also destroys itself once the target is gone.
 */
using UnityEngine;

public class Fire : MonoBehaviour
{
    public GameObject target;
    public Transform rotation;
    public int damage;
    public int effectChance;

    void Start()
    {
        // rotation must be assigned before Start. Update replaces this heading from its first
        // frame while a target exists.
        transform.rotation = rotation.rotation;
    }

    void Update()
    {
        if (target != null)
        {
            Vector3 direction = target.transform.position - transform.position;
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            // Atan2 turns the direction into an angle around z, so the sprite points at the
            // target.
            transform.rotation = Quaternion.Euler(0f, 0f, angle);

            transform.position = Vector3.MoveTowards(transform.position, target.transform.position, 2.5f * Time.deltaTime);

            if (Vector3.Distance(transform.localPosition, target.transform.localPosition) < 0.3f)
            {
                target.GetComponent<EnemyBehaviour>().Fire(damage, effectChance); 
                Destroy(gameObject);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
