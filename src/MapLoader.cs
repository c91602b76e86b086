/*
 * Loads the selected map prefab from Resources when the scene wakes and exposes it through the
 * static i. It also attaches helper components to the bg, castle and road objects, which are found
 * by name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapLoader : MonoBehaviour 
{
    public static MapLoader i;

    [System.Serializable]
    public class Map 
    {
        public string mapName;
        public string path;

        public Map(string mapName) 
        {
            this.mapName = mapName;
        }
    }

    public List<Map> maps;


    public string selectedMapName;
    public GameObject selectedMap;
    public Transform mapParent;
    public void Awake() 
    {
        i = this;
        // timeScale carries over between scene loads, so this reset keeps a restart from staying
        // frozen after pause or the result screen.
        Time.timeScale = 1f;

        selectedMapName = PlayerPrefsController.GetMapName();
        // A null saved name falls back to mapLava2.
        if (selectedMapName == null) 
        {
            selectedMapName = "mapLava2";
        }

        GameObject go = Resources.Load<GameObject>(maps.FirstOrDefault(x => x.mapName == selectedMapName).path);
        selectedMap = Instantiate(go, mapParent);
        // Dropping the clone suffix keeps the name equal to the prefab's, and GameData matches
        // that name against each level's tileMap.
        selectedMap.name = go.name;

        GameObject.Find("bg").AddComponent(typeof(BackgroundResizer));
        GameObject.Find("castle").AddComponent(typeof(CastleHP));
        GameObject.Find("road").AddComponent(typeof(BoxCollider2D));

        selectedMap.SetActive(true);
        go = null;
        Resources.UnloadUnusedAssets();
    }

    private void Start() 
    {
    }
}
