// Stand-in for the engine's social platform API (UnityEngine.Social, UnityEngine.SocialPlatforms
// and UnityEngine.SocialPlatforms.GameCenter): a plain local sign-in and leaderboard service.
// Sign-in always succeeds for one local user. Reported scores are kept in memory, one per user and
// leaderboard id (the last value reported), and LoadScores gives them back ranked, the lowest value
// first (the game reports times). Showing the leaderboard UI only logs. As with the service, the
// answer comes later: each callback runs on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;
using Range = UnityEngine.SocialPlatforms.Range;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		string userName { get; }
	}

	public interface IScore
	{
		int rank { get; }
		string userID { get; }
		long value { get; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		Range range { get; set; }
		IScore[] scores { get; }
		IScore localUserScore { get; }
		void LoadScores(Action<bool> callback);
	}

	/// <summary>The ranks to load: count entries from rank from (ranks start at 1).</summary>
	public struct Range
	{
		internal int from;
		internal int count;

		public Range(int fromValue, int valueCount)
		{
			from = fromValue;
			count = valueCount;
		}
	}

	public enum TimeScope
	{
		AllTime
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public static class GameCenterPlatform
	{
		public static void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope)
		{
			Debug.Log("Social: leaderboard UI shown for " + leaderboardID + " (" + timeScope + ")");
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static readonly LocalUser s_localUser = new LocalUser();
		// Leaderboard id -> user id -> the last value that user reported.
		static readonly Dictionary<string, Dictionary<string, long>> s_boards = new Dictionary<string, Dictionary<string, long>>();
		// The answers due on the next frame.
		static readonly List<Action> s_answers = new List<Action>();

		public static ILocalUser localUser { get { return s_localUser; } }

		public static ILeaderboard CreateLeaderboard() { return new Leaderboard(); }

		/// <summary>Keeps the score for the signed-in user; fails when nobody is signed in.</summary>
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			s_answers.Add(() =>
			{
				bool success = s_localUser.authenticated;
				if (success)
				{
					Dictionary<string, long> entries;
					if (!s_boards.TryGetValue(board, out entries))
					{
						entries = new Dictionary<string, long>();
						s_boards[board] = entries;
					}
					entries[s_localUser.id] = score;
				}
				if (callback != null) callback(success);
			});
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("Social: leaderboard UI shown");
		}

		/// <summary>Stand-in only: forgets every score and signs the user out.</summary>
		public static void Reset()
		{
			s_boards.Clear();
			s_answers.Clear();
			s_localUser.authenticated = false;
		}

		/// <summary>Run by the frame loop: the answers asked for on an earlier frame.</summary>
		internal static void RunAnswers()
		{
			Action[] due = s_answers.ToArray();
			s_answers.Clear();
			foreach (Action answer in due)
			{
				try { answer(); }
				catch (Exception e) { Debug.LogExceptionInternal(e); }
			}
		}

		/// <summary>The entries of a leaderboard, lowest value first, ranked from 1.</summary>
		static List<Score> Ranked(string board)
		{
			List<Score> ranked = new List<Score>();
			Dictionary<string, long> entries;
			if (board == null || !s_boards.TryGetValue(board, out entries)) return ranked;
			foreach (KeyValuePair<string, long> entry in entries.OrderBy(e => e.Value).ThenBy(e => e.Key, StringComparer.Ordinal))
				ranked.Add(new Score(ranked.Count + 1, entry.Key, entry.Value));
			return ranked;
		}

		sealed class LocalUser : ILocalUser
		{
			public string id { get { return "local"; } }
			public string userName { get { return "Player"; } }
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> callback)
			{
				s_answers.Add(() =>
				{
					authenticated = true;
					if (callback != null) callback(true);
				});
			}
		}

		sealed class Score : IScore
		{
			public Score(int rank, string userID, long value)
			{
				this.rank = rank;
				this.userID = userID;
				this.value = value;
			}

			public int rank { get; private set; }
			public string userID { get; private set; }
			public long value { get; private set; }
		}

		sealed class Leaderboard : ILeaderboard
		{
			public string id { get; set; }
			public Range range { get; set; } = new Range(1, 10);
			public IScore[] scores { get; private set; } = new IScore[0];
			public IScore localUserScore { get; private set; } = new Score(0, s_localUser.id, 0);

			/// <summary>
			/// Fills scores with the ranks in range (a start below 1 counts from the top) and
			/// localUserScore with the local user's entry, or rank 0 and value 0 when there is none.
			/// Fails, with nothing loaded, when nobody is signed in.
			/// </summary>
			public void LoadScores(Action<bool> callback)
			{
				s_answers.Add(() =>
				{
					bool success = s_localUser.authenticated;
					List<Score> ranked = success ? Ranked(id) : new List<Score>();
					int skip = Math.Max(range.from, 1) - 1;
					scores = ranked.Skip(skip).Take(Math.Max(range.count, 0)).ToArray();
					localUserScore = ranked.FirstOrDefault(s => s.userID == s_localUser.id) ?? new Score(0, s_localUser.id, 0);
					if (callback != null) callback(success);
				});
			}
		}
	}
}
