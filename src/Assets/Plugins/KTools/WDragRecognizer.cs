using System;
using System.Collections.Generic;
using UnityEngine;

public class WDragData {
  public class InputData {
    public Vector2 pos;
    public Vector2 startPos;
  }

  public Dictionary<int, InputData> inputDataDic = new Dictionary<int, InputData>();
  public bool inputEnd;
}

public class WDragRecognizer<T> : WRecognizer where T : WDragData, new() {
  private readonly Action<T> _callback;
  private readonly int _fingerCount;
  private T _data;

  private WDragRecognizer(Action<T> callback, int fingerCount) {
    _callback = callback;
    _fingerCount = fingerCount;
  }

  public static WDragRecognizer<T> Register(Action<T> callback, int fingerCount) {
    var recognizer = new WDragRecognizer<T>(callback, fingerCount);
    WInputController.AddRecognizer(recognizer);
    return recognizer;
  }

  internal override void Recognize(List<Vector2> fingers, int downCount) {
    if (downCount == _fingerCount && fingers.Count == _fingerCount) {
      if (_data == null) {
        _data = new T();
        for (int i = 0; i < _fingerCount; i++) {
          _data.inputDataDic[i] = new WDragData.InputData { startPos = fingers[i] };
        }
      }
      for (int i = 0; i < _fingerCount; i++) {
        _data.inputDataDic[i].pos = fingers[i];
      }
      _callback(_data);
    } else if (_data != null) {
      _data.inputEnd = true;
      _callback(_data);
      _data = null;
    }
  }
}
