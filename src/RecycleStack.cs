/*
 * RetrieveOrCreate returns the last object recycled, whatever prefab is passed, and instantiates
 * the prefab only when the stack is empty. Clear drops the references without destroying the
 * pooled objects.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pool of deactivated objects.
/// </summary>
public class RecycleStack
{
    Stack<GameObject> pool = new Stack<GameObject>();

    public GameObject RetrieveOrCreate(GameObject prefab)
    {
        if (pool.Count == 0)
            return Object.Instantiate(prefab);
        GameObject obj = pool.Pop();
        obj.SetActive(true);
        return obj;
    }

    public void Recycle(GameObject obj)
    {
        obj.SetActive(false);
        pool.Push(obj);
    }

    public void Clear()
    {
        pool.Clear();
    }
}
