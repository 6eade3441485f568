/*
 * Plays layered music tracks in sync and makes more of them audible as a percentage rises.
 * Assigning TrackArr builds one looped, muted AudioSource child per clip; Play starts them all
 * together on its first call and afterwards only sets volumes, and Stop halts and mutes them so
 * the next Play starts over. Start must have set _Instance before any static member is used.
 */
using UnityEngine;

namespace Weltavex
{
    public class SimpleTrackManager:MonoBehaviour
    {
        #region Public
        public static AudioClip[] TrackArr
        {
            set
            {
                _TrackArr = value;
                _Instance.Init();
            }
        }
        public int defaultTrack = 1;
        public static void Fade(float value,float duration)
        {
            _Instance.FadeTrack(value,duration);
        }

        public static void Pause(bool pause)
        {
            _Instance.PauseTrack(pause);
        }

        public static void Play(float percent)
        {
            _Instance.PlayTrack(percent);
        }

        public static void Stop()
        {
            _Instance.StopTrack();
        }
        #endregion
        #region Private
        private void FadeTrack(float value,float duration)
        {

        }
        private void Init()
        {
            // Old sources are removed before rebuilding, so assigning TrackArr again replaces the
            // tracks rather than adding to them.
            KTransform.DestroyChildren(transform);
            _sourceArr=new AudioSource[_TrackArr.Length];
            for (int i = 0; i < _TrackArr.Length; i++)
            {
                GameObject sourceGO=new GameObject(_TrackArr[i].name);
                _sourceArr[i] = sourceGO.AddComponent<AudioSource>();
                sourceGO.transform.parent = transform;
                _sourceArr[i].clip = _TrackArr[i];
                _sourceArr[i].loop = true;
                _sourceArr[i].volume = 0;
                _sourceArr[i].playOnAwake = false;
            }
        }

        private void PauseTrack(bool flag)
        {
            for (int i = 0; i < _sourceArr.Length; i++)
            {
                if(flag)
                    _sourceArr[i].Pause();
                else
                    _sourceArr[i].UnPause();
            }
        }

        private void PlayTrack(float percent)
        {
            // Tracks below defaultTrack always sound: with 5 tracks, defaultTrack 1 and percent
            // 0.5, floor(4 × 0.5) + 1 = 3, so tracks 0 to 2 get volume 1.
            int aimTrack = Mathf.FloorToInt((_sourceArr.Length-defaultTrack)*percent)+defaultTrack;
            for (int i = 0; i < _sourceArr.Length; i++)
            {
                // Sources start only on the first call so every layer shares one timeline; muted
                // ones keep playing silently.
                if(!_playFlag)
                    _sourceArr[i].Play();
                
                if (i < aimTrack)
                {
                    // Volumes are only raised here; StopTrack is what sets them back to 0.
                    _sourceArr[i].volume = 1;
                }
            }
            if (!_playFlag)
                _playFlag = true;
        }

        private void StopTrack()
        {
            for (int i = 0; i < _sourceArr.Length; i++)
            {
                _sourceArr[i].Stop();
                _sourceArr[i].volume = 0;
            }
            _playFlag = false;
        }
        
        private AudioSource[] _sourceArr;
        private bool _playFlag;

        #region 静态实例
        private static AudioClip[] _TrackArr;
        private static SimpleTrackManager _Instance;
        #endregion
        
        private void Start()
        {
            _Instance = this;
        }
        #endregion
    }
}
