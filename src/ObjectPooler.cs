/*
 * Keeps a reusable set of instances of one prefab, created as children of this transform. An
 * instance counts as free while it is not active in the hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour
{
    public int pooledAmount = 20;
    public GameObject pooledObject;
    public bool canGrow;
    private List<GameObject> pooledObjects;

    public void Awake()
    {
        pooledObjects = new List<GameObject>();
        // Fills the pool up front with pooledAmount inactive copies, so later requests avoid
        // instantiating.
        for (int i = 0; i < pooledAmount; i++)
        {
            GameObject newObject = Instantiate(pooledObject, transform);
            newObject.SetActive(false);
            pooledObjects.Add(newObject);
        }
    }
    /// <summary>
    /// Returns the first inactive instance but does not activate it. The caller must call
    /// SetActive(true) to claim it, or the same object comes back on the next call. When none is
    /// free, it adds one instance if canGrow is set and otherwise returns null.
    /// </summary>
    public GameObject GetObject()
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (!pooledObjects[i].activeInHierarchy)
            {
                return pooledObjects[i];
            }
        }
        if (canGrow)
        {
            GameObject newObject = Instantiate(pooledObject, transform);
            newObject.SetActive(false);
            pooledObjects.Add(newObject);
            return newObject;
        }
        return null;
    }
}
