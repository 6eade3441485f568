/*
 * Runs the settings panel: language, input mode, Y inversion and quality toggles, plus about, help
 * and restore buttons. Open copies the current values from LocalizationManager, InputManager and
 * KQuality onto the toggles. It also places each highlight transform ("Fg") under the selected
 * option and colours the labels. Each toggle handler writes its setting back, recolours its group
 * via a *GroupRefresh method and slides the highlight with MoveFg. Label Text components are
 * cached in Start, so Start must run before Open.
 */
using DG.Tweening;
using I2.Loc;
using KUI;
using UnityEngine;
using UnityEngine.UI;

namespace Weltavex {
  public class SettingWidget : MonoBehaviour {
    public static SettingWidget Instance;

    public Transform inputFg;

    public Toggle gyroToggle;

    public float moveDuration;

    public Toggle performanceToggle;

    public Transform qualityFg;

    public Toggle qualityToggle;

    public Toggle touchToggle;

    public float xDistance;

    /// <summary>
    /// Offset for the three language slots: English at -xDistance1, Simplified at 0 and Traditional
    /// at +xDistance1. With the default 157 that is -157, 0 and 157.
    /// </summary>
    public float xDistance1 = 157f;

    public Button aboutButton;

    public Toggle yInverseToggle;

    public Button helpButton;

    public Button restoreButton;

    public GameObject inputGroup;

    public CanvasGroup yInverseCG;

    public Transform languageFg;

    public Toggle englishToggle;

    public Toggle simpleToggle;

    public Toggle traditionalToggle;

    private CanvasGroup _cg;

    private Text _gyroText;

    private Text _performanceText;

    private Text _qualityText;

    private Text _touchText;

    private Text _yInverseText;

    private Text _englishText;

    private Text _simpleText;

    private Text _traditionalText;

    public void Close() {
      _cg.DOFade(0, 0.5f);
      _cg.blocksRaycasts = false;
      AudioManager.PlayWidget();
    }

    public void Open() {
      _cg.DOFade(1, 0.5f);
      _cg.blocksRaycasts = true;

      // In Unity, setting Toggle.isOn raises onValueChanged when the value changes, so this and
      // the isOn writes below can also run the matching handlers.
      yInverseToggle.isOn = InputManager.YInverse;
      RefreshText(_yInverseText, InputManager.YInverse);

      // A language code other than the three cases leaves both the toggles and languageFg
      // unchanged.
      switch (LocalizationManager.CurrentLanguageCode) {
        case GameManager.American_English:
          englishToggle.isOn = true;
          languageFg.localPosition = new Vector2(-xDistance1, 0);
          break;
        case GameManager.Simplified_Chinese:
          simpleToggle.isOn = true;
          languageFg.localPosition = Vector2.zero;
          break;
        case GameManager.Chinese_Traditional:
          traditionalToggle.isOn = true;
          languageFg.localPosition = new Vector2(xDistance1, 0);
          break;
      }
      LanguageGroupRefresh();

      // The Stick input type has no case here, so neither the input toggles nor inputFg move for
      // it.
      switch (InputManager.InputType) {
        case InputManager.inputTypeEnum.Gyro:
          gyroToggle.isOn = true;
          inputFg.localPosition = new Vector2(xDistance, 0);
          break;
        case InputManager.inputTypeEnum.Touch:
          touchToggle.isOn = true;
          inputFg.localPosition = new Vector2(-xDistance, 0);
          break;
      }
      InputGroupRefresh(InputManager.InputType);

      // Any quality other than High is shown on the performance side.
      if (KQuality.Quality == KQuality.QualityEnum.High) {
        qualityToggle.isOn = true;
        qualityFg.localPosition = new Vector2(xDistance, 0);
      } else {
        performanceToggle.isOn = true;
        qualityFg.localPosition = new Vector2(-xDistance, 0);
      }
      QualityGroupRefresh(KQuality.Quality);

      AudioManager.PlayWidget();
    }

    private void AboutClicked() {
      GameManager.Game(GameManager.GameTypeEnum.About);
      Close();
    }

    /// <summary>
    /// Acts only on check == true. When a toggle in a group switches off it reports false, and that
    /// is ignored, so each change is handled once by the newly selected toggle.
    /// </summary>
    private void EnglishChecked(bool check) {
      if (check) {
        LocalizationManager.CurrentLanguageCode = GameManager.American_English;
        LanguageGroupRefresh();
        MoveFg(languageFg, -xDistance1);
      }
    }

    private void GyroChecked(bool check) {
      if (check) {
        InputManager.InputType = InputManager.inputTypeEnum.Gyro;
        InputGroupRefresh(InputManager.InputType);
        MoveFg(inputFg, xDistance);
      }
    }

    private void HelpClicked() {
      Close();
      GameManager.Game(GameManager.GameTypeEnum.TouchGuide);
    }

    /// <summary>
    /// The input group is shown only on devices with a gyroscope. In the editor its active state is
    /// left as it was.
    /// </summary>
    private void InputGroupRefresh(InputManager.inputTypeEnum input) {
      if (!Application.isEditor)
        inputGroup.SetActive(SystemInfo.supportsGyroscope);
      switch (input) {
        case InputManager.inputTypeEnum.Gyro:
          RefreshText(_gyroText, true);
          RefreshText(_touchText, false);
          break;
        // Stick highlights neither label, since this panel has no stick option.
        case InputManager.inputTypeEnum.Stick:
          RefreshText(_gyroText, false);
          RefreshText(_touchText, false);
          break;
        case InputManager.inputTypeEnum.Touch:
          RefreshText(_gyroText, false);
          RefreshText(_touchText, true);
          break;
      }
      // Reads InputManager.InputType directly, not the parameter, so the help button follows the
      // stored input type.
      helpButton.gameObject.SetActive(InputManager.InputType == InputManager.inputTypeEnum.Touch);
    }

    private void LanguageGroupRefresh() {
      switch (LocalizationManager.CurrentLanguageCode) {
        case GameManager.American_English:
          RefreshText(_englishText, true);
          RefreshText(_simpleText, false);
          RefreshText(_traditionalText, false);
          break;
        case GameManager.Simplified_Chinese:
          RefreshText(_englishText, false);
          RefreshText(_simpleText, true);
          RefreshText(_traditionalText, false);
          break;
        case GameManager.Chinese_Traditional:
          RefreshText(_englishText, false);
          RefreshText(_simpleText, false);
          RefreshText(_traditionalText, true);
          break;
      }
    }

    /// <summary>
    /// Makes the highlight's CanvasGroup invisible and fades it back in over moveDuration while the
    /// transform jumps straight to x. The fade hides the jump.
    /// </summary>
    private void MoveFg(Transform fg, float x) {
      RefreshCG(fg.GetComponent<CanvasGroup>(), true);
      fg.DOKill();
      fg.localPosition = new Vector2(x, 0);
      AudioManager.PlayButtonTurn(true);
    }

    private void PerformanceChecked(bool check) {
      if (check) {
        KQuality.Quality = KQuality.QualityEnum.Low;
        QualityGroupRefresh(KQuality.Quality);
        MoveFg(qualityFg, -xDistance);
      }
    }

    private void QualityChecked(bool check) {
      if (check) {
        KQuality.Quality = KQuality.QualityEnum.High;
        QualityGroupRefresh(KQuality.Quality);
        MoveFg(qualityFg, xDistance);
      }
    }

    private void QualityGroupRefresh(KQuality.QualityEnum quality) {
      if (quality == KQuality.QualityEnum.High) {
        RefreshText(_qualityText, true);
        RefreshText(_performanceText, false);
      } else {
        RefreshText(_qualityText, false);
        RefreshText(_performanceText, true);
      }
    }

    /// <summary>
    /// Alpha always resets to 0. It fades back to 1 only when check is true, so an unchecked group
    /// stays hidden.
    /// </summary>
    private void RefreshCG(CanvasGroup cg, bool check) {
      cg.DOKill();
      cg.alpha = 0;
      if (check) {
        cg.DOFade(1, moveDuration);
      }
    }

    /// <summary>
    /// Black marks the selected option and white the unselected ones.
    /// </summary>
    private void RefreshText(Text text, bool check) {
      if (check) {
        text.color = Color.black;
      } else {
        text.color = Color.white;
      }
    }

    /// <summary>
    /// The loading indicator blocks input until RestoreClickedCB closes it.
    /// </summary>
    private void RestoreClicked() {
      IndicatorWidget.Instance.Open();
      KPlatformNew.RestoreProducts(RestoreClickedCB);
    }

    /// <summary>
    /// Only result code 0 unlocks zen. Any other code just dismisses the indicator.
    /// </summary>
    private void RestoreClickedCB(int code, object obj) {
      IndicatorWidget.Instance.Close();
      if (code == 0) {
        GameManager.ZenUnlockFlag = true;
      }
    }

    private void SimpleChecked(bool check) {
      if (check) {
        LocalizationManager.CurrentLanguageCode = GameManager.Simplified_Chinese;
        LanguageGroupRefresh();
        MoveFg(languageFg, 0);
      }
    }

    private void TouchChecked(bool check) {
      if (check) {
        InputManager.InputType = InputManager.inputTypeEnum.Touch;
        InputGroupRefresh(InputManager.InputType);
        MoveFg(inputFg, -xDistance);
      }
    }

    private void TraditionalChecked(bool check) {
      if (check) {
        LocalizationManager.CurrentLanguageCode = GameManager.Chinese_Traditional;
        LanguageGroupRefresh();
        MoveFg(languageFg, xDistance1);
      }
    }

    /// <summary>
    /// A plain on/off toggle, so both values are handled, unlike the grouped option handlers.
    /// </summary>
    private void YInverseChanged(bool check) {
      InputManager.YInverse = check;
      RefreshText(_yInverseText, check);
      AudioManager.PlayButtonTurn(check);
      RefreshCG(yInverseCG, check);
    }

    private void Start() {
      Instance = this;
      _cg = GetComponent<CanvasGroup>();
      gyroToggle.onValueChanged.AddListener(GyroChecked);
      touchToggle.onValueChanged.AddListener(TouchChecked);
      performanceToggle.onValueChanged.AddListener(PerformanceChecked);
      qualityToggle.onValueChanged.AddListener(QualityChecked);
      yInverseToggle.onValueChanged.AddListener(YInverseChanged);
      englishToggle.onValueChanged.AddListener(EnglishChecked);
      simpleToggle.onValueChanged.AddListener(SimpleChecked);
      traditionalToggle.onValueChanged.AddListener(TraditionalChecked);

      _gyroText = gyroToggle.GetComponentInChildren<Text>();
      _touchText = touchToggle.GetComponentInChildren<Text>();
      _performanceText = performanceToggle.GetComponentInChildren<Text>();
      _qualityText = qualityToggle.GetComponentInChildren<Text>();
      _yInverseText = yInverseToggle.GetComponentInChildren<Text>();
      _englishText = englishToggle.GetComponentInChildren<Text>();
      _simpleText = simpleToggle.GetComponentInChildren<Text>();
      _traditionalText = traditionalToggle.GetComponentInChildren<Text>();

      aboutButton.onClick.AddListener(AboutClicked);
      helpButton.onClick.AddListener(HelpClicked);
      restoreButton.onClick.AddListener(RestoreClicked);
      // The restore button starts hidden. Nothing in this class shows it again.
      restoreButton.gameObject.SetActive(false);
    }
  }
}
