// No analytics service here: each event is printed through Debug.Log.
using UnityEngine;

namespace Weltavex {
    public static class AnalyticsManager {
        public static void BusinessEvent(string currency, string productId) {
            Log("BusinessEvent", currency + " " + productId);
        }

        public static void CollectAPiece(string pieceKey, bool byAD) {
            Log("CollectAPiece", pieceKey + " byAD:" + byAD);
        }

        public static void EndAGame(GameManager.ThemeEnum theme, GameManager.GameTypeEnum type, string endReason, int score) {
            Log("EndAGame", theme + " " + type + " " + endReason + " score:" + score);
        }

        public static void Purchase(int code) {
            Log("Purchase", "code:" + code);
        }

        public static void StartAGame(GameManager.ThemeEnum theme, GameManager.GameTypeEnum type) {
            Log("StartAGame", theme + " " + type);
        }

        public static void WatchAD(string place, bool success) {
            Log("WatchAD", place + " success:" + success);
        }

        private static void Log(string eventName, string data) {
            Debug.Log("[Analytics] " + eventName + ": " + data);
        }
    }
}
