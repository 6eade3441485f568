/*
 * An empty MonoBehaviour with no fields or behaviour of its own.
 */
using DG.Tweening;
using I2.Loc;
using KUI;
using UnityEngine;

namespace Weltavex {
  public class ReviveWidget : MonoBehaviour {
  }
}
