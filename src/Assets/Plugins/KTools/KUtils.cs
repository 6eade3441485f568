using UnityEngine;

public static class KUtils {
  public static Vector3 RGBToHSV(Color color) {
    float h, s, v;
    Color.RGBToHSV(color, out h, out s, out v);
    return new Vector3(h, s, v);
  }

  public static float ClampAbs1(float value) {
    return Mathf.Clamp(value, -1f, 1f);
  }

  public static bool IsNullOrEmpty(this string str) {
    return string.IsNullOrEmpty(str);
  }

  public static long ToLong(this string str) {
    return long.Parse(str);
  }
}
