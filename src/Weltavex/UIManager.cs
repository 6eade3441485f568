/*
 * Coordinates the UI canvas. It subscribes to game status, quality and colour events to switch
 * widgets, swap shield materials and tint UI elements. ScalerAdjust sets the CanvasScaler match
 * value and the static scale factors that other widgets read, such as MainWidget's book model
 * scale. Returning from postcard, settings or zen screens resets CurrWidget to main and reopens
 * MainWidget. Swipes change theme only on the main widget. A full-screen black cover starts opaque
 * in Awake and is faded out by the static Open.
 */
using DG.Tweening;
using KUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Weltavex {
  public class UIManager : MonoBehaviour {
    public enum WidgetEnum {
      main,
      setting,
      postcard,
      game,
      zen
    }

    public static WidgetEnum CurrWidget;
    public static UIManager Instance;
    public static float ScreenToUIFactor;
    public static float UIToScreenFactor;
    public static float ObjectOnUIScale;
    public static Canvas Canvas;
    public static CanvasScaler Scaler;

    public Material blurMaterial;

    public Button changeColorBtn;

    public Text debugText;

    public float uiMatVFactor = 0.6f;

    public float uiMatSFactor = 0.5f;

    public Image[] shieldArr;

    public Color shieldColor;

    public Material uiMaterial;

    public Text voyageText;

    public float test;

    public CanvasGroup blackCG;

    public void PostcardShieldClicked() {
      CurrWidget = WidgetEnum.main;
      BookWidget.Instance.Close();
      MainWidget.Instance.Open();

      // After returning from postcards a pending theme unlock is applied, as it is when the game
      // goes back to Idle.
      NewUnlockedThemeCheck();
    }

    public void SettingsCGHide() {
      CurrWidget = WidgetEnum.main;
      SettingWidget.Instance.Close();
      MainWidget.Instance.Open();
      MainWidget.Instance.ZenBtnRefresh();
    }

    public void ZenShieldClicked() {
      CurrWidget = WidgetEnum.main;
      ZenWidget.Instance.Close();
      MainWidget.Instance.Open();
      MainWidget.Instance.ZenBtnRefresh();
    }

    /// <summary>
    /// The voyage text takes the colour at 60% alpha. The material tint scales saturation by
    /// uiMatSFactor and value by uiMatVFactor. Pure red with the defaults 0.5 and 0.6 becomes RGB
    /// (0.6, 0.3, 0.3).
    /// </summary>
    private void ColorChangeHandler(Color color, float duration) {
      Color color1 = color;
      color1.a *= 0.6f;
      voyageText.DOColor(color1, duration);

      // The result is read as hue, saturation and value, the order the HSVToRGB call below
      // expects.
      Vector3 hsv = KUtils.RGBToHSV(color);
      hsv.z *= uiMatVFactor;
      hsv.y *= uiMatSFactor;
      color = Color.HSVToRGB(hsv.x, hsv.y, hsv.z);
      uiMaterial.DOColor(color, "_TintColor", duration);
    }

    private void GameStatusChangeHandler(GameManager.GameStatusEnum status) {
      switch (status) {
        case GameManager.GameStatusEnum.Idle:
          MainWidget.Instance.Open();
          CurrWidget = WidgetEnum.main;
          NewUnlockedThemeCheck();
          break;
        // Ending only hides the game widget. The main menu returns when the status later changes
        // to Idle.
        case GameManager.GameStatusEnum.Ending:
          GameWidget.Instance.Close();
          break;
        case GameManager.GameStatusEnum.Gaming:
          MainWidget.Instance.Close();
          GameWidget.Instance.Open();
          CurrWidget = WidgetEnum.game;
          break;
      }
    }

    private void NewUnlockedThemeCB(WSimpleBundle bundle) {
      GameManager.ChangeToLastTheme();
      GameManager.NewThemeUnlockFlag = false;
    }

    /// <summary>
    /// The theme switch is delayed by a 1 s timer. SwipeCallback ignores swipes while
    /// NewThemeUnlockFlag is still set.
    /// </summary>
    private void NewUnlockedThemeCheck() {
      if (GameManager.NewThemeUnlockFlag) {
        WTimerManager.AddTimer(1f, NewUnlockedThemeCB, this);
      }
    }

    /// <summary>
    /// High quality gives the shields the blur material with a black tint. Otherwise the default
    /// material (null) and shieldColor are used.
    /// </summary>
    private void QualityChangeHandler(KQuality.QualityEnum quality) {
      if (quality == KQuality.QualityEnum.High) {
        for (int i = 0; i < shieldArr.Length; i++) {
          shieldArr[i].material = blurMaterial;
          shieldArr[i].color = Color.black;
        }
      } else {
        for (int i = 0; i < shieldArr.Length; i++) {
          shieldArr[i].material = null;
          shieldArr[i].color = shieldColor;
        }
      }
    }

    /// <summary>
    /// ratio is height over width, with 0.563 near 16:9. At 1920x1080 (0.5625) the match is about
    /// 0.5. A wider 2340x1080 (0.4615) gives factor 1.61, which Lerp clamps, so the match is 1
    /// (height). A 4:3 screen (0.75) gives factor 1 and match 0 (width).
    /// </summary>
    private void ScalerAdjust() {
      float ratio = (float)Screen.height / Screen.width;
      if (ratio < 0.563f) {
        float factor = (0.563f - ratio) / 0.063f;
        Scaler.matchWidthOrHeight = Mathf.Lerp(0.5f, 1f, factor);
      } else {
        float factor = (ratio - 0.563f) / 0.187f;
        Scaler.matchWidthOrHeight = Mathf.Lerp(0.5f, 0f, factor);
      }
      UIToScreenFactor = Canvas.scaleFactor;
      ScreenToUIFactor = 1 / Canvas.scaleFactor;

      // At 1920x1080 this is log10(17.78) - 0.0005, about 1.25. At 1024x768 it is log10(13.33) -
      // 0.187, about 0.94, so objects shrink as the aspect ratio moves from 16:9.
      ObjectOnUIScale = Mathf.Log(10f * Screen.width / Screen.height, 10) - Mathf.Abs(ratio - 0.563f);
    }

    private void SwipeCallback(WSwipeData data) {
      if (CurrWidget == WidgetEnum.main && !GameManager.NewThemeUnlockFlag) {
        // A left swipe moves to the next theme and a right swipe to the previous one.
        if (data.direction4 == WInputController.Direction4Enum.LEFT) {
          GameManager.NextTheme();
        } else if (data.direction4 == WInputController.Direction4Enum.RIGHT) {
          GameManager.PrevTheme();
        }
      }
    }

    #region Unity Message

    /// <summary>
    /// Events are subscribed and Canvas and Scaler cached in Awake, before Start methods such as
    /// this class's own ScalerAdjust use them.
    /// </summary>
    private void Awake() {
      Instance = this;
      GameManager.GameStatusChange += GameStatusChangeHandler;
      KQuality.QualityChangeEvent += QualityChangeHandler;
      RenderManager.ColorChange += ColorChangeHandler;
      Canvas = GetComponent<Canvas>();
      Scaler = GetComponent<CanvasScaler>();
      blackCG.alpha = 1;
    }

    private void Start() {
      changeColorBtn.onClick.AddListener(RenderManager.RechangeColor);
      if (GameManager.Instance.changeColor) {
        changeColorBtn.gameObject.SetActive(true);
        // An alpha of 0.01 keeps the button nearly invisible while it still receives clicks.
        changeColorBtn.GetComponent<Image>().color = new Color(0, 0, 0, 0.01f);
      }

      WSwipeRecognizer<WSwipeData>.Register(SwipeCallback);
      ScalerAdjust();
      // Unity runs every Awake before any Start for objects loaded with the scene, so
      // HintWidget.Instance is set by now. HintWidget.Close writes the flag, so the hint shows
      // only until it is dismissed.
      if (PlayerPrefs.GetInt("HintShowFlag", 0) == 0) {
        HintWidget.Instance.Open();
      }
    }

    private void Update() {
      if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming
          || GameManager.CurrStatus == GameManager.GameStatusEnum.Ending) {
        // During a run the per-run distance is shown, otherwise the total. One decimal is kept, so
        // 12.34 shows as "12.3KM".
        voyageText.text = GameManager.SingleVoyage.ToString("F1") + "KM";
      } else {
        voyageText.text = GameManager.Voyage.ToString("F1") + "KM";
      }

      // In the editor the scaler is recomputed every frame, so resizing the game view takes effect
      // at once.
      if (Application.isEditor) ScalerAdjust();
    }

    #endregion
  
    /// <summary>
    /// Reveals the scene by fading the black cover, made opaque in Awake, to clear over 1 s after a
    /// 0.5 s delay.
    /// </summary>
    public static void Open() {
      Instance.blackCG.DOFade(0, 1).SetDelay(0.5f);
    }
  }
}
