/*
 * Shows a one-time hint overlay that pauses play. Open freezes time and wires the child button to
 * Close, and Close only acts after stayDuration, then restores time and stores a PlayerPrefs flag.
 */
using DG.Tweening;
using KUI;
using UnityEngine;

namespace Weltavex {
  public class HintWidget : MonoBehaviour {
    public static HintWidget Instance;

    private CanvasGroup _cg;

    private float _openTS;

    public float stayDuration = 2f;

    public void Close() {
      // Real time is used because timeScale is 0 while open. With stayDuration 2, a tap 1.5 s
      // after Open is ignored and the listener stays attached.
      if (Time.realtimeSinceStartup - _openTS > stayDuration) {
        _cg.DOFade(0, 0.5f);
        _cg.blocksRaycasts = false;
        Time.timeScale = 1f;
        this.GetComponentInChildren<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
        PlayerPrefs.SetInt("HintShowFlag", 1);
      }
    }

    public void Open() {
      _cg.DOFade(1, 0.5f);
      _cg.blocksRaycasts = true;
      _openTS = Time.realtimeSinceStartup;
      Time.timeScale = 0f;
      this.GetComponentInChildren<UnityEngine.UI.Button>().onClick.AddListener(Close);
    }

    private void Awake() {
      Instance = this;
      _cg = GetComponent<CanvasGroup>();
    }
  }
}
