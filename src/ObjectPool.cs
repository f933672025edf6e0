using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    public static ObjectPool instance;

    // Set by the scene: the prefabs, and how many copies of each to keep.
    public GameObject[] objectPrefabs;
    public int[] amountToBuffer;

    List<GameObject>[] pooledObjects;
    // The prefab each copy was made from; the generators rename what they take.
    Dictionary<GameObject, int> madeFrom = new Dictionary<GameObject, int>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        pooledObjects = new List<GameObject>[objectPrefabs.Length];
        for (int i = 0; i < objectPrefabs.Length; i++)
        {
            pooledObjects[i] = new List<GameObject>();
            for (int n = 0; n < amountToBuffer[i]; n++)
                PoolObject(MakeCopy(i));
        }
    }

    GameObject MakeCopy(int i)
    {
        GameObject copy = Instantiate(objectPrefabs[i]);
        madeFrom[copy] = i;
        return copy;
    }

    /// <summary>
    /// Takes an inactive copy of the named prefab out of the pool and activates it; when none is
    /// left, makes a new one, or returns null when onlyPooled.
    /// </summary>
    public GameObject GetObjectForType(string objectType, bool onlyPooled)
    {
        for (int i = 0; i < objectPrefabs.Length; i++)
        {
            if (objectPrefabs[i].name != objectType)
                continue;
            GameObject obj;
            if (pooledObjects[i].Count > 0)
            {
                obj = pooledObjects[i][0];
                pooledObjects[i].RemoveAt(0);
            }
            else if (onlyPooled)
                return null;
            else
                obj = MakeCopy(i);
            obj.SetActive(true);
            return obj;
        }
        return null;
    }

    public void PoolObject(GameObject obj)
    {
        obj.SetActive(false);
        pooledObjects[madeFrom[obj]].Add(obj);
    }
}
