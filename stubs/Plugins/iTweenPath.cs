// Replacement for the iTween plugin's iTweenPath: a named list of nodes, found by its name.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();
    static List<iTweenPath> paths = new List<iTweenPath>();

    void Awake()
    {
        paths.RemoveAll(p => p == null);
        paths.Add(this);
    }

    public static Vector3[] GetPath(string requestedName)
    {
        foreach (iTweenPath p in paths)
            if (p != null && p.pathName.ToLower() == requestedName.ToLower()) return p.nodes.ToArray();
        Debug.Log("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
        return null;
    }
}
