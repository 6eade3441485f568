/*
 * Shows a collected piece's summary as floating text ahead of the plane, then dissolves it into
 * particles. ChangeWords loads the text for the current language and hides it. FixedUpdate eases
 * the text toward the plane; once the plane reaches it, it reveals the text, unlocks the piece and
 * schedules Flow after fadeDuration. Flow deletes the text one character at a time behind a
 * particle burst colored by SetParticle. After flowDuration, ChangeColor applies the color
 * SetParticle picked, carried in _renderColor and _colorSeed.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;

namespace Weltavex
{
    public class FlowText : MonoBehaviour
    {
        public float chineseCharacterSpacing = 0.3f;
        public float englishCharacterSpacing = 0.143f;
        public ParticleSystem disParticle;
        /// <summary>
        /// Distance kept between the plane and the text; FixedUpdate measures and places the text
        /// relative to plane z plus this value.
        /// </summary>
        public float forwardZ = 1;
        public float flowDuration = 1.5f;
        public float fadeDuration = 2f;
        public float disappearDuration = 2;
        public float scale = 10;
        [HideInInspector]
        public string pieceKey;

        public TMPro.TextMeshPro TMPRO;
        private ParticleSystem _particleInstance;
        /// <summary>
        /// Set on the first step the plane reaches the text and cleared if the text is ahead again;
        /// guards the one-time reveal.
        /// </summary>
        private bool _stayFlag = false;
        private Color _renderColor;
        private int _colorSeed;
        private float _stayTS;
        private Vector3 _planePos;
        private static Dictionary<string, int> cp;

        public void ChangeWords(GameDataEditor.GDEPieceData piece)
        {
            pieceKey = piece.Key;
            // Languages other than these three leave the previous text in place.
            switch (LocalizationManager.CurrentLanguageCode)
            {
                case GameManager.American_English:TMPRO.text= piece.EnglishSummary;
                    break;
                case GameManager.Simplified_Chinese:TMPRO.text= piece.ChineseSummary;
                    break;
                case GameManager.Chinese_Traditional:TMPRO.text= piece.TraditionalSummary;
                    break;
            }

            // The text starts invisible with both dilate values at -1, and FixedUpdate reveals it
            // when the plane arrives.
            TMPRO.alpha = 0;
            TMPRO.fontSharedMaterial.SetFloat(TextSpawner.DilateHash, -1);
            TMPRO.fontSharedMaterial.SetFloat(TextSpawner.UnderlayHash, -1);
        }

        private void ChangeColor(WSimpleBundle bundle)
        {
            RenderManager.RechangeColor(_renderColor, _colorSeed);
        }

        private void Flow(WSimpleBundle bundle)
        {
            int count = TMPRO.text.Length;
            //散开的粒子
            Vector3 tempPos = new Vector3(-1.5f, 0, 0);
            // The burst sits at the text's end: x = -1.5 + length * spacing, so 10 English
            // characters give -1.5 + 1.43 = -0.07.
            if (LocalizationManager.CurrentLanguageCode.Equals(GameManager.American_English))
            {
                tempPos.x += count * englishCharacterSpacing;
            }
            else
            {
                tempPos.x += count * chineseCharacterSpacing;
            }
            if (_particleInstance == null)
                _particleInstance = KPool.Spawn(disParticle, tempPos, Quaternion.identity, transform);
            else
                _particleInstance.transform.localPosition = tempPos;

            SetParticle();
            // Removes one character every 0.3 / count seconds, count times, so the text empties in
            // 0.3 s; 10 characters means one removal every 0.03 s.
            WTimerManager.AddTimer(0.3f / count, UpdateText, this, loopTime: count);
            AudioManager.PlayGetPiece();
        }

        private void SetParticle()
        {
            _particleInstance.transform.DOLocalMoveX(-1.5f, 1);
            var col = _particleInstance.colorOverLifetime;

            col.enabled = true;
            Gradient grad = new Gradient();
            // Picks the next color and seed and stores them, so that ChangeColor applies the same
            // pair after flowDuration.
            RenderManager.GetNewColor(out _renderColor, out _colorSeed);

            grad.SetKeys(
                new GradientColorKey[] { new GradientColorKey(RenderManager.CurrColor, 0.0f), new GradientColorKey(_renderColor, 0.5f) },
                new GradientAlphaKey[] { new GradientAlphaKey(1, 0.5f), new GradientAlphaKey(0, 1.0f) }
            );
            col.color = new ParticleSystem.MinMaxGradient(grad); _particleInstance.Play();
            WTimerManager.AddTimer(flowDuration, ChangeColor, this);
        }

        private void UpdateText(WSimpleBundle bundle)
        {
            TMPRO.text = TMPRO.text.Remove(TMPRO.text.Length - 1, 1);
        }

        private void FixedUpdate()
        {
            // Gap along z between the text and the point forwardZ ahead of the plane; only gaps
            // between -10 and 100 are handled.
            var dif = transform.position.z - PlaneController.Instance.transform.position.z - forwardZ;
            if (dif < 100 && dif > -10)
            {
                _planePos = PlaneController.Instance.transform.position;
                _planePos += PlaneController.Instance.transform.up;
                // Still ahead: the text keeps its own z while its x, y and rotation move 30% of
                // the way toward the plane each step.
                if (dif > 0)
                {
                    _stayFlag = false;
                    _planePos.z = transform.position.z;
                    transform.position = Vector3.Lerp(transform.position, _planePos, 0.3f);
                    transform.localRotation = Quaternion.Lerp(transform.localRotation, PlaneController.Instance.transform.rotation, 0.3f);
                }
                else
                {
                    if (_stayFlag == false)
                    {
                        _stayFlag = true;
                        _stayTS = Time.time;

                        TMPRO.fontSharedMaterial.SetFloat(TextSpawner.DilateHash, -1);
                        TMPRO.fontSharedMaterial.SetFloat(TextSpawner.UnderlayHash, -1);
                        TMPRO.alpha = 1;
                        WTimerManager.AddTimer(fadeDuration, Flow, this);
                        // When UnlockPiece reports true for the last piece, the game type switches
                        // to About.
                        if (PiecesManager.UnlockPiece(pieceKey))
                        {
                            if (pieceKey.Equals(PiecesManager.LastPieceKey))
                            {
                                GameManager.CurrGameType = GameManager.GameTypeEnum.About;
                            }
                        }

                        // Earlier tweens on the shared material are stopped first; the face dilate
                        // then runs over the first half of fadeDuration and the underlay dilate
                        // over the second half.
                        TMPRO.fontSharedMaterial.DOKill();
                        TMPRO.fontSharedMaterial.DOFloat(0, "_FaceDilate", fadeDuration * 0.5f).SetEase(Ease.Linear);
                        TMPRO.fontSharedMaterial.DOFloat(1, "_UnderlayDilate", fadeDuration * 0.5f).SetDelay(fadeDuration * 0.5f).SetEase(Ease.Linear);
                    }

                    // For fade + flow + disappear (5.5 s with the defaults) the text rides
                    // forwardZ ahead of the plane, keeping dif near zero so this branch keeps
                    // running; rotation follows only for the first 3.5 s.
                    if (_stayFlag && (Time.time - _stayTS) < (fadeDuration + flowDuration + disappearDuration))
                    {
                        if ((Time.time - _stayTS) < (fadeDuration + flowDuration))
                            transform.localRotation = Quaternion.Lerp(transform.localRotation, PlaneController.Instance.transform.rotation, 0.3f);
                        _planePos.z += forwardZ;
                        transform.position = _planePos;
                    }
                }
            }
        }
    }
}
