/*
 * Builds localized share messages for a finished level, an arcade round, an unlocked letter or an
 * unlocked achievement. It posts them either as a Facebook feed story or by opening a tweet-intent
 * page in the browser. Texts come from EstadoJuego's language table, with the %X%, %Y% and %Z%
 * placeholders filled from the current level number, the Board's DisplayBoard or the shared
 * achievement. A Facebook share made while logged out records its kind in socialAction and starts
 * a login, and LoginCallback then calls OnLoggedIn, which reruns the same share. While logged in,
 * a Facebook share first asks for the user's profile if no Facebook id is stored yet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SocialSharing : MonoBehaviour
{
	/// <summary>
	/// Sent as the form argument of the /me request in checkForInformation.
	/// </summary>
	private Dictionary<string, string> userInfo = new Dictionary<string, string>();

	public string AppID = "YOUR_FACEBOOK_APP_ID";
	/// <summary>
	/// Link target attached to every Facebook feed post.
	/// </summary>
	private string Link = "http://share-host.example";

	/// <summary>
	/// Kind of the last Facebook share requested: "score", "arcade", "letter" or "achievement". It
	/// is set before any login attempt so OnLoggedIn knows which share to repeat, and it stays
	/// empty until the first Facebook share.
	/// </summary>
	string socialAction = string.Empty;

	#region FacebookCallbacks

	/// <summary>
	/// Feed callback that only logs the raw response text.
	/// </summary>
	private void LogCallback(FBResult response)
	{
		Debug.Log(response.Text);
	}
	/// <summary>
	/// A cancelled or failed login leaves FB.IsLoggedIn false, so nothing is retried; otherwise the
	/// pending share runs again.
	/// </summary>
	private void LoginCallback(FBResult result)
	{
		Debug.Log("LoginCallback");

		if (FB.IsLoggedIn)
		{
			OnLoggedIn();
		}
	}

	/// <summary>
	/// Repeats the share that started the login.
	/// </summary>
	private void OnLoggedIn()
	{
		Debug.Log("Logged in. ID: " + FB.UserId);
		// An empty or unknown socialAction matches no case and does nothing. The rerun share
		// method now finds FB.IsLoggedIn true, so it posts instead of starting another login.
		switch (socialAction)
		{
		case "score":
			FacebookShareLevelScore();
			break;
		case "arcade":
			FacebookShareArcadeScore();
			break;
		case "letter":
			FacebookShareLetterUnlocked();
			break;
		case "achievement":
			FacebookShareAchievementUnlocked();
			break;
		}
		
	}	

	

	void OnInformationRetrieved(FBResult result) 
	{
		Debug.Log ("Information retrieved");
		// Parses the Graph response into a dictionary and reads its id, name, email and gender
		// entries. Storing the id makes later checkForInformation calls skip the request.
		Dictionary<string, object> MyInfo = Facebook.MiniJSON.Json.Deserialize (result.Text) as Dictionary<string, object>;
		EstadoJuego.estadojuego.setFBID (MyInfo["id"].ToString());
		EstadoJuego.estadojuego.setFBInfoInServer (MyInfo["name"].ToString (), MyInfo["email"].ToString (), MyInfo["id"].ToString(), MyInfo["gender"].ToString ());
	}

	void checkForInformation()
	{
		// Asks Facebook for the profile only while no Facebook id is stored, so the request stops
		// once OnInformationRetrieved has called setFBID.
		if (EstadoJuego.estadojuego.getFBID () == string.Empty) 
		{
			FB.API("/me?fields=name,gender,email", Facebook.HttpMethod.GET, OnInformationRetrieved, userInfo);
		}
	}

	#region button pressed actions
	public void FacebookShareLevelScore()
	{
		socialAction = "score";
		string title = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_level_complete_title");
		string desc;
		// Quick play uses its own body text and skips the level and pack substitutions.
		if (EstadoJuego.estadojuego.getActualLevelUser() != EstadoJuego.MODE_QUICKPLAY)
		{
			desc = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_level_complete_body");
			// Level ids keep the pack number in the thousands and the level within it below. For
			// example, 2004 shows level 5 (4 + 1), and the next line looks up txt_pack_title_002.
			desc = desc.Replace ("%X%", (EstadoJuego.estadojuego.getActualLevelUser() % 1000 + 1).ToString ());
			desc = desc.Replace ("%Y%", EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_pack_title_" + (EstadoJuego.estadojuego.getActualLevelUser() / 1000).ToString ("000")));
		}
		else
		{
			desc = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_level_complete_quick_body");
		}

		string description = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_description");
		string imageLink = "http://share-host.example/sharing_images/img_share_level_complete.png";

		GameObject gameobject = GameObject.FindGameObjectWithTag ("Board");
		DisplayBoard dispBoard = (DisplayBoard)gameobject.GetComponent(typeof(DisplayBoard));

		int time = dispBoard.getTimeForShare();
		// time / 60 is integer division, so Floor only converts the result. A time of 125 gives
		// "02" and "05", shown as 02:05.
		string minutes = (Mathf.Floor(time / 60)).ToString("00");
		string seconds = (time % 60).ToString("00");
		desc = desc.Replace ("%Z%", minutes + ":" + seconds);

		// When logged out, only the login starts here; the post happens when LoginCallback reruns
		// this method.
		if (FB.IsLoggedIn) {
			checkForInformation();
			FB.Feed(string.Empty, Link, title, description, desc, imageLink, string.Empty, string.Empty, string.Empty, string.Empty, null, LogCallback);
		} else {
			FB.Login("public_profile,email", LoginCallback);
		}

	}

	public void FacebookShareArcadeScore()
	{
		socialAction = "arcade";
		string title = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_arcade_complete_title");
		string desc = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_arcade_complete_body");
		
		string description = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_description");
		string imageLink = "http://share-host.example/sharing_images/img_share_level_complete.png";
		
		GameObject gameobject = GameObject.FindGameObjectWithTag ("Board");
		DisplayBoard dispBoard = (DisplayBoard)gameobject.GetComponent(typeof(DisplayBoard));
		
		// %X% becomes the word count reported by the Board's DisplayBoard.
		desc = desc.Replace ("%X%",dispBoard.getWordsForShare().ToString());
		
		if (FB.IsLoggedIn) {
			checkForInformation();
			FB.Feed(string.Empty, Link, title, description, desc, imageLink, string.Empty, string.Empty, string.Empty, string.Empty, null, LogCallback);
		} else {
			FB.Login("public_profile,email", LoginCallback);
		}
		
	}

	public void FacebookShareLetterUnlocked()
	{
		socialAction = "letter";
		string title = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_letter_unlocked_title");
		string desc = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_letter_unlocked_body");
		string description = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_description");
		// Both the image name and %X% come from the letter id of the current pack (level id /
		// 1000). For the text, every "000" in that id is removed.
		string imageLink = "http://share-host.example/sharing_images/img_mainMenu_letter_" + EstadoJuego.estadojuego.getPackLetterID (EstadoJuego.estadojuego.getActualLevelUser() / 1000) + ".png";
		desc = desc.Replace ("%X%", EstadoJuego.estadojuego.getPackLetterID (EstadoJuego.estadojuego.getActualLevelUser() / 1000).Replace("000", string.Empty));

		if (FB.IsLoggedIn) {
			checkForInformation();
			FB.Feed(string.Empty, Link, title, description, desc, imageLink, string.Empty, string.Empty, string.Empty, string.Empty, null, LogCallback);
		} else {
			FB.Login("public_profile,email", LoginCallback);
		}
	}

	public void FacebookShareAchievementUnlocked()
	{
		socialAction = "achievement";
		string title = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_achievement_unlocked_title");
		string desc = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_achievement_unlocked_body");
		
		string description = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_description");
		AchievementLocal achie;
		// The shared achievement is held by the scroll list in the MainMenu scene and by the
		// DisplayBoard in any other scene.
		if (Application.loadedLevelName == "MainMenu") 
		{
			GameObject gameobject = GameObject.FindGameObjectWithTag ("ScrollList");
			CreateScrollList scrollList = (CreateScrollList)gameobject.GetComponent(typeof(CreateScrollList));
			achie = scrollList.getAchievementShared();
		}
		else 
		{
			Debug.Log ("Esta en board");
			GameObject gameobject = GameObject.FindGameObjectWithTag ("Board");
			DisplayBoard dispBoard = (DisplayBoard)gameobject.GetComponent(typeof(DisplayBoard));
			achie = dispBoard.getAchievementShared();
		}

		// The id is zero-padded to five digits, so achievement 42 uses img_achievement_00042.png.
		string imageLink = "http://share-host.example/sharing_images/img_achievement_" + achie.AchievementID.ToString ("00000") + ".png";
		desc = desc.Replace ("%X%", achie.Name);
		
		if (FB.IsLoggedIn) {
			checkForInformation();
			FB.Feed(string.Empty, Link, title, description, desc, imageLink, string.Empty, string.Empty, string.Empty, string.Empty, null, LogCallback);
		} else {
			FB.Login("public_profile,email", LoginCallback);
		}
	}
	#endregion
	#endregion FacebookCallbacks
	#region TwitterCalls
	/// <summary>
	/// Base of the tweet-intent page opened by every Twitter share.
	/// </summary>
	const string Address = "http://twitter.com/intent/tweet";
	
	/// <summary>
	/// Builds the same text as FacebookShareLevelScore but needs no login: title and body are
	/// joined with a space, URL-escaped and opened in the browser. socialAction is not touched.
	/// </summary>
	public void TwitterShareLevelScore()
	{
		string title = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_level_complete_title");
		string desc;
		if (EstadoJuego.estadojuego.getActualLevelUser() != EstadoJuego.MODE_QUICKPLAY)
		{
			desc = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_level_complete_body");
			desc = desc.Replace ("%X%", (EstadoJuego.estadojuego.getActualLevelUser() % 1000 + 1).ToString ());
			desc = desc.Replace ("%Y%", EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_pack_title_" + (EstadoJuego.estadojuego.getActualLevelUser() / 1000).ToString ("000")));
		}
		else
		{
			desc = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_level_complete_quick_body");
		}

		GameObject gameobject = GameObject.FindGameObjectWithTag ("Board");
		DisplayBoard dispBoard = (DisplayBoard)gameobject.GetComponent(typeof(DisplayBoard));

		int time = dispBoard.getTimeForShare();
		string minutes = (Mathf.Floor(time / 60)).ToString("00");
		string seconds = (time % 60).ToString("00");
		desc = desc.Replace ("%Z%", minutes + ":" + seconds);

		Application.OpenURL(Address + 
		                    "?text=" + WWW.EscapeURL(title + " " + desc) + "&amp;url=" + WWW.EscapeURL("	") + "&amp;related=" + WWW.EscapeURL("	"));
	}

	/// <summary>
	/// Uses the same word-count substitution as FacebookShareArcadeScore, sent as tweet text.
	/// </summary>
	public void TwitterShareArcadeScore()
	{
		string title = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_arcade_complete_title");
		string desc = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_arcade_complete_body");

		GameObject gameobject = GameObject.FindGameObjectWithTag ("Board");
		DisplayBoard dispBoard = (DisplayBoard)gameobject.GetComponent(typeof(DisplayBoard));
		
		desc = desc.Replace ("%X%", dispBoard.getWordsForShare().ToString());

		Application.OpenURL(Address + 
		                    "?text=" + WWW.EscapeURL(title + " " + desc) + "&amp;url=" + WWW.EscapeURL("	") + "&amp;related=" + WWW.EscapeURL("	"));
	}
	
	/// <summary>
	/// Uses the same letter text as the Facebook version; no image is sent.
	/// </summary>
	public void TwitterShareLetterUnlocked()
	{
		string title = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_letter_unlocked_title");
		string desc = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_letter_unlocked_body");

		desc = desc.Replace ("%X%", EstadoJuego.estadojuego.getPackLetterID (EstadoJuego.estadojuego.getActualLevelUser() / 1000).Replace("000", string.Empty));
		
		Application.OpenURL(Address + 
		                    "?text=" + WWW.EscapeURL(title + " " + desc) + "&amp;url=" + WWW.EscapeURL("	") + "&amp;related=" + WWW.EscapeURL("	"));
	}
	
	/// <summary>
	/// Picks the achievement the same way as FacebookShareAchievementUnlocked; only its name goes
	/// into the tweet.
	/// </summary>
	public void TwitterShareAchievementUnlocked()
	{
		string title = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_achievement_unlocked_title");
		string desc = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_share_achievement_unlocked_body");

		AchievementLocal achie;
		if (Application.loadedLevelName == "MainMenu") 
		{
			GameObject gameobject = GameObject.FindGameObjectWithTag ("ScrollList");
			CreateScrollList scrollList = (CreateScrollList)gameobject.GetComponent(typeof(CreateScrollList));
			achie = scrollList.getAchievementShared();
		}
		else 
		{
			Debug.Log ("Esta en board");
			GameObject gameobject = GameObject.FindGameObjectWithTag ("Board");
			DisplayBoard dispBoard = (DisplayBoard)gameobject.GetComponent(typeof(DisplayBoard));
			achie = dispBoard.getAchievementShared();

		}
		desc = desc.Replace ("%X%", achie.Name);
		
		Application.OpenURL(Address + 
		                    "?text=" + WWW.EscapeURL(title + " " + desc) + "&amp;url=" + WWW.EscapeURL("	") + "&amp;related=" + WWW.EscapeURL("	"));
	}
	#endregion TwitterCalls
}
