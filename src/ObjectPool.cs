/*
 * Reuse cycle: PoolObject deactivates an object and files it under its name, and GetObjectForType
 * hands back the most recently pooled object of that name, reactivated, or else clones the first
 * prefab with that name. The delayed PoolObject runs as a coroutine on this component, so it only
 * finishes while this component stays active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive objects for reuse, grouped by type: the prefab's name, which clones also take.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null before this component awakes, and a later pool's Awake replaces
    /// it.
    /// </summary>
    public static ObjectPool instance;
    public GameObject[] objectPrefabs;
    private Dictionary<string, List<GameObject>> pooledObjects = new Dictionary<string, List<GameObject>>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Returns a pooled object of this type, activated, or unless onlyPooled a new one; else null.
    /// </summary>
    public GameObject GetObjectForType(string objectType, bool onlyPooled)
    {
        List<GameObject> pooled;
        if (pooledObjects.TryGetValue(objectType, out pooled) && pooled.Count > 0)
        {
            // Taking from the end makes reuse last-in-first-out and keeps RemoveAt cheap.
            GameObject obj = pooled[pooled.Count - 1];
            pooled.RemoveAt(pooled.Count - 1);
            obj.SetActive(true);
            return obj;
        }
        if (onlyPooled)
        {
            return null;
        }
        for (int i = 0; i < objectPrefabs.Length; i++)
        {
            if (objectPrefabs[i].name == objectType)
            {
                GameObject obj = Instantiate(objectPrefabs[i]);
                // Unity names clones "X(Clone)", so renaming lets PoolObject file this clone under
                // the prefab's name.
                obj.name = objectType;
                return obj;
            }
        }
        return null;
    }

    public void PoolObject(GameObject obj)
    {
        obj.SetActive(false);
        List<GameObject> pooled;
        if (!pooledObjects.TryGetValue(obj.name, out pooled))
        {
            pooled = new List<GameObject>();
            pooledObjects[obj.name] = pooled;
        }
        pooled.Add(obj);
    }

    public void PoolObject(GameObject obj, float delay)
    {
        StartCoroutine(PoolAfter(obj, delay));
    }

    IEnumerator PoolAfter(GameObject obj, float delay)
    {
        // WaitForSeconds counts scaled time, so a time scale of zero holds the object out of the
        // pool.
        yield return new WaitForSeconds(delay);
        PoolObject(obj);
    }
}
