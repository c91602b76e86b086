/*
 * Keeps a single persistent object that loads the level data JSON from Resources in Awake. It also
 * holds the current map name and level id in static fields that outlive scene loads. Static
 * helpers wrap PlayerPrefs keys for each level's unlock flag and star count, and SetNextLevel
 * moves the static level id and name on through `maps`.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerPrefsController : MonoBehaviour
{
    public static PlayerPrefsController i;
    string resourcePath = "LevelsJSON";

    static string MAP = "map";
    static string UNLOCKED = "unlocked";
    static string STARS = "stars";
    public static string mapName;
    public bool loadFromGame;
    public static int levelId;

    public GameData.SerializedLevels serializedLevels;
    public List<Maps> maps;

    private void Awake()
    {
        // A duplicate from a later scene load destroys only this component, not its GameObject, so
        // the first instance and its loaded data remain.
        if (i != null)
        {
            Destroy(this);
            return;
        }
        i = this;
        DontDestroyOnLoad(this);

        var loadedLevels = Resources.Load<TextAsset>(resourcePath);
        serializedLevels = JsonUtility.FromJson<GameData.SerializedLevels>(loadedLevels.text);
    }

    void Start()
    {
        loadFromGame = false;
    }

    [System.Serializable]
    public class Maps
    {
        public string levelName;
        public int levelId;
    }

    public static void SetMapName(string name)
    {
        mapName = name;
    }

    public static void SetLevelId(int id)
    {
        levelId = id;
    }

    public static string GetMapName()
    {
        return mapName;
    }

    public static void SetLevelUnlocked(int levelId, int value)
    {
        // The key is the id followed by "unlocked", so level 3 uses "3unlocked"; the getter
        // returns 0 when it is unset.
        PlayerPrefs.SetInt(levelId + UNLOCKED, value);
    }

    public static int GetLevelUnlocked(int levelId)
    {
        return PlayerPrefs.GetInt(levelId + UNLOCKED, 0);
    }

    public static void SetLevelStars(string levelName, int value)
    {
        // Star keys are built from the level name, not the id.
        PlayerPrefs.SetInt(levelName + STARS, value);
    }

    public static int GetLevelStars(string levelName)
    {
        return PlayerPrefs.GetInt(levelName + STARS, 0);
    }

    public void SetNextLevel()
    {
        var nextLevelId = levelId + 1;
        // Ids run from 1 to `maps.Count`. With 5 maps and `levelId` 5, the next id 6 exceeds 5 and
        // becomes 0 with an empty name.
        if (nextLevelId > maps.Count)
        {
            nextLevelId = 0;
        }
        var levelName = "";
        if (nextLevelId != 0)
        {
            levelName = maps.FirstOrDefault(x => x.levelId == nextLevelId).levelName;
        }
        SetMapName(levelName);
        SetLevelId(nextLevelId);

    }
}
