using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Weltavex.Tests
{
    // The rules the jobs rest on: piece lists, theme bounds, records, input maths, text chance, the touch guide flag.
    public class RuleTests
    {
        private static readonly string[] _Themes = Play.Join(Play.Unlocked(1001, 1013), Play.Unlocked(1101, 1120));

        [Fact]
        public void PieceLists() => Isolated.Run<RuleTests>(nameof(PieceListsScene));

        internal static void PieceListsScene()
        {
            new Play();
            Assert.Equal(3, PiecesManager.TitleToIndex(GameManager.ThemeEnum.EX));
            Assert.Equal(3, PiecesManager.TitleToIndex(PiecesManager.PieceDic["1801"]));
            Assert.Equal(53, PiecesManager.PieceCount);
            Assert.Equal(14, PiecesManager.PieceList[3].Count);
            Assert.Equal(12, PiecesManager.AboutPieceCount);
            Assert.Equal(67, PiecesManager.PieceDic.Count);
            Assert.Equal("1220", PiecesManager.LastPieceKey);
            Assert.Equal("1001", PiecesManager.GetLocked().Key);
            Assert.True(PiecesManager.UnlockPiece("1001"));
            Assert.False(PiecesManager.UnlockPiece("1001"));
            Assert.False(PiecesManager.UnlockPiece("9999"));
            for (int k = 1002; k <= 1013; k++)
                PiecesManager.UnlockPiece(k.ToString());
            Assert.Equal("1101", PiecesManager.GetLocked().Key);
        }

        [Fact]
        public void GameEnd() => Isolated.Run<RuleTests>(nameof(ThemesDoneAtBootScene));

        internal static void ThemesDoneAtBootScene()
        {
            new Play(Play.Saved(Play.Join(_Themes, Play.Unlocked(1201, 1220))));
            Assert.True(PiecesManager.GameEndFlag);
            Assert.Equal("1801", PiecesManager.GetLocked().Key);
            for (int k = 1801; k <= 1814; k++)
                PiecesManager.UnlockPiece(k.ToString());
            Assert.True(PiecesManager.AllPieceUnlocked);
            Assert.Null(PiecesManager.GetLocked());
        }

        [Fact]
        public void LastPieceTurnsRoundIntoAbout() => Isolated.Run<RuleTests>(nameof(LastPieceScene));

        internal static void LastPieceScene()
        {
            var play = Play.Started(Play.Saved(Play.Join(_Themes, Play.Unlocked(1201, 1219), new[] { "TouchGuideFlag", "1", "CurrNoGuaranteeCount", "5" })));
            play.Do("click Start");
            Assert.True(play.Until(() => GameManager.CurrGameType == GameManager.GameTypeEnum.About, 90, true), play.Out.ToString());
            Assert.True(PiecesManager.PieceDic["1220"].IsUnlocked);
            Assert.Equal(GameManager.GameStatusEnum.Gaming, GameManager.CurrStatus);
            Assert.True(PiecesManager.GameEndFlag);
            Assert.Equal("1801", PiecesManager.GetLocked()?.Key);
            Assert.Contains("Achievement Curtain revealed", play.Out.ToString());
        }

        [Fact]
        public void ThemeBounds()
        {
            Isolated.Run<RuleTests>(nameof(OnlyVoidScene));
            Isolated.Run<RuleTests>(nameof(TwoThemesScene));
        }

        internal static void OnlyVoidScene()
        {
            var play = Play.Started(Play.Saved("Theme", "1"));
            Assert.Equal(GameManager.ThemeEnum.Void, GameManager.CurrTheme);
            play.Do("swipe left", "run 1", "swipe right", "run 1");
            Assert.Equal(GameManager.ThemeEnum.Void, GameManager.CurrTheme);
        }

        internal static void TwoThemesScene()
        {
            var play = Play.Started(Play.Saved(Play.Join(Play.Unlocked(1101, 1101), new[] { "Theme", "2" })));
            Assert.Equal(GameManager.ThemeEnum.Tunnel, GameManager.CurrTheme);
            Assert.Equal(1, GameManager.LastUnlockedThemeIndex);
            play.Do("swipe left", "run 1");
            Assert.Equal(GameManager.ThemeEnum.Void, GameManager.CurrTheme);
            play.Do("swipe right", "run 1");
            Assert.Equal(GameManager.ThemeEnum.Tunnel, GameManager.CurrTheme);
        }

        [Fact]
        public void RoundRecords() => Isolated.Run<RuleTests>(nameof(RoundRecordsScene));

        internal static void RoundRecordsScene()
        {
            var play = Play.Started(Play.Saved("TouchGuideFlag", "1", "AverageScore", "10", "RoundNum", "3", "HighestScore", "50"));
            play.Do("click Start");
            Assert.True(play.Until(() => GameManager.Score >= 2, 60, true));
            play.Do("click Pause", "click Exit");
            int score = GameManager.Score;
            Assert.Equal(GameManager.GameStatusEnum.Ending, GameManager.CurrStatus);
            Assert.Equal((30f + score) / 4, PlayerPrefs.GetFloat("AverageScore"), 4);
            Assert.Equal(4, PlayerPrefs.GetInt("RoundNum"));
            Assert.Equal(50, PlayerPrefs.GetInt("HighestScore"));
            Assert.Equal(50, GameManager.HighestScore);
        }

        [Fact]
        public void TouchMaths() => Isolated.Run<RuleTests>(nameof(TouchMathsScene));

        internal static void TouchMathsScene()
        {
            new Play();
            float mid = 1080 * 0.4f, half = 1080 * 0.7f;
            Near(new Vector2(0.5f, 0.25f), InputManager.TouchInputCal(new Vector2(100, mid + half / 2), new Vector2(1800, mid)));
            Near(new Vector2(-0.5f, 0.25f), InputManager.TouchInputCal(new Vector2(1800, mid + half / 2), new Vector2(100, mid)));
            Near(new Vector2(1, 0), InputManager.TouchInputCal(new Vector2(100, mid + 3 * half), new Vector2(1800, mid - 3 * half)));
            Near(new Vector2(-0.5f, -0.75f), InputManager.TouchInputCal(new Vector2(100, -1000), new Vector2(1800, mid - half / 2)));
            Near(new Vector2(0.5f, 0.25f), InputManager.TouchInputCalNoMid(new Vector2(100, half / 2), new Vector2(1800, 0)));
            Near(new Vector2(-1, 0.5f), InputManager.TouchInputCalNoMid(new Vector2(1800, 3 * half), new Vector2(100, 0)));
            InputManager.YInverse = true;
            Near(new Vector2(0.5f, -0.25f), InputManager.TouchInputCal(new Vector2(100, mid + half / 2), new Vector2(1800, mid)));
            Near(new Vector2(-0.5f, -0.25f), InputManager.TouchInputCalNoMid(new Vector2(1800, half / 2), new Vector2(100, 0)));
        }

        [Fact]
        public void YInverseKeys() => Isolated.Run<RuleTests>(nameof(YInverseKeysScene));

        internal static void YInverseKeysScene()
        {
            var play = Play.Started(Play.Saved("TouchGuideFlag", "1", "YInverse", "1"));
            play.Do("click Start", "run 0.5");
            float y = PlaneController.Instance.transform.position.y;
            play.Do("hold up", "run 0.5");
            Assert.True(PlaneController.Instance.transform.position.y < y - 0.5f);
        }

        [Fact]
        public void TextChance()
        {
            Isolated.Run<RuleTests>(nameof(GuaranteedTextScene));
            Isolated.Run<RuleTests>(nameof(NoTextInFirstGuideScene));
        }

        internal static void GuaranteedTextScene()
        {
            string prefs = Play.Saved(Play.Join(Play.Unlocked(1001, 1001), new[] { "TouchGuideFlag", "1", "CurrNoGuaranteeCount", "5" }));
            var play = Play.Started(prefs);
            play.Do("click Start");
            Assert.True(play.Until(() => Logged(play, "1002"), 60, true), play.Out.ToString());
            Assert.Contains("\"CurrNoGuaranteeCount\":\"0\"", File.ReadAllText(prefs));
        }

        internal static void NoTextInFirstGuideScene()
        {
            string prefs = Play.Saved("CurrNoGuaranteeCount", "5");
            var play = Play.Started(prefs);
            play.Do("click Settings", "run 1", "click Help");
            Assert.Equal(GameManager.GameTypeEnum.TouchGuide, GameManager.CurrGameType);
            Assert.True(play.Until(() => PlayerPrefs.GetInt("CurrNoGuaranteeCount") == 6, 90, true), play.Out.ToString());
            play.Until(() => false, 8, true);
            Assert.False(Logged(play, "1001"));
            Assert.Contains("\"CurrNoGuaranteeCount\":\"6\"", File.ReadAllText(prefs));
        }

        [Fact]
        public void TouchGuideFlag()
        {
            Isolated.Run<RuleTests>(nameof(TouchGuideFlagScene));
            Isolated.Run<RuleTests>(nameof(GyroNoGuideScene));
        }

        internal static void TouchGuideFlagScene()
        {
            string prefs = Play.Saved();
            var play = Play.Started(prefs);
            play.Do("click Start", "run 0.5");
            Assert.True(GameManager.ShowTouchGuide);
            Exit(play);
            Assert.Contains("\"TouchGuideFlag\":\"1\"", File.ReadAllText(prefs));
            play.Do("click Start", "run 0.5");
            Assert.False(GameManager.ShowTouchGuide);
            Exit(play);
            play.Do("click Settings", "run 1", "click Help", "run 0.5");
            Assert.Equal(GameManager.GameTypeEnum.TouchGuide, GameManager.CurrGameType);
            Assert.True(GameManager.ShowTouchGuide);
        }

        internal static void GyroNoGuideScene()
        {
            string prefs = Play.Saved("InputType", "2");
            var play = Play.Started(prefs, true);
            play.Do("click Start", "run 0.5");
            Assert.False(GameManager.ShowTouchGuide);
            Exit(play);
            Assert.DoesNotContain("TouchGuideFlag", File.ReadAllText(prefs));
        }

        private static void Exit(Play play)
        {
            play.Do("click Pause", "click Exit");
            Assert.Equal(GameManager.GameStatusEnum.Ending, GameManager.CurrStatus);
            Assert.True(play.Until(() => GameManager.CurrStatus == GameManager.GameStatusEnum.Idle, 10));
            play.Do("run 1");
        }

        private static void Near(Vector2 expected, Vector2 actual)
        {
            Assert.True((expected - actual).magnitude < 1e-4f, expected + " != " + actual);
        }

        private static bool Logged(Play play, string line) => play.Out.ToString().Split('\n').Any(l => l.Trim() == line);
    }
}
