/*
 * Chooses the scene colour for the current theme and uses it to drive fog colour, camera
 * background and bloom tint. Each new colour is sent out through the static ColorChange event. The
 * colour type is a weighted random pick from the theme's list, using running probability totals
 * built in InitProbability. The result is then varied within that type's RGB and HSV ranges. Awake
 * caches the camera effects and subscribes to status, theme and quality events, and Start resets
 * to black with near-zero fog. Static methods go through the single _Instance, so _currCFG must be
 * set by a theme change before GetNewColor runs.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace Weltavex {
    public class RenderManager : MonoBehaviour {
        [Serializable]
        public class ColorDefine {
            public Color limit1;
            public Color limit2;

            public float saturationHigh = 1;
            public float saturationLow = 0.3f;

            public float valueHigh = 1;
            public float valueLow = 0.3f;

            /// <summary>
            /// Relative weight of this colour type in the weighted random pick.
            /// </summary>
            public float probability = 1;
        }

        /// <summary>
        /// Subscribers receive the new colour and a duration, where zero means apply at once.
        /// </summary>
        public static Action<Color, float> ColorChange;
        public static Color CurrColor;

        [Serializable]
        public class RenderCFG {
            public float fogColorScale = 0.75f;
            public float nearestFogEnd = 70;
            public float normalFogEnd = 190;
            public ColorTypeEnum[] colorTypeArr;
            public float normalFogStart;

            public GameManager.ThemeEnum theme;

            /// <summary>
            /// Total of the weights for this theme's colour types.
            /// </summary>
            [NonSerialized]
            public float probabilitySum;

            /// <summary>
            /// Running totals of the weights. With weights 1, 2 and 1 this holds 1, 3 and 4.
            /// </summary>
            [NonSerialized]
            public float[] probabilityArr;
        }

        public enum ColorTypeEnum {
            red,
            orange,
            yellow,
            green,
            cyan,
            blue,
            purple,
            white
        }

        public RenderCFG[] CFGArr;

        [Header("顺序为赤橙黄绿青蓝紫白")]
        public ColorDefine[] colorDefineArr;

        private BlurBehind _blurBehind;
        private FxPro _fxPro;
        /// <summary>
        /// Index of the colour type chosen last. It is shared statically so the next pick can avoid
        /// repeating it.
        /// </summary>
        private static int _ColorSeed;
        private static RenderManager _Instance;
        private bool _blackFlag;
        private Color _color;

        private RenderCFG _currCFG;
        private Tween _fogStartTween;
        private Tween _fogEndTween;

        /// <summary>
        /// The black flag is stored so that the static GetNewColor returns black while the scene is
        /// black.
        /// </summary>
        private void ChangeColor(bool black = false, float duration = 0) {
            if (black) {
                _color = Color.black;
            }
            else {
                GetNewColor(out _color, out _ColorSeed);
            }

            _blackFlag = black;

            ChangeColor(_color, _ColorSeed, duration);
        }

        private void ChangeColor(Color color, int seed, float duration = 0) {
            // Bloom uses a fresh random variant of the stored seed, not the passed colour, and is
            // left unchanged for black.
            if (color != Color.black) {
                _fxPro.BloomParams.BloomTint = GetColorBySeed(_ColorSeed);
                _fxPro.Init(false);
            }

            if (duration > 0) {
                // The tweens have no stored handle, so a later call does not stop them.
                DOTween.To(() => RenderSettings.fogColor, x => RenderSettings.fogColor = x, color * _currCFG.fogColorScale,
                    duration).SetEase(Ease.InSine);
                DOTween.To(() => Camera.main.backgroundColor, x => Camera.main.backgroundColor = x,
                    color * _currCFG.fogColorScale, duration).SetEase(Ease.InSine);
            }
            else {
                // Black is applied unscaled on the immediate path. The scale would leave it black
                // either way.
                if (color == Color.black) {
                    RenderSettings.fogColor = color;
                    Camera.main.backgroundColor = color;
                }
                else {
                    RenderSettings.fogColor = color * _currCFG.fogColorScale;
                    Camera.main.backgroundColor = color * _currCFG.fogColorScale;
                }
            }

            if (ColorChange != null) {
                ColorChange(color, duration);
            }

            CurrColor = color;
        }

        private void ChangeFog(float fogStart, float fogEnd, float duration, Ease ease = Ease.OutQuad) {
            // Kill(false) stops earlier fog tweens without completing them, so two tweens never
            // fight over the same setting.
            _fogStartTween.Kill(false);
            _fogEndTween.Kill(false);

            // SetUpdate(true) runs the tween on unscaled time, so the time scale does not slow the
            // fog change.
            _fogStartTween = DOTween.To(() => RenderSettings.fogStartDistance, x => RenderSettings.fogStartDistance = x,
                fogStart, duration).SetUpdate(true).SetEase(ease);
            _fogEndTween = DOTween.To(() => RenderSettings.fogEndDistance, x => RenderSettings.fogEndDistance = x,
                fogEnd, duration).SetUpdate(true).SetEase(ease);
        }

        private void GameStatusChangeHandler(GameManager.GameStatusEnum status) {
            switch (status) {
                case GameManager.GameStatusEnum.Idle:
                    if (KQuality.Quality == KQuality.QualityEnum.Fine) {
                        _blurBehind.enabled = true;
                    }

                    // Idle opens the fog to the theme's normal range over the game's
                    // startDuration. Ending closes it to 0 to 0.1, which fogs out the scene.
                    ChangeFog(_currCFG.normalFogStart, _currCFG.normalFogEnd, GameManager.Instance.startDuration);
                    break;
                case GameManager.GameStatusEnum.Gaming:
                    _blurBehind.enabled = false;
                    break;
                case GameManager.GameStatusEnum.Ending:
                    ChangeFog(0, 0.1f, GameManager.Instance.endDuration, Ease.InCubic);
                    break;
            }
        }

        /// <summary>
        /// For example, a random blend of the two limits is converted to HSV, keeping the hue.
        /// Saturation and value are then redrawn between each define's bounds and converted back to
        /// RGB.
        /// </summary>
        private Color GetColorBySeed(int seed) {
            ColorDefine define = colorDefineArr[seed];
            var c = Color.Lerp(define.limit1, define.limit2, UnityEngine.Random.Range(0f, 1f));
            var hsv = KUtils.RGBToHSV(c);

            // White keeps the saturation of its blended limits, and only its value is randomised.
            if (seed != (int)ColorTypeEnum.white) {
                hsv.y = Mathf.Lerp(define.saturationHigh, define.saturationLow, UnityEngine.Random.Range(0f, 1f));
            }

            hsv.z = Mathf.Lerp(define.valueHigh, define.valueLow, UnityEngine.Random.Range(0f, 1f));

            c = Color.HSVToRGB(hsv.x, hsv.y, hsv.z);

            return c;
        }

        /// <summary>
        /// Builds running totals for each theme. Weights 1, 2 and 1 give probabilityArr 1, 3, 4 and
        /// probabilitySum 4.
        /// </summary>
        private void InitProbability() {
            for (int i = 0; i < CFGArr.Length; i++) {
                CFGArr[i].probabilitySum = 0;
                CFGArr[i].probabilityArr = new float[CFGArr[i].colorTypeArr.Length];
                for (int j = 0; j < CFGArr[i].colorTypeArr.Length; j++) {
                    var p = colorDefineArr[(int) CFGArr[i].colorTypeArr[j]].probability;
                    CFGArr[i].probabilitySum += p;
                    CFGArr[i].probabilityArr[j] = CFGArr[i].probabilitySum;
                }
            }
        }

        private void QualityChangeHandler(KQuality.QualityEnum quality) {
            if (quality == KQuality.QualityEnum.Fine) {
                _fxPro.enabled = true;
                _blurBehind.enabled = true;
            }
            else {
                _fxPro.enabled = false;
                _blurBehind.enabled = false;
            }
        }

        /// <summary>
        /// Takes the first config whose theme matches; if none matches, _currCFG stays as it was.
        /// The locked branch stays black. The other branch switches to black at once, then tweens
        /// to a new colour over 0.8 seconds.
        /// </summary>
        private void ThemeChangeHandler(GameManager.ThemeEnum theme) {
            for (int i = 0; i < CFGArr.Length; i++) {
                if (CFGArr[i].theme == theme) {
                    _currCFG = CFGArr[i];
                    break;
                }
            }

            if (GameManager.IsThemeLocked(GameManager.ThemeEnum.Null)) {
                ChangeColor(true);
            }
            else {
                ChangeColor(true);
                ChangeColor(false, 0.8f);
            }
        }

        private void Awake() {
            _Instance = this;
            _fxPro = Camera.main.GetComponent<FxPro>();
            _blurBehind = Camera.main.GetComponent<BlurBehind>();

            GameManager.GameStatusChange += GameStatusChangeHandler;
            GameManager.ThemeChange += ThemeChangeHandler;
            KQuality.QualityChangeEvent += QualityChangeHandler;
            InitProbability();
        }

        private void Start() {
            ChangeFog(0f, 0.1f, 0);
            ChangeColor(true);
        }

        private void Update() {
            if (_currCFG != null && GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming) {
                // Overrides the fog end every frame during Gaming. For example, with 190 and 70 at
                // Progress 0.5, the fog end is 130.
                RenderSettings.fogEndDistance = Mathf.Lerp(_currCFG.normalFogEnd, _currCFG.nearestFogEnd,
                    GameManager.Progress);
            }
        }

        /// <summary>
        /// Returns another random variant of the current colour type, not a new type.
        /// </summary>
        public static Color GetNewColor() {
            if (_Instance._blackFlag) {
                return Color.black;
            }

            return _Instance.GetColorBySeed(_ColorSeed);
        }

        public static void GetNewColor(out Color color, out int seed) {
            // In the editor the weights are rebuilt on each call, so changes made in the inspector
            // take effect.
            if (Application.isEditor) {
                _Instance.InitProbability();
            }

            // A theme with a single colour type always gets that type, even if it repeats the last
            // one.
            int i = (int) _Instance._currCFG.colorTypeArr[0];
            if (_Instance._currCFG.colorTypeArr.Length > 1) {
                do {
                    // Picks the first running total at or above p. With totals 1, 3 and 4, a p of
                    // 2.5 picks index 1. Draws repeat until the type differs from _ColorSeed.
                    var p = UnityEngine.Random.Range(0f, _Instance._currCFG.probabilitySum);

                    for (int j = 0; j < _Instance._currCFG.probabilityArr.Length; j++) {
                        if (p <= _Instance._currCFG.probabilityArr[j]) {
                            i = (int) _Instance._currCFG.colorTypeArr[j];
                            break;
                        }
                    }
                } while (i == _ColorSeed);
            }

            seed = i;

            color = _Instance.GetColorBySeed(seed);
        }

        /// <summary>
        /// Picks a new colour type and applies it with a one-second tween.
        /// </summary>
        public static void RechangeColor() {
            var color = Color.clear;
            GetNewColor(out color, out _ColorSeed);

            RechangeColor(color, _ColorSeed);
        }

        /// <summary>
        /// Stores the seed before applying, so the next pick avoids this colour type.
        /// </summary>
        public static void RechangeColor(Color color, int seed) {
            _ColorSeed = seed;
            _Instance.ChangeColor(color, seed, 1);
        }
    }
}
