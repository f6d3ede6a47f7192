/*
 * Routes taps on the game's menu, board and popup buttons, plus the back key, to the controllers
 * that act on them. A typical handler logs an analytics event, plays a click sound when the sound
 * setting is on, and forwards to a controller component found by tag and cached on first use, or
 * to the shared game state in EstadoJuego. The screen field records which screen or popup is
 * showing, so Update can send the Escape key to the matching back or close handler. The
 * level-complete handlers and the rate popup handlers share actionAfterRateUs and rateUs, so a
 * rate prompt can interrupt one of those handlers and resume it once answered.
 */
using UnityEngine;
using System;

/// <summary>
/// A single component whose public methods are bound to UI buttons. Each cached controller field is
/// filled on its first null check by a tag search, so the tagged object must exist in whichever
/// scene is loaded when that handler runs. Unity's overloaded equality makes a destroyed component
/// compare equal to null, so if this component outlives a scene load, a stale reference triggers a
/// fresh lookup.
/// </summary>
public class UIManager : MonoBehaviour
{
	/// <summary>
	/// Name of the screen or popup now showing; processCallFromBackButton switches on it. It starts
	/// at "packs", the main menu's pack list. The values "board-achievement", "board-letter",
	/// "board-rate", "board-complete" and "board-fail" are never assigned by a method in this class
	/// and only arrive through setScreen.
	/// </summary>
	private string screen = "packs";

	/// <summary>
	/// The level-complete button last tapped: "next", "replay" or "quit". nextActionAfterRateUs
	/// re-runs that handler once the rate popup is answered. It is never cleared, and while it is
	/// still empty the switch there does nothing.
	/// </summary>
	private string actionAfterRateUs = string.Empty;

	/// <summary>
	/// True between a press on a board letter and its release; getCallFromWord forwards letter
	/// positions only while it is set.
	/// </summary>
	private bool press;

	/// <summary>
	/// Set when a level-complete handler shows the rate popup instead of continuing. The resumed
	/// call then clears it and skips the interstitial for that one pass.
	/// </summary>
	private bool rateUs;

	/// <summary>
	/// DisplayBoard taken from the object tagged "Board", shared by all board, pause and level
	/// popup handlers.
	/// </summary>
	private DisplayBoard board;

	/// <summary>
	/// QuickModeController from the object tagged "QuickMode", used only by the quick-mode option
	/// and play handlers.
	/// </summary>
	private QuickModeController quick;

	private Timer time;

	/// <summary>
	/// CreateScrollList from the object tagged "ScrollList", which drives the main menu tabs,
	/// packs, levels and exit popup.
	/// </summary>
	private CreateScrollList scrollList;

	/// <summary>
	/// SettingsManager from the object tagged "SettingsManager"; checkSettingsStatus and the
	/// settings toggles use it.
	/// </summary>
	private SettingsManager settMan;

	/// <summary>
	/// PausePopUp from the object tagged "PausePopUp", used only to redraw its sound icon.
	/// </summary>
	private PausePopUp pause;

	/// <summary>
	/// Created with new on the first share tap and then reused by all eight share handlers.
	/// </summary>
	private SocialSharing socialSharing;

	/// <summary>
	/// Unity reports the Android back button as KeyCode.Escape. This polls once per frame and
	/// routes a press by the current value of screen.
	/// </summary>
	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			processCallFromBackButton();
		}
	}
	/**
	 * MAIN MENU
	 */

	/**
	 * TAP ON STORY MODE
	 */
	public void onTapOnStory(){
		// The main menu tabs share one order: log the tap, find the scroll list if not cached,
		// switch it to the tab, record the screen for the back key, play the click sound, then
		// close the settings menu.
		GoogleAnalyticsV4.instance.LogEvent("MainMenu", "Tap", "Story", 1);

		if(scrollList == null){
			GameObject list = GameObject.FindGameObjectWithTag("ScrollList");
			scrollList = (CreateScrollList) list.GetComponent(typeof(CreateScrollList));
		}
		
		scrollList.clickOnStory();

		// Back from the levels, quick, achievements and shop screens calls this method, so "packs"
		// is where back navigation inside the main menu lands. One more back from here opens the
		// exit popup.
		screen = "packs";

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		// Main menu actions end here, so a settings menu left open closes whenever the player
		// moves elsewhere.
		checkSettingsStatus();
	}

	/**
	 * TAP ON QUICK MODE
	 */
	public void onTapOnQuick(){
		GoogleAnalyticsV4.instance.LogEvent("MainMenu", "Tap", "Quick", 1);

		if(scrollList == null){
			GameObject list = GameObject.FindGameObjectWithTag("ScrollList");
			scrollList = (CreateScrollList) list.GetComponent(typeof(CreateScrollList));
		}

		scrollList.clickOnQuick();

		// The back key on this tab returns to the story tab through onTapOnStory.
		screen = "quick";

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		checkSettingsStatus();
	}

	/**
	 * TAP ON ACHIEVEMENTS
	 */
	public void onTapOnAchievements(){
		GoogleAnalyticsV4.instance.LogEvent("MainMenu", "Tap", "Achievements", 1);

		if(scrollList == null){
			GameObject list = GameObject.FindGameObjectWithTag("ScrollList");
			scrollList = (CreateScrollList) list.GetComponent(typeof(CreateScrollList));
		}

		scrollList.clickOnAchievements();

		// The back key on this tab returns to the story tab through onTapOnStory.
		screen = "achievements";

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		checkSettingsStatus();
	}

	/**
	 * TAP ON SHOP
	 */
	public void onTapOnShop(){
		GoogleAnalyticsV4.instance.LogEvent("MainMenu", "Tap", "Shop", 1);

		if(scrollList == null){
			GameObject list = GameObject.FindGameObjectWithTag("ScrollList");
			scrollList = (CreateScrollList) list.GetComponent(typeof(CreateScrollList));
		}

		scrollList.clickOnShop();

		// The back key on this tab returns to the story tab through onTapOnStory.
		screen = "shop";

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		checkSettingsStatus();
	}



	/**
	 * TAP ON FOLLOW FACEBOOK
	 */
	void OpenFacebookPage(){
		float timeUntilOpenedApp = Time.timeSinceLevelLoad;
		//Open official fb.com/PAGE_ID
		Application.OpenURL("fb://page/000000000000000");
		//If app not installed
		if (Time.timeSinceLevelLoad - timeUntilOpenedApp <= 1f){
			//Open official website
			Application.OpenURL("https://www.facebook.com/examplestudio");
		}

		checkSettingsStatus();
	}
	/// <summary>
	/// Opening the page is delegated to OpenFacebookPage, which tries the app link before the web
	/// address.
	/// </summary>
	public void onTapOnFacebook(){
		GoogleAnalyticsV4.instance.LogEvent("MainMenu", "Tap", "Facebook", 1);

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		OpenFacebookPage();

		checkSettingsStatus();
	}

	/**
	 * TAP ON FOLLOW TWITTER
	 */
	void OpenTwitterPage(){
		float timeUntilOpenedApp = Time.timeSinceLevelLoad;
		//Open official twitter.com/page_name
		Application.OpenURL("twitter://user?screen_name=ExampleStudio");
		//If app not installed
		if (Time.timeSinceLevelLoad - timeUntilOpenedApp <= 1f){
			//Open official website
			Application.OpenURL("https://twitter.com/ExampleStudio");
		}
		
		checkSettingsStatus();
	}
	/// <summary>
	/// Opening the page is delegated to OpenTwitterPage, which tries the app link before the web
	/// address.
	/// </summary>
	public void onTapOnTwitter(){
		GoogleAnalyticsV4.instance.LogEvent("MainMenu", "Tap", "Twitter", 1);

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		OpenTwitterPage();

		checkSettingsStatus();
	}

	/**
	 * TAP ON FOLLOW INSTAGRAM
	 */
	public void onTapOnInstagram(){
		GoogleAnalyticsV4.instance.LogEvent("MainMenu", "Tap", "Instagram", 1);

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		// Instagram and Google+ open only a web address, with no app link attempt.
		Application.OpenURL("https://instagram.com/examplestudio/");

		checkSettingsStatus();
	}

	/**
	 * TAP ON FOLLOW GOOGLE+
	 */
	public void onTapOnGooglePlus(){
		GoogleAnalyticsV4.instance.LogEvent("MainMenu", "Tap", "Google+", 1);
		
		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		Application.OpenURL("https://plus.google.com/u/0/000000000000000000000/");
		
		checkSettingsStatus();
	}

	/**
	 * TAP ON CONNECT GOOGLE+
	 */
	public void onTapOnGooglePlusConnect(){
		GoogleAnalyticsV4.instance.LogEvent("MainMenu", "Tap", "ConnectGoogle+", 1);
		
		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		// Sign-in is started through EstadoJuego; its result is not awaited or checked here.
		EstadoJuego.estadojuego.googleConnectToGoogle();
		
		checkSettingsStatus();
	}

	/**
	 * IS SETTINGS OPENED
	 */
	private void checkSettingsStatus(){
		// Looks up the settings manager once, then asks it to close its menu. The call is made
		// whether or not the menu is open, so any open-state check lies inside closeSettingsMenu.
		if(this.settMan == null){
			GameObject settings = GameObject.FindGameObjectWithTag("SettingsManager");
			settMan = (SettingsManager) settings.GetComponent(typeof(SettingsManager));
		}

		settMan.closeSettingsMenu();
	}

	/**
	 * 
	 * INSIDE SETTINGS
	 * 
	 */

	/**
	 * ON TAP ON LANGUAGE BUTTON
	 */
	public void onTapOnLanguage(string lang){
		// The language code is logged and stored in the game state first, then the same code is
		// passed to the settings screen to redraw its flags.
		GoogleAnalyticsV4.instance.LogEvent("Settings", "ChangeLanguage", lang, 1);
		EstadoJuego.estadojuego.setLanguage(lang);

		if(this.settMan == null){
			GameObject settings = GameObject.FindGameObjectWithTag("SettingsManager");
			settMan = (SettingsManager) settings.GetComponent(typeof(SettingsManager));
		}

		settMan.assignLanguageFlags(lang);
	}

	/**
	 * ON TAP ON CHECK SOUND
	 */
	public void onTapOnCheckSound(){
		// Flips the stored sound flag and has SoundManager re-check it after the new value is
		// stored. The analytics event names the new state: turning sound off logs "Disable".
		if(EstadoJuego.estadojuego.getSound_setting()){
			GoogleAnalyticsV4.instance.LogEvent("Settings", "Disable", "Sound", 1);
			EstadoJuego.estadojuego.setSound_setting(false);
			SoundManager.SM.checkIfSoundEnabled();
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Settings", "Enable", "Sound", 1);
			EstadoJuego.estadojuego.setSound_setting(true);
			SoundManager.SM.checkIfSoundEnabled();
		}
		
		if(this.settMan == null){
			GameObject settings = GameObject.FindGameObjectWithTag("SettingsManager");
			settMan = (SettingsManager) settings.GetComponent(typeof(SettingsManager));
		}

		// Redraws the settings sound checkbox after the toggle, so it reflects the stored flag.
		settMan.checkStatusSound();
	}

	/**
	 * ON TAP ON CHECK NOTIFICATIONS
	 */
	public void onTapOnCheckNotification(){
		// Same toggle pattern as sound, but with no audio step; only the stored flag and the
		// settings checkbox change.
		if(EstadoJuego.estadojuego.getNotification_setting()){
			GoogleAnalyticsV4.instance.LogEvent("Settings", "Disable", "Notifications", 1);
			EstadoJuego.estadojuego.setNotification_setting(false);
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Settings", "Enable", "Notifications", 1);
			EstadoJuego.estadojuego.setNotification_setting(true);
		}
		
		if(this.settMan == null){
			GameObject settings = GameObject.FindGameObjectWithTag("SettingsManager");
			settMan = (SettingsManager) settings.GetComponent(typeof(SettingsManager));
		}

		settMan.checkStatusNotifications();
	}

	/**
	 * ON TAP ON SUPPORT
	 */
	public void onTapOnSupport(){
		GoogleAnalyticsV4.instance.LogEvent("Settings", "Tap", "Support", 1);
		// Unlike most settings taps, this plays no click sound and leaves the settings menu open.
		EstadoJuego.estadojuego.sendMail();
	}

	/**
	 * ON TAP ON RATE US
	 */
	public void onTapOnRateUs(){
		GoogleAnalyticsV4.instance.LogEvent("Settings", "Tap", "RateUs", 1);
		
		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}
		
		// Opens the store listing directly. Unlike the rate popup, it does not resume any pending
		// level action.
		Application.OpenURL("market://details?id=com.examplestudio.worch");
	}

	/**
	 * 
	 * INSIDE QUICK MODE MENU
	 * 
	 */

	/**
	 * ON TAP ON SIZE FOR QUICK MODE
	 */
	public void onTapOnSizeQuick(int aux){
		// The four quick-mode option setters share one shape: aux is passed through to
		// QuickModeController unchanged, with no check here, and the settings menu is closed
		// afterwards.
		if(this.quick == null){
			GameObject quickModeController = GameObject.FindGameObjectWithTag("QuickMode");
			quick = (QuickModeController) quickModeController.GetComponent(typeof(QuickModeController));
		}

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		quick.setSize(aux);
		
		checkSettingsStatus();
	}

	/**
	 * ON TAP ON WORDS FOR QUICK MODE
	 */
	public void onTapOnWordQuick(int aux){
		if(this.quick == null){
			GameObject quickModeController = GameObject.FindGameObjectWithTag("QuickMode");
			quick = (QuickModeController) quickModeController.GetComponent(typeof(QuickModeController));
		}

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		quick.setWords(aux);
		
		checkSettingsStatus();
	}

	/**
	 * ON TAP ON DIFFICULT FOR QUICK MODE
	 */
	public void onTapOnDifficultQuick(int aux){
		if(this.quick == null){
			GameObject quickModeController = GameObject.FindGameObjectWithTag("QuickMode");
			quick = (QuickModeController) quickModeController.GetComponent(typeof(QuickModeController));
		}

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		quick.setDifficult(aux);
		
		checkSettingsStatus();
	}

	/**
	 * ON TAP ON TYPE FOR QUICK MODE
	 */
	public void onTapOnTypeQuick(int aux){
		if(this.quick == null){
			GameObject quickModeController = GameObject.FindGameObjectWithTag("QuickMode");
			quick = (QuickModeController) quickModeController.GetComponent(typeof(QuickModeController));
		}

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		quick.setType(aux);
		
		checkSettingsStatus();
	}

	/**
	 * ON TAP ON RANDOM FOR QUICK MODE
	 */
	public void onTapOnRandomQuick(){
		// Randomising logs first and plays the click after setRandom, and it does not close the
		// settings menu.
		GoogleAnalyticsV4.instance.LogEvent("Quick", "Tap", "Random", 1);

		if(this.quick == null){
			GameObject quickModeController = GameObject.FindGameObjectWithTag("QuickMode");
			quick = (QuickModeController) quickModeController.GetComponent(typeof(QuickModeController));
		}

		quick.setRandom();
		
		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}
	}

	/**
	 * ON TAP ON PLAY FOR QUICK MODE
	 */
	public void onTapOnPlayQuick(){
		GoogleAnalyticsV4.instance.LogEvent("Quick", "Tap", "Play", 1);

		if(this.quick == null){
			GameObject quickModeController = GameObject.FindGameObjectWithTag("QuickMode");
			quick = (QuickModeController) quickModeController.GetComponent(typeof(QuickModeController));
		}

		//At first, save quick mode 
		quick.writeQuickModeInUserStatus();

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		// screen is set to "board" before the scene switch, so the back key on the board opens the
		// pause menu.
		screen = "board";

		// The quick-mode choice was written to the user status above, before this call, so it is
		// stored by the time the Board scene starts.
		Application.LoadLevel("Board");
	}


	/**
	 * 
	 * INSIDE ACHIEVEMENTS MENU
	 * 
	 */

	/**
	 * ON TAP ON ACHIEVEMENT BUTTON
	 */
	public void getClickFromAchievement(){
		GoogleAnalyticsV4.instance.LogEvent("Achievement", "Tap", "Achievement", 1);

		// The native achievements UI opens only when the platform is "google-games" and the
		// achievement status is not "local"; otherwise the tap is only logged.
		if(EstadoJuego.estadojuego.getCurrentPlatform() == "google-games" && EstadoJuego.estadojuego.getAchievementStatus() != "local"){
			Social.ShowAchievementsUI();
		}

		checkSettingsStatus();
	}

	/**
	 * ON TAP ON LEADERBOARD
	 */
	public void getClickFromLeaderboard(){
		GoogleAnalyticsV4.instance.LogEvent("Leaderboard", "Tap", "Leaderboard", 1);

		// Signed-in players see the leaderboard. Others are sent to sign-in, and this method does
		// not open the leaderboard afterwards.
		if (Social.Active.localUser.authenticated){
			// show leaderboard UI
			Social.ShowLeaderboardUI();
		}else{
			EstadoJuego.estadojuego.googleConnectToGoogle();
		}

		checkSettingsStatus();
	}

	/**
	 * 
	 * INSIDE BOARD
	 * 
	 */

	/**
	 * ON TAP ON LAUCH PAUSE MENU
	 */
	public void onTapOnBackBoard(){
		// Opened by the board's back button and by the back key when screen is "board".
		if(this.board == null){
			GameObject boardController = GameObject.FindGameObjectWithTag("Board");
			board = (DisplayBoard) boardController.GetComponent(typeof(DisplayBoard));
		}

		// The analytics label is "Quick" for quick play and otherwise the current level number as
		// text; most board handlers below use this same rule.
		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY){
			GoogleAnalyticsV4.instance.LogEvent("Pause", "Open", "Quick", 1);
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Pause", "Open", EstadoJuego.estadojuego.getActualLevelUser().ToString(), 1);
		}

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		// From now on, the back key resumes play through onTapOnContinuePause.
		screen = "board-pause";

		board.launchPauseMenu();
	}

	/**
	 * ON TAP ON SHUFFLE POWERUP
	 */
	public void OnTapOnShufflePowerUp(){
		// The power-up and extra-time handlers only find the board and forward the call; sounds,
		// analytics and cost handling are not done here.
		if(this.board == null){
			GameObject boardController = GameObject.FindGameObjectWithTag("Board");
			board = (DisplayBoard) boardController.GetComponent(typeof(DisplayBoard));
		}
		
		board.shufflePowerUp();
	}

	/**
	 * ON TAP ON HINT POWERUP
	 */
	public void OnTapOnHintPowerUp(){
		if(this.board == null){
			GameObject boardController = GameObject.FindGameObjectWithTag("Board");
			board = (DisplayBoard) boardController.GetComponent(typeof(DisplayBoard));
		}
		
		board.hintPowerUp();
	}

	/**
	 * ON TAP ON TIMER POWERUP
	 */
	public void OnTapOnTimerPowerUp(){
		if(this.board == null){
			GameObject boardController = GameObject.FindGameObjectWithTag("Board");
			board = (DisplayBoard) boardController.GetComponent(typeof(DisplayBoard));
		}
		
		board.timePowerUp();
	}

	/**
	 * ON TAP ON ADD TIME
	 */
	public void OnTapOnGetExtraThingsWithCoins(){
		if(this.board == null){
			GameObject boardController = GameObject.FindGameObjectWithTag("Board");
			board = (DisplayBoard) boardController.GetComponent(typeof(DisplayBoard));
		}
		
		board.addExtraTimeWordsPopUp();
	}

	/**
	 * ON TAP ON CLOSE BUTTON ADD TIME
	 */
	public void OnTapOnCloseOnGetExtraThings(){
		if(this.board == null){
			GameObject boardController = GameObject.FindGameObjectWithTag("Board");
			board = (DisplayBoard) boardController.GetComponent(typeof(DisplayBoard));
		}
		
		board.closeExtraTimeWordsPopUp();
	}

	/**
	 * ON TAP ON WORD
	 */

	public void getClickFromWord(){
		// The press starts letter selection and caches the board, so the release and drag calls
		// below can use board without their own lookup.
		press = true;
		if(this.board == null){
			GameObject boardController = GameObject.FindGameObjectWithTag("Board");
			board = (DisplayBoard) boardController.GetComponent(typeof(DisplayBoard));
		}

	}
	public void getClickReleasedFromWord(){
		press = false;
		// Uses board without a lookup, so it relies on an earlier handler such as getClickFromWord
		// having cached it.
		board.letterReleased();
	}
	public void getCallFromWord(int row, int col, float px, float py){
		// Letters reached while no press is held are ignored. row and col pick the cell, and px,
		// py are passed on as given.
		if(press){
			board.letterSelected(row, col, px, py);
		}
	}




	//PAUSE MENU
	public void onTapOnContinuePause(){

		if(this.board == null){
			GameObject boardController = GameObject.FindGameObjectWithTag("Board");
			board = (DisplayBoard) boardController.GetComponent(typeof(DisplayBoard));
		}

		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY){
			GoogleAnalyticsV4.instance.LogEvent("Pause", "Close", "Quick", 1);
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Pause", "Close", EstadoJuego.estadojuego.getActualLevelUser().ToString(), 1);
		}
		
		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		// Setting "board" again means the next back key reopens the pause menu.
		screen = "board";

		board.continuePauseMenu();
	}
	public void onTapOnReplayPause(){
		
		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY){
			GoogleAnalyticsV4.instance.LogEvent("Pause", "Replay", "Quick", 1);
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Pause", "Replay", EstadoJuego.estadojuego.getActualLevelUser().ToString(), 1);
		}
		
		// An arcade replay does not restart the board: it updates the arcade wait time and returns
		// to the main menu.
		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_ARCADE_LIVES){
			GoogleAnalyticsV4.instance.LogEvent("Pause", "Replay", "Arcade", 1);

			if(EstadoJuego.estadojuego.getArcadeEnterMode() == 0){ //Only update if normal
				DateTime? timeWhenConnected = EstadoJuego.estadojuego.getTimeWhenConnected();
				// A missing timestamp becomes DateTime.MinValue, which the check below treats as
				// absent, so the wait time is set only when both timestamps are known.
				DateTime timeWhenConnectedAux = timeWhenConnected.HasValue ? timeWhenConnected.Value : DateTime.MinValue;
				
				DateTime? lastConnectionTime = EstadoJuego.estadojuego.getLastConnectionTime();
				DateTime lastConnectionTimeAux = lastConnectionTime.HasValue ? lastConnectionTime.Value : DateTime.MinValue;
				
				if(timeWhenConnectedAux != DateTime.MinValue && lastConnectionTimeAux != DateTime.MinValue){
					// The next arcade start is the last connection time plus the seconds elapsed
					// since connecting plus the configured gap. Example: connected 900 s ago with
					// a 600 s gap gives last connection time plus 1500 s.
					DateTime finalWaitTime = lastConnectionTimeAux.AddSeconds((DateTime.UtcNow - timeWhenConnectedAux).TotalSeconds + EstadoJuego.estadojuego.getArcadeConfigNextTime());
					EstadoJuego.estadojuego.setNextTimeForArcade(finalWaitTime);
				}
			}


			if(EstadoJuego.estadojuego.getSound_setting()){
				SoundManager.SM.playClickSound();
			}
			
			screen = "packs";

			Application.LoadLevel("MainMenu");

			// Returning here skips the interstitial and the Board reload below, so arcade replays
			// show no ad from this method.
			return;
		}

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}
		
		if(this.board == null){
			GameObject boardController = GameObject.FindGameObjectWithTag("Board");
			board = (DisplayBoard) boardController.GetComponent(typeof(DisplayBoard));
		}
		// For non-arcade modes, the interstitial is requested before the Board scene is loaded
		// again with the same current level.
		board.showInterstitial();
		screen = "board";

		Application.LoadLevel("Board");
	}
	public void onTapOnQuitPause(){
		// Same wait-time update as an arcade replay, applied only to normal entries, which have
		// enter mode 0; coin entries set mode 2 and skip it.
		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_ARCADE_LIVES && EstadoJuego.estadojuego.getArcadeEnterMode() == 0){ //Only update if normal
			DateTime? timeWhenConnected = EstadoJuego.estadojuego.getTimeWhenConnected();
			DateTime timeWhenConnectedAux = timeWhenConnected.HasValue ? timeWhenConnected.Value : DateTime.MinValue;
			
			DateTime? lastConnectionTime = EstadoJuego.estadojuego.getLastConnectionTime();
			DateTime lastConnectionTimeAux = lastConnectionTime.HasValue ? lastConnectionTime.Value : DateTime.MinValue;
			
			if(timeWhenConnectedAux != DateTime.MinValue && lastConnectionTimeAux != DateTime.MinValue){
				DateTime finalWaitTime = lastConnectionTimeAux.AddSeconds((DateTime.UtcNow - timeWhenConnectedAux).TotalSeconds + EstadoJuego.estadojuego.getArcadeConfigNextTime());
				EstadoJuego.estadojuego.setNextTimeForArcade(finalWaitTime);
			}
		}

		if(this.board == null){
			GameObject boardController = GameObject.FindGameObjectWithTag("Board");
			board = (DisplayBoard) boardController.GetComponent(typeof(DisplayBoard));
		}
		// Unlike replay, quitting shows the interstitial in arcade mode too.
		board.showInterstitial();
		
		// Both branches go to the main menu and reset screen to "packs"; they differ only in the
		// analytics label.
		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY){
			GoogleAnalyticsV4.instance.LogEvent("Pause", "Quit", "Quick", 1);
			
			if(EstadoJuego.estadojuego.getSound_setting()){
				SoundManager.SM.playClickSound();
			}
			screen = "packs";
			Application.LoadLevel("MainMenu");
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Pause", "Quit", EstadoJuego.estadojuego.getActualLevelUser().ToString(), 1);
			
			if(EstadoJuego.estadojuego.getSound_setting()){
				SoundManager.SM.playClickSound();
			}
			screen = "packs";
			Application.LoadLevel("MainMenu");
		}


	}

	/// <summary>
	/// Same toggle as the settings checkbox, but it redraws the pause popup's sound icon instead of
	/// the settings one.
	/// </summary>
	public void onTapOnSoundPause(){
		if(EstadoJuego.estadojuego.getSound_setting()){
			GoogleAnalyticsV4.instance.LogEvent("Pause", "Disbale", "Sound", 1);
			EstadoJuego.estadojuego.setSound_setting(false);
			SoundManager.SM.checkIfSoundEnabled();
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Pause", "Enable", "Sound", 1);
			EstadoJuego.estadojuego.setSound_setting(true);
			SoundManager.SM.checkIfSoundEnabled();
		}
		
		if(this.pause == null){
			GameObject pauseController = GameObject.FindGameObjectWithTag("PausePopUp");
			pause = (PausePopUp) pauseController.GetComponent(typeof(PausePopUp));
		}
		
		pause.checkStatusSound();
	}

	//SHOP MENU
	public void onTapOnContinueShop(){
		
		// Closes the in-board shop opened by getClickFromCoinsInBoards. Outside quick play, the
		// close event is logged under the "Pause" category.
		if(this.board == null){
			GameObject boardController = GameObject.FindGameObjectWithTag("Board");
			board = (DisplayBoard) boardController.GetComponent(typeof(DisplayBoard));
		}
		
		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY){
			GoogleAnalyticsV4.instance.LogEvent("Shop", "Close", "Quick", 1);
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Pause", "Close", EstadoJuego.estadojuego.getActualLevelUser().ToString(), 1);
		}
		
		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		screen = "board";

		board.continueShopMenu();
	}


	//START LEVEL POP UP
	// 	start level
	public void onTapOnPlayOnStartLevel(){
		// Dismisses the start level popup and lets the board begin; screen returns to "board" for
		// back-key routing.
		if(this.board == null){
			GameObject boardController = GameObject.FindGameObjectWithTag("Board");
			board = (DisplayBoard) boardController.GetComponent(typeof(DisplayBoard));
		}

		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY){
			GoogleAnalyticsV4.instance.LogEvent("Start Level PopUp", "Play", "Quick", 1);
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Start Level PopUp", "Play", EstadoJuego.estadojuego.getActualLevelUser().ToString(), 1);
		}

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		screen = "board";

		board.continueStartLevelPopUp();
	}


	/**
	 * 
	 * FINISH LEVEL POP UP
	 * 
	 */

	/**
	 * ON TAP ON REPLAY FOR FINISH LEVEL POP UP
	 */
	public void onTapOnReplayLevelCompleted(){
		// Stored first so that a rate popup answer can call this method again and land on the same
		// action.
		actionAfterRateUs = "replay";
		if(this.board == null){
			GameObject boardController = GameObject.FindGameObjectWithTag("Board");
			board = (DisplayBoard) boardController.GetComponent(typeof(DisplayBoard));
		}

		// The rate prompt needs all three: no earlier completion, at least 3 packs unlocked and at
		// least 5 sessions. Example: with 3 packs, 5 sessions and no answer yet, the popup is
		// shown and the method returns without replaying. When the answer calls back in and the
		// condition no longer holds, the rateUs branch clears the flag and skips the interstitial,
		// so one tap does not bring both a rate prompt and an ad.
		if(!EstadoJuego.estadojuego.getRateUsPopUpCompleted() && EstadoJuego.estadojuego.getNumberOfPacksUnlocked() >= 3 && EstadoJuego.estadojuego.getNumberOfSession() >= 5){ // if has not called, show now, then replay
			board.rateUs();
			rateUs = true;

			return;
		}else if(rateUs){
			rateUs = false;
		}else{ //if not show interstitial

			board.showInterstitial();
		}

		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY){
			GoogleAnalyticsV4.instance.LogEvent("Level Complete", "Replay", "Quick", 1);
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Level Complete", "Replay", EstadoJuego.estadojuego.getActualLevelUser().ToString(), 1);
		}

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}
		
		screen = "board";

		// The scene switch takes effect on the next frame, so the background sound call below
		// still runs during this call.
		Application.LoadLevel("Board");
		
		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playBoardBackgroundSound();
		}
	}

	/**
	 * ON TAP ON NEXT FOR FINISH LEVEL POP UP
	 */
	public void onTapOnNextLevelCompleted(){
		actionAfterRateUs = "next";
		if(this.board == null){
			GameObject boardController = GameObject.FindGameObjectWithTag("Board");
			board = (DisplayBoard) boardController.GetComponent(typeof(DisplayBoard));
		}
		
		// Same rate prompt gate and resume path as the replay handler, keyed by "next".
		if(!EstadoJuego.estadojuego.getRateUsPopUpCompleted() && EstadoJuego.estadojuego.getNumberOfPacksUnlocked() >= 3 && EstadoJuego.estadojuego.getNumberOfSession() >= 5){ // if has not called, show now, then go on
			board.rateUs();
			rateUs = true;
			return;
		}else if(rateUs){
			rateUs = false;
		}else{ //if not show interstitial
			board.showInterstitial();
		}

		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY){
			GoogleAnalyticsV4.instance.LogEvent("Level Complete", "Next", "Quick", 1);
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Level Complete", "Next", EstadoJuego.estadojuego.getActualLevelUser().ToString(), 1);
		}

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		// The next level number is stored as the current level before Board loads, so the game
		// state holds it when the new board starts.
		int aux = EstadoJuego.estadojuego.getNextLevel();
		
		//If level not exists, go to initial menu
		if(aux != -1){
			EstadoJuego.estadojuego.setActualLevelUser(aux);
			screen = "board";
			Application.LoadLevel("Board");
		}else{
			screen = "packs";
			Application.LoadLevel("MainMenu");
		}
		
		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playBoardBackgroundSound();
		}
	}

	/**
	 * ON TAP ON QUIT FOR FINISH LEVEL POP UP
	 */
	public void onTapOnQuitLevelCompleted(){
		actionAfterRateUs = "quit";
		if(this.board == null){
			GameObject boardController = GameObject.FindGameObjectWithTag("Board");
			board = (DisplayBoard) boardController.GetComponent(typeof(DisplayBoard));
		}
		
		// Same rate prompt gate and resume path as the replay handler, keyed by "quit".
		if(!EstadoJuego.estadojuego.getRateUsPopUpCompleted() && EstadoJuego.estadojuego.getNumberOfPacksUnlocked() >= 3 && EstadoJuego.estadojuego.getNumberOfSession() >= 5){ // if has not called, show now, then go on
			board.rateUs();
			rateUs = true;
			return;
		}else if(rateUs){
			rateUs = false;
		}else{ //if not show interstitial
			
			board.showInterstitial();
		}
		
		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY){
			GoogleAnalyticsV4.instance.LogEvent("Level Complete", "Quit", "Quick", 1);
		}else if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_ARCADE_LIVES){
			GoogleAnalyticsV4.instance.LogEvent("Level", "Completed", "Arcade", 1);
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Level Complete", "Quit", EstadoJuego.estadojuego.getActualLevelUser().ToString(), 1);
		}

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		screen = "packs";

		Application.LoadLevel("MainMenu");
		
		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playBoardBackgroundSound();
		}
	}

	/**
	 * 
	 * FAIL LEVEL POP UP
	 * 
	 */
	public void onTapOnQuitLevelFailed(){
		// A failed-level quit shows the interstitial first and then returns to the main menu in
		// every mode; there is no rate prompt step.
		this.board.showInterstitial();

		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY){
			GoogleAnalyticsV4.instance.LogEvent("Level Failed", "Quit", "Quick", 1);
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Level Failed", "Quit", EstadoJuego.estadojuego.getActualLevelUser().ToString(), 1);
		}
		
		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY){
			if(EstadoJuego.estadojuego.getSound_setting()){
				SoundManager.SM.playClickSound();
			}

			screen = "packs";

			Application.LoadLevel("MainMenu");
		}else{
			
			if(EstadoJuego.estadojuego.getSound_setting()){
				SoundManager.SM.playClickSound();
			}

			screen = "packs";

			Application.LoadLevel("MainMenu");
		}
	}

	/**
	 * ON TAP ON REPLAY FOR FAIL LEVEL POP UP
	 */
	public void onTapOnReplayLevelFailed(){
		// A failed-level replay always shows an interstitial, has no rate prompt step, and reloads
		// Board with the same current level.
		this.board.showInterstitial();
		
		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY){
			GoogleAnalyticsV4.instance.LogEvent("Level Failed", "Replay", "Quick", 1);
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Level Failed", "Replay", EstadoJuego.estadojuego.getActualLevelUser().ToString(), 1);
		}
		
		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		screen = "board";

		Application.LoadLevel("Board");
		
		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playBoardBackgroundSound();
		}
	}

	/**
	 * 
	 * ACHIEVEMENT POP UP
	 * 
	 */

	/**
	 * ON TAP ON CLOSE ACHIEVEMENT POP UP
	 */
	public void onTapOnCloseAchievement(){

		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY){
			GoogleAnalyticsV4.instance.LogEvent("Achievement PopUp", "Close", "Quick", 1);
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Achievement PopUp", "Quit", EstadoJuego.estadojuego.getActualLevelUser().ToString(), 1);
		}

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		// The achievement popup can appear in either scene, so the scene name decides which
		// controller shows the next queued popup; in any other scene only the log and sound
		// happen.
		if(Application.loadedLevelName == "MainMenu"){
			if(scrollList == null){
				GameObject list = GameObject.FindGameObjectWithTag("ScrollList");
				scrollList = (CreateScrollList) list.GetComponent(typeof(CreateScrollList));
			}
			
			screen = "packs";
			
			scrollList.processQueueOfPopUps();
		}else if(Application.loadedLevelName == "Board"){
			if(this.board == null){
				GameObject boardController = GameObject.FindGameObjectWithTag("Board");
				board = (DisplayBoard) boardController.GetComponent(typeof(DisplayBoard));
			}
			
			screen = "board";
			
			board.processQueueOfPopUps();
		}
	}

	/**
	 * ON TAP ON CLOSE LETTER POP UP
	 */
	public void onTapOnCloseLetter(){
		// Closing shows the next popup queued on the board, if any, and returns back-key routing
		// to the board.
		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY){
			GoogleAnalyticsV4.instance.LogEvent("Letter PopUp", "Close", "Quick", 1);
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Letter PopUp", "Quit", EstadoJuego.estadojuego.getActualLevelUser().ToString(), 1);
		}
		
		if(this.board == null){
			GameObject boardController = GameObject.FindGameObjectWithTag("Board");
			board = (DisplayBoard) boardController.GetComponent(typeof(DisplayBoard));
		}

		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playClickSound();
		}

		screen = "board";

		board.processQueueOfPopUps();
	}

	//RATE US POP UP
	public void onTapOnRateNowRate(){
		// Opens the store listing, then resumes the level-complete action the popup interrupted.
		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY){
			GoogleAnalyticsV4.instance.LogEvent("Rate PopUp", "Tap", "Rate", 1);
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Rate PopUp", "Tap", "Rate", 1);
		}

		Application.OpenURL("market://details?id=com.examplestudio.worch");

		nextActionAfterRateUs();
	}
	public void onTapOnLaterRate(){
		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY){
			GoogleAnalyticsV4.instance.LogEvent("Rate PopUp", "Tap", "Later", 1);
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Rate PopUp", "Tap", "Later", 1);
		}

		// Later stores the current UTC time as the rate popup's next time, while Never stores
		// null; how EstadoJuego reads these values is decided there.
		EstadoJuego.estadojuego.setNextTimeForRateUsPopUp(System.DateTime.UtcNow);

		nextActionAfterRateUs();
	}
	public void onTapOnNeverRate(){
		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY){
			GoogleAnalyticsV4.instance.LogEvent("Rate PopUp", "Tap", "Never", 1);
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Rate PopUp", "Tap", "Never", 1);
		}

		EstadoJuego.estadojuego.setNextTimeForRateUsPopUp(null);

		nextActionAfterRateUs();
	}

	/// <summary>
	/// Re-enters the stored level-complete handler. With rateUs still true and the prompt condition
	/// now false, that handler clears the flag and continues without an interstitial.
	/// </summary>
	private void nextActionAfterRateUs(){
		switch(actionAfterRateUs){
		case "next":
			onTapOnNextLevelCompleted();
			break;
		case "replay":
			onTapOnReplayLevelCompleted();
			break;
		case "quit":
			onTapOnQuitLevelCompleted();
			break;
		}
	}
	/**
	 * 
	 * INSIDE STORY MENU
	 * 
	 */
	/**
	 * Clicked on each pack inside story menu
	 */
	public void getClickFromPack(int packId){
		// Pack taps are logged with the pack id as the label before any branch runs.
		GoogleAnalyticsV4.instance.LogEvent("Story", "Open", packId.ToString(), 1);

		if(scrollList == null){
			GameObject list = GameObject.FindGameObjectWithTag("ScrollList");
			scrollList = (CreateScrollList) list.GetComponent(typeof(CreateScrollList));
		}
		
		// Pack id -1 is stored as the current level and the main menu scene is reloaded; any other
		// id opens that pack's level list and sets the back target to "levels".
		if(packId == -1){
			EstadoJuego.estadojuego.setActualLevelUser(packId);
			Application.LoadLevel("MainMenu");
		}else{
			screen = "levels";
			scrollList.clickOnPackButton(packId);
		}
		
		checkSettingsStatus();
	}
	/**
	 * Clicked on arcade level
	 */
	public void getClickFromArcadeLevelPack(){
		GoogleAnalyticsV4.instance.LogEvent("Story", "Open", "Arcade", 1);

		// Arcade always loads through here. Callers in this class set the enter mode beforehand: 0
		// for a normal entry and 2 for a coin entry.
		EstadoJuego.estadojuego.setActualLevelUser(EstadoJuego.MODE_ARCADE_LIVES);
		screen = "board";
		Application.LoadLevel("Board");
	}
	/**
	 * Clicked on each pack inside story menu when locked, in order to buy
	 */
	public void getClickFromPackAndPurchase(int packId){
		if(scrollList == null){
			GameObject list = GameObject.FindGameObjectWithTag("ScrollList");
			scrollList = (CreateScrollList) list.GetComponent(typeof(CreateScrollList));
		}
		
		if(packId == -1){
			EstadoJuego.estadojuego.setActualLevelUser(packId);
			Application.LoadLevel("MainMenu");
		}else{
			// Locked packs go to the purchase flow without changing screen or logging analytics.
			scrollList.clickOnPackButtonAndPurchase(packId);
		}
		
		checkSettingsStatus();
	}

	/**
	 * Clicked from level inside pack
	 */
	public void getClickFromLevel(int levelId){
		GoogleAnalyticsV4.instance.LogEvent("Story", "Open", levelId.ToString(), 1);
		
		// Negative ids are commands from the level list: -1 goes back to packs, -10 opens the
		// leaderboard, -11 starts arcade normally, -12 plays a rewarded video, -13 buys an arcade
		// entry with coins. Any other value is loaded as a level number.
		if(levelId == -1){
			if(scrollList == null){
				GameObject list = GameObject.FindGameObjectWithTag("ScrollList");
				scrollList = (CreateScrollList) list.GetComponent(typeof(CreateScrollList));
			}
			
			screen = "packs";
			
			scrollList.clickOnBackLevelButton();
		}else if(levelId == -10){
			getClickFromLeaderboard();
		}else if(levelId == -11){

			// This branch looks the scroll list up again even when it is cached, and starts arcade
			// only if the list reports it ready; otherwise only the settings menu closes.
			GameObject list = GameObject.FindGameObjectWithTag("ScrollList");
			scrollList = (CreateScrollList) list.GetComponent(typeof(CreateScrollList));

			if(scrollList.isArcadeReady()){
				GoogleAnalyticsV4.instance.LogEvent("Arcade", "Start", "Normal", 1);
				// Enter mode 0 is the one whose wait time the pause replay and quit handlers
				// update.
				EstadoJuego.estadojuego.setArcadeEnterMode(0);
				getClickFromArcadeLevelPack();
			}
		}else if(levelId == -12){
			// This branch only presents the video and does not load the arcade level itself.
			if(EstadoJuego.estadojuego.isVideoForContinueReady()){
				GoogleAnalyticsV4.instance.LogEvent("Arcade", "Start", "Ads", 1);
				EstadoJuego.estadojuego.presentRewardedVideoForContinue();
			}
		}else if(levelId == -13){
			if(EstadoJuego.estadojuego.performArcadePurchase()){
				GoogleAnalyticsV4.instance.LogEvent("Arcade", "Start", "Coins", 1);
				EstadoJuego.estadojuego.setActualLevelUser(EstadoJuego.MODE_ARCADE_LIVES);
				// Enter mode 2 marks a coin entry, so the pause handlers skip the wait-time
				// update.
				EstadoJuego.estadojuego.setArcadeEnterMode(2);
				getClickFromArcadeLevelPack();
			}else{
				if(scrollList == null){
					GameObject list = GameObject.FindGameObjectWithTag("ScrollList");
					scrollList = (CreateScrollList) list.GetComponent(typeof(CreateScrollList));
				}

				screen = "shop";

				// A failed purchase shows the not-enough-coins message, and the back key is
				// pointed at "shop" so it leads back to the story tab.
				scrollList.notEnoughCoins();
			}
		}else{
			EstadoJuego.estadojuego.setActualLevelUser(levelId);
			screen = "board";
			Application.LoadLevel("Board");
		}
		
		checkSettingsStatus();
	}


	/**
	 * 
	 * INSIDE SHOP MENU
	 * 
	 */
	public void getClickFromShopPack(string shopPackID){
		// The pack id string goes to EstadoJuego unchanged; its result is not checked here.
		EstadoJuego.estadojuego.performShopPackPurchase(shopPackID);
		
		checkSettingsStatus();
	}

	/**
	 * 
	 * INSIDE BOARD-ADD COINS POP UP
	 * 
	 */
	public void getClickFromCoinsInBoards(){
		// Opens the in-board shop. Back then routes to onTapOnContinueShop; outside quick play,
		// the open event is logged under the "Pause" category.
		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY){
			GoogleAnalyticsV4.instance.LogEvent("Shop", "Open", "Quick", 1);
		}else{
			GoogleAnalyticsV4.instance.LogEvent("Pause", "Open", EstadoJuego.estadojuego.getActualLevelUser().ToString(), 1);
		}
		
		if(this.board == null){
			GameObject boardController = GameObject.FindGameObjectWithTag("Board");
			board = (DisplayBoard) boardController.GetComponent(typeof(DisplayBoard));
		}
		
		screen = "board-shop";
		
		board.launchShopMenu();
	}

	/// <summary>
	/// Lets other controllers record the popups they open, so the back key can close them.
	/// </summary>
	public void setScreen(string a){
		screen = a;
	}
	private void processCallFromBackButton(){
		// Values not listed below, including an empty string, make the back key do nothing.
		switch(screen){
		case "packs":
			GoogleAnalyticsV4.instance.LogEvent("Exit", "Launch", "Main", 1);
			if(scrollList == null){
				GameObject list = GameObject.FindGameObjectWithTag("ScrollList");
				scrollList = (CreateScrollList) list.GetComponent(typeof(CreateScrollList));
			}
			
			// Back on the main pack list opens the exit popup instead of quitting at once.
			scrollList.exitPopUpLaunch();
			break;
		case "levels":
		case "quick":
		case "achievements":
		case "shop":
			// Goes back to the story tab first, then logs the back tap.
			onTapOnStory();
			GoogleAnalyticsV4.instance.LogEvent("MainMenu", "Tap", "Back", 1);
			break;
		case "board":
			GoogleAnalyticsV4.instance.LogEvent("Board", "Tap", "Back", 1);
			onTapOnBackBoard();
			break;
		case "board-pause":
			GoogleAnalyticsV4.instance.LogEvent("Pause", "Tap", "Back", 1);
			onTapOnContinuePause();
			break;
		case "board-shop":
			GoogleAnalyticsV4.instance.LogEvent("Shop", "Tap", "Back", 1);
			onTapOnContinueShop();
			break;
		case "board-achievement":
			GoogleAnalyticsV4.instance.LogEvent("Achievement PopUp", "Tap", "Back", 1);
			onTapOnCloseAchievement();
			break;
		case "board-letter":
			GoogleAnalyticsV4.instance.LogEvent("Letter PopUp", "Tap", "Back", 1);
			onTapOnCloseLetter();
			break;
		case "board-rate":
			GoogleAnalyticsV4.instance.LogEvent("Rate PopUp", "Tap", "Back", 1);
			// Back on the rate popup counts as Later, so the interrupted level action still
			// resumes.
			onTapOnLaterRate();
			break;
		case "board-complete":
		case "board-fail":
			GoogleAnalyticsV4.instance.LogEvent("Level Complete", "Tap", "Back", 1);
			// Complete and fail popups go straight to the main menu with no interstitial, and
			// screen keeps its value until something sets it again.
			Application.LoadLevel("MainMenu");
			break;
		}
	}


	/**
	 * TAP ON SOCIAL SHARING
	 */
	// FACEBOOK -----------------------------
		//Share FACEBOOK how many stars you did in one level
	public void onTapOnFacebookShareOnLevelComplete(){
		// The sharer is created on first use and then reused by all eight share methods.
		if(socialSharing == null){
			socialSharing = new SocialSharing();
		}
		socialSharing.FacebookShareLevelScore();
	}
	// FACEBOOK LEVEL ARCADE-----------------------------
		//Share arcade how more words you get in level arcade
	public void onTapOnFacebookShareOnArcadeComplete(){
		if(socialSharing == null){
			socialSharing = new SocialSharing();
		}
		socialSharing.FacebookShareArcadeScore();
	}
	// FACEBOOK LETTER-----------------------------
		//Share how many letters you did unlock
	public void onTapOnFacebookShareOnLetterUnlocked(){
		if(socialSharing == null){
			socialSharing = new SocialSharing();
		}
		socialSharing.FacebookShareLetterUnlocked();
	}
	// FACEBOOK ACHIEVEMENT-----------------------------
		//Share about Achievement Unlocked
	public void onTapOnFacebookShareOnAchievementUnlocked(){
		if(socialSharing == null){
			socialSharing = new SocialSharing();
		}
		socialSharing.FacebookShareAchievementUnlocked();
	}
	// TWITTER -----------------------------
		//Share TWITTER how many stars you did in one level
		public void onTapOnTwitterShareOnLevelComplete(){
			if(socialSharing == null){
				socialSharing = new SocialSharing();
			}
			socialSharing.TwitterShareLevelScore();
		}
		// TWITTER LEVEL ARCADE-----------------------------
		//Share arcade how more words you get in level arcade
		public void onTapOnTwitterShareOnArcadeComplete(){
			if(socialSharing == null){
				socialSharing = new SocialSharing();
			}
			socialSharing.TwitterShareArcadeScore();
		}
		// TWITTER LETTER-----------------------------
		//Share how many letters you did unlock
		public void onTapOnTwitterShareOnLetterUnlocked(){
			if(socialSharing == null){
				socialSharing = new SocialSharing();
			}
			socialSharing.TwitterShareLetterUnlocked();
		}
		// TWITTER ACHIEVEMENT-----------------------------
		//Share about Achievement Unlocked
		public void onTapOnTwitterShareOnAchievementUnlocked(){
			if(socialSharing == null){
				socialSharing = new SocialSharing();
			}
			socialSharing.TwitterShareAchievementUnlocked();
		}



	/**
	 * TAP ON EXIT PRESSED BACK - EXITPOPUP
	 */
	public void onTapOnYesOnExitPopUp(){
		GoogleAnalyticsV4.instance.LogEvent("Exit", "Tap", "Yes", 1);
		//Close App
		Application.Quit();
	}
	public void onTapOnNoOnExitPopUp(){
		GoogleAnalyticsV4.instance.LogEvent("Exit", "Tap", "No", 1);
		//Close just the pop up
		if(scrollList == null){
			GameObject list = GameObject.FindGameObjectWithTag("ScrollList");
			scrollList = (CreateScrollList) list.GetComponent(typeof(CreateScrollList));
		}
		
		// Closes only the exit popup; screen stays "packs", so another back press reopens it.
		scrollList.exitPopUpClose();
	}

	/**
	 * ON TAP ON NOT ENOUGH WORCHYS POP UP, CLOSE
	 */
	public void onTapOnCloseOnNotEnoughWorchysPopUp(){
		GoogleAnalyticsV4.instance.LogEvent("NotEnoughWorchys", "Tap", "Close", 1);
		//Close just the pop up
		if(scrollList == null){
			GameObject list = GameObject.FindGameObjectWithTag("ScrollList");
			scrollList = (CreateScrollList) list.GetComponent(typeof(CreateScrollList));
		}
		
		// Closes only this popup and leaves screen unchanged.
		scrollList.notEnoughWorchysClose();
	}

	/**
	 * ON TAP ON GET FREE COINS
	 */
	public void onTapOnGetFreeCoinsMainMenu(){
		GoogleAnalyticsV4.instance.LogEvent("Ads", "Coins", "MainMenu", 1);
		// Only the rewarded video is presented here; this method does not grant the coins itself.
		EstadoJuego.estadojuego.presentRewardedVideoForCoins();
	}
}
