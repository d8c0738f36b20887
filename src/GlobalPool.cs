using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of instances per prefab. GetElement hands back a copy whose PoolObject is inactive,
/// activated again (which sends it Init), or a new copy when every copy is in use. A copy goes
/// back to the pool when its PoolObject.IsActive is set to false, and leaves the pool list when
/// it is destroyed.
/// </summary>
public class GlobalPool : MonoBehaviour
{
    private static GlobalPool _instance;

    private Dictionary<GameObject, List<PoolObject>> _pools = new Dictionary<GameObject, List<PoolObject>>();

    /// <summary>
    /// Found in the scene on first use, or created there when there is none.
    /// </summary>
    public static GlobalPool instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GlobalPool>();
                if (_instance == null)
                {
                    _instance = new GameObject("GlobalPool").AddComponent<GlobalPool>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Places the element at pos and rot, as a child of the pool.
    /// </summary>
    public GameObject GetElement(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        return GetElement(prefab, pos, rot, true);
    }

    /// <summary>
    /// Places the element at pos and rot; parentToPool false leaves it at the scene root.
    /// </summary>
    public GameObject GetElement(GameObject prefab, Vector3 pos, Quaternion rot, bool parentToPool)
    {
        PoolObject element = FindInactive(prefab);
        if (element == null)
        {
            element = Create(Instantiate(prefab, pos, rot), prefab, parentToPool);
        }
        else
        {
            SetParent(element, parentToPool);
            element.transform.position = pos;
            element.transform.rotation = rot;
            element.IsActive = true;
        }
        return element.gameObject;
    }

    /// <summary>
    /// Leaves a reused element where it was and a new one where the prefab puts it; the caller
    /// places it. parentToPool false leaves it at the scene root.
    /// </summary>
    public GameObject GetElement(GameObject prefab, bool parentToPool)
    {
        PoolObject element = FindInactive(prefab);
        if (element == null)
        {
            element = Create(Instantiate(prefab), prefab, parentToPool);
        }
        else
        {
            SetParent(element, parentToPool);
            element.IsActive = true;
        }
        return element.gameObject;
    }

    /// <summary>
    /// Adds an existing copy of prefab, such as one placed in the scene, to prefab's pool.
    /// </summary>
    public void AddElementToPoolList(GameObject prefab, PoolObject element)
    {
        List<PoolObject> pool = GetPool(prefab);
        element._poolList = pool;
        if (!pool.Contains(element))
        {
            pool.Add(element);
        }
    }

    private List<PoolObject> GetPool(GameObject prefab)
    {
        List<PoolObject> pool;
        if (!_pools.TryGetValue(prefab, out pool))
        {
            pool = new List<PoolObject>();
            _pools.Add(prefab, pool);
        }
        return pool;
    }

    private PoolObject FindInactive(GameObject prefab)
    {
        foreach (PoolObject element in GetPool(prefab))
        {
            // A copy destroyed this frame is still listed until its OnDestroy runs.
            if (element != null && !element._isActive)
            {
                return element;
            }
        }
        return null;
    }

    /// <summary>
    /// A new copy starts active and gets Init from its own Start, not from the pool.
    /// </summary>
    private PoolObject Create(GameObject copy, GameObject prefab, bool parentToPool)
    {
        PoolObject element = copy.GetComponent<PoolObject>();
        if (element == null)
        {
            element = copy.AddComponent<PoolObject>();
        }
        AddElementToPoolList(prefab, element);
        SetParent(element, parentToPool);
        return element;
    }

    private void SetParent(PoolObject element, bool parentToPool)
    {
        element.transform.parent = parentToPool ? transform : null;
    }
}
