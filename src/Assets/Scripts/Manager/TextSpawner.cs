/*
 * Spawns pooled FlowText objects along z and fills them with piece data according to the current
 * game type. Other code calls the static SpawnText. In About mode the class spawns texts itself
 * for each spawnZDistanceForAbout of plane travel until every about piece has been shown, then
 * schedules the end. During Gaming, every hundredth frame it returns texts more than 100 units
 * behind the plane to the pool. On Idle it clears everything and saves piece progress if a Normal
 * or TouchGuide text was filled in.
 */
using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;
using WeAdHelper;

namespace Weltavex {
    public class TextSpawner : MonoBehaviour {
        public FlowText prefab;
        public float spawnZDistanceForAbout = 100;
        public float aboutEndDelay = 12;
        private float _planeZ;
        /// <summary>
        /// Plane z at the last About spawn. Reset sets it to minus spawnZDistanceForAbout, so the
        /// first About text appears once the plane passes z 0.
        /// </summary>
        private float _aboutSpawnZIndex;
        private int _aboutPieceIndex;
        private List<FlowText> _spawnList = new List<FlowText>();
        private WTimerManager.Timer _aboutEndTimer;
        private bool _prespawnFlag;
        private static TextSpawner _Instance;
        /// <summary>
        /// Set when a Normal or TouchGuide text is filled in, so that Reset knows to save piece
        /// progress.
        /// </summary>
        private static bool _SpawnTextFlag;
        public static int DilateHash;
        public static int UnderlayHash;
        /// <summary>
        /// Set when the spawned piece is the last one and cleared on Ending.
        /// </summary>
        public static bool GameEndFlag;


        private void DespawnCheck() {
            for (int i = 0; i < _spawnList.Count; i++) {
                var t = _spawnList[i].transform;
                if (_planeZ > t.position.z + 100) {
                    KPool.Despawn(_spawnList[i]);
                    _spawnList.Remove(_spawnList[i]);
                    // Steps the index back after a removal so the next element is not skipped.
                    i--;
                }
            }
        }

        /// <summary>
        /// With init false, the text keeps whatever words it already has.
        /// </summary>
        private void SpawnTextInner(float z, bool init = true) {
            var t = KPool.Spawn(prefab, new Vector3(0, 0, z), Quaternion.identity);
            if (init) {
                TextInit(t);
            }

            _spawnList.Add(t);
        }

        private void AboutTextSpawnCheck() {
            // With the default 100, after a spawn at plane z 0 the next check passes past z 100.
            // At z 150, for example, the text is placed at 250.
            if (_planeZ > _aboutSpawnZIndex + spawnZDistanceForAbout) {
                if (_aboutPieceIndex < PiecesManager.AboutPieceCount) {
                    SpawnTextInner(_planeZ + spawnZDistanceForAbout);
                    _aboutSpawnZIndex = _planeZ;
                }
                else if (_aboutEndTimer == null) {
                    _aboutEndTimer = WTimerManager.AddTimer(aboutEndDelay, AboutEndCallback, this, false, 1, null, null);
                }
            }
        }

        private void AboutEndCallback(WSimpleBundle bundle) {
            // The achievement is granted only if PiecesManager reports the game as finished. The
            // About run ends either way.
            if (PiecesManager.GameEndFlag) {
                KPlatformNew.CompleteAchievement(KPlatformNew.AchievementEnum.Curtain);
            }

            GameManager.End("About");
        }

        private void GameStatusChangeHandler(GameManager.GameStatusEnum status) {
            switch (status) {
                case GameManager.GameStatusEnum.Idle:
                    Reset();
                    break;
                case GameManager.GameStatusEnum.Ending:
                    GameEndFlag = false;
                    break;
            }
        }

        private void Reset() {
            for (int i = 0; i < _spawnList.Count; i++) {
                KPool.Despawn(_spawnList[i]);
            }

            _spawnList.Clear();

            // Resetting this to minus the spacing lets the next About run spawn as soon as the
            // plane is past z 0.
            _aboutSpawnZIndex = -spawnZDistanceForAbout;

            if (_SpawnTextFlag) {
                PiecesManager.Save();
            }

            _SpawnTextFlag = false;
            WTimerManager.RemoveTimer(ref _aboutEndTimer);
            _aboutPieceIndex = 0;
        }

        /// <summary>
        /// Normal and TouchGuide show the next locked piece, falling back to an unlocked one once
        /// none are left. About steps through the about pieces in order. For Null, Zen aside, the
        /// piece stays null when passed to ChangeWords.
        /// </summary>
        private void TextInit(FlowText text) {
            GDEPieceData piece = null;
            switch (GameManager.CurrGameType) {
                case GameManager.GameTypeEnum.Null:
                    break;
                case GameManager.GameTypeEnum.Normal:
                case GameManager.GameTypeEnum.TouchGuide:
                    _SpawnTextFlag = true;
                    piece = PiecesManager.GetLocked();

                    //已经放完 获取末尾title
                    if (piece == null) {
                        piece = PiecesManager.GetUnlocked();
                    }
                    else if (piece.Key.Equals(PiecesManager.LastPieceKey)) {
                        GameEndFlag = true;
                    }

                    break;
                case GameManager.GameTypeEnum.About:
                    piece = PiecesManager.GetAbout(_aboutPieceIndex);

                    _aboutPieceIndex++;
                    break;
                case GameManager.GameTypeEnum.Zen:
                    piece = PiecesManager.GetUnlocked();
                    break;
                default:
                    break;
            }

            text.ChangeWords(piece);
        }

        private void Awake() {
            GameManager.GameStatusChange += GameStatusChangeHandler;
            _Instance = this;
        }

        private void Start() {
            DilateHash = Shader.PropertyToID("_FaceDilate");
            UnderlayHash = Shader.PropertyToID("_UnderlayDilate");
        }

        private void Update() {
            if (!_prespawnFlag) {
                // Once, on the first Update, places an empty text at z -100 without assigning
                // words.
                SpawnTextInner(-100, false);
                _prespawnFlag = true;
            }

            if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming) {
                _planeZ = PlaneController.Instance.transform.position.z;

                // Despawn and About checks run only on every hundredth frame.
                if (Time.frameCount % 100 == 0) {
                    DespawnCheck();

                    if (GameManager.CurrGameType == GameManager.GameTypeEnum.About) {
                        AboutTextSpawnCheck();
                    }
                }
            }
        }

        public static void SpawnText(float z) {
            _Instance.SpawnTextInner(z);
        }
    }
}
