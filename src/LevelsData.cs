/*
 * Serializable description of one level: map, music, starting money, towers, spells and waves.
 */
using System.Collections.Generic;

[System.Serializable]
public class LevelsData 
{
    public string name;
    public List<string> towers;
    public List<string> spells;
    public string tileMap;
    public string music;
    public int money;
    public List<Wave> waves;
}
