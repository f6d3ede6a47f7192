/*
 * Sends player data to a Parse backend and keeps calls that fail for lack of connection so they
 * can be replayed later. Each server method builds a Parse object and saves it asynchronously. Its
 * continuation either records the failure as a FailedServerCalls in listNewMissingCalls and asks
 * EstadoJuego for a save, or updates the last-update time and, when calls were missed, queues
 * LoadServerCalls. SaveServerCalls appends those records, encrypted, to a file and keeps a backup
 * copy. LoadServerCalls reads them into per-kind lists, and serverProcessFailedServerCalls merges
 * them into queued resubmits and one batch save handled by processMultipleCallList. init must run
 * first, and the continuations and helpers release EstadoJuego's server lock when they finish.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using Parse;
using PreviewLabs;

public class Server
{
	/// <summary>
	/// Holds one call to replay: the kind of object ("user", "userbalance", "levelscore" or
	/// "fbinfo"), the action ("signup", "login", "submit" or "modify") and its arguments joined
	/// with ';'. These three strings are what SaveServerCalls writes and LoadServerCalls reads
	/// back.
	/// </summary>
	private class FailedServerCalls
	{
		private string obj;
		private string action;
		private string parameters;

		public FailedServerCalls()
		{
			obj = string.Empty;
			action = string.Empty;
			parameters = string.Empty;
		}
		
		public FailedServerCalls(string objAux, string actionAux, string parametersAux)
		{
			obj = objAux;
			action = actionAux;
			parameters = parametersAux;
		}

		public void setObj(string objAux)
		{
			obj = objAux;
		}

		public string getObj()
		{
			return obj;
		}

		public void setAction(string actionAux)
		{
			action = actionAux;
		}

		public string getAction()
		{
			return action;
		}

		public void setParameters(string parametersAux)
		{
			parameters = parametersAux;
		}

		public string getParameters()
		{
			return parameters;
		}
	}

	/// <summary>
	/// Path of the pending-calls file; LoadServerCalls and SaveServerCalls both set it before use.
	/// </summary>
	private string rutaServerCall;
	/// <summary>
	/// Set while LoadServerCalls retries from the backup file, so a second failure does not restore
	/// and recurse again.
	/// </summary>
	private bool fileServerLoadFailed;

	/// <summary>
	/// Set by LoadServerCalls when the file holds a user record; serverProcessFailedServerCalls
	/// consumes these flags and clears them.
	/// </summary>
	private bool signUpReq;
	private bool loginReq;
	/// <summary>
	/// True while a sign-up runs or once the user is known to be signed up or logged in;
	/// serverUserSignUp refuses to start while it is set.
	/// </summary>
	private bool isSignUP;

	/// <summary>
	/// Per-kind lists filled by LoadServerCalls from the file. Entries still here when the batch
	/// save fails are moved back into listNewMissingCalls by processMultipleCallList. They are
	/// created only in LoadServerCalls, so the processing methods need it to have run.
	/// </summary>
	private List<FailedServerCalls> listOfMissingLevelScoreCalls;
	private List<FailedServerCalls> listOfMissingUserBalanceCalls;
	private List<FailedServerCalls> listOfMissingFBInfoCalls;

	/// <summary>
	/// Failures from the current session that SaveServerCalls has not yet written; created in init,
	/// so init must run before any server call can fail.
	/// </summary>
	private List<FailedServerCalls> listNewMissingCalls;

	/// <summary>
	/// Set once any call is recorded for replay; successful calls then queue LoadServerCalls to
	/// replay the saved file.
	/// </summary>
	private bool missedCalls;

	public Server()
	{
	}
	
	/// <summary>
	/// Must run before the server methods: it creates the list that failure handlers write into,
	/// clears the replay flags and releases the server lock.
	/// </summary>
	public void init()
	{
		listNewMissingCalls = new List<FailedServerCalls>();
		signUpReq = false;
		loginReq = false;
		missedCalls = false;
		EstadoJuego.estadojuego.unlockServerLock();
	}

	/// <summary>
	/// Reads the saved file and starts replaying it; LoadServerCalls releases the server lock on
	/// its own.
	/// </summary>
	public void checkForMissedCalls()
	{
		LoadServerCalls();
	}

	/// <summary>
	/// Creates a user with random GUIDs as username (index 0) and password (index 1) and returns
	/// them at once, before the sign-up finishes. When a user is cached or a sign-up is already
	/// running, it returns the array with both entries null and only releases the lock.
	/// </summary>
	public string [] serverUserSignUp()
	{
		string [] userDataAccess = new string[2];
		ParseUser user = new ParseUser();

		if(ParseUser.CurrentUser != null || isSignUP)
		{
			EstadoJuego.estadojuego.unlockServerLock();
			return userDataAccess;
		}
		else
		{
			// Set before starting so a second call cannot start a parallel sign-up; the failure
			// branch clears it.
			isSignUP = true;
		}

		userDataAccess[1] = System.Guid.NewGuid().ToString();
		user.Password = userDataAccess[1];
		userDataAccess[0] = System.Guid.NewGuid().ToString();
		user.Username = userDataAccess[0];

		// The try only catches exceptions thrown while starting the task; exceptions inside the
		// continuation are reported through t instead.
		try
		{
			user.SignUpAsync().ContinueWith(t =>
			{
				if(t.IsFaulted)
				{
					// Cleared first so the retry below passes the guard at the top of the method.
					isSignUP = false;
					foreach (var e in t.Exception.InnerExceptions)
					{
						// Only Parse errors are inspected; any other exception is skipped.
						if(!(e is ParseException))
							continue;
						ParseException parseEx = (ParseException)e;
						if(parseEx.Code == ParseException.ErrorCode.UsernameTaken)
						{
							// The new sign-up unlocks the server when it ends.
							userDataAccess = serverUserSignUp();
							return;
						}
						// Only these three codes count as lost connectivity. The call is queued
						// for replay with no parameters, since replay signs up with fresh GUIDs.
						// Other codes are only logged and the sign-up is dropped.
						if(parseEx.Code == ParseException.ErrorCode.ConnectionFailed || parseEx.Code == ParseException.ErrorCode.OtherCause || parseEx.Code == ParseException.ErrorCode.InternalServerError)
						{
							Debug.Log("No hay conexion!!!!!" + parseEx.Message);
							listNewMissingCalls.Add(new FailedServerCalls("user", "signup", string.Empty));
							missedCalls = true;
							EstadoJuego.estadojuego.setServerSaveReq();
						}
						Debug.Log("Error message " + parseEx.Message);
						Debug.Log("Error code: " + parseEx.Code);
					}
					EstadoJuego.estadojuego.unlockServerLock();
				}
				else
				{
					// Stores the credentials in game state and in PreviewLabs PlayerPrefs under
					// fixed keys, along with the server update time, then asks for a user save.
					EstadoJuego.estadojuego.setUserID(userDataAccess[0]);
					PreviewLabs.PlayerPrefs.SetString("USER_USERID", userDataAccess[0]);
					EstadoJuego.estadojuego.setUserPassword(userDataAccess[1]);
					PreviewLabs.PlayerPrefs.SetString("USER_PASSWORD", userDataAccess[1]);
					EstadoJuego.estadojuego.setLastUpdateTime(user.UpdatedAt);
					PreviewLabs.PlayerPrefs.SetString("USER_LASTUPDATESERVER", user.UpdatedAt.ToString());
					EstadoJuego.estadojuego.setUserSaveReq();
					// Now that the server answered, any calls saved while offline are queued for
					// replay.
					if(missedCalls)
					{
						EstadoJuego.estadojuego.addActionToServerQueue(delegate {
							LoadServerCalls();
						});
					}
					EstadoJuego.estadojuego.unlockServerLock();
					Debug.Log("Registration was successful!");
				}
			});
		}
		catch (Exception e)
		{
			if(e.Message != null)
			{
				Debug.Log("Something fail during registration");
			}
		}
		return userDataAccess;
	}

	/// <summary>
	/// Logs in with the given credentials unless Parse already has a cached current user; in that
	/// case it only marks the user as signed in and releases the lock.
	/// </summary>
	public void serverUserLogin(string user, string password)
	{
		
		if(ParseUser.CurrentUser != null)
		{
			isSignUP = true;
			Debug.Log("User was created and cached userId is " + ParseUser.CurrentUser.Username);
			EstadoJuego.estadojuego.unlockServerLock();
			return;
		}
		try
		{
			ParseUser.LogInAsync(user, password).ContinueWith(t => 
			{
				if(t.IsFaulted || t.IsCanceled)
				{
					foreach (var e in t.Exception.InnerExceptions)
					{
						if(!(e is ParseException))
							continue;
						ParseException parseEx = (ParseException)e;
						if(parseEx.Code == ParseException.ErrorCode.ConnectionFailed || parseEx.Code == ParseException.ErrorCode.OtherCause || parseEx.Code == ParseException.ErrorCode.InternalServerError)
						{
							Debug.Log("No hay conexion!!!!!" + parseEx.Message);
							// Login records carry no parameters; replay reads the user ID and
							// password back from EstadoJuego.
							listNewMissingCalls.Add(new FailedServerCalls("user", "login", string.Empty));
							missedCalls = true;
							EstadoJuego.estadojuego.setServerSaveReq();
						}
						Debug.Log("Error message " + parseEx.Message);
						Debug.Log("Error code: " + parseEx.Code);
					}
					EstadoJuego.estadojuego.unlockServerLock();
				}
				else
				{
					isSignUP = true;
					if(missedCalls)
					{
						EstadoJuego.estadojuego.addActionToServerQueue(delegate {
							LoadServerCalls();
						});
					}
					EstadoJuego.estadojuego.unlockServerLock();
					Debug.Log("User was created and now is login");
				}
			});
		}
		catch (Exception e)
		{
			if(e.Message != null)
			{
				Debug.Log("Something fail during login");
			}
		}
	}

	/// <summary>
	/// Creates a new userBalance row linked to the current user. The value returned inside the
	/// continuation becomes the result of the ContinueWith task, which is not used, so the method
	/// always returns string.Empty. The new object ID reaches the caller only through
	/// setUserBalanceID and the USER_SERVERUSERBALANCEOBJECTID key.
	/// </summary>
	public string serverSubmitUserBalance(int coinsBalance, int pencilsBalance, string packagesBalance)
	{
		
		ParseObject userBalance = new ParseObject("userBalance");
		userBalance["coinsBalance"] = coinsBalance;
		userBalance["pencilsBalance"] = pencilsBalance;
		userBalance["packagesBalance"] = packagesBalance;
		userBalance["playerID"] = ParseUser.CurrentUser;
		userBalance["version"] = EstadoJuego.BUNDLE_VERSION;
		userBalance["OS"] = "Android";

		try
		{
			userBalance.SaveAsync().ContinueWith(t =>
			{
				if(t.IsFaulted || t.IsCanceled)
				{
					foreach (var e in t.Exception.InnerExceptions)
					{
						if(!(e is ParseException))
							continue;
						ParseException parseEx = (ParseException)e;
						if(parseEx.Code == ParseException.ErrorCode.ConnectionFailed || parseEx.Code == ParseException.ErrorCode.OtherCause || parseEx.Code == ParseException.ErrorCode.InternalServerError)
						{
							Debug.Log("No hay conexion!!!!!" + parseEx.Message);
							// The parameter order coins;pencils;packages is what the submit branch
							// of serverProcessFailedServerCalls parses; packages may itself
							// contain ';'.
							listNewMissingCalls.Add(new FailedServerCalls("userbalance", "submit", coinsBalance.ToString() + ";" + pencilsBalance.ToString() + ";" + packagesBalance));
							missedCalls = true;
							EstadoJuego.estadojuego.setServerSaveReq();
						}
						Debug.Log("Error message " + parseEx.Message);
						Debug.Log("Error code: " + parseEx.Code);
					}
					EstadoJuego.estadojuego.unlockServerLock();
					return string.Empty;
				}
				else
				{
					Debug.Log("User Info submited " + userBalance.ObjectId);
					EstadoJuego.estadojuego.setUserBalanceID(userBalance.ObjectId);
					PreviewLabs.PlayerPrefs.SetString("USER_SERVERUSERBALANCEOBJECTID", userBalance.ObjectId);
					EstadoJuego.estadojuego.setLastUpdateTime(userBalance.UpdatedAt);
					PreviewLabs.PlayerPrefs.SetString("USER_LASTUPDATESERVER", userBalance.UpdatedAt.ToString());
					EstadoJuego.estadojuego.setUserSaveReq();
					if(missedCalls)
					{
						EstadoJuego.estadojuego.addActionToServerQueue(delegate {
							LoadServerCalls();
						});
					}
					EstadoJuego.estadojuego.unlockServerLock();
					return userBalance.ObjectId;
				}
			});
		}
		catch (Exception e)
		{
			if(e.Message != null)
			{
				Debug.Log("Something fail during user info submision");
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Applies changes to an existing userBalance row by ID. Coins and pencils are sent as
	/// server-side increments, so a value of 5 adds 5 to whatever the server holds. Zero deltas and
	/// an empty packages string leave those fields untouched. Returns string.Empty for the same
	/// reason as serverSubmitUserBalance.
	/// </summary>
	public string serverUserModifyBalance(string objID, int coinsValue, int pencilsValue, string packagesBalance)
	{
		ParseObject userBalance = ParseObject.CreateWithoutData("userBalance", objID);
		if(coinsValue != 0) userBalance.Increment("coinsBalance", coinsValue);
		if(pencilsValue != 0) userBalance.Increment("pencilsBalance", pencilsValue);
		if(packagesBalance != string.Empty) userBalance["packagesBalance"] = packagesBalance;
		userBalance["version"] = EstadoJuego.BUNDLE_VERSION;
		userBalance["OS"] = "Android";
		try
		{
			userBalance.SaveAsync().ContinueWith(t =>
			{
				if(t.IsFaulted || t.IsCanceled)
				{
					foreach (var e in t.Exception.InnerExceptions)
					{
						if(!(e is ParseException))
							continue;
						ParseException parseEx = (ParseException)e;
						if(parseEx.Code == ParseException.ErrorCode.ConnectionFailed || parseEx.Code == ParseException.ErrorCode.OtherCause || parseEx.Code == ParseException.ErrorCode.InternalServerError)
						{
							Debug.Log("No hay conexion!!!!!" + parseEx.Message);
							// Stored as objID;coins;pencils;packages, so replay reads the deltas
							// at indexes 1 and 2 and packages from index 3.
							listNewMissingCalls.Add(new FailedServerCalls("userbalance", "modify", objID + ";" + coinsValue.ToString() + ";" + pencilsValue.ToString() + ";" + packagesBalance));
							missedCalls = true;
							EstadoJuego.estadojuego.setServerSaveReq();
						}
						Debug.Log("Error message " + parseEx.Message);
						Debug.Log("Error code: " + parseEx.Code);
					}
					EstadoJuego.estadojuego.unlockServerLock();
					return string.Empty;
				}
				else
				{
					Debug.Log("Balance deducted");
					EstadoJuego.estadojuego.setLastUpdateTime(userBalance.UpdatedAt);
					if(missedCalls)
					{
						EstadoJuego.estadojuego.addActionToServerQueue(delegate {
							LoadServerCalls();
						});
					}
					EstadoJuego.estadojuego.unlockServerLock();
					return userBalance.ObjectId;
				}
			});
		}
		catch (Exception e)
		{
			if(e.Message != null)
			{
				Debug.Log("Something fail during balance deletion");
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Saves a new fbInfo row with the given profile fields and the current user; returns
	/// string.Empty like the other save methods.
	/// </summary>
	public string serverSubmitFBInfo(string name, string email, string id, string gender)
	{
		
		ParseObject fbInfo = new ParseObject("fbInfo");
		fbInfo["name"] = name;
		fbInfo["email"] = email;
		fbInfo["id"] = id;
		fbInfo["gender"] = gender;
		fbInfo["playerID"] = ParseUser.CurrentUser;
		fbInfo["version"] = EstadoJuego.BUNDLE_VERSION;
		fbInfo["OS"] = "Android";
		
		try
		{
			fbInfo.SaveAsync().ContinueWith(t =>
			{
				if(t.IsFaulted || t.IsCanceled)
				{
					foreach (var e in t.Exception.InnerExceptions)
					{
						if(!(e is ParseException))
							continue;
						ParseException parseEx = (ParseException)e;
						if(parseEx.Code == ParseException.ErrorCode.ConnectionFailed || parseEx.Code == ParseException.ErrorCode.OtherCause || parseEx.Code == ParseException.ErrorCode.InternalServerError)
						{
							Debug.Log("No hay conexion!!!!!" + parseEx.Message);
							// Fields are joined with ';' and read back by position 0 to 3 during
							// replay.
							listNewMissingCalls.Add(new FailedServerCalls("fbinfo", "submit", name + ";" + email + ";" + id + ";" + gender));
							missedCalls = true;
							EstadoJuego.estadojuego.setServerSaveReq();
						}
						Debug.Log("Error message " + parseEx.Message);
						Debug.Log("Error code: " + parseEx.Code);
					}
					EstadoJuego.estadojuego.unlockServerLock();
					return string.Empty;
				}
				else
				{
					Debug.Log("FBInfo submited " + fbInfo.ObjectId);
					EstadoJuego.estadojuego.setLastUpdateTime(fbInfo.UpdatedAt);
					if(missedCalls)
					{
						EstadoJuego.estadojuego.addActionToServerQueue(delegate {
							LoadServerCalls();
						});
					}
					EstadoJuego.estadojuego.unlockServerLock();
					return fbInfo.ObjectId;
				}
			});
		}
		catch (Exception e)
		{
			if(e.Message != null)
			{
				Debug.Log("Something fail during level score submision");
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Creates a new levelProgression row for one level and language. On success the object ID is
	/// stored against the level, so later changes can be sent as increments by serverAddLevelScore.
	/// </summary>
	public string serverSubmitLevelScore(int levelID, int score, int tm, int ink, string language)
	{
		
		ParseObject levelScore = new ParseObject("levelProgression");
		levelScore["levelID"] = levelID;
		levelScore["score"] = score;
		levelScore["bestTime"] = tm;
		levelScore["ink"] = ink;
		levelScore["language"] = language;
		levelScore["playerID"] = ParseUser.CurrentUser;
		levelScore["version"] = EstadoJuego.BUNDLE_VERSION;
		levelScore["OS"] = "Android";

		try
		{
			levelScore.SaveAsync().ContinueWith(t =>
			{
				if(t.IsFaulted || t.IsCanceled)
				{
					foreach (var e in t.Exception.InnerExceptions)
					{
						if(!(e is ParseException))
							continue;
						ParseException parseEx = (ParseException)e;
						if(parseEx.Code == ParseException.ErrorCode.ConnectionFailed || parseEx.Code == ParseException.ErrorCode.OtherCause || parseEx.Code == ParseException.ErrorCode.InternalServerError)
						{
							Debug.Log("No hay conexion!!!!!" + parseEx.Message);
							listNewMissingCalls.Add(new FailedServerCalls("levelscore", "submit", levelID.ToString() + ";" + score.ToString() + ";" + tm.ToString() + ";" + ink.ToString() + ";" + language));
							missedCalls = true;
							EstadoJuego.estadojuego.setServerSaveReq();
							// Leaves the level with an empty object ID; during replay, modify
							// records whose ID field is empty are merged into this pending submit
							// instead of being sent.
							EstadoJuego.estadojuego.setObjectIDToLevelInProgression(levelID, string.Empty);
						}
						Debug.Log("Error message " + parseEx.Message);
						Debug.Log("Error code: " + parseEx.Code);
					}
					EstadoJuego.estadojuego.unlockServerLock();
					return string.Empty;
				}
				else
				{
					Debug.Log("Score submited " + levelScore.ObjectId);
					EstadoJuego.estadojuego.setLastUpdateTime(levelScore.UpdatedAt);
					EstadoJuego.estadojuego.setObjectIDToLevelInProgression(levelID, levelScore.ObjectId);
					if(missedCalls)
					{
						EstadoJuego.estadojuego.addActionToServerQueue(delegate {
							LoadServerCalls();
						});
					}
					EstadoJuego.estadojuego.unlockServerLock();
					return levelScore.ObjectId;
				}
			});
		}
		catch (Exception e)
		{
			if(e.Message != null)
			{
				Debug.Log("Something fail during level score submision");
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Adds score, time and ink deltas to an existing levelProgression row through server-side
	/// increments. Zero deltas are skipped, and levelID and language are not sent; they are only
	/// kept for the replay record.
	/// </summary>
	public string serverAddLevelScore(string objID, int score, int levelID, int tm, int ink, string language)
	{
		
		ParseObject levelScore = ParseObject.CreateWithoutData("levelProgression", objID);
		if(score != 0) levelScore.Increment("score", score);
		if(tm != 0) levelScore.Increment("bestTime", tm);
		if(ink != 0) levelScore.Increment("ink", ink);
		levelScore["version"] = EstadoJuego.BUNDLE_VERSION;
		levelScore["OS"] = "Android";
		try
		{
			levelScore.SaveAsync().ContinueWith(t =>
			{
				if(t.IsFaulted || t.IsCanceled)
				{
					foreach (var e in t.Exception.InnerExceptions)
					{
						if(!(e is ParseException))
							continue;
						ParseException parseEx = (ParseException)e;
						if(parseEx.Code == ParseException.ErrorCode.ConnectionFailed || parseEx.Code == ParseException.ErrorCode.OtherCause || parseEx.Code == ParseException.ErrorCode.InternalServerError)
						{
							Debug.Log("No hay conexion en add level score!!!!!" + parseEx.Message);
							// The order objID;score;levelID;tm;ink;language differs from the
							// submit record; replay matches on levelID at index 2 and language at
							// index 5.
							listNewMissingCalls.Add(new FailedServerCalls("levelscore", "modify", objID + ";" + score.ToString() + ";" + levelID.ToString() + ";" + tm.ToString() + ";" + ink.ToString() + ";" + language));
							missedCalls = true;
							EstadoJuego.estadojuego.setServerSaveReq();
						}
						Debug.Log("Error message " + parseEx.Message);
						Debug.Log("Error code: " + parseEx.Code);
					}
					EstadoJuego.estadojuego.unlockServerLock();
					return string.Empty;
				}
				else
				{
					EstadoJuego.estadojuego.setLastUpdateTime(levelScore.UpdatedAt);
					Debug.Log("Score added");
					if(missedCalls)
					{
						EstadoJuego.estadojuego.addActionToServerQueue(delegate {
							LoadServerCalls();
						});
					}
					EstadoJuego.estadojuego.unlockServerLock();
					return levelScore.ObjectId;
				}
			});
		}
		catch (Exception e)
		{
			if(e.Message != null)
			{
				Debug.Log("Something fail during level score addition");
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Saves all objects built by serverProcessFailedServerCalls in one request. On failure every
	/// record still in the three per-kind lists goes back to listNewMissingCalls for the next save;
	/// on success those lists are cleared.
	/// </summary>
	public void processMultipleCallList(List<ParseObject> multipleCallList)
	{
		try
		{
			ParseObject.SaveAllAsync(multipleCallList).ContinueWith(t =>
			{
				if(t.IsFaulted || t.IsCanceled)
				{
					foreach (var e in t.Exception.InnerExceptions)
					{
						if(!(e is ParseException))
							continue;
						ParseException parseEx = (ParseException)e;
						Debug.Log("No hay conexion en batch processing!!!!!" + parseEx.Message);
						Debug.Log("Error message " + parseEx.Message);
						Debug.Log("Error code: " + parseEx.Code);
					}
					
					listNewMissingCalls.AddRange(listOfMissingLevelScoreCalls);
					listNewMissingCalls.AddRange(listOfMissingUserBalanceCalls);
					listNewMissingCalls.AddRange(listOfMissingFBInfoCalls);
					
					listOfMissingLevelScoreCalls.Clear();
					listOfMissingUserBalanceCalls.Clear();
					listOfMissingFBInfoCalls.Clear();
					
					missedCalls = true;
					EstadoJuego.estadojuego.setServerSaveReq();
					EstadoJuego.estadojuego.unlockServerLock();
				}
				else
				{
					listOfMissingLevelScoreCalls.Clear();
					listOfMissingUserBalanceCalls.Clear();
					listOfMissingFBInfoCalls.Clear();
					
					// Sorts newest first by UpdatedAt so index 0 holds the latest server time; the
					// caller queues this method only for a non-empty list.
					multipleCallList.Sort(delegate(ParseObject x, ParseObject y) {
						return (y.UpdatedAt.Value).CompareTo(x.UpdatedAt.Value);
					});
					EstadoJuego.estadojuego.setLastUpdateTime(multipleCallList[0].UpdatedAt);
					EstadoJuego.estadojuego.setServerSaveReq();
					if(missedCalls)
					{
						EstadoJuego.estadojuego.addActionToServerQueue(delegate {
							LoadServerCalls();
						});
					}
					EstadoJuego.estadojuego.unlockServerLock();
					Debug.Log("Batch added");
				}
			});
		}
		catch (Exception e)
		{
			if(e.Message != null)
			{
				Debug.Log("Something fail during level score addition");
			}
		}
	}

	/// <summary>
	/// Turns the records loaded from file into new server work. User records are replayed first,
	/// with sign-up taking precedence over login. Balance records are collapsed into one call,
	/// level records are merged or batched, fbInfo submits are batched, and the batch is queued for
	/// processMultipleCallList. Every call is queued through EstadoJuego rather than run here, and
	/// the method ends by releasing the lock.
	/// </summary>
	public void serverProcessFailedServerCalls()
	{
		List<ParseObject> multipleCallList = new List<ParseObject>();

		if(signUpReq)
		{
			EstadoJuego.estadojuego.addActionToServerQueue(delegate {
				serverUserSignUp();
			});
			signUpReq = false;
		}
		else if(loginReq)
		{
			EstadoJuego.estadojuego.addActionToServerQueue(delegate {
				serverUserLogin(EstadoJuego.estadojuego.getUserID(), EstadoJuego.estadojuego.getUserPassword());
			});
			loginReq = false;
		}

		// Balance merge: each submit overwrites the absolute coins and pencils, so the last submit
		// wins, while modify deltas are summed; package strings from all records are concatenated
		// with ';'.
		if(listOfMissingUserBalanceCalls.Count > 0)
		{
			int submitCoinsValue = 0;
			int submitPencilsValue = 0;
			string submitPackagesValue = string.Empty;

			int coinsValue=0;
			int pencilsValue=0;

			foreach(FailedServerCalls call in listOfMissingUserBalanceCalls)
			{
				if(call.getAction() == "submit")
				{
					string [] paramSubmit;
					
					paramSubmit = call.getParameters().Split(';');
					submitCoinsValue = int.Parse(paramSubmit[0]);
					submitPencilsValue = int.Parse(paramSubmit[1]);
					
					// Adds a separator only when both the collected string and the new packages
					// are non-empty.
					if(paramSubmit[2] != string.Empty && submitPackagesValue != string.Empty)
					{
						submitPackagesValue = submitPackagesValue + ";";
					}
					// Packages text may contain ';', so the split pieces from index 2 on are
					// joined again, skipping empty ones; for "10;3;a;b" this gives coins 10,
					// pencils 3 and packages "a;b".
					for(int i=2;i<paramSubmit.Length;++i)
					{
						if(paramSubmit[i] != string.Empty)
						{
							if(i < paramSubmit.Length-1) {
								submitPackagesValue = submitPackagesValue + paramSubmit[i] + ";";
							} else {
								submitPackagesValue = submitPackagesValue + paramSubmit[i];
							}
						}
					}
				}
				else if(call.getAction() == "modify")
				{
					string [] paramModify;
					
					paramModify = call.getParameters().Split(';');

					// Index 0 is the object ID and is ignored; for "id;5;-2;" coins grows by 5 and
					// pencils falls by 2.
					coinsValue += int.Parse(paramModify[1]);
					pencilsValue += int.Parse(paramModify[2]);

					if(paramModify[3] != string.Empty && submitPackagesValue != string.Empty)
					{
						submitPackagesValue = submitPackagesValue + ";";
					}
					for(int i=3;i<paramModify.Length;++i)
					{
						if(paramModify[i] != string.Empty)
						{
							if(i < paramModify.Length-1) {
								submitPackagesValue = submitPackagesValue + paramModify[i] + ";";
							} else {
								submitPackagesValue = submitPackagesValue + paramModify[i];
							}
						}
					}
				}
			}
			listOfMissingUserBalanceCalls.Clear();
			// With no balance object on record, a submit is queued with the absolute values plus
			// the summed deltas; for example, a submit of 10 coins and modifies of 5 and -2 give
			// 13. Otherwise only the deltas and packages go into the batch as increments.
			if((submitCoinsValue != 0 || submitPencilsValue != 0) && EstadoJuego.estadojuego.getServerUserBalanceObjectID() == string.Empty)
			{
				Debug.Log("En cola: Submit coins desde file");
				EstadoJuego.estadojuego.addActionToServerQueue(delegate {
					serverSubmitUserBalance(submitCoinsValue + coinsValue, submitPencilsValue + pencilsValue, submitPackagesValue);
				});
			}
			else
			{
				ParseObject userBalance = ParseObject.CreateWithoutData("userBalance", EstadoJuego.estadojuego.getServerUserBalanceObjectID());
				if(coinsValue != 0) userBalance.Increment("coinsBalance", coinsValue);
				if(pencilsValue != 0) userBalance.Increment("pencilsBalance", pencilsValue);
				if(submitPackagesValue != string.Empty) userBalance["packagesBalance"] = submitPackagesValue;
				userBalance["version"] = EstadoJuego.BUNDLE_VERSION;
				userBalance["OS"] = "Android";

				// Keeps a modify record for the batched change, so processMultipleCallList can put
				// it back in listNewMissingCalls if the batch fails.
				FailedServerCalls fs = new FailedServerCalls();
				fs.setObj("userbalance");
				fs.setAction("modify");
				fs.setParameters(EstadoJuego.estadojuego.getServerUserBalanceObjectID() + ";" + coinsValue + ";" + pencilsValue + ";" + submitPackagesValue);
				listOfMissingUserBalanceCalls.Add(fs);

				multipleCallList.Add(userBalance);
			}
		}
		
		// Level records are split three ways: submits; modifies with an object ID, which go
		// straight into the batch; and modifies without one, which must be merged into a submit
		// for the same level.
		if(listOfMissingLevelScoreCalls.Count > 0)
		{
			List<FailedServerCalls> levelSubmit = new List<FailedServerCalls>();
			List<FailedServerCalls> levelModify = new List<FailedServerCalls>();
			List<FailedServerCalls> tmpList = new List<FailedServerCalls> ();
			foreach(FailedServerCalls call in listOfMissingLevelScoreCalls)
			{
				if(call.getAction() == "submit")
				{
					levelSubmit.Add(call);
				}
				else if(call.getAction() == "modify")
				{
					string [] paramModify;
					paramModify = call.getParameters().Split(';');
					if(paramModify[0] != string.Empty)
					{
						ParseObject levelScore = ParseObject.CreateWithoutData("levelProgression", paramModify[0]);
						if(int.Parse(paramModify[1]) != 0) levelScore.Increment("score", int.Parse(paramModify[1]));
						if(int.Parse(paramModify[3]) != 0) levelScore.Increment("bestTime", int.Parse(paramModify[3]));
						if(int.Parse(paramModify[4]) != 0) levelScore.Increment("ink", int.Parse(paramModify[4]));
						levelScore["version"] = EstadoJuego.BUNDLE_VERSION;
						levelScore["OS"] = "Android";
						// Kept in tmpList so the surviving list holds only what the batch sends;
						// submits are replayed through serverSubmitLevelScore, which records its
						// own failures.
						tmpList.Add(call);

						multipleCallList.Add(levelScore);
					}
					else
					{
						levelModify.Add(call);
					}
				}
			}
			listOfMissingLevelScoreCalls.Clear();
			listOfMissingLevelScoreCalls.AddRange(tmpList);
			
			if(levelSubmit.Count > 0)
			{
				foreach(FailedServerCalls fs in levelSubmit)
				{
					string [] paramSubmit;
					paramSubmit = fs.getParameters().Split(';');
					List<FailedServerCalls> finish = new List<FailedServerCalls>();
					foreach(FailedServerCalls fl in levelModify)
					{
						string [] paramModify;
						paramModify = fl.getParameters().Split(';');
						int bt = int.Parse(paramSubmit[2]);
						// Match on levelID (submit index 0, modify index 2) and language (submit
						// index 4, modify index 5). Score and ink are summed and a nonzero modify
						// time replaces the time, so "3;100;40;5;en" plus ";20;3;35;2;en" gives
						// "3;120;35;7;en"; a modify time of 0 keeps 40.
						if(paramSubmit[0] == paramModify[2] && paramSubmit[4] == paramModify[5])
						{
							int sc = int.Parse(paramSubmit[1]) + int.Parse(paramModify[1]);
							if (int.Parse(paramModify[3]) != 0) bt = int.Parse(paramModify[3]);
							int ink = int.Parse(paramSubmit[3]) + int.Parse(paramModify[4]);
							fs.setParameters(paramSubmit[0] + ";" + sc.ToString() + ";" + bt + ";" + ink + ";" + paramSubmit[4]);
							// Re-split so a further modify for the same level adds to the merged
							// totals.
							paramSubmit = fs.getParameters().Split(';');
							finish.Add(fl);
						}
					}
					foreach(FailedServerCalls merged in finish)
					{
						levelModify.Remove(merged);
					}
					// paramSubmit is declared inside the loop, so each queued delegate captures
					// its own merged values.
					paramSubmit = fs.getParameters().Split(';');
					Debug.Log("En cola: Submit level desde file");
					EstadoJuego.estadojuego.addActionToServerQueue(delegate {
						serverSubmitLevelScore(int.Parse(paramSubmit[0]), int.Parse(paramSubmit[1]), int.Parse(paramSubmit[2]), int.Parse(paramSubmit[3]), paramSubmit[4]);
					});
				}
				levelSubmit.Clear();
				// Modifies left here matched no submit and are dropped after the log line.
				if(levelModify.Count > 0)
				{
					Debug.Log("Algo falla en la asignacion de niveles con su update y modify");
				}
				levelModify.Clear();
			}
			else if(levelModify.Count > 0)
			{
				Debug.Log("Algo falla en la lectura del fichero a la hora de asignar niveles. Hay niveles sin objID pero sin submits pendientes");
			}
		}
		
		if(listOfMissingFBInfoCalls.Count > 0)
		{
			// Only submit records are handled for fbInfo; each becomes a new object in the batch,
			// and the list is left intact so a failed batch can restore it.
			foreach(FailedServerCalls call in listOfMissingFBInfoCalls)
			{
				if(call.getAction() == "submit")
				{
					string [] paramSubmit;
					paramSubmit = call.getParameters().Split(';');
					ParseObject fbInfo = new ParseObject("fbInfo");
					fbInfo["name"] = paramSubmit[0];
					fbInfo["email"] = paramSubmit[1];
					fbInfo["id"] = paramSubmit[2];
					fbInfo["gender"] = paramSubmit[3];
					fbInfo["playerID"] = ParseUser.CurrentUser;
					fbInfo["version"] = EstadoJuego.BUNDLE_VERSION;
					fbInfo["OS"] = "Android";

					multipleCallList.Add(fbInfo);
				}
			}
		}

		// The batch is queued only when it holds something, which also keeps the sort in
		// processMultipleCallList from reading an empty list.
		if(multipleCallList.Count>0)
		{
			EstadoJuego.estadojuego.addActionToServerQueue(delegate {
				processMultipleCallList(multipleCallList);
			});
		}

		EstadoJuego.estadojuego.unlockServerLock();
	}

	/// <summary>
	/// Reads the encrypted pending-calls file into the per-kind lists and flags. It then hands them
	/// to serverProcessFailedServerCalls, or releases the lock when there is nothing, and finally
	/// deletes the file. Each record is five lines: "{", "object:kind", "action:name",
	/// "params:values", "}".
	/// </summary>
	private void LoadServerCalls()
	{
		Debug.Log("Entra en server");

		// Fresh lists on every load, so records from an earlier load are dropped here.
		listOfMissingLevelScoreCalls = new List<FailedServerCalls>();
		listOfMissingUserBalanceCalls = new List<FailedServerCalls>();
		listOfMissingFBInfoCalls = new List<FailedServerCalls>();

		rutaServerCall = Application.persistentDataPath + "/worch007.txt";
		
		string [] parameters;
		char [] delimiters = {':'};
		
		try
		{
			if(File.Exists(rutaServerCall))
			{
				using (StreamReader sr = new StreamReader(rutaServerCall))
				{
					string line;
					// This first line is read but not parsed; files written by SaveServerCalls
					// begin with the "{" of the first record.
					line = EstadoJuego.DecryptData(sr.ReadLine(), true);
					
					while( line != null )
					{
						line = EstadoJuego.DecryptData(sr.ReadLine(), true);
						// Brace lines are skipped; each "object:" line starts a record, and the
						// next two lines are read directly as its action and params.
						if(line != null && line != "{" && line != "}")
						{
							// Splitting on ':' leaves the value in element 1.
							parameters = line.Split(delimiters);
							if(parameters[0] == "object")
							{				
								if(parameters[1] == "user")
								{
									line = EstadoJuego.DecryptData(sr.ReadLine(), true);
									parameters = line.Split(delimiters);
									if(parameters[1] == "signup")
									{
										signUpReq = true;
									}
									else
									{
										loginReq = true;
									}
									// The params line of a user record is read only to move past
									// it.
									line = EstadoJuego.DecryptData(sr.ReadLine(), true);
								}
								else if(parameters[1] == "levelscore")
								{
									FailedServerCalls fs = new FailedServerCalls();
									fs.setObj(parameters[1]);
									line = EstadoJuego.DecryptData(sr.ReadLine(), true);
									parameters = line.Split(delimiters);
									fs.setAction(parameters[1]);
									line = EstadoJuego.DecryptData(sr.ReadLine(), true);
									parameters = line.Split(delimiters);
									fs.setParameters(parameters[1]);
									listOfMissingLevelScoreCalls.Add(fs);
								}
								else if(parameters[1] == "userbalance")
								{
									FailedServerCalls fs = new FailedServerCalls();
									fs.setObj(parameters[1]);
									line = EstadoJuego.DecryptData(sr.ReadLine(), true);
									parameters = line.Split(delimiters);
									fs.setAction(parameters[1]);
									line = EstadoJuego.DecryptData(sr.ReadLine(), true);
									parameters = line.Split(delimiters);
									fs.setParameters(parameters[1]);
									listOfMissingUserBalanceCalls.Add(fs);
								}
								else if(parameters[1] == "fbinfo")
								{
									FailedServerCalls fs = new FailedServerCalls();
									fs.setObj(parameters[1]);
									line = EstadoJuego.DecryptData(sr.ReadLine(), true);
									parameters = line.Split(delimiters);
									fs.setAction(parameters[1]);
									line = EstadoJuego.DecryptData(sr.ReadLine(), true);
									parameters = line.Split(delimiters);
									fs.setParameters(parameters[1]);
									listOfMissingFBInfoCalls.Add(fs);
								}
							}
						}
					}
					sr.Close();
				}
			}
		}
		catch(Exception e)
		{
			// A read or decrypt failure deletes the file and, once, restores the backup written by
			// SaveServerCalls and loads again; the flag stops a second failure from looping.
			// Without a backup, whatever was parsed before the error is still processed below.
			Debug.Log("Exception saving server: " + e.Message);
			File.Delete(rutaServerCall);
			if(!fileServerLoadFailed && File.Exists(Application.persistentDataPath + "/worch007b.txt"))
			{
				fileServerLoadFailed = true;
				File.Copy(Application.persistentDataPath + "/worch007b.txt", rutaServerCall, true);
				LoadServerCalls();
				fileServerLoadFailed = false;
				return;
			}
		}

		// When there is something to replay, serverProcessFailedServerCalls releases the lock
		// itself, so only the empty case unlocks here.
		if(signUpReq || loginReq || listOfMissingUserBalanceCalls.Count > 0 || listOfMissingLevelScoreCalls.Count > 0 || listOfMissingFBInfoCalls.Count > 0)
		{
			serverProcessFailedServerCalls();
		}
		else
		{
			EstadoJuego.estadojuego.unlockServerLock();
		}

		// The loaded records now live in memory; any that fail again are recorded anew and
		// rewritten by SaveServerCalls.
		File.Delete(rutaServerCall);
	}

	/// <summary>
	/// Appends the session's recorded failures as encrypted five-line records to the pending-calls
	/// file, clears them only after a successful write, copies the file to the backup, and releases
	/// the lock.
	/// </summary>
	public void SaveServerCalls()
	{
		bool allOK = true;

		rutaServerCall = Application.persistentDataPath + "/worch007.txt";
		
		// Creates the directory and an empty file so the append below has a target.
		if(!File.Exists(rutaServerCall))
		{
			FileInfo dataPath = new FileInfo(Application.persistentDataPath);
			dataPath.Directory.Create();
			File.WriteAllText(rutaServerCall, string.Empty);
		}
		
		try
		{
			using (StreamWriter sw = new StreamWriter(rutaServerCall, true))
			{
				foreach(FailedServerCalls fs in listNewMissingCalls)
				{
					sw.WriteLine(EstadoJuego.EncryptData("{", true));
					sw.WriteLine(EstadoJuego.EncryptData("object:" + fs.getObj(), true));
					sw.WriteLine(EstadoJuego.EncryptData("action:" + fs.getAction(), true));
					sw.WriteLine(EstadoJuego.EncryptData("params:" + fs.getParameters(), true));
					sw.WriteLine(EstadoJuego.EncryptData("}", true));					
				}
				sw.Close();
			}
			// Cleared only after the write finished, so a failed write keeps the calls for the
			// next save.
			listNewMissingCalls.Clear();
		}
		catch(Exception e)
		{
			Debug.Log("Exception saving server: " + e.Message);
			allOK = false;
		}
		
		// The backup is refreshed only from a file that was written completely.
		if(allOK)
		{
			File.Copy(rutaServerCall, Application.persistentDataPath + "/worch007b.txt", true);
		}
		EstadoJuego.estadojuego.unlockServerLock();
	}
}
