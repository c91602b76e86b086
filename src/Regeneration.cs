/*
 * Serializable holder for two integer settings, delay and perc.
 */
using UnityEngine;

[System.Serializable]
public class Regeneration
{
    public int delay;
    public int perc;
}
