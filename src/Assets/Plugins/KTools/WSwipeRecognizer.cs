using System;
using System.Collections.Generic;
using UnityEngine;

public class WSwipeData {
  public WInputController.Direction4Enum direction4;
}

public class WSwipeRecognizer<T> : WRecognizer where T : WSwipeData, new() {
  private const float MaxDuration = 0.5f;
  private const float MinDistanceFactor = 0.1f;

  private readonly Action<T> _callback;
  private bool _tracking;
  private bool _blocked;
  private Vector2 _startPos;
  private float _startTime;

  private WSwipeRecognizer(Action<T> callback) {
    _callback = callback;
  }

  public static WSwipeRecognizer<T> Register(Action<T> callback) {
    var recognizer = new WSwipeRecognizer<T>(callback);
    WInputController.AddRecognizer(recognizer);
    return recognizer;
  }

  internal override void Recognize(List<Vector2> fingers, int downCount) {
    if (fingers.Count != 1) {
      // A second finger spoils the swipe until every finger is up.
      _tracking = false;
      _blocked = fingers.Count > 1;
      return;
    }
    if (_blocked) {
      return;
    }
    if (!_tracking) {
      _tracking = true;
      _startPos = fingers[0];
      _startTime = Time.unscaledTime;
    }
    if (downCount == 0) {
      _tracking = false;
      var delta = fingers[0] - _startPos;
      if (Time.unscaledTime - _startTime <= MaxDuration && delta.magnitude >= Screen.width * MinDistanceFactor) {
        var data = new T();
        if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) {
          data.direction4 = delta.x > 0 ? WInputController.Direction4Enum.RIGHT : WInputController.Direction4Enum.LEFT;
        } else {
          data.direction4 = delta.y > 0 ? WInputController.Direction4Enum.UP : WInputController.Direction4Enum.DOWN;
        }
        _callback(data);
      }
    }
  }
}
