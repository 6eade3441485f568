/*
 * Displays a book of story pieces grouped by theme, with one bookmark per theme, a row of page
 * dots and swipe paging. Open picks the theme: one with an unread piece first, otherwise the
 * current game theme. It also resets the daily video counter when the stored date is not today,
 * sets fonts for the language and calls ChangeTheme. ChangeTheme runs DataRefresh to pick the page
 * and BookmarkRefresh to wire the tabs, then calls ShowBook directly or after HideBook's fade.
 * ShowBook's fade-in ends in BookRefresh, which lights the current dot and swaps the text through
 * BookTextRefresh. Start must have run first, since it caches _cg and builds the dots.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using GDEDataManager = GameDataEditor.GDEDataManager;
using I2.Loc;

namespace Weltavex
{
  public class BookWidget : MonoBehaviour
  {
    /// <summary>
    /// Set in Start, so it is null until the component has started.
    /// </summary>
    public static BookWidget Instance;
    
    public CanvasGroup bookCG;
    public List<CanvasGroup> bookmarkList;
    public Text content1Text;
    public Text content2Text;
    public Text summaryText;
    public Button videoButton;

    public Image border1;
    public Image border2;
    public int maxVideoTime = 2;
    public float pointInterval = 27;
    public float pointY = -229;
    public float leftPointStart = -307;
    public float rightPointStart = 62;

    public Sprite manCorner;
    public Sprite womanCorner;
    public Sprite thirdBorder;
    public Sprite point;
    public Sprite pointDark;
    public Sprite pointLight;

    public CanvasGroup textCG;
    public Transform bookBG;
    public GameObject guideBtn;

    private CanvasGroup _cg;

    /// <summary>
    /// Index into _currPieceList of the page shown; PageTurn only moves it within 0..Count-1.
    /// </summary>
    private int _currPieceIndex;
    private List<string> _currPieceList;

    private List<Image> _pointList = new List<Image>();
    /// <summary>
    /// Dot lit on the previous refresh; ChangeTheme sets it to -1 so the next BookRefresh skips the
    /// text fade-out and resets no old dot.
    /// </summary>
    private int _lastPieceIndex;
    /// <summary>
    /// Bookmark index of the theme last shown; Open sets -1 so the first ChangeTheme shows the book
    /// without a hide animation and re-enables no previous tab.
    /// </summary>
    private int _lastThemeIndex;
    /// <summary>
    /// Videos counted today, saved under PieceVideoTime and reset in Open when the date in
    /// PieceVideoTrick is not today.
    /// </summary>
    private int _lastVideoTime;

    private UnityRandom _random = new UnityRandom();

    private WSwipeRecognizer<WSwipeData> _swipeRec;
    private GameManager.ThemeEnum _theme;

    private System.DateTime _lastVideoDate;

    private bool _guideFlag;

    #region Widget Methods
    public void Close()
    {
      _cg.DOFade(0f, 0.5f);
      HideBook(false);
      _cg.blocksRaycasts = false;

      WInputController.RemoveRecognizer(_swipeRec);

      AudioManager.PlayBookClose();

      // The EX theme's bookmark is the last one in the list, so its enum value is mapped to that
      // index; other themes use their enum value directly.
      var i = (int)_theme;
      if (i == (int)GameManager.ThemeEnum.EX)
      {
        i = bookmarkList.Count - 1;
      }
      bookmarkList[i].GetComponentInChildren<Button>().interactable = true;
    }

    public void Open()
    {
      _cg.DOFade(1f, 0.5f);
      _cg.blocksRaycasts = true;

      _swipeRec = WSwipeRecognizer<WSwipeData>.Register(SwipeCallback);

      AudioManager.PlayBookOpen();

      var unreadIndex = PiecesManager.GetUnreadPieceTheme();
      if (unreadIndex == -1)
      {
        _theme = GameManager.CurrTheme;
      }
      else
      {
        _theme = (GameManager.ThemeEnum)unreadIndex;
      }

      _lastThemeIndex = -1;

      // PieceVideoTrick holds the DateTime ticks of the last counted video; the default "0" gives
      // DateTime.MinValue, whose date never matches today, so the count is reset.
      string lastVideoTick = PlayerPrefs.GetString("PieceVideoTrick", "0");
      _lastVideoDate = new System.DateTime(lastVideoTick.ToLong());

      if (_lastVideoDate.Date != System.DateTime.Now.Date)
      {
        PlayerPrefs.SetInt("PieceVideoTime", 0);
        _lastVideoTime = 0;
      }
      else
      {
        _lastVideoTime = PlayerPrefs.GetInt("PieceVideoTime", 0);
      }

      bookBG.localPosition = Vector2.zero;
      VideoButtonRefresh();

      ChangeTheme();

      // English uses larger type and tighter line spacing than the other languages.
      if (LocalizationManager.CurrentLanguageCode.Equals(GameManager.American_English))  // Text格式
      {
        summaryText.fontSize = 28;
        content1Text.fontSize = 25;
        content1Text.lineSpacing = 1.2f;
        content2Text.fontSize = 25;
        content2Text.lineSpacing = 1.2f;
        content2Text.rectTransform.anchoredPosition = new Vector2(186, -15);
      }
      else
      {
        summaryText.fontSize = 24;
        content1Text.fontSize = 22;
        content1Text.lineSpacing = 1.4f;
        content2Text.fontSize = 22;
        content2Text.lineSpacing = 1.4f;
        content2Text.rectTransform.anchoredPosition = new Vector2(186, -14);
      }
      // Best-fit may shrink each body text by at most one point below its set size.
      content1Text.resizeTextMinSize = content1Text.fontSize - 1;
      content1Text.resizeTextMaxSize = content1Text.fontSize;
      content2Text.resizeTextMinSize = content2Text.fontSize - 1;
      content2Text.resizeTextMaxSize = content2Text.fontSize;

      // The swipe guide is due only when more than one piece is unlocked and BookGuideFlag was
      // never saved.
      _guideFlag = PiecesManager.UnlockedPieceCount > 1 && PlayerPrefs.GetInt("BookGuideFlag", 0) == 0;
    }
    #endregion

    #region Class Methods

    private void BookmarkRefresh()
    {
      for (var i = 0; i < bookmarkList.Count; i++)
      {
        var book = bookmarkList[i];

        var button = book.GetComponentInChildren<Button>();
        button.GetComponent<RectTransform>().localPosition = Vector2.zero;

        // The last bookmark is EX: it is wired and shown only if that slot of UnlockedPieceList
        // holds pieces, otherwise it is fully transparent and has no listener.
        if (i == bookmarkList.Count - 1)
        {
          if (PiecesManager.UnlockedPieceList[i].Count > 0)
          {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(delegate { ButtonClickCallback((int)GameManager.ThemeEnum.EX); });

            // The tab of the theme shown keeps its current alpha; the others are reset to opaque.
            if (_lastThemeIndex != (int)GameManager.ThemeEnum.EX)
            {
              book.alpha = 1;
            }
          }
          else
          {
            book.alpha = 0.0f;
            button.onClick.RemoveAllListeners();
          }
        }
        else
        {
          // Regular themes up to LastUnlockedThemeIndex are clickable; later ones are dimmed to
          // 0.2 and lose their listener.
          if (i <= GameManager.LastUnlockedThemeIndex)
          {
            // Copy of the loop variable, so each listener keeps its own index instead of reading
            // the value the loop variable has when the click happens.
            var temp = i;
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(delegate { ButtonClickCallback(temp); });

            if (_lastThemeIndex != i)
            {
              book.alpha = 1;
            }
          }
          else
          {
            book.alpha = 0.2f;
            button.onClick.RemoveAllListeners();
          }
        }
      }
    }

    private void BookRandomMove()
    {
      // Picks a point within 7 units of the center; the duration is 0.4 s per unit of distance,
      // keeping the drift speed constant, and OnComplete chains the next move without end.
      var pos = _random.PointInADisk() * 7;
      bookBG.DOLocalMove(pos, Vector3.Distance(pos, bookBG.localPosition) * 0.4f).OnComplete(BookRandomMove).SetEase(Ease.Linear);
    }

    private void BookRefresh()
    {
      // When a dot was already lit, the text fades out for 0.3 s before the new page is written
      // and the old dot returns to the plain sprite; on a fresh theme the text is hidden and
      // written at once.
      if (_lastPieceIndex >= 0)
      {
        textCG.DOFade(0, 0.3f).OnComplete(BookTextRefresh);
        _pointList[_lastPieceIndex].sprite = point;
        _pointList[_lastPieceIndex].SetNativeSize();
      }
      else
      {
        textCG.alpha = 0;
        BookTextRefresh();
      }
      _pointList[_currPieceIndex].sprite = pointLight;
      _pointList[_currPieceIndex].SetNativeSize();

      _lastPieceIndex = _currPieceIndex;

      // Kills the running drift chain before starting a new one, so only one chain moves bookBG.
      DOTween.Kill(bookBG);
      BookRandomMove();
    }

    private void BookTextRefresh()
    {
      textCG.DOFade(1, 0.5f);

      // Showing a page marks its piece read.
      var data = PiecesManager.PieceDic[_currPieceList[_currPieceIndex]];

      if (!data.IsRead)
      {
        PiecesManager.ReadPiece(data.Key);
      }

      switch (LocalizationManager.CurrentLanguageCode)
      {
        case GameManager.American_English:
          content1Text.text = data.EnglishContent1;
          content2Text.text = data.EnglishContent2;
          summaryText.text = data.EnglishSummary;
          break;
        case GameManager.Simplified_Chinese:
          // The Chinese variants get two ideographic spaces as a first-line indent. Any language
          // other than these three leaves the previous text in place.
          content1Text.text = "　　" + data.ChineseContent1;
          content2Text.text = data.ChineseContent2;
          summaryText.text = data.ChineseSummary;
          break;
        case GameManager.Chinese_Traditional:
          content1Text.text = "　　" + data.TraditionalContent1;
          content2Text.text = data.TraditionalContent2;
          summaryText.text = data.TraditionalSummary;
          break;
      }

      // Corner sprites follow the piece's character: woman, man, or the third border for any other
      // value.
      switch ((GameManager.CharacterEnum)data.Character)
      {
        case GameManager.CharacterEnum.WOMAN:
          border1.sprite = womanCorner;
          border2.sprite = womanCorner;
          break;
        case GameManager.CharacterEnum.MAN:
          border1.sprite = manCorner;
          border2.sprite = manCorner;
          break;
        default:
          border1.sprite = thirdBorder;
          border2.sprite = thirdBorder;
          break;
      }

      // The guide animation plays on the first page written while the flag is set, and saving
      // BookGuideFlag keeps it from coming back.
      if (_guideFlag)
      {
        guideBtn.SetActive(true);
        guideBtn.GetComponent<Animator>().Play("Guide");
        _guideFlag = false;
        PlayerPrefs.SetInt("BookGuideFlag", 1);
      }
    }

    private void ButtonClickCallback(int theme)
    {
      // Clicking the tab of the theme already shown does nothing.
      if (theme == (int)_theme)
        return;

      _theme = (GameManager.ThemeEnum)theme;

      AudioManager.PlayPageTurn();
      ChangeTheme();
    }

    private void ChangeTheme()
    {
      DataRefresh();
      // Set before the hide/show sequence so the BookRefresh at its end treats this as a fresh
      // theme.
      _lastPieceIndex = -1;

      BookmarkRefresh();

      var i = (int)_theme;
      if (i == (int)GameManager.ThemeEnum.EX)
      {
        i = bookmarkList.Count - 1;
      }

      // Switching between themes re-enables the old tab and plays HideBook, which calls ShowBook
      // when done; right after Open there is no old tab, so ShowBook runs at once.
      if (_lastThemeIndex >= 0)
      {
        bookmarkList[_lastThemeIndex].GetComponentInChildren<Button>().interactable = true;

        HideBook(true);
      }
      else
      {
        ShowBook();
      }

      bookmarkList[i].GetComponentInChildren<Button>().interactable = false;

      // Recorded after BookmarkRefresh ran, so during that refresh it still named the previous
      // theme.
      _lastThemeIndex = PiecesManager.TitleToIndex(_theme);
    }

    private void CreatePointList()
    {
      // Builds 20 dots, 10 per page. With the defaults, dot 3 sits at x = -307 + 3*27 = -226 and
      // dot 12 at x = 62 + 2*27 = 116, both at y = -229.
      for (var i = 0; i < 20; i++)
      {
        var point = KTransform.InstantiateGO(i.ToString(), bookBG).AddComponent<Image>();

        var posX = 0.0f;
        if (i < 10)
        {
          posX = leftPointStart + i * pointInterval;
        }
        else
        {
          posX = rightPointStart + (i - 10) * pointInterval;
        }

        var rect = point.rectTransform;
        rect.anchoredPosition = new Vector2(posX, pointY);

        _pointList.Add(point);
      }
    }

    private void DataRefresh()
    {
      _currPieceList = PiecesManager.GetPiecesByTheme(_theme);

      var currPieceName = PiecesManager.HaveUnreadPiece(_theme);
      // With no unread piece the last unlocked piece is opened; otherwise the list position of the
      // unread one. If that name is not in the list, the index keeps its previous value.
      if (currPieceName.IsNullOrEmpty())
      {
        _currPieceIndex = PiecesManager.GetUnlockedPieceCount(_theme) - 1;
      }
      else
      {
        for (var i = 0; i < _currPieceList.Count; i++)
        {
          if (_currPieceList[i] == currPieceName)
          {
            _currPieceIndex = i;
            break;
          }
        }
      }
    }

    private void HideBook(bool openFlag)
    {
      // The book fades out in 0.15 s and squashes to (0.2, 0.8) in 0.3 s; only when openFlag is
      // set does the text fade chain into ShowBook.
      bookCG.DOFade(0, 0.15f);

      var tween = textCG.DOFade(0, 0.3f);
      if (openFlag)
      {
        tween.OnComplete(ShowBook);
      }
      bookCG.transform.DOScale(new Vector3(0.2f, 0.8f), 0.3f);
    }

    private void PageTurn(int pageAdd)
    {
      // Moves only if the target stays inside the list: with 5 pieces, index 4 and pageAdd 1, the
      // test 4 < 4 fails; with index 0 and pageAdd -1, 0 >= 1 fails.
      if ((pageAdd > 0 && _currPieceIndex < _currPieceList.Count - pageAdd) || (pageAdd < 0 && _currPieceIndex >= -pageAdd))
      {
        _currPieceIndex += pageAdd;
        AudioManager.PlayPageTurn();
        BookRefresh();
      }
    }

    private void PointRefresh()
    {
      for (var i = 0; i < _pointList.Count; i++)
      {
        var point = _pointList[i];

        // Dots past the theme's total piece count are hidden; visible dots below
        // _currPieceList.Count get the plain sprite, the rest the dark one.
        point.gameObject.SetActive(i < PiecesManager.GetPieceCount(_theme));

        if (i < _currPieceList.Count)
        {
          point.sprite = this.point;
        }
        else
        {
          point.sprite = pointDark;
        }

        point.SetNativeSize();
      }
    }

    private void ShowBook()
    {
      PointRefresh();

      bookCG.alpha = 0.0f;
      bookCG.DOFade(1f, 0.4f).SetDelay(0.1f).OnComplete(BookRefresh);
      // Kills scale tweens still running from HideBook, then grows the book from (0.6, 0.95) to
      // full size after 0.1 s; BookRefresh runs when the 0.4 s fade ends.
      DOTween.Kill(bookCG.transform);
      bookCG.transform.localScale = new Vector2(0.6f, 0.95f);
      bookCG.transform.DOScale(Vector3.one, 0.4f).SetDelay(0.1f).SetEase(Ease.OutSine);
    }

    #endregion

    #region Unity Event

    private void Start()
    {
      Instance = this;

      _cg = this.GetComponent<CanvasGroup>();

      CreatePointList();
    }

    #endregion

    #region Callback and Event Handler

    private void SwipeCallback(WSwipeData data)
    {
      // A right swipe goes back one page, a left swipe forward one.
      if (data.direction4 == WInputController.Direction4Enum.RIGHT)
      {
        PageTurn(-1);
      }
      else if (data.direction4 == WInputController.Direction4Enum.LEFT)
      {
        PageTurn(1);
      }
    }

    #endregion

    private void VideoButtonClicked()
    {
      AudioManager.PauseMusic(true);
      // Music is paused while the ad plays and resumed in the callback whatever the result code.
      KPlatformNew.VideoAD(VideoButtonClickedCB);
    }

    private void VideoButtonClickedCB(int code, object obj)
    {
      AudioManager.PauseMusic(false);
      switch (code)
      {
        // On code 0 the daily count grows by one, or restarts at 1 on a new day, the current ticks
        // are saved, and one locked piece is unlocked.
        case 0:
          if (System.DateTime.Now.Date == _lastVideoDate.Date)
          {
            _lastVideoTime++;
          }
          else
          {
            _lastVideoTime = 1;
            _lastVideoDate = System.DateTime.Now;
          }

          PlayerPrefs.SetInt("PieceVideoTime", _lastVideoTime);
          PlayerPrefs.SetString("PieceVideoTrick", System.DateTime.Now.Ticks.ToString());

          var data = PiecesManager.GetLocked();
          PiecesManager.UnlockPiece(data.Key);

          // If the new piece belongs to the theme shown, the page is refreshed in place; otherwise
          // ButtonClickCallback switches to its theme.
          if (data.TitleKey == (int)_theme)
          {
            DataRefresh();
            PointRefresh();
            AudioManager.PlayPageTurn();
            BookRefresh();
          }
          else
          {
            ButtonClickCallback(data.TitleKey);
          }
          break;
        // This code sets today's count straight to maxVideoTime.
        case 24680:
          _lastVideoTime = maxVideoTime;
          _lastVideoDate = System.DateTime.Now;

          PlayerPrefs.SetInt("PieceVideoTime", _lastVideoTime);
          PlayerPrefs.SetString("PieceVideoTrick", _lastVideoDate.Ticks.ToString());

          VideoButtonRefresh();
          break;
        case 32:
          break;
      }

      // Analytics records a success only for code 0.
      AnalyticsManager.WatchAD("Book", code == 0);
    }

    /// <summary>
    /// Hides the video button; nothing in this class shows it again.
    /// </summary>
    private void VideoButtonRefresh()
    {
      videoButton.gameObject.SetActive(false);
    }
  }
}
