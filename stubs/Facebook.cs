// Stand-in for the Facebook SDK (sign-in and social network). Not the network: FB.Login signs the
// stand-in user in unless GAME_FB=refuse, FB.Feed prints the post, FB.API answers that user's profile.
// Facebook.MiniJSON parses for real, handing on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public string Text { get; private set; }

	public FBResult(string text)
	{
		Text = text;
	}
}

public static class FB
{
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; }

	/// <summary>A new start of the player: nobody is logged in.</summary>
	public static void LogOut()
	{
		IsLoggedIn = false;
		UserId = string.Empty;
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		// Sign-in is decided here from GAME_FB alone, with no dialog, and the callback runs before
		// Login returns.
		IsLoggedIn = Environment.GetEnvironmentVariable("GAME_FB") != "refuse";
		UserId = IsLoggedIn ? "100000000000001" : string.Empty;
		EngineHost.Print("[facebook] login " + (IsLoggedIn ? "accepted" : "refused"));
		if (callback != null) {
			callback(IsLoggedIn ? new FBResult("{\"access_token\":\"stand-in\"}") : new FBResult(string.Empty));
		}
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
	{
		EngineHost.Print("[facebook] feed post: " + linkName + " | " + linkCaption + " | " + linkDescription + " | " + picture + " | " + link);
		if (callback != null) {
			callback(new FBResult("{\"id\":\"" + UserId + "_1\"}"));
		}
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData)
	{
		// The query, method and form data are ignored: every logged-in call gets the same profile
		// answer, unlike a Graph API request.
		if (!IsLoggedIn) {
			callback(new FBResult(string.Empty));
			return;
		}
		callback(new FBResult("{\"id\":\"" + UserId + "\",\"name\":\"Stand-in Player\",\"email\":\"player@example.org\",\"gender\":\"female\"}"));
	}
}

namespace Facebook
{
	public enum HttpMethod
	{
		GET
	}
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			// A null or empty string throws here, where MiniJSON returns null for both.
			return Convert(JsonNode.Parse(json));
		}

		private static object Convert(JsonNode node)
		{
			if (node is JsonObject) {
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (KeyValuePair<string, JsonNode> p in node.AsObject()) {
					dict[p.Key] = Convert(p.Value);
				}
				return dict;
			}
			if (node is JsonArray) {
				List<object> list = new List<object>();
				foreach (JsonNode item in node.AsArray()) {
					list.Add(Convert(item));
				}
				return list;
			}
			if (node == null) {
				return null;
			}
			JsonValue value = node.AsValue();
			string s;
			bool b;
			long l;
			if (value.TryGetValue(out s)) {
				return s;
			}
			if (value.TryGetValue(out b)) {
				return b;
			}
			if (value.TryGetValue(out l)) {
				return l;
			}
			return value.GetValue<double>();
		}
	}
}
