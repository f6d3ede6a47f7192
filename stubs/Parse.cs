// Stand-in for the games server's client SDK (Parse). Not the server: users and objects are kept in a
// file under the data folder (games-server.json), so a later start can log in; object ids and update
// times are assigned here. GAME_OFFLINE=1 makes every call fail with ConnectionFailed, so the game's
// offline path can be run. Calls answer at once: their continuations run before the call returns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Parse
{
	public class ParseException : Exception
	{
		public enum ErrorCode
		{
			OtherCause = -1,
			InternalServerError = 1,
			ConnectionFailed = 100,
			ObjectNotFound = 101,
			UsernameTaken = 202
		}

		public ErrorCode Code { get; private set; }

		public ParseException(ErrorCode code, string message) : base(message)
		{
			Code = code;
		}
	}

	/// <summary>The finished result of a server call.</summary>
	public class ParseTask
	{
		public AggregateException Exception { get; private set; }

		public bool IsFaulted {
			get { return Exception != null; }
		}

		public bool IsCanceled {
			// No call can be cancelled here, unlike a real task.
			get { return false; }
		}

		/// <summary>
		/// Every call runs to its end on the caller's thread, so the task is already finished when
		/// returned. Only a ParseException becomes a fault: any other exception leaves Run
		/// uncaught, unlike a real Task, which captures all of them.
		/// </summary>
		internal static ParseTask Run(Action call)
		{
			ParseTask task = new ParseTask();
			try {
				if (Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1") {
					throw new ParseException(ParseException.ErrorCode.ConnectionFailed, "The games server cannot be reached");
				}
				call();
			} catch (ParseException e) {
				task.Exception = new AggregateException(e);
				EngineHost.Print("[games server] " + e.Code + ": " + e.Message);
			}
			return task;
		}

		public ParseTask ContinueWith(Action<ParseTask> continuation)
		{
			continuation(this);
			return this;
		}

		/// <summary>
		/// The continuation's result is discarded and the same task is returned, unlike
		/// Task.ContinueWith&lt;T&gt;, which gives a task holding that result.
		/// </summary>
		public ParseTask ContinueWith<T>(Func<ParseTask, T> continuation)
		{
			continuation(this);
			return this;
		}
	}

	internal static class ServerStore
	{
		private static string FilePath {
			get { return Path.Combine(Application.persistentDataPath, "games-server.json"); }
		}

		internal static JsonObject Load()
		{
			if (File.Exists(FilePath)) {
				return JsonNode.Parse(File.ReadAllText(FilePath)).AsObject();
			}
			return new JsonObject { ["users"] = new JsonObject(), ["objects"] = new JsonObject() };
		}

		internal static void Save(JsonObject data)
		{
			File.WriteAllText(FilePath, data.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
		}
	}

	public class ParseObject
	{
		private string className;
		private Dictionary<string, object> values = new Dictionary<string, object>();
		private Dictionary<string, long> increments = new Dictionary<string, long>();

		public string ObjectId { get; private set; }
		public DateTime? UpdatedAt { get; protected set; }

		public ParseObject(string className)
		{
			this.className = className;
		}

		public object this[string key] {
			set { values[key] = value; }
		}

		public static ParseObject CreateWithoutData(string className, string objectId)
		{
			return new ParseObject(className) { ObjectId = objectId };
		}

		public void Increment(string key, long amount)
		{
			long before;
			increments.TryGetValue(key, out before);
			increments[key] = before + amount;
		}

		public ParseTask SaveAsync()
		{
			return ParseTask.Run(delegate {
				JsonObject data = ServerStore.Load();
				SaveInto(data);
				ServerStore.Save(data);
			});
		}

		public static ParseTask SaveAllAsync(IEnumerable<ParseObject> objects)
		{
			return ParseTask.Run(delegate {
				JsonObject data = ServerStore.Load();
				foreach (ParseObject o in objects) {
					o.SaveInto(data);
				}
				ServerStore.Save(data);
			});
		}

		private void SaveInto(JsonObject data)
		{
			JsonObject all = data["objects"].AsObject();
			if (all[className] == null) {
				all[className] = new JsonObject();
			}
			JsonObject ofClass = all[className].AsObject();
			if (ObjectId == null) {
				ObjectId = Guid.NewGuid().ToString("N").Substring(0, 10);
				ofClass[ObjectId] = new JsonObject();
			} else if (ofClass[ObjectId] == null) {
				throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No " + className + " " + ObjectId);
			}
			JsonObject row = ofClass[ObjectId].AsObject();
			foreach (KeyValuePair<string, object> v in values) {
				ParseUser user = v.Value as ParseUser;
				// Every value is stored as its text and a user as its username, where Parse keeps
				// numbers, dates and pointers to users.
				row[v.Key] = user != null ? JsonValue.Create(user.Username) : JsonValue.Create(v.Value == null ? null : v.Value.ToString());
			}
			foreach (KeyValuePair<string, long> inc in increments) {
				long before = 0;
				if (row[inc.Key] != null) {
					long.TryParse(row[inc.Key].ToString(), out before);
				}
				row[inc.Key] = before + inc.Value;
			}
			increments.Clear();
			UpdatedAt = DateTime.UtcNow;
			row["updatedAt"] = UpdatedAt.Value.ToString("o");
			EngineHost.Print("[games server] saved " + className + " " + ObjectId + " " + row.ToJsonString());
		}
	}

	public class ParseUser : ParseObject
	{
		public string Username;
		public string Password;

		public static ParseUser CurrentUser { get; private set; }

		public ParseUser() : base("_User")
		{
		}

		/// <summary>A new start of the player: nobody is logged in.</summary>
		public static void LogOut()
		{
			CurrentUser = null;
		}

		public ParseTask SignUpAsync()
		{
			return ParseTask.Run(delegate {
				JsonObject data = ServerStore.Load();
				JsonObject users = data["users"].AsObject();
				if (users[Username] != null) {
					throw new ParseException(ParseException.ErrorCode.UsernameTaken, "Username " + Username + " is taken");
				}
				users[Username] = Password;
				ServerStore.Save(data);
				UpdatedAt = DateTime.UtcNow;
				CurrentUser = this;
				EngineHost.Print("[games server] signed up " + Username);
			});
		}

		public static ParseTask LogInAsync(string username, string password)
		{
			return ParseTask.Run(delegate {
				JsonObject users = ServerStore.Load()["users"].AsObject();
				if (users[username] == null || users[username].ToString() != password) {
					throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Invalid login for " + username);
				}
				CurrentUser = new ParseUser { Username = username, Password = password };
				EngineHost.Print("[games server] logged in " + username);
			});
		}
	}
}
