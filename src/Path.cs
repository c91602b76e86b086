/*
 * Path groups PathPoints under a path number. Each PathPoint keeps a transform, its path number
 * and an id that GameData sorts by, and the id 0 point is where wave timers appear.
 */
using System.Collections.Generic;
using UnityEngine;

public class Path 
{
    public List<PathPoint> points;
    public int path;

    public Path(List<PathPoint> points, int path) 
    {
        this.points = points;
        this.path = path;
    }
}

[System.Serializable]
public class PathPoint : MonoBehaviour 
{
    public Transform Transform;
    public int path;
    public int id;


    public PathPoint(Transform transform, int path, int id) 
    {
        Transform = transform;
        this.path = path;
        this.id = id;
    }

    /// <summary>
    /// Copies the fields, so both objects share the same Transform reference.
    /// </summary>
    public PathPoint(PathPoint obj) 
    {
        Transform = obj.Transform;
        path = obj.path;
        id = obj.id;
    }
}
