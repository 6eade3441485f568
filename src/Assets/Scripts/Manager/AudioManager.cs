using System;
using UnityEngine;

namespace Weltavex {
    public class AudioManager : MonoBehaviour {
        [Serializable]
        public class Music {
            public string name;
            public Sprite sprite;
            public AudioClip clip;
            // Path of the beat data under Resources, e.g. "Music/song0".
            public string beatFile;
        }

        public static AudioManager Instance;
        public static MusicData MusicData;
        public Music[] musicArr;
        public AudioSource musicSource;
        public AudioSource soundSource;
        public AudioClip throughClip;
        public AudioClip getPieceClip;
        public AudioClip bookOpenClip;
        public AudioClip bookCloseClip;
        public AudioClip pageTurnClip;
        public AudioClip widgetClip;
        public AudioClip buttonOnClip;
        public AudioClip buttonOffClip;

        public static void ChangeMusic(int index) {
            Instance.SetMusic(index);
            Instance.musicSource.Play();
            GameWidget.Instance.ShowMusic(Instance.musicArr[index]);
        }

        public static void PauseMusic(bool pause) {
            if (pause) {
                Instance.musicSource.Pause();
            }
            else {
                Instance.musicSource.UnPause();
            }
        }

        public static void PlayBookClose() {
            PlaySound(Instance.bookCloseClip);
        }

        public static void PlayBookOpen() {
            PlaySound(Instance.bookOpenClip);
        }

        public static void PlayButtonTurn(bool on) {
            PlaySound(on ? Instance.buttonOnClip : Instance.buttonOffClip);
        }

        public static void PlayGetPiece() {
            PlaySound(Instance.getPieceClip);
        }

        public static void PlayPageTurn() {
            PlaySound(Instance.pageTurnClip);
        }

        public static void PlayThrough() {
            PlaySound(Instance.throughClip);
        }

        public static void PlayWidget() {
            PlaySound(Instance.widgetClip);
        }

        private static void PlaySound(AudioClip clip) {
            Instance.soundSource.PlayOneShot(clip);
        }

        // CollisionSpawner counts its beats from the round's start, so the music starts over with it.
        private void GameStatusChangeHandler(GameManager.GameStatusEnum status) {
            if (status == GameManager.GameStatusEnum.Gaming) {
                musicSource.Stop();
                musicSource.Play();
            }
        }

        private void SetMusic(int index) {
            Music music = musicArr[index];
            MusicData = JsonUtility.FromJson<MusicData>(Resources.Load<TextAsset>(music.beatFile).text);
            musicSource.clip = music.clip;
        }

        private void Awake() {
            Instance = this;
            SetMusic(0);
            musicSource.Play();
            GameManager.GameStatusChange += GameStatusChangeHandler;
            GameManager.GamePause += PauseMusic;
        }
    }
}
