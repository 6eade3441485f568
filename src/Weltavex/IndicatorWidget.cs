/*
 * Shows a blocking loading overlay. Open fades the widget in, stops clicks from passing through
 * and pulses loadingCG through a repeating fade-in, fade-out and pause sequence. Close fades the
 * overlay out and lets input through again.
 */
using DG.Tweening;
using KUI;
using UnityEngine;

namespace Weltavex {
  public class IndicatorWidget : MonoBehaviour {
    public static IndicatorWidget Instance;

    public CanvasGroup loadingCG;

    public Ease fadeInEase;

    public Ease fadeOutEase;

    public float fadeInDuration = 1f;

    public float fadeOutDuration = 1f;

    public float hideDuration = 1f;

    private CanvasGroup _cg;

    private Sequence _seq;

    public void Close() {
      _cg.DOFade(0, 0.5f);
      _cg.blocksRaycasts = false;
    }

    public void Open() {
      _cg.DOFade(1, 0.5f);
      _cg.blocksRaycasts = true;

      if (_seq == null) {
        _seq = DOTween.Sequence();
      }

      // Running tweens on loadingCG are killed first, so they don't compete with the sequence for
      // its alpha.
      loadingCG.DOKill();
      _seq.Append(loadingCG.DOFade(1, fadeInDuration).SetEase(fadeInEase));
      _seq.Append(loadingCG.DOFade(0, fadeOutDuration).SetEase(fadeOutEase));
      _seq.AppendInterval(hideDuration);
      // A loop count of -1 makes DOTween repeat the pulse indefinitely.
      _seq.SetLoops(-1).Play();
    }

    private void Start() {
      Instance = this;
      _cg = GetComponent<CanvasGroup>();
    }
  }
}
