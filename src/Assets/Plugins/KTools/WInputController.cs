using System.Collections.Generic;
using UnityEngine;

public abstract class WRecognizer {
  // fingers: every touch reported this frame (lifting ones included, last); downCount: those still down.
  internal abstract void Recognize(List<Vector2> fingers, int downCount);
}

public class WInputController : MonoBehaviour {
  public enum Direction4Enum {
    UP,
    DOWN,
    LEFT,
    RIGHT
  }

  public static WInputController Instance;

  private static readonly List<WRecognizer> _Recognizers = new List<WRecognizer>();
  private readonly List<Vector2> _fingers = new List<Vector2>();

  internal static void AddRecognizer(WRecognizer recognizer) {
    _Recognizers.Add(recognizer);
  }

  public static void RemoveRecognizer(WRecognizer recognizer) {
    _Recognizers.Remove(recognizer);
  }

  private void Awake() {
    Instance = this;
  }

  private void Update() {
    _fingers.Clear();
    int downCount = 0;
    if (Input.touchCount > 0) {
      for (int i = 0; i < Input.touchCount; i++) {
        var touch = Input.GetTouch(i);
        if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) {
          _fingers.Insert(downCount++, touch.position);
        } else {
          _fingers.Add(touch.position);
        }
      }
    } else if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0)) {
      _fingers.Add(Input.mousePosition);
      downCount = 1;
    } else if (Input.GetMouseButtonUp(0)) {
      _fingers.Add(Input.mousePosition);
    }
    for (int i = _Recognizers.Count - 1; i >= 0; i--) {
      _Recognizers[i].Recognize(_fingers, downCount);
    }
  }
}
