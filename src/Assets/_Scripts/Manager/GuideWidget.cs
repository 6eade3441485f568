/*
 * Shows a sequence of localized hint lines over the game, taking the gyro or touch set according
 * to InputManager.InputType. Open pauses a running game and fades the panel in; when that fade
 * completes, RefreshText shows the first line and starts a timer whose callback HideText fades the
 * line out and calls RefreshText again for the next one, until the keys run out.
 */
using System;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Weltavex
{
    public class GuideWidget:MonoBehaviour
    {
        [Serializable]
        public class GuideData
        {
            /// <summary>
            /// Each key needs a matching entry in guideStrDuration, which holds cumulative end
            /// times: with {2, 5} the first line stays 2 s and the second 5 − 2 = 3 s.
            /// </summary>
            public string[] guideStrKey;
            public float[] guideStrDuration;
        }
        
        public GuideData touchGuideData, gyroGuideData;
        public Text hintText;
        public static GuideWidget Instance;

        private CanvasGroup _cg;
        private GuideData _currData;
        private int _currIndex;
        private WTimerManager.Timer _timer;

        private void Close()
        {
            // SetUpdate(true) runs the fade on unscaled time, so it still plays while the game is
            // paused.
            _cg.DOFade(0, 0.5f).SetUpdate(true);
            _cg.blocksRaycasts = false;
            if (GameManager.CurrStatus==GameManager.GameStatusEnum.Gaming&&GameManager.Pause)
            {
                GameManager.Pause = false;
            }
            WTimerManager.RemoveTimer(ref _timer);
            hintText.DOKill();
        }

        public void Open()
        {
            if (GameManager.CurrStatus==GameManager.GameStatusEnum.Gaming&&!GameManager.Pause)
            {
                GameManager.Pause = true;
            }
            // Text only starts after the 0.5 s fade completes, through OpenComplete.
            _cg.DOFade(1, 0.5f).SetUpdate(true).OnComplete(OpenComplete);
            _cg.blocksRaycasts = true;
            switch (InputManager.InputType)
            {
                case InputManager.inputTypeEnum.Gyro:
                    _currData = gyroGuideData;
                    break;
                case InputManager.inputTypeEnum.Touch:
                    _currData = touchGuideData;
                    break;
            }

            // Reset here, before OpenComplete fires, so each open starts from the first key.
            _currIndex = 0;
        }
        
        private void HideText(WSimpleBundle bundle)
        {
            hintText.DOFade(0, 0.3f).OnComplete(RefreshText);
        }

        private void OpenComplete()
        {
            RefreshText();
        }

        private void PlayComplete()
        {
            Close();
        }

        private void RefreshText()
        {
            if (_currData.guideStrKey != null && _currData.guideStrKey.Length > 0 && _currData.guideStrKey.Length > _currIndex)
            {
                hintText.text = ScriptLocalization.Get(_currData.guideStrKey[_currIndex]);
                hintText.DOFade(1, 0.3f);
                // Subtracting the previous entry turns the cumulative end time into this line's
                // own display time.
                float duration = _currData.guideStrDuration[_currIndex];
                if (_currIndex > 0)
                {
                    duration -= _currData.guideStrDuration[_currIndex - 1];
                }
                _timer = WTimerManager.AddTimer(duration, HideText, this, true, 1);
                _currIndex++;
            }
        }
        
        private void Start()
        {
            Instance = this;
            _cg = GetComponent<CanvasGroup>();
        }
    }
}
