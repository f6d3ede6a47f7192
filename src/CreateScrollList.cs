using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Creates the dynamic content for the main menu scene.
/// This class is used for creating all the elements related to display lvel packs, level selection,
/// achievements and shop.
/// There are four different contents of each accessible by left side buttons.
/// Each one has different methods that allow its creation.
/// Last click performed record is always saved to be opened at startup the next time they enter to
/// main menu scene.
/// </summary>
public class CreateScrollList : MonoBehaviour
{
	//References to manipulate balance elements and visibility of contents.
	public Text coinsBalance;
	public Text pencilsBalance;
	public Text lettersBalance;
	public GameObject packButton, packArcadeButton, levelButton, backButton, achievementButton, shopButton, adsButton;
	public ScrollRect scrollView;
	public GameObject contentPanelPack, contentPanelLevel, contentPanelQuick, contentPanelAchievement, contentPanelShop;
	public GameObject exitPanel, greyMask, greyMaskSmall,achievementUnlockedPanel;
	private List<AchievementLocal> achievementsUnlocked;
	private AchievementLocal achievementToShare;
	//Animator that is attached to main menu arrow.The arrow moves to the selected main menu section.
	public Animator menuArrow;
	// Animator that is attached to the worchys balance text. It makes a bounce effect when that balance is not suficient.
	// That happens when a player tries to buy an unlocking letter.
	public Animator worchBalanceAnim;
	public GameObject noWorchysPopUp;
	// Animator to make the ads image bounce.
	public Animator adsAnimation;
	private int adsAnimTime;
	private float time;
	private float timeForArcade;
	private bool adsReady = true;
	private int sessionsForArcade = 1;
	private Text timeForArcadeText;
	public TutorialController tutorial;

	/// <summary>
	/// Populate the scene with the pack section elements called button levels.
	/// Fill the scroll with all the pack available to play.
	/// Starting board will be the one that the player played the previous time.
	/// It creates the correct level according to last activity done by the player.
	/// </summary>
	void Start ()
	{
		GoogleAnalyticsV4.instance.LogScreen ("MainMenu");
		updateMainMenuBalances ();
		exitPanel.SetActive (false);
		greyMask.SetActive (false);
		greyMaskSmall.SetActive (false);
		achievementUnlockedPanel.SetActive (false);
		noWorchysPopUp.SetActive (false);
		menuArrow.SetBool ("isStory",false);
		menuArrow.SetBool ("isQuick", false);
		menuArrow.SetBool ("isQuest", false);
		menuArrow.SetBool ("isShop", false);
		if (!EstadoJuego.estadojuego.getPlayedBoard ()) {
			contentPanelLevel.SetActive (false);
			contentPanelQuick.SetActive (false);
			contentPanelAchievement.SetActive (false);
			contentPanelShop.SetActive (false);
			PopulatePackList ();
		
		} else {
			// Arcade is available but its tutorial is still pending. The pack list is shown so
			// that the arcade button the tutorial points at exists.
			if (!EstadoJuego.estadojuego.isTutorialMainMenuArcadeCompleted() && ((EstadoJuego.estadojuego.getNumberOfSession() == sessionsForArcade && EstadoJuego.estadojuego.getPlayedBoard()) || EstadoJuego.estadojuego.getNumberOfSession() > sessionsForArcade ) ) {
				contentPanelLevel.SetActive (false);
				contentPanelQuick.SetActive (false);
				contentPanelAchievement.SetActive (false);
				contentPanelShop.SetActive (false);
				PopulatePackList ();
			} else {
				// A last level of -1 means the player came back from quick mode, so that section
				// is reopened.
				if (EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY) {
					contentPanelPack.SetActive (false);
					contentPanelLevel.SetActive (false);
					contentPanelQuick.SetActive (true);
					contentPanelAchievement.SetActive (false);
					contentPanelShop.SetActive (false);
					clickOnQuick();

				} else {
					contentPanelPack.SetActive (false);
					contentPanelLevel.SetActive (true);
					contentPanelQuick.SetActive (false);
					contentPanelAchievement.SetActive (false);
					contentPanelShop.SetActive (false);
					// A last level of -10 means arcade. Any other level id encodes its pack as id
					// / 1000. For example, level 3007 reopens pack 3.
					if (EstadoJuego.estadojuego.getActualLevelUser () == EstadoJuego.MODE_ARCADE_LIVES) {
						clickOnPackButton (-10);
					} else {
						clickOnPackButton (EstadoJuego.estadojuego.getActualLevelUser () / 1000);
					}

				}
				((UIManager)GameObject.FindGameObjectWithTag ("UIManager").GetComponent (typeof(UIManager))).setScreen (EstadoJuego.estadojuego.getActualLevelUser () == EstadoJuego.MODE_QUICKPLAY ? "quick" : "levels");
			}  
			
			
		}

		tutorial.init ();
		if (!EstadoJuego.estadojuego.isTutorialMainMenuCompleted ()) {
			tutorial.transform.gameObject.SetActive (true);
			tutorial.playMainMenuTutorial ();
			// The tutorial hides the pencil and letter balances. updateMainMenuBalances turns them
			// back on the next time it runs.
			pencilsBalance.transform.gameObject.SetActive(false);
			lettersBalance.transform.gameObject.SetActive(false);
		}  
		if (!EstadoJuego.estadojuego.isTutorialMainMenuArcadeCompleted () && ((EstadoJuego.estadojuego.getNumberOfSession () == sessionsForArcade && EstadoJuego.estadojuego.getPlayedBoard () ) || EstadoJuego.estadojuego.getNumberOfSession () > sessionsForArcade)) {
			tutorial.transform.gameObject.SetActive (true);
			tutorial.playMainMenuArcadeTutorial ();
		}

		adsButton.SetActive (false);
		// The ads button stays hidden until a rewarded video is ready. enableButtonForAds is what
		// shows it.
		EstadoJuego.estadojuego.requestRewardedVideoForCoins ();
	}

	/// <summary>
	/// Runs the Arcade timer counter if its timer was activated.
	/// Also there is a technic called en Unity ANimator, which explanation is on the properties.
	/// It make the Ads play now icon to blink with a random variable.
	/// </summary>
	void Update(){
		// time is a scene-local clock, in seconds since this component started updating.
		// timeForArcade is stored as a deadline on this same clock.
		time += Time.deltaTime;
		if (timeForArcade >= time && timeForArcadeText != null) {
			// This is the number of seconds left, counted against the whole seconds already
			// passed. For example, with a deadline of 135 at time 20.4, it gives 115, which shows
			// as "01:55".
			float secondsLeft = timeForArcade - (int)Mathf.Floor (time);
			string minutes = Mathf.Floor (secondsLeft / 60).ToString ("00");
			string seconds = Mathf.Floor (secondsLeft % 60).ToString ("00");
			string madeTime = minutes + ":" + seconds;
			timeForArcadeText.text = EstadoJuego.estadojuego.getDisplayVariableLanguage ("txt_btn_arcade_time") + "   " + madeTime;
		} else if (timeForArcade > 0 && timeForArcadeText !=null)  {
			// Setting the deadline back to 0 makes the reload run only once after the countdown
			// ends. Without it, the arcade list would be rebuilt on every frame.
			timeForArcade = 0;
			reloadLevelArcadeMode();
		}
		if (adsButton.activeSelf) {
			// A value of 0 means no bounce is scheduled yet. Random.Range with int arguments
			// excludes the upper bound, so the delay is 5 to 14 seconds.
			if (adsAnimTime == 0) {
				adsAnimTime = UnityEngine.Random.Range (5, 15);
			}
			if (adsAnimTime <= (int)time) {
				adsAnimation.Play ("bounce", 0, 0);
				// The next bounce is scheduled as an absolute time on the same clock, 5 to 14
				// seconds from now.
				adsAnimTime = UnityEngine.Random.Range (5, 15) + (int)time;
			}
		}
	}

	/// <summary>
	/// Handles the population of buttons for the levels contents in Pack Section.
	/// It also handles the Arcade mod button.
	/// </summary>
	private void PopulatePackList()
	{
		// The packs are sorted in place by their position value, so the order on screen never
		// depends on the order the array comes back in.
		Pack[] packs = EstadoJuego.estadojuego.getPacks ();
		System.Array.Sort(packs, delegate (Pack pack1, Pack pack2) {
			return pack1.getPosition().CompareTo(pack2.getPosition());});
		// Arcade shows up in the first counted session once a board has been played, and in every
		// session after that. This is the same test Start uses to pick the panel and to launch the
		// arcade tutorial, so all three must change together.
		if ((EstadoJuego.estadojuego.getNumberOfSession () == sessionsForArcade && EstadoJuego.estadojuego.getPlayedBoard ()) || EstadoJuego.estadojuego.getNumberOfSession () > sessionsForArcade) {
			GameObject newButtonArcade = Instantiate (packArcadeButton);
			PackButton packArcadeAux = newButtonArcade.GetComponent<PackButton> ();
			// The id -10 marks the arcade pack. clickOnPackButton and PopulateLevelList both
			// branch on this value.
			packArcadeAux.packId = -10;
			packArcadeAux.setDateForArcade ();
			newButtonArcade.transform.SetParent (contentPanelPack.GetComponent<Transform> (), false);
		}
		for (int i = 0; i < packs.Length; i++) {
			GameObject newButton = Instantiate (packButton);
			PackButton packAux = newButton.GetComponent<PackButton> ();
			// The label key is the label object's name plus the pack id padded to three digits.
			// For example, pack 7 gives "<name>_007".
			packAux.packLabel.text =  EstadoJuego.estadojuego.getDisplayVariableLanguage(packAux.packLabel.name + "_" + packs[i].getPack_id ().ToString ("000"));
			packAux.packId = packs[i].getPack_id ();
			if (packAux.isUnlocked()) {
				packAux.boxIcon.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_packOpened");
				packAux.letterIcon.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_letter_" + EstadoJuego.estadojuego.getPackLetterID(packAux.packId));
				packAux.letterIconFilled.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_letter_" + EstadoJuego.estadojuego.getPackLetterID(packAux.packId) + "_filled");
				packAux.calculateInkOfPack ();

			} else {
				packAux.priceLabel.text = EstadoJuego.estadojuego.getPackPrice (packAux.packId).ToString();
				packAux.letterIconFilled.enabled = false;
			}

			// Passing false to SetParent keeps the prefab's local layout values, so the layout
			// group can size the button instead of keeping its world position.
			newButton.transform.SetParent (contentPanelPack.GetComponent<Transform> (), false);
		}
	}

	/// <summary>
	/// Removes all object of type pack button inside of the scroll.
	/// </summary>
	private void EmptyContentPanelPack(){
		foreach (Transform child in contentPanelPack.transform) {
			Destroy (child.gameObject);
		}
	}

	/// <summary>
	/// Handles the population of buttons for the levels in Level Section inside a pack.Click action in button 'Back' is created first.
	/// Click action in level buttons need to load the level and start the game.
	/// Arcade mod has a complete different population of levels buttons.
	/// </summary>
	/// <param name="packID">Pack I.</param>
	private void PopulateLevelList(int packID)
	{
		GameObject newButtonBack = Instantiate (backButton);
		LevelButton backButtonAux = newButtonBack.GetComponent<LevelButton> ();
		backButtonAux.levelId = -1;
		newButtonBack.transform.SetParent (contentPanelLevel.GetComponent<Transform> (), false);
		// The back button is always the first child and carries level id -1, whichever list
		// follows it.
		if (packID == -10) {
			PopulateLevelListForArcade ();
		} else {
			List <int> listOfLevelsForPack = EstadoJuego.estadojuego.getLevelsOfPack (packID);
			listOfLevelsForPack.Sort (delegate(int x, int y) {
				return EstadoJuego.estadojuego.getLevelPosition (x).CompareTo (EstadoJuego.estadojuego.getLevelPosition (y));});
			foreach (int levelID in listOfLevelsForPack) {
				GameObject newButton = Instantiate (levelButton);
				LevelButton levelAux = newButton.GetComponent<LevelButton> ();
				// Level numbers shown to the player are 1-based within the pack. For example,
				// level id 3007 is shown as "8".
				levelAux.levelLabel.text = EstadoJuego.estadojuego.getDisplayVariableLanguage(levelAux.levelLabel.name)+ " " + (levelID % 1000 + 1).ToString ();
				levelAux.levelTypeIcon.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_playPackLevel_icon_gameType_" + EstadoJuego.estadojuego.getLevelType (levelID));
				int seconds = EstadoJuego.estadojuego.getLevelBestTime (levelID);
				// A best time of 0 means the level has no recorded time, and it is shown as "-".
				// Otherwise, 125 seconds is shown as "02:05".
				string minutes = Mathf.Floor (seconds / 60).ToString ("00");
				string finalSeconds = (seconds % 60).ToString ("00");
				if (seconds == 0) {
					levelAux.bestTimeLabel.text = EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_btn_level_best_time") + "   -";	
				}else {
					levelAux.bestTimeLabel.text = EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_btn_level_best_time") + "   " + minutes + ":" + finalSeconds;
				}
				
				levelAux.levelId = levelID;
				levelAux.setInk ();
				newButton.transform.SetParent (contentPanelLevel.GetComponent<Transform> (), false);			
			}
		}
	}

	/// <summary>
	/// Handles the population of buttons for the levels in Level Section for the Arcade Mode.
	/// This mode is only populated with four buttons.
	/// The first one opens the leaderboard, the second one depends on the connection time.
	/// Another button refers to free play using ads.
	/// Last button is used to play without ads in this case using a cositem, the price of cositem can be chosen.
	/// It uses a little utility of time which handles the connection.
	/// </summary>
	private void PopulateLevelListForArcade(){
		// Arcade always has exactly four fixed entries. In order, they are the leaderboard, timed
		// free play, play after an ad, and play for coins.
		for (int i = 0; i < 4; i++) {
			GameObject newButton = Instantiate (levelButton);
			LevelButton levelAux = newButton.GetComponent<LevelButton> ();
			levelAux.filledInkIcon.gameObject.SetActive (false);
			levelAux.fullAndClosedInkIcon.gameObject.SetActive (false);
			if (i == 0) {
				levelAux.levelLabel.text = EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_classification_arcade_title");
			} else {
				levelAux.levelLabel.text = EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_level_arcade_title");
			}
			switch (i) {
			case 0:
				levelAux.levelTypeIcon.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_playPackLevel_icon_arcade_leaderboard");	
				levelAux.bestTimeLabel.text = EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_btn_arcade_ranking");
				levelAux.emptyInkIcon.sprite = Resources.Load<Sprite>("Sprites/ic_play_games_badge_green");
				break;
			case 1:
				levelAux.levelTypeIcon.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_playPackLevel_icon_gameType_arcade");
				if (EstadoJuego.estadojuego.getIsConnectionTimeUpdated ()) {
					// The current server time is estimated as the last server time received plus
					// the local UTC time elapsed since that was received. A missing value falls
					// back to DateTime.MinValue.
					DateTime now = (EstadoJuego.estadojuego.getLastConnectionTime () ?? DateTime.MinValue).AddSeconds ((DateTime.UtcNow - (EstadoJuego.estadojuego.getTimeWhenConnected() ?? DateTime.MinValue)).TotalSeconds);
					var timeDifference = (EstadoJuego.estadojuego.getNextTimeForArcade () ?? DateTime.MinValue).CompareTo (now);
					// When the next allowed arcade time has been reached, timed play is open and
					// the countdown is cleared.
					if (timeDifference <= 0) {
						levelAux.bestTimeLabel.text = EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_btn_arcade_time_ready");
						levelAux.emptyInkIcon.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_playPackLevel_icon_arcade_BoxOpened");
						timeForArcade = 0;
					} else {
						timeDifference = (int)((EstadoJuego.estadojuego.getNextTimeForArcade () ?? DateTime.MinValue) - now).TotalSeconds;
						string minutes = Mathf.Floor (timeDifference / 60).ToString ("00");
						string seconds = (timeDifference % 60).ToString ("00");
						string madeTime = minutes + ":" + seconds;
						// The remaining seconds are turned into a deadline on the Update clock.
						// For example, 300 seconds left at time 42 gives a deadline of 342.
						timeForArcade = timeDifference + time;
						// Update rewrites this label every frame until the deadline passes.
						timeForArcadeText = levelAux.bestTimeLabel;
						levelAux.bestTimeLabel.text = EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_btn_arcade_time") + "   " + madeTime;
						levelAux.emptyInkIcon.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_playPackLevel_icon_arcade_BoxClosed");
					}
				} else {
					// Until the connection time is known, the box stays closed. isArcadeReady also
					// reports false in this state.
					levelAux.bestTimeLabel.text = EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_btn_arcade_connecting");
					levelAux.emptyInkIcon.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_playPackLevel_icon_arcade_BoxClosed");
				}
				break;
			case 2:
				levelAux.levelTypeIcon.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_playPackLevel_icon_gameType_arcade_ads");
				levelAux.bestTimeLabel.text = EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_btn_arcade_play_with_ads");
				if (!EstadoJuego.estadojuego.isVideoForContinueReady ()) {
					levelAux.emptyInkIcon.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_playPackLevel_icon_arcade_BoxClosed");
				} else {
					levelAux.emptyInkIcon.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_playPackLevel_icon_arcade_BoxOpened");
				}
				break;
			case 3:
				levelAux.levelTypeIcon.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_playPackLevel_icon_gameType_arcade_coins");
				// "%X%" in the localized text is replaced with the arcade price in coins.
				string replaceForArcadePrice = EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_btn_arcade_play_with_coin").Replace("%X%",EstadoJuego.estadojuego.getArcadePrice().ToString());
				levelAux.bestTimeLabel.text = replaceForArcadePrice;
				levelAux.emptyInkIcon.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_playPackLevel_icon_arcade_BoxOpened");
				break;
			}
			// The arcade entries get ids -10 to -13, in the same order as the cases above.
			levelAux.levelId = -10 - i;
			newButton.transform.SetParent (contentPanelLevel.GetComponent<Transform> (), false);
		}
	}

	/// <summary>
	/// Removes all object of type level button inside of the scroll.
	/// </summary>
	private void EmptyContentPanelLevel(){
		foreach (Transform child in contentPanelLevel.transform) {
			Destroy (child.gameObject);
		}
	}

	/// <summary>
	/// Handles the population of buttons for the achievements section.
	/// In the case that the platform is local then it populates the achievements without progress and
	/// shows a mask to signin with a social media account.
	/// In the case that the platform is a social account then the progress of the player is shown.
	/// </summary>
	private void PopulateAchievementList(){
		List<AchievementLocal> achievements = EstadoJuego.estadojuego.getListOfAchievementsInOrder ();
		// Without a server achievement status, every entry shows 0% and no completion mark,
		// whatever the local progress is.
		if (EstadoJuego.estadojuego.getCurrentPlatform () == "google-nogames" || (EstadoJuego.estadojuego.getCurrentPlatform () == "google-games" && EstadoJuego.estadojuego.getAchievementStatus () == "local")) {
			foreach (AchievementLocal ach in achievements) {
				GameObject newButton = Instantiate (achievementButton);
				AchievementButton achAux = newButton.GetComponent<AchievementButton> ();
				achAux.achievementLabel.text = ach.Name;
				achAux.progressLabel.text = "0%";
				achAux.achievementIcon.sprite = Resources.Load<Sprite> ("Sprites/img_achievement_" +  ach.AchievementID.ToString("00000"));
				achAux.completedIcon.enabled = false;
				newButton.transform.SetParent (contentPanelAchievement.GetComponent<Transform> (), false);
			}
		} else {
			foreach (AchievementLocal ach in achievements) {
				GameObject newButton = Instantiate (achievementButton);
				AchievementButton achAux = newButton.GetComponent<AchievementButton> ();
				achAux.achievementLabel.text = ach.Name;
				double percentage;
				// Unlockable achievements have no amount to count toward, so they show 0% until
				// they are unlocked.
				if (ach.Type == "unlockable") {
					percentage = 0;
				} else {
					// Progress is floored to a whole percent. For example, 7 of 9 gives 77%.
					percentage = (((double)ach.LocalProgress / (double)ach.Amount) * 100);
				}
				achAux.progressLabel.text = Mathf.FloorToInt ((float)percentage).ToString () + "%";
				achAux.achievementIcon.sprite = Resources.Load<Sprite> ("Sprites/img_achievement_" + ach.AchievementID.ToString("00000"));
				if (!ach.Unlocked) {
					achAux.completedIcon.enabled = false;
				}
				newButton.transform.SetParent (contentPanelAchievement.GetComponent<Transform> (), false);
			}
		}
		// The small mask asks the player to sign in. The scroll content is switched to the
		// achievements only when real progress can be shown.
		if (EstadoJuego.estadojuego.getCurrentPlatform () == "google-nogames" || (EstadoJuego.estadojuego.getCurrentPlatform () == "google-games" && EstadoJuego.estadojuego.getAchievementStatus () != "server")) {
			greyMaskSmall.SetActive (true); 
		} else {
			scrollView.content =  contentPanelAchievement.GetComponent<RectTransform> ();
		}
	}

	/// <summary>
	/// Removes all object of type Achievement button inside of the scroll.
	/// </summary>
	private void EmptyContentPanelAchievements(){
		foreach (Transform child in contentPanelAchievement.transform) {
			Destroy (child.gameObject);
		}
	}

	/// <summary>
	/// Handles the population of buttons for the shop section.
	/// It only shows the ads button in case that it is ready to play.
	/// Also the normal shop packs are being created in function of the flag ads are on or off.
	/// Number in the middle of the worchy icon is generated in order of the shop packs.
	/// </summary>
	private void PopulateShopList(){
		List<ShopPack> shopPacks = EstadoJuego.estadojuego.getShopPackList();
		// The free-coins ad entry is added first, and only while a video is ready and the ads
		// button has not been disabled.
		if (EstadoJuego.estadojuego.isVideoForCoinsReady () && adsReady) {
			GameObject firstButton = Instantiate (shopButton);
			ShopPackButton shopAux = firstButton.GetComponent<ShopPackButton> ();
			shopAux.setPackID ("Ads");
			shopAux.shohPackAmountCoins.text = "";
			shopAux.shopPackLabel.text = EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_ads_free_coins_title");
			shopAux.shopPackBigText.text = EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_ads_free_coins_title");
			shopAux.priceLabel.text =  EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_free_title");
			shopAux.shopPackIcon.sprite = Resources.Load<Sprite> ("Sprites/icon_adsShop");
			shopAux.shohPackTitleCoins.gameObject.SetActive (false);
			shopAux.shohPackAmountCoins.gameObject.SetActive(false);
			firstButton.transform.SetParent (contentPanelShop.GetComponent<Transform> (), false);
		} 
		// The icon index counts only the packs actually shown. The first visible pack uses
		// buyMoney1, and the next ones follow in order.
		int i = 1;
		foreach (ShopPack shopPack in shopPacks) {
			//Ads packs are skipped when ads are already disabled. Packs with zero coins are the remove ads packs.
			if (shopPack.isAds () && !EstadoJuego.estadojuego.isAdsEnabled ()) {

			} else {
				GameObject newButton = Instantiate (shopButton);
				ShopPackButton shopAux = newButton.GetComponent<ShopPackButton> ();
				shopAux.setPackID (shopPack.getPackIdDependingShop());
				// A pack with zero coins is a remove-ads purchase. It shows a title instead of a
				// coin amount, and its price label also offers restore.
				if (shopPack.getCoins () == 0) {
					shopAux.shopPackBigText.text = EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_remove_ads_title");
					shopAux.shohPackTitleCoins.gameObject.SetActive (false);
					shopAux.shohPackAmountCoins.gameObject.SetActive(false);
				} else {
					shopAux.shohPackAmountCoins.text = shopPack.getCoins ().ToString ();
					shopAux.shopPackBigText.gameObject.SetActive(false); 
				}
				shopAux.shopPackLabel.text = shopPack.getTitle ();
				if (shopPack.getCoins () == 0) {
					shopAux.priceLabel.text =  shopPack.getPrice() + " / Restore";
				} else{
					shopAux.priceLabel.text = shopPack.getPrice ();
				}
				if (shopPack.isAds()) {
					shopAux.shopPackIcon.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_shop_icon_noAds");
				} else {
					// A pack priced "0" always uses the buyMoney6 icon, whatever its position in
					// the list.
					if(shopPack.getPrice() == "0"){
						shopAux.shopPackIcon.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_shop_icon_buyMoney6");
					}else{
						shopAux.shopPackIcon.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_shop_icon_buyMoney" + i);
					}	
				}
				newButton.transform.SetParent (contentPanelShop.GetComponent<Transform> (), false);
				++i;
			}
		}
	}

	/// <summary>
	/// Removes all object of type Shop button inside of the scroll.
	/// </summary>
	private void EmptyContentPanelShop(){
		foreach (Transform child in contentPanelShop.transform) {
			Destroy (child.gameObject);
		}
	}

	/// <summary>
	/// Executed by pack buttons, creates the level scroll which includes a back button and levels.
	/// </summary>
	/// <param name="packId">Pack id.</param>
	public void clickOnPackButton(int packId){
		// The pack buttons are destroyed before the level list is built. Going back rebuilds them
		// through PopulatePackList.
		EmptyContentPanelPack ();
		contentPanelPack.SetActive(false);
		contentPanelLevel.SetActive(true);
		scrollView.content = contentPanelLevel.GetComponent<RectTransform> ();
		PopulateLevelList (packId);
	}

	/// <summary>
	///Executed when the player needs to reload the board in arcade mode. 
	///This method is used when the timer is used.
	/// </summary>
	public void reloadLevelArcadeMode()
	{
		// The panel stays active; only its children are rebuilt so that the arcade states are
		// recalculated.
		EmptyContentPanelLevel ();
		scrollView.content = contentPanelLevel.GetComponent<RectTransform> ();
		PopulateLevelList (-10);
	}

	/// <summary>
	/// Called upon a purchase of a pack. Updates the balances and runs the unlocking animation of the purchased pack.
	/// </summary>
	/// <param name="packId">Pack id.</param>
	public void clickOnPackButtonAndPurchase(int packId){
		pencilsBalance.text = EstadoJuego.estadojuego.getPencilsBalance ().ToString ();
		updateMainMenuBalances ();
		// Only the first pack button with a matching id runs the unlock animation. Achievements
		// are checked once for that purchase, and then the loop ends.
		foreach (Transform child in contentPanelPack.GetComponent<Transform>()) {
			var packbtn = (PackButton)child.GetComponent (typeof(PackButton));
			if (packbtn.packId == packId) {
				packbtn.runAnimationForUnlocking ();
				achievementsUnlocked = EstadoJuego.estadojuego.checkAchievementsFromMenu (true);
				// Pop-ups are queued only when the purchase unlocked something. Otherwise, the
				// grey mask stays off.
				if (achievementsUnlocked.Count > 0) {
					processQueueOfPopUps ();
				}
				return;
			}
		}
	}


	/// <summary>
	/// Empties the pack level. 
	/// Back button is pressed,destroy all objects of current level scroll list.
	/// Populates the pack scroll list.
	/// </summary>
	public void clickOnBackLevelButton(){
		EmptyContentPanelLevel ();
		contentPanelPack.SetActive(true);
		contentPanelLevel.SetActive(false);
		scrollView.content = contentPanelPack.GetComponent<RectTransform> ();
		PopulatePackList ();
	}

	/// <summary>
	/// Closes the scroll view.
	/// Not enough coints has been pressed. Sends to shop section which is by default by await the needed amount o coins.
	/// </summary>
	public void notEnoughCoins(){
		EmptyContentPanelLevel ();
		contentPanelLevel.SetActive(false);
		clickOnShop ();
	}

	/// <summary>
	/// Pressed story button.Close the scroll view and move the arrow to its position.
	/// </summary>
	public void clickOnStory(){
		// The story, quick and shop handlers move the arrow before they check for an early return.
		// So a repeated tap still re-syncs the arrow, without rebuilding the list.
		if (greyMaskSmall.activeSelf) {
			greyMaskSmall.SetActive (false);
		}
		menuArrow.SetBool ("isStory",true);
		menuArrow.SetBool ("isQuick", false);
		menuArrow.SetBool ("isQuest", false);
		menuArrow.SetBool ("isShop", false);
		if (contentPanelPack.activeSelf) {
			return;
		}
		contentPanelPack.SetActive(true);
		contentPanelLevel.SetActive(false);
		contentPanelQuick.SetActive(false);
		contentPanelAchievement.SetActive(false);
		contentPanelShop.SetActive(false);
		EmptyContentPanelLevel ();
		// The level and pack lists are both emptied before the packs are repopulated, so no
		// buttons are left over from either list.
		EmptyContentPanelPack ();

		scrollView.content = contentPanelPack.GetComponent<RectTransform> ();
		PopulatePackList ();
	}

	/// <summary>
	/// Pressed quick button.Close the scroll view and move the arrow to its position.
	/// It also close the story scroll and if levels was already selected
	/// </summary>
	public void clickOnQuick(){
		if (!(EstadoJuego.estadojuego.isTutorialMainMenuQuickCompleted ())) {
			tutorial.transform.gameObject.SetActive (true);
			tutorial.playMainMenuQuickTutorial ();
		} else if (tutorial != null) {
			// Once the quick tutorial is done, the tutorial object is destroyed. After that,
			// enableButtonForAds returns early because the tutorial reference is null.
			Destroy (tutorial.transform.gameObject);
		}
		if (greyMaskSmall.activeSelf) {
			greyMaskSmall.SetActive (false);
		}

		menuArrow.SetBool ("isStory",false);
		menuArrow.SetBool ("isQuick", true);
		menuArrow.SetBool ("isQuest", false);
		menuArrow.SetBool ("isShop", false);
		if (contentPanelQuick.activeSelf) {
			return;
		}
		// Quick mode has no serialized reference. It is found by the "QuickMode" tag, and its
		// selector is reset each time the section opens.
		GameObject objQuick = GameObject.FindGameObjectWithTag("QuickMode");
		QuickModeController quickController = (QuickModeController) objQuick.GetComponent (typeof(QuickModeController));
		contentPanelPack.SetActive(false);
		contentPanelLevel.SetActive(false);
		contentPanelQuick.SetActive(true);
		contentPanelAchievement.SetActive(false);
		contentPanelShop.SetActive(false);
		quickController.resetSelectorValue ();
	}

	/// <summary>
	/// Pressed achievements button.Close the scroll view and move the arrow to its position.
	/// </summary>
	public void clickOnAchievements(){
		// Unlike the other sections, this one returns before updating the arrow, so a repeated tap
		// does nothing at all.
		if (contentPanelAchievement.activeSelf) {
			return;
		}
		if (greyMaskSmall.activeSelf) {
			greyMaskSmall.SetActive (false);
		}
		menuArrow.SetBool ("isStory",false);
		menuArrow.SetBool ("isQuick", false);
		menuArrow.SetBool ("isQuest", true);
		menuArrow.SetBool ("isShop", false);
		contentPanelPack.SetActive(false);
		contentPanelLevel.SetActive(false);
		contentPanelQuick.SetActive(false);
		contentPanelAchievement.SetActive(true);
		contentPanelShop.SetActive(false);
		// The achievements are rebuilt each time the section opens, so the shown progress is
		// current.
		EmptyContentPanelAchievements ();
		PopulateAchievementList ();
	}

	/// <summary>
	/// Pressed shop button.Close the scroll view and move the arrow to its position.
	/// </summary>
	public void clickOnShop(){
		if (greyMaskSmall.activeSelf) {
			greyMaskSmall.SetActive (false);
		}
		menuArrow.SetBool ("isStory",false);
		menuArrow.SetBool ("isQuick", false);
		menuArrow.SetBool ("isQuest", false);
		menuArrow.SetBool ("isShop", true);
		if (contentPanelShop.activeSelf) {
			return;
		}
		contentPanelPack.SetActive(false);
		contentPanelLevel.SetActive(false);
		contentPanelQuick.SetActive(false);
		contentPanelAchievement.SetActive(false);
		contentPanelShop.SetActive(true);
		// The shop is rebuilt each time it opens, so ad availability and the purchased remove-ads
		// state are current.
		EmptyContentPanelShop ();
		PopulateShopList ();
	}

	/// <summary>
	/// Invoked on success or fail of social media connection.
	/// Used to update the scrollClass with the new element that is shown in achievement section.
	/// </summary>
	public void clickOnSocialConnect(List<AchievementLocal> achAux){
		// This uses the same platform and status test as PopulateAchievementList. Queued
		// achievement pop-ups are shown only once the server status is confirmed.
		if (EstadoJuego.estadojuego.getCurrentPlatform () == "google-nogames" || (EstadoJuego.estadojuego.getCurrentPlatform () == "google-games" && EstadoJuego.estadojuego.getAchievementStatus () != "server")) {
			greyMaskSmall.SetActive (true); 
		} else {
			greyMaskSmall.SetActive (false);
			scrollView.content = contentPanelAchievement.GetComponent<RectTransform> ();
			if (achAux.Count > 0) {
				achievementsUnlocked = achAux;
				processQueueOfPopUps();
			}
			EmptyContentPanelAchievements ();
			PopulateAchievementList ();
		}
	}

	/// <summary>
	/// Plays the worchies balance animation and shows the pop up of not enough worchys.
	/// </summary>
	public void playWorchiesBalanceAnimation(){
		GoogleAnalyticsV4.instance.LogEvent ("NotEnoughWorchys", "Tap", "Close", 1);
		noWorchysPopUp.SetActive (true); 
		worchBalanceAnim.Play ("bounce", 0, 0);
	}

	/// <summary>
	/// Updates the balances of the three currencies used in the game.Coins, Pencils and Letters.
	/// </summary>
	public void updateMainMenuBalances(){
		// Balances hidden during the tutorial are shown again here, before their text is set.
		if (!(lettersBalance.IsActive())) {
			lettersBalance.transform.gameObject.SetActive (true);
		}if (!(pencilsBalance.IsActive())) {
			pencilsBalance.transform.gameObject.SetActive (true);
		}

		coinsBalance.text = EstadoJuego.estadojuego.getCoinsBalance ().ToString ();
		pencilsBalance.text = EstadoJuego.estadojuego.getPencilsBalance ().ToString ();
		lettersBalance.text = EstadoJuego.estadojuego.getLettersBalance ().ToString ();
	}


	/// <summary>
	/// Updates the shop list.
	/// </summary>
	public void updateShopList(){
		EmptyContentPanelShop();
		PopulateShopList();
	}

	/// <summary>
	/// Enables the button for ads in the shop section.
	/// </summary>
	public void enableButtonForAds(){
		// After the tutorial has been destroyed, nothing changes. The button stays hidden and
		// adsReady keeps its old value. While a tutorial is on screen, the ads tutorial is queued.
		if (tutorial == null) {
			return;
		}
		if (contentPanelShop.activeSelf) {
			// adsReady only changes while the shop is open, because that is the only time the shop
			// list is rebuilt.
			adsReady = true;
			updateShopList ();
		}
		if (!(EstadoJuego.estadojuego.isTutorialMainMenuAdsCompleted ())) {
			tutorial.transform.gameObject.SetActive (true);
			tutorial.playMainMenuAdsTutorial ();
		}
		adsButton.SetActive (true);
	}

	/// <summary>
	/// Disables the button for ads in the shop section.
	/// </summary>
	public void disableButtonForAds(){
		if (contentPanelShop.activeSelf) {
			adsReady = false;
			updateShopList ();
		}
		adsButton.SetActive (false);
	}

	/// <summary>
	/// Determines whether the Arcade is ready by the specified timeForArcade.
	/// </summary>
	/// <returns><c>true</c> if this instance is arcade ready the specified timeForArcade; otherwise, <c>false</c>.</returns>
	public bool isArcadeReady(){
		// Arcade counts as ready only when no countdown is running and the server connection time
		// is known.
		return timeForArcade <= 0 && EstadoJuego.estadojuego.getIsConnectionTimeUpdated();
	}
		
	/// <summary>
	/// Handles all pop ups in Main Menu scene. At the start it covers the scene with a mask and in case popup has open
	/// it close the popup. Not it checks if there is a popup stored and them pops keeping the popup out of the queue stored.
	/// It also send the achievement to share in a future share.
	/// In case there are not pops stored it removes the mask.
	/// </summary>
	public void processQueueOfPopUps(){
		// The mask goes up first, so the panel being replaced never shows without a backdrop.
		greyMask.SetActive (true);
		if (achievementUnlockedPanel.activeSelf) {
			achievementUnlockedPanel.SetActive (false);
		}
		// Each call shows one achievement, taken from the front of the queue. When the queue is
		// empty, the mask is removed instead.
		if (achievementsUnlocked.Count > 0) {
			// The shown achievement is kept after it is removed from the queue, so
			// getAchievementShared can return it for sharing.
			achievementToShare = achievementsUnlocked [0];
			achievementsUnlocked.RemoveAt (0);
			AchievementUnlockedPopUp popUpAux = (AchievementUnlockedPopUp)achievementUnlockedPanel.GetComponent (typeof(AchievementUnlockedPopUp));
			popUpAux.setTitle (achievementToShare.Name);
			popUpAux.setImage (achievementToShare.AchievementID);
			if (EstadoJuego.estadojuego.getSound_setting ()) {
				SoundManager.SM.playAchievementSound();
			}
			achievementUnlockedPanel.SetActive (true);
		} else {
			greyMask.SetActive (false);
		}
	}


	/// <summary>
	/// Used after share.
	/// </summary>
	/// <returns>The achievement shared.</returns>
	public AchievementLocal getAchievementShared(){
		return achievementToShare;
	}

	/// <summary>
	/// Show the popup to exit game.
	/// </summary>
	public void exitPopUpLaunch (){
		exitPanel.SetActive(true);
	}

	/// <summary>
	/// Hide the popup to exit game.
	/// </summary>
	public void exitPopUpClose (){
		exitPanel.SetActive(false);
	}

	/// <summary>
	/// Closes the popup in the case of the pop up of not enough worchys.
	/// Close can occur by clicking around o the close button.
	/// </summary>
	public void notEnoughWorchysClose(){
		noWorchysPopUp.SetActive (false);
	}


}
