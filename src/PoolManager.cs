using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out inactive copies of bullets, hit effects, coins and explosions, and makes more when a
/// pooler may grow.
/// </summary>
public class PoolManager : MonoBehaviour {
    public static PoolManager current;
    // One per PoolType, in the enum's order.
    public List<Pooler> poolers = new List<Pooler>();
    private Dictionary<PoolType, Pooler> poolerOfType = new Dictionary<PoolType, Pooler>();

    void Awake() {
        current = this;
        var types = (PoolType[])System.Enum.GetValues(typeof(PoolType));
        for (int i = 0; i < types.Length; i++) {
            poolerOfType[types[i]] = poolers[i];
            for (int j = 0; j < poolers[i].pooledAmount; j++) {
                AddCopy(poolers[i]);
            }
        }
    }

    public GameObject GetPooledObject(PoolType type, Vector3 position) {
        Pooler pooler = poolerOfType[type];
        GameObject obj = pooler.pooledObjects.Find(o => !o.activeSelf);
        if (!obj) {
            if (!pooler.willGrow) {
                return null;
            }
            obj = AddCopy(pooler);
        }

        obj.transform.position = position;
        obj.SetActive(true);
        return obj;
    }

    private GameObject AddCopy(Pooler pooler) {
        GameObject obj = Instantiate(pooler.pooledObject);
        obj.SetActive(false);
        pooler.pooledObjects.Add(obj);
        return obj;
    }
}
