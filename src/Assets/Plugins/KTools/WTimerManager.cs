using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class WSimpleBundle {
}

public class WTimerManager : MonoBehaviour {
  public class Timer {
    public float delay;
    public int loopTime;
    public bool unscaled;
    public Object owner;
    public Action<WSimpleBundle> callback;
    public Action<WSimpleBundle> endCallback;
    public WSimpleBundle bundle;
    public float elapsed;
    public bool removed;
  }

  private static WTimerManager _Instance;
  private static readonly Predicate<Timer> _IsRemoved = t => t.removed;
  private readonly List<Timer> _timers = new List<Timer>();

  public static WTimerManager Instance {
    get {
      if (_Instance == null) {
        var go = new GameObject("WTimerManager");
        _Instance = go.AddComponent<WTimerManager>();
      }
      return _Instance;
    }
  }

  #region Public

  // The owner is the script asking: once it is destroyed its timers are dropped.
  public static Timer AddTimer(float delay, Action<WSimpleBundle> callback, Object owner, bool unscaled = false,
    int loopTime = 1, WSimpleBundle bundle = null, Action<WSimpleBundle> endCallback = null) {
    var timer = new Timer {
      delay = delay,
      loopTime = loopTime,
      unscaled = unscaled,
      owner = owner,
      callback = callback,
      endCallback = endCallback,
      bundle = bundle
    };
    Instance._timers.Add(timer);
    return timer;
  }

  public static void RemoveTimer(ref Timer timer) {
    if (timer != null) {
      timer.removed = true;
      timer = null;
    }
  }

  #endregion

  private void Awake() {
    _Instance = this;
  }

  private void Update() {
    // Timers added by callbacks start counting next frame.
    int count = _timers.Count;
    for (int i = 0; i < count; i++) {
      var timer = _timers[i];
      if (timer.owner == null) {
        timer.removed = true;
      }
      if (timer.removed) {
        continue;
      }
      timer.elapsed += timer.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
      while (!timer.removed && timer.elapsed >= timer.delay) {
        timer.elapsed -= timer.delay;
        timer.callback(timer.bundle);
        if (--timer.loopTime <= 0) {
          timer.removed = true;
          if (timer.endCallback != null) {
            timer.endCallback(timer.bundle);
          }
        }
      }
    }
    _timers.RemoveAll(_IsRemoved);
  }
}
