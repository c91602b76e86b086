/*
 * Serializable group of enemies paired with an integer delay.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Spawn
{
    public int delay;
    public List<Enemy> enemies;
}
