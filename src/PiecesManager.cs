/*
 * Keeps the game's pieces loaded from GameDataEditor data and sorts them into per-theme buckets.
 * It moves them between locked, unlocked and unread as the player progresses. Every bucket list
 * has one slot for each entry of GameManager.Instance.CFGArr plus a final slot for EX-theme
 * pieces, and pieces whose TitleKey lies past EX go to a separate about list. The lists stay empty
 * until the component's first Update runs Init, which then starts GameManager's idle state. After
 * that, UnlockPiece and ReadPiece keep the buckets in step with the stored IsUnlocked and IsRead
 * flags, and the static properties read counts and keys from the buckets.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GameDataEditor;

namespace Weltavex{

	/// <summary>
	/// 负责管理所有碎片
	/// </summary>
	public class PiecesManager : MonoBehaviour {

		// 记录所有未解锁的碎片的列表
		static List<List<string>> _LockedPieceList = new List<List<string>>();
		/// <summary>
		/// Unlocked pieces whose IsRead flag is false, per bucket; UnlockPiece adds keys here and
		/// ReadPiece removes them.
		/// </summary>
		static List<List<string>> _UnreadPieceList = new List<List<string>>();
		static List<List<string>> _UnlockedPieceList = new List<List<string>>();
		/// <summary>
		/// Every piece with TitleKey up to EX, keyed by piece Key; the bucket lists hold only keys
		/// and resolve them here.
		/// </summary>
		static Dictionary<string, GDEPieceData> _PieceDic = new Dictionary<string, GDEPieceData>();
		/// <summary>
		/// All keys per bucket in load order, locked or not.
		/// </summary>
		static List<List<string>> _PieceList = new List<List<string>>();
		/// <summary>
		/// Pieces whose TitleKey is above EX; they stay out of every bucket and out of _PieceDic.
		/// </summary>
		static List<GDEPieceData> _AboutPieceList = new List<GDEPieceData>();

		// 标记全部解锁
		static bool _GameEndFlag;

		public int lockID;

		public static bool GameEndFlag {
			get {
				return _GameEndFlag;
			}
		}

		/// <summary>
		/// The check includes the EX bucket, and it returns true while no buckets exist yet.
		/// </summary>
		public static bool AllPieceUnlocked {
			get {

				for (int i = 0; i < _LockedPieceList.Count; i++) {
					if (_LockedPieceList [i].Count > 0) {
						return false;
					}
				}
				return true;
			}
		}

		public static string LastPieceKey {
			get {
				// The second-to-last bucket is the last regular theme, because the final one holds
				// EX; the key is its last piece in load order, and the access throws when that
				// bucket is empty.
				List<string> list = _PieceList [_PieceList.Count - 2];
				return list [list.Count - 1];
			}
		}

		public static Dictionary<string, GDEPieceData> PieceDic {
			get {
				return _PieceDic;
			}
		}

		public static List<List<string>> PieceList {
			get {
				return _PieceList;
			}
		}

		public static List<List<string>> UnlockedPieceList {
			get {
				return _UnlockedPieceList;
			}
		}
		// 总碎片数
		public static int PieceCount;

		public static int AboutPieceCount {
			get {
				return _AboutPieceList.Count;
			}
		}

		/// <summary>
		/// Sums every bucket but the final EX one, so with bucket sizes 3, 2, 0 and an EX bucket of
		/// 5 it returns 5.
		/// </summary>
		public static int UnlockedPieceCount {
			get {
				int count = 0;
				for (int i = 0; i < _UnlockedPieceList.Count - 1; i++) {
					count += _UnlockedPieceList [i].Count;
				}
				return count;
			}
		}
		public static int CurrThemeUnlockedPieceCount {
			get {
				return _UnlockedPieceList [(int)GameManager.CurrTheme].Count;
			}
		}
		public static int CurrThemePieceCount {
			get {
				return _PieceList [(int)GameManager.CurrTheme].Count;
			}
		}

		/// <summary>
		/// 返回在game里应该解锁的碎片
		/// </summary>
		/// <returns>碎片数据</returns>
		public static GDEPieceData GetLocked() {

			// Scans upward from the last unlocked theme and returns the first locked key of the
			// first bucket that still has one; the EX bucket joins the scan only once _GameEndFlag
			// is set. With LastUnlockedThemeIndex 2, four regular themes, bucket 2 empty and
			// bucket 3 holding a then b, it returns a. Null means nothing is left to unlock.
			int count = GameManager.Instance.CFGArr.Length;

			if (_GameEndFlag) {
				count++;
			}

			int index = GameManager.LastUnlockedThemeIndex;

			while (index < count && _LockedPieceList [index] != null) {

				if (_LockedPieceList [index].Count > 0) {
                    Debug.Log(_PieceDic[_LockedPieceList[index][0]].Key);
                    return _PieceDic [_LockedPieceList [index] [0]];
				}
				index++;
                Debug.Log(index + ";" + (index < count && _LockedPieceList[index] != null));
            }
			return null;
		}

		/// <summary>
		/// 在collection里返回所有已解锁的碎片之一, 随机
		/// </summary>
		/// <returns>碎片数据</returns>
		public static GDEPieceData GetUnlocked() {

			int index = (int)GameManager.CurrTheme;

			// The integer Random.Range excludes its upper bound, so any unlocked key of the
			// current theme can come back; HavePiece with its default argument checks that this
			// bucket is not empty.
			int random = Random.Range (0, _UnlockedPieceList [index].Count);

			return _PieceDic [_UnlockedPieceList [index] [random]];
		}

		public static GDEPieceData GetAbout(int index) {
			return _AboutPieceList [index];
		}

		/// <summary>
		/// Both count helpers go through TitleToIndex, so a theme value above the regular count
		/// reads the EX bucket.
		/// </summary>
		public static int GetUnlockedPieceCount(GameManager.ThemeEnum theme) {

			return _UnlockedPieceList [TitleToIndex (theme)].Count;
		}

		public static int GetPieceCount(GameManager.ThemeEnum theme) {

			return _PieceList [TitleToIndex (theme)].Count;
		}

		public static List<string> GetPiecesByTheme(GameManager.ThemeEnum theme, bool needUnlocked = true) {

			List<string> list = new List<string> ();

			// Reads the GameDataEditor items directly instead of the buckets and compares the raw
			// theme value to TitleKey; with needUnlocked false every piece of the theme is
			// returned, otherwise only unlocked ones.
			List<GDEPieceData> allPieces = GDEDataManager.GetAllItems<GDEPieceData> ();


            for (int i = 0; i< allPieces.Count; i++) {
				if ((int)theme == allPieces[i].TitleKey) {
					if (needUnlocked && allPieces[i].IsUnlocked || !needUnlocked) {
						list.Add (allPieces [i].Key);
					}	
				}
			}
			return list;
		}

		public static string HaveUnreadPiece(GameManager.ThemeEnum theme = GameManager.ThemeEnum.Null) {

			// With no theme given, buckets are checked in order, the EX bucket only once the game
			// has ended, and the first unread key found wins. A given theme reads its own bucket,
			// with EX mapped to the final one. An empty string means nothing is unread.
			if (theme == GameManager.ThemeEnum.Null) {
				
				int itemCount = GameManager.Instance.CFGArr.Length;
				if (_GameEndFlag) {
					itemCount++;
				}

				for (int i = 0; i < itemCount; i++) {
					if (_UnreadPieceList [i] == null)
						break;
					if (_UnreadPieceList [i].Count > 0) {
						return _UnreadPieceList [i] [0];
					}
				}
			} else {
				int index = (int)theme;

				if (theme == GameManager.ThemeEnum.EX) {
					index = _UnreadPieceList.Count - 1;
				}

				if (_UnreadPieceList [index].Count > 0) {
					return _UnreadPieceList [index] [0];
				}
			}
            return string.Empty;
		}
        public static int GetUnreadPieceTheme() {
            string piece = HaveUnreadPiece();
            // Returns -1 when nothing is unread; otherwise it returns the raw TitleKey, which for
            // an EX piece is the EX value rather than its bucket index.
            if (KUtils.IsNullOrEmpty(piece)) {
                return -1;
            }
            return _PieceDic[piece].TitleKey;
        }
		public static bool HavePiece(GameManager.ThemeEnum theme = GameManager.ThemeEnum.Null) {
            if (theme == GameManager.ThemeEnum.Null) {
                theme = GameManager.CurrTheme;
            }
			return _UnlockedPieceList [(int)theme].Count > 0;
		}

		/// <summary>
		/// 将碎片变为已读
		/// </summary>
		/// <param name="pieceKey">碎片Key</param>
		public static void ReadPiece(string pieceKey) {
			// Throws for an unknown key. The flag is saved before the key leaves the unread
			// bucket, and removing a key that is not there changes nothing.
			GDEPieceData data = _PieceDic [pieceKey];
			data.IsRead = true;

			GDEDataManager.Save ();

			_UnreadPieceList [TitleToIndex (data)].Remove (pieceKey);
		}

		public static void Save() {
			GDEDataManager.Save ();
		}

		public static int TitleToIndex(GDEPieceData data) {
			int index = data.TitleKey;

			// Clamps any title above the regular theme count to that count, which is the EX
			// bucket; with four regular themes, TitleKey 7 gives 4 and TitleKey 3 gives 3.
			if (index > GameManager.Instance.CFGArr.Length) {
				index = GameManager.Instance.CFGArr.Length;
			}
			return index;
		}

		public static int TitleToIndex(GameManager.ThemeEnum theme) {
			int index = (int)theme;

			if (index > GameManager.Instance.CFGArr.Length) {
				index = GameManager.Instance.CFGArr.Length;
			}

			return index;
		}

		/// <summary>
		/// 如果传入的key对应碎片存在然后尚未解锁
		/// </summary>
		/// <param name="pieceKey">Piece key.</param>
		public static bool UnlockPiece(string pieceKey, bool byAD = false) {
			// Returns false for an unknown key or an already unlocked piece, so repeated calls do
			// not move keys or complete achievements twice.
			if (_PieceDic.ContainsKey (pieceKey)) {

				GDEPieceData data = _PieceDic [pieceKey];

				if (!data.IsUnlocked) {

					int index = TitleToIndex (data);
                    
					// A regular theme completes its own achievement, while EX pieces complete
					// Peace. Unlocking in a theme other than the last unlocked one raises
					// NewThemeUnlockFlag and advances LastUnlockedThemeIndex by one step, not to
					// index.
					if (index < GameManager.Instance.CFGArr.Length) {
						KPlatformNew.CompleteAchievement ((KPlatformNew.AchievementEnum)index, 1);
						if (index != GameManager.LastUnlockedThemeIndex) {
							GameManager.NewThemeUnlockFlag = true;
							GameManager.LastUnlockedThemeIndex++;
						}
					} else {
						KPlatformNew.CompleteAchievement (KPlatformNew.AchievementEnum.Peace, 1);
					}


					_PieceDic [pieceKey].IsUnlocked = true;
				
					// The key moves from the locked bucket to the unlocked one and is queued as
					// unread; this method does not call Save itself.
					_LockedPieceList [index].Remove (pieceKey);

					_UnlockedPieceList [index].Add (pieceKey);

					AddUnreadPiece (data);

					// Emptying the last regular theme's locked bucket ends the game, which lets
					// GetLocked and HaveUnreadPiece reach the EX bucket.
					if (index == GameManager.Instance.CFGArr.Length - 1 && _LockedPieceList [index].Count == 0) {
						_GameEndFlag = true;
						KPlatformNew.RevealAchievement (KPlatformNew.AchievementEnum.Curtain);
						KPlatformNew.RevealAchievement (KPlatformNew.AchievementEnum.Peace);
					}

                    AnalyticsManager.CollectAPiece(pieceKey, byAD);


                    return true;
				}
			}
			return false;

		}

		static void AddUnreadPiece(GDEPieceData piece) {
			_UnreadPieceList [TitleToIndex (piece)].Add (piece.Key);
		}

		static void Init() {

			GDEDataManager.Init ("gde_data", false);

			// 查看是否有数据。。。
			List<GDEPieceData> allPieces = GDEDataManager.GetAllItems<GDEPieceData> ();

			// With no pieces in the data the method returns before any bucket is created, yet
			// Update still marks initialisation done, so Init is not tried again.
			if (allPieces.Count == 0) {
				Debug.LogError ("数据为空！！");
				return;
			}

			// Runs CFGArr.Length + 1 times: one bucket per regular theme and a last one for EX.
			for (int i = 0; i <= GameManager.Instance.CFGArr.Length; i++) {
				_LockedPieceList.Add (new List<string> ());
				_PieceList.Add (new List<string> ());
				_UnreadPieceList.Add(new List<string> ());
				_UnlockedPieceList.Add (new List<string> ());
			}

			for (int i = 0; i < allPieces.Count; i++) {

				if (allPieces [i].TitleKey <= (int)GameManager.ThemeEnum.EX) {
					_PieceDic.Add (allPieces [i].Key, allPieces [i]);

                    int index = allPieces[i].TitleKey;

                    // EX pieces go to the final bucket and are left out of PieceCount; every other
                    // piece is counted.
                    if (index == (int)GameManager.ThemeEnum.EX) {
						index = GameManager.Instance.CFGArr.Length;
					} else {
						PieceCount++;
					}

					_PieceList [index].Add (allPieces [i].Key);

					TestCheck (allPieces[i]);

					if (!allPieces [i].IsUnlocked) {
						_LockedPieceList [index].Add (allPieces [i].Key);
					} else {
						_UnlockedPieceList [index].Add (allPieces [i].Key);

						if (!allPieces [i].IsRead) {
							AddUnreadPiece (allPieces [i]);
						}
					}

				} else {
					_AboutPieceList.Add (allPieces [i]);
				}
			}


			// Loaded data in which the last regular theme is already fully unlocked starts with
			// the game ended.
			if (_LockedPieceList [GameManager.Instance.CFGArr.Length - 1].Count == 0) {
				_GameEndFlag = true;
			}

			GameManager.InitIdle ();
		}

        private static void TestCheck(GDEPieceData data) {
        }
		private void Start() {
			_Instance = this;
		}

		bool _initFlag;

		private void Update() {
			
			// Init runs from the first Update rather than Start, so every static list stays empty
			// until that frame.
			if (!_initFlag) {
				Init ();
				_initFlag = true;
			}
		}

		private static PiecesManager _Instance;
	}

}
