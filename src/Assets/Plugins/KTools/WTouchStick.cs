using System;
using UnityEngine;

public class WTouchStick : MonoBehaviour {
  public enum posTypeEnum {
    Fixed,
    Follow
  }

  public static Action<posTypeEnum, Vector2> StickAction;
}
