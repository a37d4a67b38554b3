// Stand-in for Steamworks.NET (Steam as a sign-in/platform service): SteamAPI initialises, stats, achievements and leaderboard scores are kept for the user in a file in the save folder (read at Init, written by StoreStats and uploads), leaderboards keep each user's best score, and results come back through Callback<T>/CallResult<T> on SteamAPI.RunCallbacks. No friends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Steamworks
{
	public enum EResult { k_EResultOK = 1, k_EResultFail = 2, k_EResultInvalidParam = 8 }
	public enum EFriendFlags { k_EFriendFlagNone = 0x00, k_EFriendFlagImmediate = 0x04 }
	public enum EPersonaState { k_EPersonaStateOffline = 0, k_EPersonaStateOnline = 1 }
	public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal, k_ELeaderboardDataRequestGlobalAroundUser, k_ELeaderboardDataRequestFriends, k_ELeaderboardDataRequestUsers }
	public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodNone, k_ELeaderboardUploadScoreMethodKeepBest, k_ELeaderboardUploadScoreMethodForceUpdate }

	public struct AppId_t
	{
		public uint m_AppId;
		public AppId_t(uint value) { m_AppId = value; }
	}

	public struct CGameID
	{
		public ulong m_GameID;
		public CGameID(AppId_t nAppID) { m_GameID = nAppID.m_AppId; }
		public static explicit operator ulong(CGameID id) { return id.m_GameID; }
	}

	public struct CSteamID
	{
		public ulong m_SteamID;
		public CSteamID(ulong id) { m_SteamID = id; }
		public bool IsValid() { return m_SteamID != 0; }
	}

	public struct SteamAPICall_t { public ulong m_SteamAPICall; }
	public struct SteamLeaderboard_t { public ulong m_SteamLeaderboard; }
	public struct SteamLeaderboardEntries_t { public ulong m_SteamLeaderboardEntries; }

	public struct LeaderboardEntry_t
	{
		public CSteamID m_steamIDUser;
		public int m_nGlobalRank;
		public int m_nScore;
		public int m_cDetails;
	}

	public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; public CSteamID m_steamIDUser; }
	public struct UserStatsStored_t { public ulong m_nGameID; public EResult m_eResult; }
	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
		public bool m_bGroupAchievement;
		public string m_rgchAchievementName;
		public uint m_nCurProgress;
		public uint m_nMaxProgress;
	}
	public struct LeaderboardFindResult_t { public SteamLeaderboard_t m_hSteamLeaderboard; public byte m_bLeaderboardFound; }
	public struct LeaderboardScoreUploaded_t
	{
		public byte m_bSuccess;
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public int m_nScore;
		public byte m_bScoreChanged;
		public int m_nGlobalRankNew;
		public int m_nGlobalRankPrevious;
	}
	public struct LeaderboardScoresDownloaded_t
	{
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
		public int m_cEntryCount;
	}

	internal interface ISteamListener
	{
		// Hands the payload on; false when the listener is gone (its object destroyed) and should be dropped.
		bool Deliver(object payload);
	}

	internal static class Listeners
	{
		internal static bool Gone(Delegate d)
		{
			UnityEngine.Object o = d == null ? null : d.Target as UnityEngine.Object;
			return !ReferenceEquals(o, null) && o == null;
		}
	}

	// A broadcast result (stats received/stored, achievement stored) for everyone registered for T.
	public sealed class Callback<T> : ISteamListener where T : struct
	{
		public delegate void DispatchDelegate(T param);
		readonly DispatchDelegate func;

		Callback(DispatchDelegate func) { this.func = func; }

		public static Callback<T> Create(DispatchDelegate func)
		{
			Callback<T> c = new Callback<T>(func);
			SteamAPI.callbacks.Add(c);
			return c;
		}

		bool ISteamListener.Deliver(object payload)
		{
			if (Listeners.Gone(func)) return false;
			if (payload is T && func != null) func((T)payload);
			return true;
		}
	}

	// The answer to one asynchronous call; Set replaces any call still pending.
	public sealed class CallResult<T> : ISteamListener where T : struct
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);
		APIDispatchDelegate func;
		ulong call;

		public CallResult(APIDispatchDelegate func = null) { this.func = func; }

		public static CallResult<T> Create(APIDispatchDelegate func = null) { return new CallResult<T>(func); }

		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null) this.func = func;
			if (call != 0) SteamAPI.calls.Remove(call);
			call = hAPICall.m_SteamAPICall;
			if (call != 0) SteamAPI.calls[call] = this;
		}

		bool ISteamListener.Deliver(object payload)
		{
			call = 0;
			// bIOFailure is always false here. Steam passes true when the call itself failed.
			if (payload is T && func != null && !Listeners.Gone(func)) func((T)payload, false);
			return true;
		}
	}

	public static class SteamAPI
	{
		// The host's switch: false makes Init fail, as when the Steam client is not running.
		public static bool ClientRunning = true;

		internal const uint AppId = 480;
		internal static readonly CSteamID User = new CSteamID(76561197960265729UL);
		internal const string UserName = "Player";
		internal static bool initialized;
		internal static readonly List<ISteamListener> callbacks = new List<ISteamListener>();
		internal static readonly Dictionary<ulong, ISteamListener> calls = new Dictionary<ulong, ISteamListener>();
		static readonly List<KeyValuePair<ulong, object>> pending = new List<KeyValuePair<ulong, object>>();
		static ulong lastCall;

		public static bool Init()
		{
			initialized = ClientRunning;
			if (initialized) SteamUserStats.Load();
			return initialized;
		}

		public static void Shutdown()
		{
			initialized = false;
			pending.Clear();
			calls.Clear();
		}

		public static void RunCallbacks()
		{
			if (!initialized || pending.Count == 0) return;
			KeyValuePair<ulong, object>[] now = pending.ToArray();
			pending.Clear();
			foreach (KeyValuePair<ulong, object> p in now) {
				if (p.Key != 0) {
					ISteamListener r;
					if (calls.TryGetValue(p.Key, out r)) {
						calls.Remove(p.Key);
						r.Deliver(p.Value);
					}
				}
				else {
					foreach (ISteamListener c in callbacks.ToArray())
						if (!c.Deliver(p.Value)) callbacks.Remove(c);
				}
			}
		}

		internal static void Broadcast(object payload)
		{
			pending.Add(new KeyValuePair<ulong, object>(0, payload));
		}

		internal static SteamAPICall_t Answer(object payload)
		{
			SteamAPICall_t c = new SteamAPICall_t { m_SteamAPICall = ++lastCall };
			pending.Add(new KeyValuePair<ulong, object>(c.m_SteamAPICall, payload));
			return c;
		}
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID() { return new AppId_t(SteamAPI.AppId); }
	}

	public static class SteamFriends
	{
		public static int GetFriendCount(EFriendFlags iFriendFlags) { return 0; }
		public static CSteamID GetFriendByIndex(int iFriend, EFriendFlags iFriendFlags) { return new CSteamID(0); }
		public static string GetFriendPersonaName(CSteamID steamIDFriend)
		{
			return steamIDFriend.m_SteamID == SteamAPI.User.m_SteamID ? SteamAPI.UserName : "[unknown]";
		}
		public static EPersonaState GetFriendPersonaState(CSteamID steamIDFriend)
		{
			return steamIDFriend.m_SteamID == SteamAPI.User.m_SteamID && SteamAPI.initialized ? EPersonaState.k_EPersonaStateOnline : EPersonaState.k_EPersonaStateOffline;
		}
	}

	public static class SteamUserStats
	{
		class Entry { public CSteamID user; public int score, rank; public int[] details; public ulong order; }
		class Board { public string name; public List<Entry> entries = new List<Entry>(); }
		// What Steam keeps for the user, as the file in the save folder holds it.
		class Kept
		{
			public Dictionary<string, double> stats = new Dictionary<string, double>();
			public Dictionary<string, bool> achievements = new Dictionary<string, bool>();
			public List<Board> boards = new List<Board>();
			public ulong uploads;
		}

		static Dictionary<string, double> stats = new Dictionary<string, double>();
		static Dictionary<string, bool> achievements = new Dictionary<string, bool>();
		static readonly List<string> unlockedSinceStore = new List<string>();
		static List<Board> boards = new List<Board>();
		static readonly Dictionary<ulong, List<Entry>> downloads = new Dictionary<ulong, List<Entry>>();
		static ulong uploads, lastDownload;

		static ulong GameID { get { return (ulong)new CGameID(SteamUtils.GetAppID()); } }

		static string File { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "SteamUser.json"); } }
		static readonly JsonSerializerOptions Fields = new JsonSerializerOptions { IncludeFields = true };

		// What the user had at the last store, or nothing yet.
		internal static void Load()
		{
			Kept k = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Kept>(System.IO.File.ReadAllText(File), Fields) : new Kept();
			stats = k.stats;
			achievements = k.achievements;
			boards = k.boards;
			uploads = k.uploads;
		}

		static void Save()
		{
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(new Kept { stats = stats, achievements = achievements, boards = boards, uploads = uploads }, Fields));
		}

		public static bool RequestCurrentStats()
		{
			if (!SteamAPI.initialized) return false;
			SteamAPI.Broadcast(new UserStatsReceived_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK, m_steamIDUser = SteamAPI.User });
			return true;
		}

		public static bool StoreStats()
		{
			if (!SteamAPI.initialized) return false;
			Save();
			SteamAPI.Broadcast(new UserStatsStored_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
			foreach (string name in unlockedSinceStore)
				SteamAPI.Broadcast(new UserAchievementStored_t { m_nGameID = GameID, m_rgchAchievementName = name });
			unlockedSinceStore.Clear();
			return true;
		}

		// Every stat name is known; one never set reads as 0.
		public static bool GetStat(string pchName, out int pData)
		{
			double v;
			stats.TryGetValue(pchName, out v);
			// A stat is cast to the type asked for, so a float stat read as int is truncated.
			// Steam instead returns false when the type asked for differs from the stat's defined
			// type.
			pData = (int)v;
			return SteamAPI.initialized;
		}

		public static bool GetStat(string pchName, out float pData)
		{
			double v;
			stats.TryGetValue(pchName, out v);
			pData = (float)v;
			return SteamAPI.initialized;
		}

		public static bool SetStat(string pchName, int nData) { return Set(pchName, nData); }
		public static bool SetStat(string pchName, float fData) { return Set(pchName, fData); }

		static bool Set(string name, double v)
		{
			if (!SteamAPI.initialized) return false;
			// Any name is stored and read back later. Steam rejects a stat name its schema does
			// not define.
			stats[name] = v;
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			achievements.TryGetValue(pchName, out pbAchieved);
			return SteamAPI.initialized;
		}

		/// <summary>
		/// Any name unlocks here. Steam returns false for an achievement the app does not define.
		/// </summary>
		public static bool SetAchievement(string pchName)
		{
			if (!SteamAPI.initialized) return false;
			bool had;
			if (!achievements.TryGetValue(pchName, out had) || !had) {
				achievements[pchName] = true;
				unlockedSinceStore.Add(pchName);
			}
			return true;
		}

		// No partner-site schema here: the display name is the API name, the description is empty.
		public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
		{
			return pchKey == "name" ? pchName : pchKey == "hidden" ? "0" : "";
		}

		// Boards come into being on their first find.
		public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
		{
			if (!SteamAPI.initialized) return new SteamAPICall_t();
			int i = boards.FindIndex(b => b.name == pchLeaderboardName);
			// Steam's FindLeaderboard reports an unknown name with m_bLeaderboardFound 0 and
			// leaves making it to FindOrCreateLeaderboard. Here every name is found.
			if (i < 0) {
				boards.Add(new Board { name = pchLeaderboardName });
				i = boards.Count - 1;
			}
			return SteamAPI.Answer(new LeaderboardFindResult_t { m_hSteamLeaderboard = new SteamLeaderboard_t { m_SteamLeaderboard = (ulong)i + 1 }, m_bLeaderboardFound = 1 });
		}

		static Board Find(SteamLeaderboard_t h)
		{
			return h.m_SteamLeaderboard >= 1 && h.m_SteamLeaderboard <= (ulong)boards.Count ? boards[(int)h.m_SteamLeaderboard - 1] : null;
		}

		public static string GetLeaderboardName(SteamLeaderboard_t hSteamLeaderboard)
		{
			Board b = Find(hSteamLeaderboard);
			return b == null ? "" : b.name;
		}

		public static int GetLeaderboardEntryCount(SteamLeaderboard_t hSteamLeaderboard)
		{
			Board b = Find(hSteamLeaderboard);
			return b == null ? 0 : b.entries.Count;
		}

		// Higher scores rank first; equal scores keep the order they were reached in. Ranks start at 1.
		static int RankOf(Board b, CSteamID user)
		{
			return b.entries.FindIndex(e => e.user.m_SteamID == user.m_SteamID) + 1;
		}

		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			if (!SteamAPI.initialized) return new SteamAPICall_t();
			Board b = Find(hSteamLeaderboard);
			LeaderboardScoreUploaded_t r = new LeaderboardScoreUploaded_t { m_hSteamLeaderboard = hSteamLeaderboard, m_nScore = nScore };
			if (b != null) {
				int before = RankOf(b, SteamAPI.User);
				Entry old = before > 0 ? b.entries[before - 1] : null;
				if (old == null || eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate || nScore > old.score) {
					if (old != null) b.entries.Remove(old);
					int[] details = new int[pScoreDetails == null ? 0 : Math.Min(cScoreDetailsCount, pScoreDetails.Length)];
					if (details.Length > 0) Array.Copy(pScoreDetails, details, details.Length);
					b.entries.Add(new Entry { user = SteamAPI.User, score = nScore, details = details, order = ++uploads });
					b.entries.Sort((x, y) => x.score != y.score ? y.score.CompareTo(x.score) : x.order.CompareTo(y.order));
					r.m_bScoreChanged = 1;
				}
				r.m_bSuccess = 1;
				r.m_nGlobalRankPrevious = before;
				r.m_nGlobalRankNew = RankOf(b, SteamAPI.User);
				Save();
			}
			return SteamAPI.Answer(r);
		}

		// Global: ranks nRangeStart..nRangeEnd. Around the user: those offsets from the user's rank (nothing if
		// the user has no score). Friends: the user alone.
		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
		{
			if (!SteamAPI.initialized) return new SteamAPICall_t();
			Board b = Find(hSteamLeaderboard);
			List<Entry> got = new List<Entry>();
			if (b != null) {
				int me = RankOf(b, SteamAPI.User), from = 0, to = -1;
				if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal) { from = nRangeStart; to = nRangeEnd; }
				else if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser && me > 0) { from = me + nRangeStart; to = me + nRangeEnd; }
				else if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends && me > 0) { from = me; to = me; }
				for (int rank = Math.Max(from, 1); rank <= Math.Min(to, b.entries.Count); rank++)
					got.Add(new Entry { user = b.entries[rank - 1].user, score = b.entries[rank - 1].score, details = b.entries[rank - 1].details, rank = rank });
			}
			ulong h = ++lastDownload;
			downloads[h] = got;
			return SteamAPI.Answer(new LeaderboardScoresDownloaded_t {
				m_hSteamLeaderboard = hSteamLeaderboard,
				m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t { m_SteamLeaderboardEntries = h },
				m_cEntryCount = got.Count
			});
		}

		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
		{
			pLeaderboardEntry = new LeaderboardEntry_t();
			List<Entry> got;
			if (!downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out got) || index < 0 || index >= got.Count)
				return false;
			Entry e = got[index];
			pLeaderboardEntry.m_steamIDUser = e.user;
			pLeaderboardEntry.m_nScore = e.score;
			pLeaderboardEntry.m_nGlobalRank = e.rank;
			pLeaderboardEntry.m_cDetails = e.details.Length;
			if (pDetails != null)
				Array.Copy(e.details, pDetails, Math.Min(e.details.Length, Math.Min(cDetailsMax, pDetails.Length)));
			return true;
		}
	}
}
