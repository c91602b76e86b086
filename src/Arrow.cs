/*
 * Homing projectile that flies toward its target at 10 units per second, calls Hit with its damage
 * when close, and destroys itself on impact or once the target is gone.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    public GameObject target;
    public Quaternion rotation;
    public int damage;

    void Start()
    {
        transform.rotation = rotation;
    }

    void Update()
    {
        if (target != null)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position, 10 * Time.deltaTime);

            // The hit check uses local positions, while the movement above uses world positions.
            if (Vector3.Distance(transform.localPosition, target.transform.localPosition) < 0.3f)
            {
                target.GetComponent<EnemyBehaviour>().Hit(damage);
                Destroy(gameObject);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
