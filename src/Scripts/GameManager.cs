/*
 * Holds the game's global state in statics and moves it through Init, Idle, Gaming and Ending.
 * Game starts a round only from Idle, End finishes one only from Gaming, and Idle returns from
 * Ending or Init; each raises GameStatusChange after setting the new status. Scores, round count,
 * voyage, theme and flags are loaded from PlayerPrefs in Awake and written back as they change.
 * Themes are picked by position in CFGArr, and _LastUnlockedThemeIndex bounds the positions that
 * NextTheme, PrevTheme and IsThemeLocked treat as open. Awake must run before other code reads
 * Instance or the loaded values.
 */
using UnityEngine;

namespace Weltavex
{
    public class GameManager : MonoBehaviour
    {
        public enum GameStatusEnum
        {
            Idle,
            Gaming,
            Ending,
            Init
        }

        public enum ThemeEnum
        {
            Void,
            Tunnel,
            DeepSea,
            /// <summary>
            /// IsThemeLocked treats Null as the marker for "use the current theme".
            /// </summary>
            Null = 7,
            EX = 8
        }

        public enum GameTypeEnum
        {
            Normal,
            Zen,
            About,
            TouchGuide,
            Null
        }

        public enum CharacterEnum
        {
            WOMAN,
            MAN,
            OTHER
        }

        [System.Serializable]
        public class ThemeCFG
        {
            public Background background;
            public ThemeEnum theme;
        }

        public const string Simplified_Chinese = "zh-CN";
        public const string Chinese_Traditional = "zh-TW";
        public const string American_English = "en-US";
        /// <summary>
        /// Starts in Init; the first InitIdle call does the theme setup before moving to Idle.
        /// </summary>
        private static GameStatusEnum _Status = GameStatusEnum.Init;
        [HideInInspector]
        public float endDuration = 2f;
        public float endMinDuration = 3f;
        public float endMaxDuration = 5f;
        public float startDuration = 1f;
        [Header("按解锁顺序填")]
        public ThemeCFG[] CFGArr;
        public float AidControlLimit = 5;
        public bool testMode = false;
        public bool changeColor = false;
        /// <summary>
        /// Progress gained per second while Gaming; at 0.01, Progress takes 100 seconds to reach 1.
        /// </summary>
        public float progressIncreaseSpeed = 0.01f;

        /// <summary>
        /// Scales plane speed into the distance added to Voyage and SingleVoyage.
        /// </summary>
        public float voyageFactor = 0.01f;
        public int lastUnlockedThemeForWatch;

        public static System.Action<bool> GamePause;
        public static System.Action<GameStatusEnum> GameStatusChange;
        public static int HighestScore;
        public static GameManager Instance;
        public static float Progress;
        public static System.Action<ThemeEnum> ThemeChange;
        public static float SingleVoyage;
        public static float Voyage;
        public static bool NewThemeUnlockFlag;
        public static bool ShowTouchGuide;
        private static int _RoundNum;
        private static float _AverageScore;
        private static int _LastUnlockedThemeIndex;
        private static bool _Pause;
        private static int _Score;
        private static ThemeEnum _Theme;
        private static bool _ZenUnlockFlag;
        private static GameTypeEnum _GameType;
        private static bool _TouchGuideFlag;

        public static float AverageScore => _AverageScore;

        public static GameTypeEnum CurrGameType
        {
            get
            {
                return _GameType;
            }

            set
            {
                // Only stores the value; no event is raised when the type changes.
                if (_GameType != value)
                {
                    _GameType = value;
                }
            }
        }

        public static GameStatusEnum CurrStatus => _Status;

        public static ThemeEnum CurrTheme => _Theme;

        public static int LastUnlockedThemeIndex
        {
            get
            {
                return _LastUnlockedThemeIndex;
            }
            set
            {
                // Only ever raises the index and ignores lower values; the copy on the instance is
                // kept in step.
                if (value > _LastUnlockedThemeIndex)
                {
                    _LastUnlockedThemeIndex = value;
                    Instance.lastUnlockedThemeForWatch = _LastUnlockedThemeIndex;
                }
            }
        }

        public static bool Pause
        {
            get
            {
                return _Pause;
            }
            set
            {
                // Ignored outside Gaming or when unchanged. Pausing sets timeScale to 0, which
                // also stops the deltaTime-based counters in Update.
                if (_Status == GameStatusEnum.Gaming && value != _Pause)
                {
                    _Pause = value;

                    if (_Pause)
                    {
                        Time.timeScale = 0;
                    }
                    else
                    {
                        Time.timeScale = 1;
                    }
                    if (GamePause != null)
                    {
                        GamePause(_Pause);
                    }
                }
            }
        }

        public static int Score
        {
            get
            {
                return _Score;
            }
            set
            {
                _Score = value;
            }
        }

        public static bool ZenUnlockFlag
        {
            get
            {
                return _ZenUnlockFlag;
            }
            set
            {
                if (value != _ZenUnlockFlag)
                {
                    _ZenUnlockFlag = value;
                    PlayerPrefs.SetInt("ZenUnlockFlag", value ? 1 : 0);
                }
            }
        }

        public static void ChangeToLastTheme()
        {
            ChangeTheme(_LastUnlockedThemeIndex);
        }

        public static void End(string endReason)
        {
            if (_Status == GameStatusEnum.Gaming)
            {
                // The touch guide counts as seen once a TouchGuide round ends, or once a Normal
                // round played with touch input ends.
                if (!_TouchGuideFlag && (_GameType == GameTypeEnum.TouchGuide || (_GameType == GameTypeEnum.Normal && InputManager.InputType == InputManager.inputTypeEnum.Touch)))
                {
                    _TouchGuideFlag = true;
                    PlayerPrefs.SetInt("TouchGuideFlag", 1);
                }

                // Status is already Ending during EndSet and the handlers, so code reading
                // CurrStatus there sees the new state.
                _Status = GameStatusEnum.Ending;
                Instance.endDuration = PlaneController.Instance.EndSet();
                if (Score > HighestScore)
                {
                    HighestScore = Score;
                    PlayerPrefs.SetInt("HighestScore", HighestScore);
                }
                // Running mean: an average of 10 over 4 rounds plus a score of 20 gives (40 + 20)
                // / 5 = 12.
                _AverageScore = (_AverageScore * _RoundNum + Score) / (_RoundNum + 1);
                _RoundNum += 1;
                PlayerPrefs.SetFloat("AverageScore", _AverageScore);
                PlayerPrefs.SetInt("RoundNum", _RoundNum);
                AnalyticsManager.EndAGame(CurrTheme, _GameType, endReason, Score);
                if (GameStatusChange != null)
                    GameStatusChange(_Status);
            }
        }

        public static void Game(GameTypeEnum type)
        {
            if (_Status == GameStatusEnum.Idle)
            {
                Progress = 0;
                _Status = GameStatusEnum.Gaming;
                _GameType = type;
                ShowTouchGuide = false;

                // TouchGuide rounds always show the guide. Normal rounds show it only for touch
                // input and only until the guide has been seen. Other types never show it.
                switch (type)
                {
                    case GameTypeEnum.Normal:
                        if (!_TouchGuideFlag && InputManager.InputType == InputManager.inputTypeEnum.Touch)
                        {
                            ShowTouchGuide = true;
                        }
                        break;

                    case GameTypeEnum.TouchGuide:
                        ShowTouchGuide = true;
                        break;
                }

                SingleVoyage = 0;
                AnalyticsManager.StartAGame(CurrTheme, type);
                if (GameStatusChange != null)
                    GameStatusChange(_Status);
            }
        }

        //从Ending或init回到idle
        public static void Idle()
        {
            if (_Status == GameStatusEnum.Ending || _Status == GameStatusEnum.Init)
            {
                _Status = GameStatusEnum.Idle;

                // Listeners run before Score is cleared, so they can still read the finished
                // round's score.
                if (GameStatusChange != null)
                    GameStatusChange(_Status);
                Score = 0;
                // Restores normal time speed, whatever it was when the round ended.
                Time.timeScale = 1;
            }
        }

        public static void InitIdle()
        {
            // Only a call made in Init works out the unlocked themes, applies the saved theme and
            // opens the UI; Idle then moves the status on.
            if (_Status == GameStatusEnum.Init)
            {
                CheckLastUnlockedTheme();
                ChangeTheme((int)_Theme);
                UIManager.Open();
            }
            Idle();
        }

        /// <summary>
        /// Theme values double as CFGArr positions: with the last unlocked index at 1, DeepSea (2)
        /// reports locked.
        /// </summary>
        public static bool IsThemeLocked(ThemeEnum theme = ThemeEnum.Null) => (int)(theme == ThemeEnum.Null ? _Theme : theme) > _LastUnlockedThemeIndex;

        //从第一个切下个一个
        public static void NextTheme()
        {
            // Cycling needs at least two unlocked themes; with the last index at 2, the order is
            // 0, 1, 2, 0.
            if (_LastUnlockedThemeIndex > 0)
            {
                if ((int)_Theme == _LastUnlockedThemeIndex)
                {
                    //已经是最后一个了
                    ChangeTheme(0);
                }
                else
                {
                    ChangeTheme((int)_Theme + 1);
                }
            }
        }

        //从最后一个切上一个
        public static void PrevTheme()
        {
            // Same wrap in reverse: with the last index at 2, the order is 2, 1, 0, 2.
            if (_LastUnlockedThemeIndex > 0)
            {
                if ((int)_Theme == 0)
                {
                    //已经是第一个了
                    ChangeTheme(_LastUnlockedThemeIndex);
                }
                else
                {
                    ChangeTheme((int)_Theme - 1);
                }
            }
        }

        private static void ChangeTheme(int index)
        {
            // index is a CFGArr position; the chosen theme is saved and announced, and only its
            // background is left active.
            _Theme = Instance.CFGArr[index].theme;
            PlayerPrefs.SetInt("Theme", (int)_Theme);

            if (ThemeChange != null)
                ThemeChange(_Theme);

            for (int i = 0; i < Instance.CFGArr.Length; i++)
            {
                Instance.CFGArr[i].background.SetBackgroundActive(Instance.CFGArr[i].theme == _Theme);
            }
        }

        private static void CheckLastUnlockedTheme()
        {
            // Skipped once every theme is unlocked. Otherwise, the first theme from position 1
            // with no unlocked pieces ends the unlocked range. With 3 themes and
            // UnlockedPieceList[2] empty, the last index becomes 1, and a saved theme 2 drops to
            // 1.
            if (_LastUnlockedThemeIndex < Instance.CFGArr.Length - 1)
            {
                for (int i = 1; i < Instance.CFGArr.Length; i++)
                {
                    if (PiecesManager.UnlockedPieceList[i].Count == 0)
                    {
                        // Written directly, so unlike the property setter this can lower the
                        // index.
                        _LastUnlockedThemeIndex = i - 1;
                        Instance.lastUnlockedThemeForWatch = _LastUnlockedThemeIndex;
                        if ((int)_Theme > _LastUnlockedThemeIndex)
                        {
                            _Theme = (ThemeEnum)_LastUnlockedThemeIndex;
                        }
                        return;
                    }
                }
                _LastUnlockedThemeIndex = Instance.CFGArr.Length - 1;
                Instance.lastUnlockedThemeForWatch = _LastUnlockedThemeIndex;
            }
        }

        private void Awake()
        {
            // Set first because the static setters and the theme methods reach the instance
            // through Instance.
            Instance = this;
            Application.targetFrameRate = 30;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            HighestScore = PlayerPrefs.GetInt("HighestScore", 0);
            _AverageScore = PlayerPrefs.GetFloat("AverageScore", 0);
            _RoundNum = PlayerPrefs.GetInt("RoundNum", 0);
            Voyage = PlayerPrefs.GetFloat("Voyage", 0);
            _Theme = (ThemeEnum)PlayerPrefs.GetInt("Theme", 0);
            _ZenUnlockFlag = PlayerPrefs.GetInt("ZenUnlockFlag", 0) == 1;
            _TouchGuideFlag = PlayerPrefs.GetInt("TouchGuideFlag", 0) == 1;

            // On device models whose name contains this text, landscape autorotation is turned
            // off.
            if (SystemInfo.deviceModel.Contains("Meizu"))
            {
                Screen.autorotateToLandscapeLeft = false;
                Screen.autorotateToLandscapeRight = false;
            }
        }

        private void OnApplicationPause(bool pause)
        {
            // Voyage changes every frame, so it is saved only when the app goes to the background.
            if (pause)
                PlayerPrefs.SetFloat("Voyage", Voyage);
        }

        private void Update()
        {
            if (_Status == GameStatusEnum.Gaming)
            {
                if (Progress < 1)
                    Progress += progressIncreaseSpeed * Time.deltaTime;
                else
                    Progress = 1;
            }
            // Distance accrues in every state except Ending, including Idle and Init; it stops
            // while paused because deltaTime is then zero.
            if (_Status != GameStatusEnum.Ending)
            {
                Voyage += PlaneController.CurrSpeed * Time.deltaTime * voyageFactor;
                SingleVoyage += PlaneController.CurrSpeed * Time.deltaTime * voyageFactor;
            }
        }
    }
}
