/*
 * Runs the in-game HUD: pause, play and exit buttons tied to GameManager.Pause and its GamePause
 * event, a song banner, and a touch guide in which two finger images demonstrate the controls.
 * While the game is running and ShowTouchGuide is set, Update calls GuideCal when a new obstacle
 * comes within 60 units ahead. GuideMove then moves the fingers, they return to center after
 * _guideDuration, and their heights are fed through InputManager.TouchInputCal into the static
 * GuideInput. Once the score equals the number of guide obstacles, the guide is switched off and
 * GuideEnd fades it out a second later. Start must run before Open or Close, since it caches the
 * canvas groups.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Weltavex
{
  public class GameWidget : MonoBehaviour
  {
    public static GameWidget Instance;

    /// <summary>
    /// Input computed from the finger positions in Update each frame while the guide runs.
    /// </summary>
    public static Vector2 GuideInput;
    public float aidPosFactor;

    public float aidRotFactor;
    public GameObject exitBtn;
    public RectTransform leftFinger;

    public GameObject pauseBtn;
    public GameObject playBtn;
    public float rotRange = 0.6f;
    public float posRange = 0.4f;
    public RectTransform rightFinger;
    public float inputX = 150;
    public float lerpFactor = 0.3f;
    public float tempF = 10;
    public Text hint;
    public CanvasGroup songCG;

    private Transform _collisionTrans;

    private float _leftObjY;
    private float _rightObjY;

    /// <summary>
    /// Time.time when the current guide move began; Update compares the elapsed time with
    /// _guideDuration.
    /// </summary>
    private float _guideTS;
    private float _guideDuration;

    /// <summary>
    /// Half the input area's height, in UI units, set in Open together with _midY.
    /// </summary>
    private float _aidYRange;
    private CanvasGroup _cg;
    private CanvasGroup _leftCG;
    private float _midY;
    private CanvasGroup _rightCG;
    private Vector2 _tempLeft;
    private Vector2 _tempRight;

    private Image _leftLight;
    private Image _rightLight;

    private int _hintIndex;

    private Animator _playBtnAnimator;

    private Vector2 _targetV2;

    public void Close()
    {
      _cg.DOFade(0, 0.5f);
      _cg.blocksRaycasts = false;

      if (GameManager.ShowTouchGuide)
      {
        _leftCG.DOFade(0, 0.5f);
        _rightCG.DOFade(0, 0.5f);

        ChangeHint(string.Empty);
      }
    }

    public void Open()
    {
      _cg.DOFade(1, 0.5f);
      _cg.blocksRaycasts = true;

      hint.text = string.Empty;

      if (GameManager.ShowTouchGuide)
      {
        _leftCG.alpha = 1f;
        _rightCG.alpha = 1f;

        // Screen-space input bounds converted to UI units; the fingers move between _midY -
        // _aidYRange and _midY + _aidYRange.
        _aidYRange = InputManager.YHalf*UIManager.ScreenToUIFactor;
        _midY = InputManager.YMiddle*UIManager.ScreenToUIFactor;

        leftFinger.anchoredPosition = new Vector2(inputX, _midY);
        rightFinger.anchoredPosition = new Vector2(-inputX, _midY);
      }

      playBtn.SetActive(false);
    }

    public void ShowMusic(AudioManager.Music music)
    {
      var image = songCG.GetComponentInChildren<Image>();
      image.transform.localEulerAngles = Vector3.zero;
      image.sprite = music.sprite;
      songCG.GetComponentInChildren<Text>().text = music.name;

      // Kills the previous song's tweens so a new song restarts the banner: fade in over 2 s, fade
      // out from 5 s, and a disc turning 180 degrees every 8 s without end.
      DOTween.Kill(image.transform);
      DOTween.Kill(songCG);

      songCG.alpha = 0;

      songCG.DOFade(1, 2f);
      songCG.DOFade(0, 1f).SetDelay(5);

      image.transform.DOLocalRotate(new Vector3(0, 0, -180), 8f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
    }

    private void ChangeHint(string text)
    {
      // Kills earlier hint tweens, then fades out in 0.3 s, swaps the text and fades back in; the
      // second tween hides the hint again after 3 s.
      DOTween.Kill(hint);
      hint.DOFade(0, 0.3f).OnComplete(delegate
      {
          hint.text = text;
          hint.DOFade(1, 0.3f);
      });
      hint.DOFade(0, 0.3f).SetDelay(3f);
    }

    private void ExitClicked()
    {
      if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming)
      {
        GameManager.Pause = false;
        GameManager.End("Exit");
      }
    }

    private void GamePauseHandler(bool pause)
    {
      exitBtn.SetActive(pause);
      pauseBtn.SetActive(!pause);

      if (pause)
      {
        DOTween.Kill(playBtn.GetComponent<CanvasGroup>());
        playBtn.SetActive(true);
        // SetUpdate(true) runs the fade independent of Time.timeScale.
        playBtn.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetUpdate(true);

        _playBtnAnimator.Play("Idle");
      }
    }

    private void GuideCal()
    {
      _collisionTrans = CollisionSpawner.Instance.currCollision.transform;

      _guideTS = Time.time;

      // The angle difference is folded into -90..90: because % keeps the sign, 135 becomes -45 and
      // -135 becomes 45.
      var angleZ = PlaneController.Instance.transform.eulerAngles.z - CollisionSpawner.Instance.currCollision.transform.eulerAngles.z;
      angleZ %= 180;

      if (angleZ < 0 && Mathf.Abs(angleZ) > 90)
      {
        angleZ += 180;
      }
      else if (angleZ > 0 && Mathf.Abs(angleZ) > 90)
      {
        angleZ -= 180;
      }

      var dist = PlaneController.Instance.transform.position - CollisionSpawner.Instance.currCollision.transform.position;
      // Offset between plane and obstacle along the plane's up axis, negated when vertical input
      // is inverted.
      var axisY = Vector3.Dot(PlaneController.Instance.transform.up, dist);

      if (InputManager.YInverse)
      {
        axisY = -axisY;
      }

      // Rotation wins when the angle over pi outweighs the offset. With angleZ 30 and axisY 5,
      // 30/π ≈ 9.5 > 5, so the fingers move apart, left up and right down. Otherwise both move
      // together: down when axisY is positive, up when it is not.
      if (Mathf.Abs(angleZ / Mathf.PI) > Mathf.Abs(axisY))
      {
        if (angleZ > 0)
        {
          _leftObjY = _midY + _aidYRange;
          _rightObjY = _midY - _aidYRange;
        }
        else
        {
          _leftObjY = _midY - _aidYRange;
          _rightObjY = _midY + _aidYRange;
        }
        _guideDuration = -Mathf.Abs(angleZ) / PlaneController.Instance.rotationSpeed*0.5f;
      }
      else
      {
        if (axisY > 0)
        {
          _leftObjY = _midY - _aidYRange;
          _rightObjY = _midY - _aidYRange;
        }
        else
        {
          _leftObjY = _midY + _aidYRange;
          _rightObjY = _midY + _aidYRange;
        }
        _guideDuration = Mathf.Abs(axisY) / PlaneController.Instance.yMoveSpeed*0.8f;
      }

      // Each guide move also advances the hint text.
      RefreshHint();
    }

    private void GuideEnd(WSimpleBundle bundle)
    {
      _leftCG.DOFade(0, 2f);
      _rightCG.DOFade(0, 2f);

      ChangeHint(ScriptLocalization.Guide.GuideHint);
    }

    private void GuideMove(bool returnFlag)
    {
      var dur = _guideDuration;
      if (returnFlag)
      {
        // The return to center takes 80% of the outward move's time.
        dur *= 0.8f;
      }

      DOTween.Kill(leftFinger);
      // Lights brighten to full while moving and dim to 0.5 when the left finger arrives.
      leftFinger.DOAnchorPosY(_leftObjY, dur).SetEase(Ease.Linear).OnComplete(
                delegate
                {
                  _leftLight.DOFade(0.5f, 0.5f);
                  _rightLight.DOFade(0.5f, 0.5f);
                });
      _leftLight.DOFade(1f, 0.5f);

      DOTween.Kill(rightFinger);
      rightFinger.DOAnchorPosY(_rightObjY, dur).SetEase(Ease.Linear);
      _rightLight.DOFade(1f, 0.5f);
    }

    private void PauseClicked()
    {
      if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming && !GameManager.Pause)
      {
        GameManager.Pause = true;
      }
    }

    private void PlayClicked()
    {
      if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming && GameManager.Pause)
      {
        GameManager.Pause = false;

        _playBtnAnimator.Play("Click");
        // The play button is hidden only after its fade, which also runs independent of
        // Time.timeScale.
        playBtn.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetUpdate(true).OnComplete(delegate { playBtn.SetActive(false); });
      }
    }

    private void RefreshHint()
    {
      switch (_hintIndex)
      {
        case 0:
          ChangeHint(ScriptLocalization.Guide.Up);
          break;
        case 1:
          ChangeHint(ScriptLocalization.Guide.Down);
          break;
        case 2:
          ChangeHint(ScriptLocalization.Guide.Left);
          break;
        case 3:
          ChangeHint(ScriptLocalization.Guide.Right);
          break;
      }
      // The index keeps rising past 3, after which calls leave the hint unchanged.
      _hintIndex++;
    }

    private void Start()
    {
      Instance = this;

      _cg = GetComponent<CanvasGroup>();

      GameManager.GamePause += GamePauseHandler;
      exitBtn.GetComponentInChildren<Button>().onClick.AddListener(ExitClicked);
      pauseBtn.GetComponentInChildren<Button>().onClick.AddListener(PauseClicked);
      playBtn.GetComponent<Button>().onClick.AddListener(PlayClicked);

      _leftCG = leftFinger.GetComponent<CanvasGroup>();
      _rightCG = rightFinger.GetComponent<CanvasGroup>();

      _leftLight = leftFinger.GetComponentInChildren<Image>();
      _rightLight = rightFinger.GetComponentInChildren<Image>();

      _playBtnAnimator = playBtn.GetComponentInChildren<Animator>();
    }

    private void Update()
    {
      if (GameManager.CurrStatus != GameManager.GameStatusEnum.Gaming || !GameManager.ShowTouchGuide || CollisionSpawner.Instance.currCollision == null)
      {
        return;
      }

      if (CollisionSpawner.Instance.currCollision.transform != _collisionTrans)
      {
        // A new obstacle starts a guide move only once it is less than 60 units ahead along z.
        if (CollisionSpawner.Instance.currCollision.transform.position.z - PlaneController.Instance.transform.position.z < 60)
        {
          GuideCal();
          GuideMove(false);
        }
      }
      else
      {
        // After the move's duration the targets return to center and the fingers head back.
        if (Time.time - _guideTS > _guideDuration)
        {
          _leftObjY = _midY;
          _rightObjY = _midY;

          GuideMove(true);
        }
      }

      // Tilt is proportional to height, 20 degrees per _aidYRange, mirrored for the right finger.
      var angleZ = leftFinger.anchoredPosition.y / _aidYRange * 20;
      leftFinger.transform.localEulerAngles = new Vector3(0, 0, angleZ);
      angleZ = rightFinger.anchoredPosition.y / _aidYRange * -20;
      rightFinger.transform.localEulerAngles = new Vector3(0, 0, angleZ);

      // Only y is written; x of _tempLeft and _tempRight is never set here and stays zero.
      _tempLeft.y = leftFinger.anchoredPosition.y * UIManager.UIToScreenFactor;
      _tempRight.y = rightFinger.anchoredPosition.y * UIManager.UIToScreenFactor;

      GuideInput = InputManager.TouchInputCal(_tempLeft,_tempRight);

      // Reaching the guide obstacle count ends the guide; after a 1 s timer, GuideEnd fades the
      // fingers over 2 s and shows the closing hint.
      if (GameManager.Score == CollisionSpawner.Instance.guideCollisionArr.Length)
      {
        GameManager.ShowTouchGuide = false;

        WTimerManager.AddTimer(1f, GuideEnd, this);
      }
    }
  }
}
