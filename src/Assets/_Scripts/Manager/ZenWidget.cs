/*
 * Runs the Zen mode panel: while the mode is locked it offers a paid unlock and a limited number
 * of rewarded videos per day, and once unlocked it lists songs that each start a Zen game. Open
 * picks LockInit or UnlockInit from GameManager.ZenUnlockFlag; the buy button swaps the buy mask
 * for the WX and ZFB masks, whose purchase results return to BuyButtonClickedCB. The daily video
 * count and the ticks of the last video live in PlayerPrefs and are mirrored in _lastVideoTime and
 * _lastVideoDate. Start must run first, since it caches the CanvasGroups, Buttons and Texts the
 * other methods use.
 */
using System;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Weltavex
{
    public class ZenWidget : MonoBehaviour
    {
        #region Public
        public RectTransform buyMask, videoMask, WXMask, ZFBMask;
        public Transform pointParent, songParent;
        public Text title;
        public static ZenWidget Instance;
        /// <summary>
        /// Videos allowed per calendar day; VideoButtonRefresh compares the stored count against
        /// it.
        /// </summary>
        public int maxVideoTime = 3;
        public const string Purchase_ID = "com.weltavex.fly.zen6";
        /// <summary>
        /// Price is filled by QueryProductCB and shown on the buy button by LockInit, which uses a
        /// fixed text while it is still null.
        /// </summary>
        public static string Price, Currency;

        public void Close()
        {
            _cg.DOFade(0, 0.5f);
            _cg.blocksRaycasts = false;
            AudioManager.PlayWidget();
            CloseMask(WXMask, _WXCG);
            CloseMask(ZFBMask, _ZFBCG);
            CloseMask(buyMask, _buyCG);
            CloseMask(videoMask, _videoCG);
        }

        public void Open()
        {
            _cg.DOFade(1, 0.5f);
            _cg.blocksRaycasts = true;
            AudioManager.PlayWidget();
            pointParent.DOKill();
            pointParent.localEulerAngles = Vector3.zero;
            // Rewinds and restarts the endless pointer rotation; with LoopType.Incremental each
            // loop adds another −180° over 30 s, and the DOKill above keeps repeated opens from
            // stacking tweens.
            pointParent.DOLocalRotate(new Vector3(0, 0, -180), 30).SetEase(Ease.InOutBounce).SetLoops(-1, LoopType.Incremental);
            title.text = ScriptLocalization.Zen.Title;
            if (GameManager.ZenUnlockFlag)
            {
                UnlockInit();
            }
            else
            {
                LockInit();
            }
        }
        #endregion
        #region Private
        private void BuyButtonClicked()
        {
            CloseMask(buyMask, _buyCG);
            OpenMask(WXMask,_WXCG);
            OpenMask(ZFBMask,_ZFBCG);
        }

        private void BuyButtonClickedCB(int code, object obj)
        {
            IndicatorWidget.Instance.Close();
            // A code of 0 unlocks the mode; raycasts stay blocked until the song list fade ends in
            // BuyFadeCB, which then builds the list.
            if (code == 0)
            {
                GameManager.ZenUnlockFlag = true;
                _cg.blocksRaycasts = false;
                CloseMask(WXMask, _WXCG);
                CloseMask(ZFBMask,_ZFBCG);
                _songCG.alpha = 0;
                _songCG.DOFade(1, 0.5f).OnComplete(BuyFadeCB);
                AnalyticsManager.BusinessEvent(Currency,Purchase_ID);
            }
            else if (code != 13579)
            {
                // Codes other than 0 and 13579 show the failure hint with the code appended; the
                // purchase is logged for every code.
                KPlatformNew.Toast(ScriptLocalization.BuyFailHint + code);
                
            }
            AnalyticsManager.Purchase(code);
        }

        private void BuyFadeCB()
        {
            _cg.blocksRaycasts = true;
            UnlockInit();
        }

        private void CloseMask(RectTransform mask, CanvasGroup cg)
        {
            // Killing pending tweens first stops a running OpenMask fade from bringing the mask
            // back; the object is deactivated only after the 0.5 s fade completes.
            cg.DOKill();
            cg.DOFade(0,0.5f).OnComplete(()=>mask.gameObject.SetActive(false));
            cg.blocksRaycasts = false;
        }

        private void LockInit()
        {
            OpenMask(buyMask, _buyCG);
            WXMask.gameObject.SetActive(false);
            ZFBMask.gameObject.SetActive(false);
            buyMask.anchoredPosition = new Vector2(0, -190);
            buyMask.transform.Find("Hint").GetComponent<RectTransform>().anchoredPosition=new Vector2(0,-55);
            // The last video time is stored as a tick count string; a missing key gives tick 0,
            // whose date is never today, so the count starts at 0.
            string trick = PlayerPrefs.GetString("ZenVideoTrick", "0");
            _lastVideoDate = new DateTime(trick.ToLong());
            // A stored day other than today resets the daily count both in memory and in
            // PlayerPrefs.
            if (_lastVideoDate.Date != DateTime.Now.Date)
            {
                PlayerPrefs.SetInt("ZenVideoTime", 0);
                _lastVideoTime = 0;
            }
            else
                _lastVideoTime = PlayerPrefs.GetInt("ZenVideoTime", 0);

            _buyText.text = (Price ?? "￥6.00") + ScriptLocalization.Zen.Buy;
            VideoButtonRefresh();
        }

        private void OpenMask(RectTransform mask, CanvasGroup cg)
        {
            mask.DOKill();
            mask.gameObject.SetActive(true);
            // The mask grows from zero width to 320 while fading in over 0.6 s.
            mask.sizeDelta = new Vector2(0, 200);
            mask.DOSizeDelta(new Vector2(320, 200), 0.6f, false).SetEase(Ease.InQuad);
            cg.DOKill();
            cg.alpha = 0;
            cg.blocksRaycasts = true;
            cg.DOFade(1, 0.6f).SetEase(Ease.InQuad);
        }

        private void QueryProductCB(int code, string msg, object obj)
        {
            switch (code)
            {
                case 0:
                    Price = msg;
                    break;
                case 24:
                    break;
            }
        }

        private void SelectSong(int index)
        {
            Close();
            AudioManager.ChangeMusic(index);
            GameManager.Game(GameManager.GameTypeEnum.Zen);
        }

        private void UnlockInit()
        {
            songParent.gameObject.SetActive(true);
            _songCG.blocksRaycasts = true;
            for (int i = 0; i < songParent.childCount; i++)
            {
                CanvasGroup item = songParent.GetChild(i).GetComponent<CanvasGroup>();
                item.alpha = 0;
                // Staggers the fade-ins in groups of three: children 0, 1 and 2 start after 0.4,
                // 0.9 and 1.4 s, and child 3 again after 0.4 s.
                int fadeDelay = i % 3;
                if (fadeDelay < 0)
                    fadeDelay += 3;
                item.DOKill();
                item.DOFade(1, 1).SetDelay(fadeDelay * 0.5f + 0.4f).SetEase(Ease.Linear);

                // Child i is labeled from musicArr[i], so musicArr needs at least as many entries
                // as songParent has children.
                item.GetComponentInChildren<Text>().text = AudioManager.Instance.musicArr[i].name;
                Button btn = item.GetComponentInChildren<Button>();
                // A copy of i is captured because the lambda would otherwise read the shared loop
                // variable after the loop has ended.
                int temp = i;
                // Listeners are cleared first because UnlockInit runs on every Open and again
                // after a purchase.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() => SelectSong(temp));
                float rotateZ = UnityEngine.Random.Range(0f, 360f);
                btn.transform.DOKill();
                btn.transform.eulerAngles = new Vector3(0,0,rotateZ);
                btn.transform.DOLocalRotate(new Vector3(0, 0, -180), 8, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
            }
        }

        private void VideoButtonRefresh()
        {
            // Once today's count reaches maxVideoTime the button gets no listener, so clicks do
            // nothing until the date changes.
            if (DateTime.Now.Date == _lastVideoDate.Date && _lastVideoTime == maxVideoTime)
            {
                _videoButton.onClick.RemoveAllListeners();
                _videoText.text = ScriptLocalization.Zen.NoAD; //今日已看完视频
            }
            else
            {
                _videoButton.onClick.RemoveAllListeners();
                _videoButton.onClick.AddListener(VideoButtonClicked);
                _videoText.text = ScriptLocalization.Zen.AD; //看视频随机解锁
            }
        }

        private void VideoButtonClicked()
        {
            // Music is paused for the video and resumed in VideoButtonClickedCB.
            AudioManager.PauseMusic(true);
            KPlatformNew.VideoAD(VideoButtonClickedCB);
        }

        private void VideoButtonClickedCB(int code, object obj)
        {
            AudioManager.PauseMusic(false);
            switch (code)
            {
                case 0:
                    // A finished video adds to today's count or starts a new day at 1; here only
                    // the stored ticks change, and the next LockInit reads them back into
                    // _lastVideoDate.
                    if (DateTime.Now.Date == _lastVideoDate.Date)
                        _lastVideoTime++;
                    else
                        _lastVideoTime = 1;
                    PlayerPrefs.SetInt("ZenVideoTime", _lastVideoTime);
                    PlayerPrefs.SetString("ZenVideoTrick", DateTime.Now.Ticks.ToString());
                    Close();
                    // Random.Range with int arguments excludes the upper bound, so one of tracks
                    // 0, 1 or 2 is chosen.
                    AudioManager.ChangeMusic(UnityEngine.Random.Range(0, 3));
                    GameManager.Game(GameManager.GameTypeEnum.Zen);
                    break;
                case 24680:
                    // Code 24680 uses up today's allowance at once, so the refresh below leaves
                    // the button without a listener.
                    _lastVideoTime = maxVideoTime;
                    _lastVideoDate = DateTime.Now;
                    PlayerPrefs.SetInt("ZenVideoTime", _lastVideoTime);
                    PlayerPrefs.SetString("ZenVideoTrick", _lastVideoDate.Ticks.ToString());
                    VideoButtonRefresh();
                    break;
                case 32:
                    break;
            }
            AnalyticsManager.WatchAD("Zen",code==0);
        }

        private void WXButtonClicked()
        {
            IndicatorWidget.Instance.Open();
            KPlatformNew.PurchaseWX(Purchase_ID,BuyButtonClickedCB);
        }
        
        private void ZFBButtonClicked()
        {
            IndicatorWidget.Instance.Open();
            KPlatformNew.PurchaseZFB(Purchase_ID,BuyButtonClickedCB);
        }
        
        private CanvasGroup _cg;
        private DateTime _lastVideoDate;
        private int _lastVideoTime;
        private Text _buyText, _videoText;
        private Button _videoButton, _buyButton,_WXButton,_ZFBButton;
        private CanvasGroup _buyCG, _videoCG, _songCG,_WXCG,_ZFBCG;

        private void Start()
        {
            Instance = this;
            _cg = GetComponent<CanvasGroup>();
            _buyButton = buyMask.GetComponentInChildren<Button>();
            _videoButton = videoMask.GetComponentInChildren<Button>();
            _WXButton = WXMask.GetComponentInChildren<Button>();
            _ZFBButton = ZFBMask.GetComponentInChildren<Button>();
            _buyButton.onClick.AddListener(BuyButtonClicked);
            _WXButton.onClick.AddListener(WXButtonClicked);
            _ZFBButton.onClick.AddListener(ZFBButtonClicked);
            _buyText = _buyButton.GetComponentInChildren<Text>();
            _videoText = _videoButton.GetComponentInChildren<Text>();
            _buyCG = buyMask.GetComponent<CanvasGroup>();
            _videoCG = videoMask.GetComponent<CanvasGroup>();
            _songCG = songParent.GetComponent<CanvasGroup>();
            _WXCG = WXMask.GetComponent<CanvasGroup>();
            _ZFBCG = ZFBMask.GetComponent<CanvasGroup>();
        }
        #endregion
    }
}
