/*
 * Drives the main menu. Open and Close fade its canvas group and control whether it takes clicks.
 * PostcardBtnRefresh and ZenBtnRefresh sync the side buttons, the piece counter and the book model
 * with PiecesManager and GameManager. The postcard, settings and zen handlers set
 * UIManager.CurrWidget, open the target widget and close this one. Each of them, like Start, acts
 * only while GameManager is Idle, so menu changes can't start during a game. A
 * GameManager.ThemeChange subscription re-runs the postcard refresh whenever the theme changes.
 */
using DG.Tweening;
using I2.Loc;
using KUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Weltavex {
  public class MainWidget : MonoBehaviour {
    public static MainWidget Instance;

    public Transform bookModel;

    public GameObject bookIconBg;

    public GameObject googleIconBg;

    private Image _bookIconImage;

    public ParticleSystem bookParticle;

    private CanvasGroup _cg;

    public Camera uiCamera;

    public float iconBgAlpha = 0.25f;

    public Button settingsBtn;

    public Text pieceCountText;

    public Button startBtn;

    private Animator _startBtnAnim;

    public GameObject zenIconBg;

    public void Close() {
      _cg.DOFade(0, 0.5f);
      _cg.blocksRaycasts = false;
      bookParticle.Stop();
      bookParticle.Clear();
    }

    public void Open() {
      _cg.DOFade(1, 0.5f);
      _cg.blocksRaycasts = true;
      _startBtnAnim.Play("Idle");
      PostcardBtnRefresh();
      ZenBtnRefresh();
    }

    public void PostcardBtnRefresh() {
      // The postcard button appears only when PiecesManager reports a piece for ThemeEnum.Null.
      if (!PiecesManager.HavePiece(GameManager.ThemeEnum.Null)) {
        bookIconBg.SetActive(false);
      } else {
        bookIconBg.SetActive(true);
      }

      // Particle and model size follow UIManager.ObjectOnUIScale, which UIManager.ScalerAdjust
      // derives from the screen aspect ratio.
      bookParticle.transform.localScale = Vector3.one * 0.8f * UIManager.ObjectOnUIScale;
      // The book particles play only while HaveUnreadPiece returns a non-empty result.
      if (!KUtils.IsNullOrEmpty(PiecesManager.HaveUnreadPiece(GameManager.ThemeEnum.Null))) {
        bookParticle.Play();
      } else {
        bookParticle.Stop();
      }

      // With 12 of 30 pieces unlocked this yields "<size=40>12</size>/30", rich text that enlarges
      // the unlocked count.
      pieceCountText.text = "<size=40>" + PiecesManager.UnlockedPieceCount + "</size>/" + PiecesManager.PieceCount;

      // Projects the icon's world position to the screen, then back onto the icon's RectTransform
      // plane, so the 3D book model sits over the 2D icon.
      Vector3 sp = Camera.main.WorldToScreenPoint(_bookIconImage.transform.position);
      Vector3 wp = Vector3.zero;
      RectTransformUtility.ScreenPointToWorldPointInRectangle(_bookIconImage.rectTransform, sp, Camera.main, out wp);
      bookModel.position = wp;
      bookModel.localScale = Vector3.one * 0.8f * UIManager.ObjectOnUIScale;
    }

    public void ZenBtnRefresh() {
      if (GameManager.IsThemeLocked(GameManager.ThemeEnum.Null)) {
        zenIconBg.SetActive(false);
      } else {
        zenIconBg.SetActive(true);
      }
    }

    /// <summary>
    /// Shows achievements once logged in; otherwise this tap starts a login with no callback.
    /// </summary>
    private void GoogleBtnClicked() {
      if (KPlatformNew.LoginFlag) {
        KPlatformNew.ShowAchievements();
      } else {
        KPlatformNew.Login(null);
      }
    }

    private void PostcardBtnClicked() {
      if (GameManager.CurrStatus == GameManager.GameStatusEnum.Idle) {
        UIManager.CurrWidget = UIManager.WidgetEnum.postcard;
        BookWidget.Instance.Open();
        Close();
      }
    }

    private void QuestionnaireClicked() {
    }

    private void SettingsClicked() {
      if (GameManager.CurrStatus == GameManager.GameStatusEnum.Idle) {
        UIManager.CurrWidget = UIManager.WidgetEnum.setting;
        SettingWidget.Instance.Open();
        Close();
      }
    }

    private void StartClicked() {
      // Start also requires the current theme to be unlocked, matching ZenBtnRefresh's visibility
      // rule for the zen icon.
      if (GameManager.CurrStatus == GameManager.GameStatusEnum.Idle && !GameManager.IsThemeLocked(GameManager.ThemeEnum.Null)) {
        _startBtnAnim.Play("Click");
        GameManager.Game(GameManager.GameTypeEnum.Normal);
      }
    }

    private void ThemeChangeHandler(GameManager.ThemeEnum theme) {
      PostcardBtnRefresh();
    }

    private void ZenClicked() {
      if (GameManager.CurrStatus == GameManager.GameStatusEnum.Idle) {
        UIManager.CurrWidget = UIManager.WidgetEnum.zen;
        ZenWidget.Instance.Open();
        Close();
      }
    }

    /// <summary>
    /// Runs in Start, so Instance is null until then; other widgets reach this one through
    /// Instance.
    /// </summary>
    private void Start() {
      Instance = this;
      _startBtnAnim = startBtn.GetComponentInChildren<Animator>();
      _cg = GetComponent<CanvasGroup>();
      GameManager.ThemeChange += ThemeChangeHandler;
      bookIconBg.GetComponentInChildren<Button>().onClick.AddListener(PostcardBtnClicked);
      settingsBtn.onClick.AddListener(SettingsClicked);
      startBtn.onClick.AddListener(StartClicked);
      // The first child of bookIconBg must carry the Image used for positioning the book model.
      _bookIconImage = bookIconBg.transform.GetChild(0).GetComponent<Image>();
      zenIconBg.GetComponentInChildren<Button>().onClick.AddListener(ZenClicked);
      googleIconBg.GetComponentInChildren<Button>().onClick.AddListener(GoogleBtnClicked);
    }
  }
}
