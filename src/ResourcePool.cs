using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of objects made from Resources prefabs, so chips and fiche stacks are reused instead of
/// instantiated mid-animation. Made from the "ResourcePool" prefab by GameManager; pooled objects
/// wait inactive under it.
/// </summary>
public class ResourcePool : MonoBehaviour
{
    private static ResourcePool _instance;

    private readonly Dictionary<string, Stack<GameObject>> _pool = new Dictionary<string, Stack<GameObject>>();
    private readonly Dictionary<GameObject, string> _paths = new Dictionary<GameObject, string>();

    public static ResourcePool Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// An active object of the prefab at path: a pooled one if there is one, else a new copy.
    /// </summary>
    public GameObject Spawn(string path)
    {
        Stack<GameObject> pooled;
        if (_pool.TryGetValue(path, out pooled))
        {
            while (pooled.Count > 0)
            {
                GameObject reused = pooled.Pop();
                // Objects destroyed with a scene while parented elsewhere are skipped.
                if (reused != null)
                {
                    reused.SetActive(true);
                    return reused;
                }
            }
        }

        GameObject prefab = Resources.Load(path) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("[ResourcePool] no prefab at " + path);
            return null;
        }

        GameObject spawned = Instantiate(prefab);
        spawned.name = prefab.name;
        _paths[spawned] = path;
        return spawned;
    }

    /// <summary>
    /// Puts an object back for reuse; one this pool did not make is destroyed.
    /// </summary>
    public void Despawn(GameObject spawned)
    {
        string path;
        if (spawned == null || !_paths.TryGetValue(spawned, out path))
        {
            if (spawned != null)
            {
                Destroy(spawned);
            }
            return;
        }

        spawned.SetActive(false);
        spawned.transform.SetParent(transform, false);

        Stack<GameObject> pooled;
        if (!_pool.TryGetValue(path, out pooled))
        {
            pooled = new Stack<GameObject>();
            _pool[path] = pooled;
        }

        if (!pooled.Contains(spawned))
        {
            pooled.Push(spawned);
        }
    }
}
