/*
 * Game Center wrapper. LoginGameCenter authenticates. On success, achievements and then their
 * descriptions are loaded in a callback chain. On failure, the local status is set. Either way the
 * path ends with EstadoJuego.LoadAchievements and StartScript.setSocialReady. loadAchievement
 * joins the two cached arrays into an AchievementLocal. Leaderboard display, score loading and
 * score submission each pick one of six leaderboards by the current language code.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class SocialGameCenter {
	private string englishLeaderboard = "LEADERBOARD_ID_EN";
	private string spanishLeaderboard = "LEADERBOARD_ID_ES";
	private string italianLeaderboard = "LEADERBOARD_ID_IT";
	private string germanLeaderboard = "LEADERBOARD_ID_DE";
	private string frenchLeaderboard = "LEADERBOARD_ID_FR";
	private string portugueseLeaderboard = "LEADERBOARD_ID_PT";

	/// <summary>
	/// Both arrays are filled by the load callbacks and stay null until then; the lookups in
	/// loadAchievement allow for that.
	/// </summary>
	private IAchievement[] achievementsArray;
	private IAchievementDescription[] achievementDescriptionsArray;

	public void LoginGameCenter(){
		GameCenterPlatform.ShowDefaultAchievementCompletionBanner (true);
		// Authentication finishes asynchronously through processAuthentication.
		Social.localUser.Authenticate(processAuthentication);
	}

	public void processAuthentication(bool success){
		if (success)  {
			EstadoJuego.estadojuego.setAchievementsStatus("server");
			Social.LoadAchievements(processLoadedAchievements);
		}
		else {
			EstadoJuego.estadojuego.setAchievementsStatus("local");
			EstadoJuego.estadojuego.LoadAchievements();
			// StartScript may not exist in the current scene, so it is only told that social setup
			// is ready when it is present.
			if (StartScript.startScript != null) {
				StartScript.startScript.setSocialReady();
			}
		}
	}

	public void processLoadedAchievements(IAchievement[] achievements){
		// An empty result keeps whatever array was stored before. The chain still goes on to load
		// the descriptions.
		if (achievements.Length != 0) {
			achievementsArray = achievements;
		} 

		Social.LoadAchievementDescriptions(processLoadedAchievementDescriptions);
	}

	public void processLoadedAchievementDescriptions(IAchievementDescription[] achievements){
		if (achievements.Length != 0) {
			achievementDescriptionsArray = achievements;
		} 
		// The end of the success chain. EstadoJuego reloads achievements only after both arrays
		// have been cached, so loadAchievement can use them.
		EstadoJuego.estadojuego.LoadAchievements();
		if (StartScript.startScript != null) {
			StartScript.startScript.setSocialReady();
		}
	}

	/// <summary>
	/// Returns null only when the ID is in neither array. Unlocked is true only when the
	/// achievement exists and is completed, and the matching description text is chosen to fit.
	/// Progress is percentCompleted cut down to an int, so 66.7 gives 66. LocalProgress is copied
	/// only when an achievement was found. Both platform IDs get the same ID.
	/// </summary>
	public AchievementLocal loadAchievement(string achievementID){
		IAchievementDescription description = null; 
		IAchievement achievement = null;
		if(achievementDescriptionsArray != null){
			foreach (IAchievementDescription ach in achievementDescriptionsArray){
				if (ach.id == achievementID){
					description = ach; 
					break;
				}
			}
		}
		if(achievementsArray != null){
			foreach (IAchievement ach in achievementsArray){
				if (ach.id == achievementID){
					achievement = ach; 
					break;
				}
			}
		}
		if (description == null && achievement == null) {
			return null;
		}
		AchievementLocal tmpAch = new AchievementLocal ();
		if (description != null) {
			tmpAch.Name = description.title;
		}
		if (achievement == null || !achievement.completed) {
			if (description != null) {
				tmpAch.Description = description.unachievedDescription;
			}
			tmpAch.Unlocked = false;
		} else {
			if(description != null){
				tmpAch.Description = description.achievedDescription;
			}
			tmpAch.Unlocked = true;
		}
		if (achievement != null) {
			tmpAch.ServerProgress = (int)achievement.percentCompleted;
			tmpAch.LocalProgress = tmpAch.ServerProgress;
		} else {
			tmpAch.ServerProgress = 0;
		}
		tmpAch.AchievementIOsID = achievementID;
		tmpAch.AchievementGoogleID = achievementID;
		return tmpAch;
	}

	/// <summary>
	/// Shows today's scores for the current language. A language outside the six codes opens
	/// nothing.
	/// </summary>
	public void showLeaderBoard(){
		switch (EstadoJuego.estadojuego.getActualLanguage()) {
		case ("es"):
			GameCenterPlatform.ShowLeaderboardUI (spanishLeaderboard, TimeScope.Today);
			break;
		case ("en"):
			GameCenterPlatform.ShowLeaderboardUI (englishLeaderboard, TimeScope.Today);
			break;
		case ("it"):
			GameCenterPlatform.ShowLeaderboardUI (italianLeaderboard, TimeScope.Today);
			break;
		case ("fr"):
			GameCenterPlatform.ShowLeaderboardUI (frenchLeaderboard, TimeScope.Today);
			break;
		case ("de"):
			GameCenterPlatform.ShowLeaderboardUI (germanLeaderboard, TimeScope.Today);
			break;
		case ("pt"):
			GameCenterPlatform.ShowLeaderboardUI (portugueseLeaderboard, TimeScope.Today);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Inside each callback, score takes the rank of each loaded score in turn, so the last entry's
	/// rank is kept. With an unmatched language, score stays 0.
	/// </summary>
	public int getPositionAndScoreInLeaderboard(){
		int score = 0;
		switch (EstadoJuego.estadojuego.getActualLanguage()) {
		case ("es"):
            Social.LoadScores(spanishLeaderboard, scores => {
				if (scores.Length > 0) {
					Debug.Log("Got " + scores.Length + " scores");
					foreach(IScore myScore in scores){
						score = myScore.rank;
					}
				} else {
					Debug.Log("No scores loaded");
				}
			});
			break;
		case ("en"):
			Social.LoadScores(englishLeaderboard, scores => {
				if (scores.Length > 0) {
					Debug.Log("Got " + scores.Length + " scores");
					foreach(IScore myScore in scores){
						score = myScore.rank;
					}
				} else {
					Debug.Log("No scores loaded");
				}
			});
			break;
		case ("it"):
			Social.LoadScores(italianLeaderboard, scores => {
				if (scores.Length > 0) {
					Debug.Log("Got " + scores.Length + " scores");
					foreach(IScore myScore in scores){
						score = myScore.rank;
					}
				} else {
					Debug.Log("No scores loaded");
				}
			});
			break;
		case ("fr"):
			Social.LoadScores(frenchLeaderboard, scores => {
				if (scores.Length > 0) {
					Debug.Log("Got " + scores.Length + " scores");
					foreach(IScore myScore in scores){
						score = myScore.rank;
					}
				} else {
					Debug.Log("No scores loaded");
				}
			});
			break;
		case ("de"):
			Social.LoadScores(germanLeaderboard, scores => {
				if (scores.Length > 0) {
					Debug.Log("Got " + scores.Length + " scores");
					foreach(IScore myScore in scores){
						score = myScore.rank;
					}
				} else {
					Debug.Log("No scores loaded");
				}
			});
			break;
		case ("pt"):
			Social.LoadScores(portugueseLeaderboard, scores => {
				if (scores.Length > 0) {
					Debug.Log("Got " + scores.Length + " scores");
					foreach(IScore myScore in scores){
						score = myScore.rank;
					}
				} else {
					Debug.Log("No scores loaded");
				}
			});
			break;
		default:
			break;
		}
		return score;
	}

	public bool unlockAchievement(string achievementId){
		// Reports 100 percent and returns true without waiting for the outcome.
		GKAchievementReporter.ReportAchievement (achievementId, 100.0f, true);
		return true;
	}

	public bool incrementAchievement(string achievementId, float steps){
		// steps is passed on unchanged as the completion percentage, so 50 means half done.
		GKAchievementReporter.ReportAchievement (achievementId, steps,true);
		return true;
	}

	/// <summary>
	/// Returns -1 on every path. Whether the report succeeded is only written to the log by the
	/// callback.
	/// </summary>
	public int submitScoreToLeaderboard(int scoreToSubmit){
		switch (EstadoJuego.estadojuego.getActualLanguage()) {
		case ("es"):
			Social.ReportScore (scoreToSubmit, spanishLeaderboard, (bool success) => {					
				Debug.Log (success ? "Reported score successfully" : "Failed to report score");
			});
			break;
		case ("en"):
			Social.ReportScore (scoreToSubmit, englishLeaderboard, (bool success) => {					
				Debug.Log (success ? "Reported score successfully" : "Failed to report score");
			});
			break;
		case ("it"):
			Social.ReportScore (scoreToSubmit, italianLeaderboard, (bool success) => {					
				Debug.Log (success ? "Reported score successfully" : "Failed to report score");
			});
			break;
		case ("fr"):
			Social.ReportScore (scoreToSubmit, frenchLeaderboard, (bool success) => {					
				Debug.Log (success ? "Reported score successfully" : "Failed to report score");
			});
			break;
		case ("de"):
			Social.ReportScore (scoreToSubmit, germanLeaderboard, (bool success) => {					
				Debug.Log (success ? "Reported score successfully" : "Failed to report score");
			});
			break;
		case ("pt"):
			Social.ReportScore (scoreToSubmit, portugueseLeaderboard, (bool success) => {					
				Debug.Log (success ? "Reported score successfully" : "Failed to report score");
			});
			break;
		default:
			break;
		}
		return -1;
	}


}
