using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static class KTransform {
  [Serializable]
  public class SimpleTrans {
    public Vector3 pos;
    public Vector3 rot;
  }

  public static GameObject InstantiateGO(string name, Transform parent) {
    var go = new GameObject(name);
    go.transform.SetParent(parent, false);
    return go;
  }

  public static void DestroyChildren(Transform parent) {
    for (int i = parent.childCount - 1; i >= 0; i--) {
      Object.Destroy(parent.GetChild(i).gameObject);
    }
  }
}
