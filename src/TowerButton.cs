/*
 * Tags a tower slot with an integer id; Unity adds a CircleCollider2D with it.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class TowerButton : MonoBehaviour
{
    public int id;
}
