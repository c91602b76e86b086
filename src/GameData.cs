/*
 * Builds the level's paths and tower build spots from the Tiled map that MapLoader created. Awake
 * picks the level data whose tileMap matches the map object's name, so MapLoader's Awake has to
 * run first. Start walks every transform under the map. Poi objects become PathPoints, grouped
 * into Path entries by number. Tower objects get a TowerButton on a nested child plus a hammer
 * marker. The points are sorted by id at the end, so the id 0 point leads each list.
 */
using System.Collections.Generic;
using System.Linq;
using SuperTiled2Unity;
using TMPro;
using UnityEngine;

public class GameData : MonoBehaviour 
{
    /// <summary>
    /// Makes only the first tower found on mapWood1 get the build hint.
    /// </summary>
    private bool firstTime = true;

    public static GameData i;
    
    public LevelsData activeLevelsData;

    public List<Path> paths;

    public List<GameObject> towerButtons;
    public GameObject hammerPrefab;

    public GameObject hintBuild;

    private string resourcePath = "LevelsJSON";

    public void Awake() 
    {
        i = this;
        // FirstOrDefault leaves activeLevelsData null when no level names this map.
        activeLevelsData = PlayerPrefsController.i.serializedLevels.levels.FirstOrDefault(x => x.tileMap == MapLoader.i.selectedMap.name);
    }

    public void Start() 
    {
        // The list is rebuilt here in Start, so other Start methods see it filled only if this one
        // has already run.
        paths = new List<Path>();

        foreach (Transform child in MapLoader.i.selectedMap.transform.GetComponentsInChildren<Transform>()) 
        {
            SuperObject superObject = child.gameObject.GetComponent<SuperObject>();
            if (superObject != null) 
            {
                if (superObject.m_Type == "poi") 
                {
                    SuperCustomProperties superCustomProperties = child.gameObject.GetComponent<SuperCustomProperties>();
                    // The number of properties decides the meaning: none gives path 0 with id 0,
                    // one is read as idx or path by its name, and two are read by position.
                    if (superCustomProperties.m_Properties.Count == 0) 
                    {
                        // Path 0 is added on first use only, and later poi objects reuse that
                        // entry.
                        Path path = new Path(new List<PathPoint>(), 0);

                        if (paths.Any(x => x.path == path.path) == false) 
                        {
                            paths.Add(path);
                        }

                        PathPoint point = new PathPoint(child, 0, 0);
                        // A point whose id already exists in the path is skipped, so the first
                        // object found with a given id is kept.
                        if (paths.FirstOrDefault(x => x.path == 0).points.Any(x => x.id == point.id) == false) 
                        {
                            paths.FirstOrDefault(x => x.path == 0).points.Add(point);
                        }
                    }
                    
                    if (superCustomProperties.m_Properties.Count == 1) 
                    {
                        CustomProperty property = superCustomProperties.m_Properties[0];
                        if (property.m_Name == "idx") 
                        {
                            Path path = new Path(new List<PathPoint>(), 0);

                            if (paths.Any(x => x.path == path.path) == false) 
                            {
                                paths.Add(path);
                            }

                            PathPoint point = new PathPoint(child, 0, property.m_Value.ToInt());
                            if (paths.FirstOrDefault(x => x.path == 0).points.Any(x => x.id == point.id) == false) 
                            {
                                paths.FirstOrDefault(x => x.path == 0).points.Add(point);
                            }
                        }
                        else if (property.m_Name == "path") 
                        {
                            // A path property sets the path number and always gives id 0, which
                            // makes this the start point of that path.
                            Path path = new Path(new List<PathPoint>(), property.m_Value.ToInt());

                            if (paths.Any(x => x.path == path.path) == false) 
                            {
                                paths.Add(path);
                            }

                            PathPoint point = new PathPoint(child, path.path, 0);
                            if (paths.FirstOrDefault(x => x.path == path.path).points.Any(x => x.id == point.id) == false) 
                            {
                                paths.FirstOrDefault(x => x.path == path.path).points.Add(point);
                            }
                        }
                    }
                    
                    if (superCustomProperties.m_Properties.Count == 2) 
                    {
                        // With two properties, the second is taken as the path number and the
                        // first as the id, whatever their names. For example, values [3, 2] put
                        // the point at id 3 on path 2.
                        CustomProperty pathID = superCustomProperties.m_Properties[1];
                        Path path = new Path(new List<PathPoint>(), pathID.m_Value.ToInt());

                        if (paths.Any(x => x.path == path.path) == false) 
                        {
                            paths.Add(path);
                        }

                        CustomProperty id = superCustomProperties.m_Properties[0];
                        PathPoint point = new PathPoint(child, path.path, id.m_Value.ToInt());
                        if (paths.FirstOrDefault(x => x.path == path.path).points.Any(x => x.id == point.id) == false) 
                        {
                            paths.FirstOrDefault(x => x.path == path.path).points.Add(point);
                        }
                    }
                }

                if (superObject.m_Type == "tower") 
                {
                    if (MapLoader.i.selectedMapName == "mapWood1")
                    {
                        if (firstTime)
                        {
                            hintBuild =
                                Instantiate(AssetsContainer.i.hintPrefab, superObject.transform.GetChild(0));
                             // The hint sits at a fixed offset under the tower's first child and
                             // starts hidden.
                             hintBuild.transform.localPosition = new Vector3(0.42f, -0.54f, 0f);
                             hintBuild.SetActive(false);
                             firstTime = false;
                        }
                        
                    }
                    // Follows the first child three levels down, and that object becomes the
                    // clickable build spot.
                    GameObject towerBuildSpot = superObject.gameObject.transform.GetChild(0).GetChild(0).GetChild(0)
                        .gameObject;
                    towerBuildSpot.AddComponent(typeof(TowerButton));
                    towerButtons.Add(towerBuildSpot);
                    Instantiate(hammerPrefab, towerBuildSpot.transform);
                }
            }
        }

        foreach (Path path in paths) 
        {
            // Orders each path by id, e.g. ids 2, 0, 1 become 0, 1, 2.
            path.points = path.points.OrderBy(x => x.id).ToList();
        }
     }

    /// <summary>
    /// Serializable holder of a list of LevelsData entries.
    /// </summary>
    [System.Serializable]
    public class SerializedLevels 
    {
        public List<LevelsData> levels;
    }
}
