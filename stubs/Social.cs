// Stand-in for the sign-in and games service behind UnityEngine.Social (achievements and leaderboards).
// Not the service: a local player is signed in unless GAME_SIGNIN=refuse (or, with
// GAME_SIGNIN=later, the first sign-in of a run is refused and later ones accepted); it knows the game's
// achievements by their games-service ids, types and amounts (from the game's achievement data) and
// keeps the reported progress and scores in games-service.json in the data folder. An unlockable
// achievement's progress is a percentage; an incremental one's adds up the steps reported.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope
	{
		Today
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
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public static class GameCenterPlatform
	{
		/// <summary>
		/// This does nothing here; on Game Center it sets whether a banner appears when an
		/// achievement completes.
		/// </summary>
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
			private bool asked;

			public bool authenticated {
				get { return signedIn; }
			}

			public ILocalUser localUser {
				get { return this; }
			}

			/// <summary>
			/// The answer comes from GAME_SIGNIN alone and the callback runs before Authenticate
			/// returns, with no sign-in screen.
			/// </summary>
			public void Authenticate(Action<bool> callback)
			{
				string setting = Environment.GetEnvironmentVariable("GAME_SIGNIN");
				signedIn = setting != "refuse" && !(setting == "later" && !asked);
				asked = true;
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
			public bool incremental;
			public int amount;

			public bool completed {
				// For an incremental achievement, percentCompleted holds a step count and the
				// achievement completes at amount, unlike Unity, where percentCompleted is a
				// percentage from 0 to 100.
				get { return percentCompleted >= (incremental ? amount : 100); }
			}
		}

		private class Score : IScore
		{
			public int rank { get; set; }
		}

		private static Player player = new Player();
		private static Dictionary<string, Achievement> achievements;
		private static Dictionary<string, long> scores;

		private static string FilePath {
			get { return Path.Combine(Application.persistentDataPath, "games-service.json"); }
		}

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
		}

		private static void Save()
		{
			JsonObject progress = new JsonObject();
			foreach (Achievement a in achievements.Values) {
				progress[a.id] = a.percentCompleted;
			}
			JsonObject best = new JsonObject();
			foreach (KeyValuePair<string, long> s in scores) {
				best[s.Key] = s.Value;
			}
			File.WriteAllText(FilePath, new JsonObject { ["achievements"] = progress, ["scores"] = best }.ToJsonString());
		}

		private static Dictionary<string, Achievement> Known()
		{
			if (achievements == null) {
				achievements = new Dictionary<string, Achievement>();
				scores = new Dictionary<string, long>();
				JsonNode saved = File.Exists(FilePath) ? JsonNode.Parse(File.ReadAllText(FilePath)) : null;
				TextAsset data = Resources.Load<TextAsset>("Data/achievements");
				foreach (LitJson.JsonData a in LitJson.JsonMapper.ToObject(data.text)) {
					string googleID = (string)a["googleId"];
					achievements[googleID] = new Achievement { id = googleID, title = (string)a["name"], achievedDescription = (string)a["description"], unachievedDescription = (string)a["description"], incremental = (string)a["type"] != "unlockable", amount = (int)a["amount"] };
					if (saved != null && saved["achievements"][googleID] != null) {
						achievements[googleID].percentCompleted = (double)saved["achievements"][googleID];
					}
				}
				if (saved != null) {
					foreach (KeyValuePair<string, JsonNode> s in saved["scores"].AsObject()) {
						scores[s.Key] = (long)s.Value;
					}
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

		/// <summary>An incremental achievement adds the steps; an unlockable one keeps the highest percentage.</summary>
		internal static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Achievement a = null;
			bool ok = player.signedIn && Known().TryGetValue(achievementID, out a);
			if (ok) {
				// Unity's Social.ReportProgress sets a percentage; here an incremental achievement
				// adds the reported value as steps, so reporting 1 twice against an amount of 5
				// leaves 2 of 5.
				a.percentCompleted = a.incremental ? a.percentCompleted + progress : Math.Max(a.percentCompleted, progress);
				EngineHost.Print("[games service] achievement " + a.title + ": " + a.percentCompleted + (a.incremental ? " of " + a.amount : "%"));
				Save();
			}
			callback(ok);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			long best;
			Known();
			if (player.signedIn && (!scores.TryGetValue(board, out best) || score > best)) {
				scores[board] = score;
				Save();
			}
			callback(player.signedIn);
		}

		/// <summary>The local player's own best on the board, ranked first: the only player here.</summary>
		public static void LoadScores(string board, Action<IScore[]> callback)
		{
			long best;
			Known();
			// The score returned carries only rank 1; the stored best is not in it.
			callback(player.signedIn && scores.TryGetValue(board, out best) ? new IScore[] { new Score { rank = 1 } } : new IScore[0]);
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
