using System.Collections.Generic;
using UnityEngine;

public static class KPool {
  private static readonly Dictionary<GameObject, List<GameObject>> _Pools = new Dictionary<GameObject, List<GameObject>>();

  public static GameObject Spawn(GameObject prefab) {
    var go = Take(prefab);
    go.SetActive(true);
    return go;
  }

  public static T Spawn<T>(T prefab) where T : Component {
    return Spawn(prefab.gameObject).GetComponent<T>();
  }

  // With a parent, pos/rot are local to it (callers place the copy relative to themselves).
  public static T Spawn<T>(T prefab, Vector3 pos, Quaternion rot, Transform parent = null) where T : Component {
    var go = Take(prefab.gameObject);
    var t = go.transform;
    if (parent != null) {
      t.SetParent(parent, false);
      t.localPosition = pos;
      t.localRotation = rot;
    } else {
      t.position = pos;
      t.rotation = rot;
    }
    go.SetActive(true);
    return go.GetComponent<T>();
  }

  public static void Despawn(GameObject go) {
    go.SetActive(false);
  }

  public static void Despawn(Component component) {
    Despawn(component.gameObject);
  }

  private static GameObject Take(GameObject prefab) {
    List<GameObject> pool;
    if (!_Pools.TryGetValue(prefab, out pool)) {
      pool = new List<GameObject>();
      _Pools.Add(prefab, pool);
    }
    for (int i = 0; i < pool.Count; i++) {
      if (!pool[i].activeSelf) {
        return pool[i];
      }
    }
    var go = Object.Instantiate(prefab);
    pool.Add(go);
    return go;
  }
}
