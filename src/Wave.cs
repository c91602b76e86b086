/*
 * Serializable, so each wave's path, delay and enemies show in the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Wave
{
    public int path;

    public float delay;

    public List<Enemy> enemies;
}
