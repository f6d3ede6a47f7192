// Stand-in for the sign-in and games service behind UnityEngine.Social (achievements and leaderboards).
// Not the service: a local player is signed in unless GAME_SIGNIN=refuse; it knows the game's
// achievements by their games-service ids (from the game's achievement data) and keeps the progress
// and scores reported during the run.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope
	{
		Today,
		Week,
		AllTime
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}

	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
	}

	public interface IAchievementDescription
	{
		string id { get; }
		string title { get; }
		string achievedDescription { get; }
		string unachievedDescription { get; }
	}

	public interface IScore
	{
		int rank { get; }
		long value { get; }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public static class GameCenterPlatform
	{
		public static void ShowDefaultAchievementCompletionBanner(bool value)
		{
		}

		public static void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope)
		{
			EngineHost.Print("[games service] leaderboard " + leaderboardID);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private class Player : ILocalUser, ISocialPlatform
		{
			public bool signedIn;

			public bool authenticated {
				get { return signedIn; }
			}

			public ILocalUser localUser {
				get { return this; }
			}

			public void Authenticate(Action<bool> callback)
			{
				signedIn = Environment.GetEnvironmentVariable("GAME_SIGNIN") != "refuse";
				EngineHost.Print("[games service] sign-in " + (signedIn ? "accepted" : "refused"));
				callback(signedIn);
			}
		}

		private class Achievement : IAchievement, IAchievementDescription
		{
			public string id { get; set; }
			public string title { get; set; }
			public string achievedDescription { get; set; }
			public string unachievedDescription { get; set; }
			public double percentCompleted { get; set; }

			public bool completed {
				get { return percentCompleted >= 100; }
			}
		}

		private class Score : IScore
		{
			public int rank { get; set; }
			public long value { get; set; }
		}

		private static Player player = new Player();
		private static Dictionary<string, Achievement> achievements;
		private static Dictionary<string, long> scores = new Dictionary<string, long>();

		public static ILocalUser localUser {
			get { return player; }
		}

		public static ISocialPlatform Active {
			get { return player; }
		}

		/// <summary>A new start of the player: signed out, nothing reported.</summary>
		public static void ResetService()
		{
			player = new Player();
			achievements = null;
			scores.Clear();
		}

		private static Dictionary<string, Achievement> Known()
		{
			if (achievements == null) {
				achievements = new Dictionary<string, Achievement>();
				TextAsset data = Resources.Load<TextAsset>("Data/achievements");
				foreach (LitJson.JsonData a in LitJson.JsonMapper.ToObject(data.text)) {
					string googleID = (string)a["googleId"];
					achievements[googleID] = new Achievement { id = googleID, title = (string)a["name"], achievedDescription = (string)a["description"], unachievedDescription = (string)a["description"] };
				}
			}
			return achievements;
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(player.signedIn ? new List<Achievement>(Known().Values).ConvertAll(a => (IAchievement)a).ToArray() : new IAchievement[0]);
		}

		public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			callback(player.signedIn ? new List<Achievement>(Known().Values).ConvertAll(a => (IAchievementDescription)a).ToArray() : new IAchievementDescription[0]);
		}

		/// <summary>Progress is a percentage and only goes up, as the service keeps it.</summary>
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Achievement a;
			bool ok = player.signedIn && Known().TryGetValue(achievementID, out a);
			if (ok && progress > Known()[achievementID].percentCompleted) {
				Known()[achievementID].percentCompleted = Math.Min(100, progress);
				EngineHost.Print("[games service] achievement " + achievementID + " " + Known()[achievementID].percentCompleted + "%");
			}
			callback(ok);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			long best;
			if (player.signedIn && (!scores.TryGetValue(board, out best) || score > best)) {
				scores[board] = score;
			}
			callback(player.signedIn);
		}

		/// <summary>The local player's own best on the board, ranked first: the only player here.</summary>
		public static void LoadScores(string board, Action<IScore[]> callback)
		{
			long best;
			callback(player.signedIn && scores.TryGetValue(board, out best) ? new IScore[] { new Score { rank = 1, value = best } } : new IScore[0]);
		}

		public static void ShowAchievementsUI()
		{
			EngineHost.Print("[games service] achievements shown");
		}

		public static void ShowLeaderboardUI()
		{
			EngineHost.Print("[games service] leaderboard shown");
		}
	}
}

/// <summary>Reports achievement progress to the games-service stand-in.</summary>
public static class GKAchievementReporter
{
	public static void ReportAchievement(string achievementID, float progress, bool showsCompletionBanner)
	{
		UnityEngine.Social.ReportProgress(achievementID, progress, success => { });
	}
}
