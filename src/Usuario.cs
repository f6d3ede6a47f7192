/*
 * Holds one player's profile in memory: account ids, coin and pencil balances, unlocked letters
 * and packs, tutorial flags, ad settings and connection times. Most members are plain getters and
 * setters, but the list and nullable-date setters only append or only accept non-null values, so
 * nothing is cleared through them. setLastConnectionDate is the one method with side effects: it
 * resets the daily video-ad count when a new day starts and persists values through
 * PreviewLabs.PlayerPrefs. It then asks EstadoJuego to save the user. Its day comparison uses
 * whatever lastConnectionDate already holds, so setUpLastConnectionDate seeds that baseline
 * without triggering a reset or save.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Usuario
{

	private string user_id = string.Empty; //id
	private string googleID = string.Empty;
	private string fbID = string.Empty;
	private string user_password = string.Empty; //equivalente a passwordAuth
	private string email = string.Empty; //email
	private string storeID = string.Empty;
	private String serverUserBalanceObjectID = string.Empty; //ServerUserBalance
	private int coins_balance = 0; //coins_balance 
	private int pencils_balance = 0; //pencils_balance
	private int maxScoreArcade = 0;
	private List<string> letters = new List<string>(); //letters
	private List<string> packsUnlocked = new List<string>();
	private Boolean ads = true;

	/// <summary>
	/// The initializer gives MinValue, but the constructor overwrites it with null, so a new
	/// instance reports no server update.
	/// </summary>
	private DateTime? lastUpdateServer = 
		DateTime.MinValue; //lastUpdateServer
	/// <summary>
	/// Also nulled by the constructor; setNextTimeForRateUsPopUp ignores null, so once set it can
	/// only be replaced, not cleared.
	/// </summary>
	private DateTime? nextTimeForRateUsPopUp = 
		DateTime.MinValue;
	private DateTime lastConnectionDate = 
		DateTime.MinValue;
	private DateTime? nextTimeForArcade =
		DateTime.MinValue;
	private DateTime? timeWhenConnected =
		DateTime.MinValue;

	/// <summary>
	/// Counts sessions; increaseNumberOfSession adds one and setNumberOfSession overwrites it.
	/// </summary>
	private int numOfSession;

	private bool tutorialMainMenuCompleted;
	private bool tutorialMainMenuArcade;
	private bool tutorialMainMenuAds;
	private bool tutorialMainMenuQuickCompleted;
	private bool tutorialGameSceneCompleted;
	private bool tutorialGameSceneArcade;
	private bool tutorialGameSceneNormal;
	private bool tutorialGameSceneShuffle;
	private bool tutorialGameSceneBlitz;
	private bool tutorialGameSceneRush;
	private bool tutorialGameSceneHidden;

	/// <summary>
	/// Daily counter that setLastConnectionDate sets back to 0 when a connection falls after the
	/// previous connection's day.
	/// </summary>
	private int videoAdsShownToday;

	private bool rateUsPopUpCompleted;

	/// <summary>
	/// Becomes true only after setLastConnectionDate accepts a non-MinValue time; nothing in this
	/// class sets it back to false.
	/// </summary>
	private bool isConnectionTimeUpdated;

	/// <summary>
	/// Restores defaults; fbID is not reassigned here and keeps its empty initializer.
	/// </summary>
	public Usuario(){
		user_id = string.Empty;
		googleID = string.Empty;
		user_password = string.Empty;
		email = string.Empty;
		storeID = string.Empty;
		coins_balance = 0;
		pencils_balance = 0;
		maxScoreArcade = 0;
		letters = new List <string>();
		packsUnlocked = new List <string>();
		serverUserBalanceObjectID = string.Empty;
		lastUpdateServer = null;

		numOfSession = 0;

		tutorialMainMenuCompleted = false;
		tutorialMainMenuArcade = false;
		tutorialMainMenuAds = false;
		tutorialMainMenuQuickCompleted = false;
		tutorialGameSceneCompleted = false;
		tutorialGameSceneArcade = false;
		tutorialGameSceneNormal = false;
		tutorialGameSceneShuffle = false;
		tutorialGameSceneBlitz = false;
		tutorialGameSceneRush = false;
		tutorialGameSceneHidden = false;
		ads = true;

		videoAdsShownToday = 0;

		rateUsPopUpCompleted = false;
		nextTimeForRateUsPopUp = null;

		lastConnectionDate = DateTime.MinValue;

		nextTimeForArcade = DateTime.MinValue;

		isConnectionTimeUpdated = false;
		timeWhenConnected = DateTime.MinValue;
	}

	public string get_user_id(){ return user_id; }
	public string getGoogleID(){ return googleID; }
	public string getFBID(){ return fbID; }
	public string get_user_password(){ return user_password; }
	public string get_email(){ return email; }
	public int get_coins_balance(){ return coins_balance; }
	public int get_pencils_balance(){ return pencils_balance; }
	public int getMaxScoreArcade(){ return maxScoreArcade; }
	public string get_serverUserBalanceObjectID(){ return serverUserBalanceObjectID; }
	/// <summary>
	/// Returns the live list, so a caller's Add or Remove changes this profile directly.
	/// </summary>
	public List <string> get_Letters(){ return letters; }
	public List <string> get_PacksUnlocked(){ return packsUnlocked; }
	public DateTime? get_lastUpdateServer(){ return lastUpdateServer; }
	public string getStoreID(){ return storeID; }
	public int getNumberOfSession(){ return numOfSession; }
	public bool getTutorialMainMenu(){ return tutorialMainMenuCompleted; }
	public bool getTutorialMainMenuArcade(){ return tutorialMainMenuArcade; }
	public bool getTutorialMainMenuAds(){ return tutorialMainMenuAds; }
	public bool getTutorialMainMenuQuick(){ return tutorialMainMenuQuickCompleted; }
	public bool getTutorialGameScene(){ return tutorialGameSceneCompleted; }
	public bool getTutorialGameSceneArcade(){ return tutorialGameSceneArcade; }
	public bool getTutorialGameSceneNormal(){ return tutorialGameSceneNormal; }
	public bool getTutorialGameSceneShuffle(){ return tutorialGameSceneShuffle; }
	public bool getTutorialGameSceneBlitz(){ return tutorialGameSceneBlitz; }
	public bool getTutorialGameSceneRush(){ return tutorialGameSceneRush; }
	public bool getTutorialGameSceneHidden(){ return tutorialGameSceneHidden; }
	public bool getRateUsPopUpCompleted(){ return rateUsPopUpCompleted; }
	public DateTime? getNextTimeForRateUsPopUp(){ return nextTimeForRateUsPopUp; }
	public DateTime getLastConnectionDate(){ return lastConnectionDate; }
	public Boolean getAds(){ return ads; }
	public int getVideoAdsShownToday(){ return videoAdsShownToday; }


	/// <summary>
	/// Expects at least two elements, the id at index 0 and the password at index 1; a shorter
	/// array throws IndexOutOfRangeException.
	/// </summary>
	public void set_user_credentials(string [] a){ 
		user_id = a[0]; 
		user_password = a[1];
	}

	public void setGoogleID(string a){
		googleID = a;
	}

	public void setFBID(string a){
		fbID = a;
	}

	public void set_user_id(string a){ user_id = a;	}
	public void set_user_password(string a){ user_password= a; }
	public void set_email(string a)
	{
		email= a;
	}

	public void set_coins_balance(int a){
		coins_balance= a;
	}

	public void setMaxScoreArcade(int a){
		maxScoreArcade = a;
	}

	public void set_serverUserBalanceObjectID(string a){
		serverUserBalanceObjectID= a;
	}

	public void set_pencils_balance(int a){
		pencils_balance= a;
	}

	/// <summary>
	/// Appends to the existing letters rather than replacing them; "A;B" adds "A" and "B", while
	/// "A;;B" or a trailing ';' also adds an empty entry.
	/// </summary>
	public void set_letters(string a){
		// Only the empty string is skipped; null reaches Split and throws.
		if(a == string.Empty){
			return;
		}
		string [] aux = a.Split (';');
		for(int i = 0; i < aux.Length; i++){
			letters.Add (aux [i]);
		}
	}

	/// <summary>
	/// Has no empty check, so "" adds one empty-string pack; like set_letters it appends to what is
	/// already there.
	/// </summary>
	public void setPacksUnlocked(string a){
		string [] aux = a.Split (';');
		for (int i = 0; i < aux.Length; i++) {
			packsUnlocked.Add (aux [i]);
		}
	}

	/// <summary>
	/// Null is ignored, so this cannot reset the value to "no update".
	/// </summary>
	public void set_lastUpdateServer(DateTime? a){
		if(a != null){
			lastUpdateServer= a;	
		}
	}

	public void setStoreID(string a){
		storeID = a;
	}

	public void setNumberOfSession(int a){
		numOfSession = a;
	}

	public void setTutorialMainMenuCompleted(){
		tutorialMainMenuCompleted = true;
	}

	public void setTutorialMainMenuArcadeCompleted(){
		tutorialMainMenuArcade = true;
	}

	public void setTutorialMainMenuAdsCompleted(){
		tutorialMainMenuAds = true;
	}

	public void setTutorialMainMenuQuickCompleted(){
		tutorialMainMenuQuickCompleted = true;
	}

	public void setTutorialGameSceneCompleted(){
		tutorialGameSceneCompleted = true;
	}

	public void setTutorialGameSceneArcadeCompleted(){
		tutorialGameSceneArcade = true;
	}

	public void setTutorialGameSceneNormalCompleted(){
		tutorialGameSceneNormal = true;
	}

	public void setTutorialGameSceneShuffleCompleted(){
		tutorialGameSceneShuffle = true;
	}

	public void setTutorialGameSceneBlitzCompleted(){
		tutorialGameSceneBlitz = true;
	}

	public void setTutorialGameSceneRushCompleted(){
		tutorialGameSceneRush = true;
	}

	public void setTutorialGameSceneHiddenCompleted(){
		tutorialGameSceneHidden = true;
	}

	public void setRateUsPopUpCompleted(bool a){
		rateUsPopUpCompleted = a;
	}

	public void setNextTimeForRateUsPopUp(DateTime? a){
		if(a != null){
			nextTimeForRateUsPopUp = a;
		}
	}

	/// <summary>
	/// One-way switch: nothing in this class turns ads back on.
	/// </summary>
	public void setAvoidAds(){
		ads = false;
	}

	public void setVideoAdsShownToday(int a){
		videoAdsShownToday = a;
	}

	/// <summary>
	/// Adds any amount, including negatives, with no upper or lower bound.
	/// </summary>
	public void incrementVideoAdsShownToday(int a){
		videoAdsShownToday += a;
	}

	/// <summary>
	/// Stores the date without resetting counters or persisting; use it to seed the baseline that
	/// setLastConnectionDate compares against.
	/// </summary>
	public void setUpLastConnectionDate(DateTime currentConnection){
		lastConnectionDate = currentConnection;
	}

	/// <summary>
	/// Example: if the previous connection was at 10:00, the cutoff is 23:59:59 that day; a new
	/// connection at 00:00:01 the next day gives a positive difference and resets the ad counter,
	/// while one at 23:00 the same day does not.
	/// </summary>
	public void setLastConnectionDate(DateTime currentConnection){
		// With lastConnectionDate still at MinValue, the cutoff is the end of that first day, so
		// any real connection time resets the counter.
		DateTime endOfLastConnectionDay = 
			new DateTime(
				lastConnectionDate.Year,
				lastConnectionDate.Month,
				lastConnectionDate.Day,
				23,
				59,
				59
			);

		TimeSpan timeDifference =  currentConnection - endOfLastConnectionDay;

		if(timeDifference.TotalDays > 0){
			videoAdsShownToday = 0;
			PreviewLabs.PlayerPrefs.SetInt("USER_VIDEOSADSSHOWNTODAY", 0);
		}
		// MinValue counts as "no time": the counter may still be reset above, but the stored date,
		// flags and save request are skipped.
		if(currentConnection != DateTime.MinValue){
			lastConnectionDate = currentConnection;
			// ToString uses the current culture's format, so whatever reads this key back must
			// parse it with the same culture.
			PreviewLabs.PlayerPrefs.SetString("USER_LASTCONNECTIONDATE", lastConnectionDate.ToString());
			// Records the device's UTC clock at this call, which may differ from the
			// currentConnection value passed in.
			timeWhenConnected = DateTime.UtcNow;
			isConnectionTimeUpdated = true;
			EstadoJuego.estadojuego.setUserSaveReq();
		}
	}

	public void setNextTimeForArcade(DateTime arcadeTime)
	{
		nextTimeForArcade = arcadeTime;
	}


	public DateTime? getNextTimeForArcade()
	{
		return nextTimeForArcade;
	}

	public bool getIsConnectionTimeUpdated()
	{
		return isConnectionTimeUpdated;
	}

	public DateTime? getTimeWhenConnected()
	{
		return timeWhenConnected;
	}

	/// <summary>
	/// Balances are not clamped here; removeCoins and removePencils can drive them below zero.
	/// </summary>
	public void addCoins(int value)
	{
		coins_balance += value;
	}

	public void removeCoins(int value)
	{
		coins_balance -= value;
	}

	public void addPencils(int value)
	{
		pencils_balance += value;
	}

	public void removePencils(int value)
	{
		pencils_balance -= value;
	}

	public void addLetter(string a)
	{
		letters.Add(a);
	}

	public void increaseNumberOfSession()
	{
		numOfSession = numOfSession + 1;
	}


}
