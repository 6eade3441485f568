using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Weltavex.Tests
{
    // One test a job of the game, each in a scene of its own, played through the example's commands.
    public class JobTests
    {
        [Fact]
        public void Boot() => Isolated.Run<JobTests>(nameof(BootScene));

        internal static void BootScene()
        {
            var play = new Play(Play.Saved(Play.Join(Play.Unlocked(1101, 1101), new[] { "Theme", "1", "Voyage", "12.5" })));
            string screen = play.Do("screen");
            Assert.Contains("theme Tunnel", screen);
            Assert.Contains("[HintText]", screen);
            Assert.Contains("12.5KM", screen);
            Assert.Contains("1</size>/53", screen);
            play.Do("run 1", "click HintOK", "run 1");
            Assert.Contains("[HintText]", play.Do("screen"));
            play.Do("click HintOK", "run 1");
            Assert.DoesNotContain("[HintText]", play.Do("screen"));
            Assert.Contains("Commands:", play.Do("click", "run x"));
        }

        [Fact]
        public void NormalRound() => Isolated.Run<JobTests>(nameof(NormalRoundScene));

        internal static void NormalRoundScene()
        {
            string prefs = Play.Saved("TouchGuideFlag", "1");
            var play = Play.Started(prefs);
            play.Do("click Start");
            var kinds = new System.Collections.Generic.HashSet<string>();
            bool below = false;
            for (int i = 0; i < 90 * 30; i++)
            {
                play.Until(() => false, 1f / 30, true);
                kinds.UnionWith(CollisionSpawner.SpawnList.Select(c => c.GetType().Name));
                below |= CollisionSpawner.SpawnList.Any(c => c.transform.position.y < 0);
            }
            Assert.True(kinds.Count >= 5, string.Join(",", kinds));
            Assert.True(below, "No obstacle was placed below the tunnel's centre");
            Assert.All(Engine.FindAll<WaveUnit>(), w => Assert.Equal(-w.top.localPosition.y, w.bottom.localPosition.y, 3));
            int score = GameManager.Score;
            Assert.True(score > 20);
            Assert.Equal(GameManager.GameStatusEnum.Gaming, GameManager.CurrStatus);

            play.Do("hold up");
            Assert.True(play.Until(() => GameManager.CurrStatus == GameManager.GameStatusEnum.Ending, 10));
            float crashZ = PlaneController.Instance.transform.position.z;
            play.Do("hold");
            Assert.True(play.Until(() => GameManager.CurrStatus == GameManager.GameStatusEnum.Ending && PlaneController.Instance.transform.position.z < crashZ - 10, 10));
            Assert.True(play.Until(() => GameManager.CurrStatus == GameManager.GameStatusEnum.Idle, 10));
            play.Do("quit");
            Engine.ApplicationPause(true);
            string saved = File.ReadAllText(prefs);
            Assert.Contains("\"HighestScore\":\"" + GameManager.HighestScore + "\"", saved);
            Assert.True(GameManager.HighestScore >= score);
            Assert.Contains("\"RoundNum\":\"1\"", saved);
            Assert.Contains("\"Voyage\"", saved);
        }

        [Fact]
        public void TouchGuide() => Isolated.Run<JobTests>(nameof(TouchGuideScene));

        internal static void TouchGuideScene()
        {
            var play = Play.Started();
            Assert.Equal(InputManager.inputTypeEnum.Touch, InputManager.InputType);
            Assert.Contains("Cannot click Postcard: hidden", play.Do("click Postcard"));
            play.Do("click Start");
            Assert.True(GameManager.ShowTouchGuide);
            Assert.True(play.Until(() => GameWidget.Instance.hint.text == "Slide both fingers to fly up", 10));
            float roll = 0;
            Assert.True(play.Until(() => { float z = PlaneController.Instance.transform.eulerAngles.z; roll = System.Math.Max(roll, Mathf.Min(z, 360 - z)); return !GameManager.ShowTouchGuide; }, 40));
            Assert.True(roll > 30, "The guide's fingers did not roll the plane: " + roll);
            Assert.Equal(4, GameManager.Score);
            Assert.True(play.Until(() => GameWidget.Instance.hint.text == "Now fly on your own", 2));
        }

        [Fact]
        public void Pieces() => Isolated.Run<JobTests>(nameof(PiecesScene));

        internal static void PiecesScene()
        {
            var play = Play.Started(Play.Saved(Play.Join(Play.Unlocked(1001, 1013), new[] { "TouchGuideFlag", "1", "CurrNoGuaranteeCount", "5" })));
            Assert.Equal(0, GameManager.LastUnlockedThemeIndex);
            play.Do("click Start");
            Assert.True(play.Until(() => PiecesManager.PieceDic["1101"].IsUnlocked, 60, true), play.Out.ToString());
            Assert.Contains("Achievement Tunnel: 1 steps", play.Out.ToString());
            Assert.Equal("1101", PiecesManager.HaveUnreadPiece(GameManager.ThemeEnum.Tunnel));
            Assert.Equal(1, GameManager.LastUnlockedThemeIndex);
            play.Do("hold up");
            Assert.True(play.Until(() => GameManager.CurrStatus == GameManager.GameStatusEnum.Idle, 30));
            play.Do("hold", "run 1.5");
            Assert.Equal(GameManager.ThemeEnum.Tunnel, GameManager.CurrTheme);
            Assert.Contains("14</size>/53", play.Do("screen"));
        }

        [Fact]
        public void PostcardBook() => Isolated.Run<JobTests>(nameof(PostcardBookScene));

        internal static void PostcardBookScene()
        {
            string prefs = Play.Saved(Play.Join(Play.Unlocked(1001, 1003), Play.Unlocked(1101, 1101), new[] { "1001_IsRead", "1" }));
            var play = Play.Started(prefs);
            play.Do("click Postcard", "run 1");
            var book = BookWidget.Instance;
            Assert.Equal(new[] { 1f, 1f, 0.2f, 0f }, book.bookmarkList.Select(b => b.alpha));
            Assert.Equal("Void 2", book.summaryText.text);
            play.Do("swipe left", "run 1");
            Assert.Equal("Void 3", book.summaryText.text);
            play.Do("click BookmarkTunnel", "run 1.5");
            Assert.Equal("Tunnel 1", book.summaryText.text);
            play.Do("click BookBack", "run 1", "click Settings", "toggle Simplified", "click SettingsBack", "run 1", "click Postcard", "run 1.5");
            Assert.Equal("虚空 3", book.summaryText.text);
            play.Do("click BookBack", "run 1");
            Assert.Contains("[Start", play.Do("screen"));
            string saved = File.ReadAllText(prefs);
            Assert.Contains("\"1002_IsRead\":\"1\"", saved);
            Assert.Contains("\"1101_IsRead\":\"1\"", saved);
        }

        [Fact]
        public void ThemeSwipe() => Isolated.Run<JobTests>(nameof(ThemeSwipeScene));

        internal static void ThemeSwipeScene()
        {
            var play = Play.Started(Play.Saved(Play.Join(Play.Unlocked(1101, 1101), Play.Unlocked(1201, 1201))));
            var voidColor = Camera.main.backgroundColor;
            play.Do("swipe left", "run 1");
            Assert.Equal(GameManager.ThemeEnum.Tunnel, GameManager.CurrTheme);
            var backgrounds = GameManager.Instance.CFGArr.Select(c => c.background.particleArr[0].isPlaying).ToArray();
            Assert.Equal(new[] { false, true, false }, backgrounds);
            Assert.NotEqual(voidColor, Camera.main.backgroundColor);
            Assert.Equal(RenderSettings.fogColor, Camera.main.backgroundColor);
            play.Do("run 40");
            Assert.InRange(Engine.FindAll<Transform>().Count(t => t.name.StartsWith("Ring") && t.gameObject.activeInHierarchy), 1, 9);
            play.Do("swipe left", "swipe left", "run 1");
            Assert.Equal(GameManager.ThemeEnum.Void, GameManager.CurrTheme);
            play.Do("swipe right", "run 1");
            Assert.Equal(GameManager.ThemeEnum.DeepSea, GameManager.CurrTheme);
            Assert.Equal(190, RenderSettings.fogEndDistance, 1);
        }

        [Fact]
        public void Settings() => Isolated.Run<JobTests>(nameof(SettingsScene));

        internal static void SettingsScene()
        {
            string prefs = Play.Saved();
            var play = Play.Started(prefs, true);
            play.Do("click Settings", "run 1", "toggle YInverse", "toggle Performance", "toggle Traditional", "toggle Gyro", "click SettingsBack", "run 1");
            Assert.True(InputManager.YInverse);
            Assert.Equal(KQuality.QualityEnum.Low, KQuality.Quality);
            Assert.Equal("zh-TW", I2.Loc.LocalizationManager.CurrentLanguageCode);
            Assert.Equal(InputManager.inputTypeEnum.Gyro, InputManager.InputType);
            string saved = File.ReadAllText(prefs);
            Assert.Contains("\"YInverse\":\"1\"", saved);
            Assert.Contains("\"InputType\":\"2\"", saved);
            Assert.Contains("zh-TW", saved);
            Assert.Contains("\"Quality\":\"0\"", saved);
        }

        [Fact]
        public void AboutRound() => Isolated.Run<JobTests>(nameof(AboutRoundScene));

        internal static void AboutRoundScene()
        {
            var play = Play.Started(Play.Saved(Play.Join(Play.Unlocked(1001, 1013), Play.Unlocked(1101, 1120), Play.Unlocked(1201, 1220), Play.Unlocked(1801, 1814), new[] { "TouchGuideFlag", "1" })));
            Assert.True(PiecesManager.GameEndFlag);
            play.Do("click Settings", "run 1", "click About");
            Assert.Equal(GameManager.GameTypeEnum.About, GameManager.CurrGameType);
            Assert.True(play.Until(() => GameManager.CurrStatus != GameManager.GameStatusEnum.Gaming, 150));
            string log = play.Out.ToString();
            Assert.Contains("EndAGame: Void About About", log);
            Assert.Contains("Achievement Curtain", log);
            Assert.Equal(12, PiecesManager.AboutPieceCount);
            Assert.Empty(CollisionSpawner.SpawnList);

            // Left on the frame after the spawner's every-100-frames check has set the end timer past the last text: the next round must not end as About.
            Assert.True(play.Until(() => GameManager.CurrStatus == GameManager.GameStatusEnum.Idle, 10));
            play.Do("click Settings", "run 1", "click About");
            bool lastSeen = false;
            Assert.True(play.Until(() => (lastSeen |= Engine.FindAll<FlowText>().Any(t => t.gameObject.activeInHierarchy && t.TMPRO.text == "About 12")) && Time.frameCount % 100 == 1 &&
                Engine.FindAll<FlowText>().All(t => !t.gameObject.activeInHierarchy || t.transform.position.z < PlaneController.Instance.transform.position.z), 150));
            play.Do("click Pause", "click Exit");
            Assert.True(play.Until(() => GameManager.CurrStatus == GameManager.GameStatusEnum.Idle, 10));
            play.Do("click Start", "run 15");
            Assert.Equal(GameManager.GameStatusEnum.Gaming, GameManager.CurrStatus);
            Assert.DoesNotContain("Normal About", play.Out.ToString());
        }

        [Fact]
        public void Zen() => Isolated.Run<JobTests>(nameof(ZenScene));

        internal static void ZenScene()
        {
            var play = Play.Started();
            play.Do("click Zen", "run 1", "click Buy", "run 1", "click WeChatPay", "click ZenVideo");
            string log = play.Out.ToString();
            Assert.Contains("Toast: Purchase failed", log);
            Assert.Contains("no ad", log);
            Assert.False(GameManager.ZenUnlockFlag);
            Assert.Contains("hidden", play.Do("click Song1"));

            KPlatformNew.TestBillingPaid = true;
            play.Do("click Buy", "run 1", "click Alipay", "run 1");
            Assert.True(GameManager.ZenUnlockFlag);
            play.Do("click Song1", "run 1");
            Assert.Contains("[SongName] Echo", play.Do("screen"));
            play.Do("run 20");
            Assert.Equal(GameManager.GameTypeEnum.Zen, GameManager.CurrGameType);
            Assert.Equal(GameManager.GameStatusEnum.Gaming, GameManager.CurrStatus);
            Assert.True(GameManager.Score > 0);
            play.Do("click Pause", "click Exit", "run 0.5");
            Assert.Equal(GameManager.GameStatusEnum.Ending, GameManager.CurrStatus);
        }

        [Fact]
        public void PauseResumeExit() => Isolated.Run<JobTests>(nameof(PauseResumeExitScene));

        internal static void PauseResumeExitScene()
        {
            var play = Play.Started(Play.Saved("TouchGuideFlag", "1"));
            play.Do("click Start", "run 1", "click Pause");
            Assert.True(GameManager.Pause);
            Assert.False(AudioManager.Instance.musicSource.isPlaying);
            float z = PlaneController.Instance.transform.position.z;
            play.Do("run 2");
            Assert.Equal(z, PlaneController.Instance.transform.position.z);
            play.Do("click Play", "run 0.5");
            Assert.False(GameManager.Pause);
            Assert.True(AudioManager.Instance.musicSource.isPlaying);
            Assert.True(PlaneController.Instance.transform.position.z > z);
            play.Do("click Pause", "click Exit", "run 0.5");
            Assert.Contains("EndAGame: Void Normal Exit", play.Out.ToString());
            Assert.True(play.Until(() => GameManager.CurrStatus == GameManager.GameStatusEnum.Idle, 10));
        }

        [Fact]
        public void Achievements() => Isolated.Run<JobTests>(nameof(AchievementsScene));

        internal static void AchievementsScene()
        {
            var play = Play.Started();
            Assert.Contains("Signed in", play.Do("click Achievements"));
            Assert.Contains("Achievement Curtain", play.Do("click Achievements"));
        }

        [Fact]
        public void PhoneSteering() => Isolated.Run<JobTests>(nameof(PhoneSteeringScene));

        internal static void PhoneSteeringScene()
        {
            var play = Play.Started(Play.Saved("TouchGuideFlag", "1"), true);
            play.Do("click Start", "drag 0.5 0.5", "run 0.5");
            var plane = PlaneController.Instance.transform;
            Assert.True(plane.position.y > 0.5f);
            play.Do("drag 0.5 -0.5", "run 0.3");
            Assert.True(plane.eulerAngles.z > 180 && plane.eulerAngles.z < 350, plane.eulerAngles.ToString());
            play.Do("release", "click Pause", "click Exit");
            Assert.True(play.Until(() => GameManager.CurrStatus == GameManager.GameStatusEnum.Idle, 10));
            play.Do("click Settings", "toggle Gyro", "click SettingsBack", "run 1", "click Start", "tilt 20 0", "run 0.5");
            Assert.True(plane.position.y > 0.5f, plane.position.ToString());
        }
    }
}
