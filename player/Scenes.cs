// The host's part of the engine: the Start, MainMenu and Board scenes built in code with the objects,
// tags and fields that the scripts use, and the prefabs they instantiate. Nothing is drawn.
using System;
using SponsorPay;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register hands each builder to EngineHost under its scene name, and Player.Start calls it before
/// loading Start. Each builder lays out the objects, tags and public fields that the game's scripts
/// look up by tag or read. The main menu and board builders keep the prefabs those scripts
/// instantiate under an inactive holder of their own.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		EngineHost.RegisterScene("Start", BuildStart);
		EngineHost.RegisterScene("MainMenu", BuildMainMenu);
		EngineHost.RegisterScene("Board", BuildBoard);
	}

	#region Helpers

	/// <summary>
	/// Every object is sized through a RectTransform cast, 100 by 100 unless a size is given.
	/// SetParent with false keeps the local layout rather than the world one, and a null parent
	/// leaves the object at the root.
	/// </summary>
	private static GameObject Obj(string name, Transform parent, float width = 100, float height = 100)
	{
		GameObject go = new GameObject(name);
		((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
		if (parent != null) {
			go.transform.SetParent(parent, false);
		}
		return go;
	}

	/// <summary>
	/// The tags are what the scripts search for: EstadoJuego finds the main menu list by ScrollList
	/// and the board by Board.
	/// </summary>
	private static GameObject Tagged(string name, string tag, Transform parent)
	{
		GameObject go = Obj(name, parent);
		go.tag = tag;
		return go;
	}

	private static Text Label(string name, Transform parent, string text = "")
	{
		// The Text goes on a new child named for the label. Its text defaults to empty, which Show
		// and Describe both skip.
		Text t = Obj(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>A label whose object name is its text key, translated by interfazidiomas.</summary>
	private static Text Translated(string key, Transform parent)
	{
		Text t = Label(key, parent);
		t.gameObject.AddComponent<interfazidiomas>().texto = t;
		return t;
	}

	private static Image Img(string name, Transform parent)
	{
		return Obj(name, parent).AddComponent<Image>();
	}

	private static Animator Anim(GameObject go)
	{
		return go.AddComponent<Animator>();
	}

	private static GameObject Panel(string name, Transform parent, bool active, params string[] keys)
	{
		// Panels are 600 by 600. Their labels are added first and the active state is set last, so
		// an inactive panel such as ShopPopUp is built whole but left out of Show.
		GameObject go = Obj(name, parent, 600, 600);
		foreach (string key in keys) {
			Translated(key, go.transform);
		}
		go.SetActive(active);
		return go;
	}

	/// <summary>Prefabs live under an inactive holder: not in play, but copied whole by Instantiate.</summary>
	private static Transform PrefabHolder()
	{
		// Built as a root on each scene build; Show never lists it, since it is inactive.
		GameObject holder = Obj("Prefabs", null);
		holder.SetActive(false);
		return holder.transform;
	}

	#endregion

	private static void BuildStart()
	{
		// EstadoJuego calls StartScript.startScript from its first Update, so both are built in
		// this scene.
		Obj("StartScript", null).AddComponent<StartScript>();
		Obj("EstadoJuego", null).AddComponent<EstadoJuego>();
		GameObject sound = Obj("SoundManager", null);
		// Sixteen AudioSources are added before SoundManager, so they are already on the object
		// when SoundManager is added.
		for (int i = 0; i < 16; i++) {
			sound.AddComponent<AudioSource>();
		}
		sound.AddComponent<SoundManager>();
		Obj("AdsPlugin", null).AddComponent<SponsorPayPluginMonoBehaviour>();
	}

	private static PackButton PackButtonPrefab(string name, Transform prefabs)
	{
		// Shared by the pack and arcade prefabs, which differ only by object name; both are 200 by
		// 200.
		GameObject go = Obj(name, prefabs, 200, 200);
		PackButton pack = go.AddComponent<PackButton>();
		pack.button = go.AddComponent<Button>();
		pack.shakeAnim = Anim(go);
		pack.packLabel = Label("txt_pack_title", go.transform);
		pack.priceLabel = Label("priceLabel", go.transform);
		pack.priceLabelAnim = Anim(pack.priceLabel.gameObject);
		pack.boxIcon = Img("boxIcon", go.transform);
		pack.letterIcon = Img("letterIcon", go.transform);
		// The Scrollbar on letterIcon is where Player.Describe reads the pack's ink percent.
		pack.letterIcon.gameObject.AddComponent<Scrollbar>();
		pack.letterIconFilled = Img("letterIconFilled", go.transform);
		pack.pencilIcon = Img("pencilIcon", go.transform);
		pack.arcadeMonth = Label("arcadeMonth", go.transform);
		pack.arcadeDay = Label("arcadeDay", go.transform);
		return pack;
	}

	private static LevelButton LevelButtonPrefab(string name, Transform prefabs)
	{
		// The three ink icons are separate images. Describe reports the ink as full when
		// fullAndClosedInkIcon is active, and as some when filledInkIcon is.
		GameObject go = Obj(name, prefabs, 200, 100);
		LevelButton level = go.AddComponent<LevelButton>();
		level.button = go.AddComponent<Button>();
		level.levelLabel = Label("txt_btn_level", go.transform);
		level.levelTypeIcon = Img("levelTypeIcon", go.transform);
		level.bestTimeLabel = Label("bestTimeLabel", go.transform);
		level.emptyInkIcon = Img("emptyInkIcon", go.transform);
		level.filledInkIcon = Img("filledInkIcon", go.transform);
		level.fullAndClosedInkIcon = Img("fullAndClosedInkIcon", go.transform);
		return level;
	}

	private static ShopPackButton ShopButtonPrefab(Transform prefabs)
	{
		// Used in both scenes: the main menu's shop list and the board's shop pop-up each get a
		// prefab of their own.
		GameObject go = Obj("ShopPackButton", prefabs, 200, 100);
		ShopPackButton shop = go.AddComponent<ShopPackButton>();
		shop.button = go.AddComponent<Button>();
		shop.shopPackLabel = Label("shopPackLabel", go.transform);
		shop.shohPackAmountCoins = Label("amountCoins", go.transform);
		// Only the coins title has a fixed text; the other labels start empty.
		shop.shohPackTitleCoins = Label("titleCoins", go.transform, "coins");
		shop.shopPackBigText = Label("bigText", go.transform);
		shop.priceLabel = Label("priceLabel", go.transform);
		shop.shopPackIcon = Img("shopPackIcon", go.transform);
		return shop;
	}

	/// <summary>The achievement pop-up, the same in both scenes.</summary>
	private static GameObject AchievementPopUp(Transform canvas)
	{
		// Created active with one translated title key; the title and icon start empty.
		GameObject panel = Panel("AchievementPopUp", canvas, true, "txt_achievement_unlocked");
		AchievementUnlockedPopUp popUp = panel.AddComponent<AchievementUnlockedPopUp>();
		popUp.title = Label("title", panel.transform);
		popUp.achievementIcon = Img("icon", panel.transform);
		return panel;
	}

	/// <summary>
	/// Each overlay is "field=key": a Panel named after a public TutorialController field, holding
	/// one translated label, is stored in that field by reflection.
	/// </summary>
	private static TutorialController Tutorial(Transform parent, params string[] overlays)
	{
		GameObject go = Obj("Tutorial", parent);
		TutorialController tutorial = go.AddComponent<TutorialController>();
		foreach (string overlay in overlays) {
			// "tutorialAds=txt_tutorial_ads" gives a panel and field named tutorialAds with a
			// label keyed txt_tutorial_ads. A name with no such public field makes GetField return
			// null, and SetValue then throws.
			string[] parts = overlay.Split('=');
			GameObject step = Panel(parts[0], go.transform, true, parts[1]);
			typeof(TutorialController).GetField(parts[0]).SetValue(tutorial, step);
		}
		return tutorial;
	}

	private static void BuildMainMenu()
	{
		// Each build gets a new prefab holder and a 1080 by 1920 canvas.
		Transform prefabs = PrefabHolder();
		Transform canvas = Obj("Canvas", null, 1080, 1920).transform;
		// Scripts find UIManager by this tag, e.g. AchievementButton.Start.
		Tagged("UIManager", "UIManager", canvas).AddComponent<UIManager>();

		foreach (string key in new string[] { "txt_menu_story", "txt_menu_quick", "txt_menu_achievements", "txt_menu_shop" }) {
			Translated(key, canvas);
		}

		// The quick mode's four selectors are bare objects carrying Animators.
		GameObject quickObj = Tagged("QuickMode", "QuickMode", canvas);
		QuickModeController quick = quickObj.AddComponent<QuickModeController>();
		quick.selectorSize = Anim(Obj("selectorSize", quickObj.transform));
		quick.selectorWords = Anim(Obj("selectorWords", quickObj.transform));
		quick.selectorDifficulty = Anim(Obj("selectorDifficulty", quickObj.transform));
		quick.selectorType = Anim(Obj("selectorType", quickObj.transform));

		// EstadoJuego.getScrollList finds the list through this tag to refresh the balances and
		// the ads button.
		GameObject listObj = Tagged("ScrollList", "ScrollList", canvas);
		CreateScrollList list = listObj.AddComponent<CreateScrollList>();
		list.coinsBalance = Label("coinsBalance", listObj.transform);
		list.pencilsBalance = Label("pencilsBalance", listObj.transform);
		list.lettersBalance = Label("lettersBalance", listObj.transform);
		// The balance animator sits on the pencils label's object.
		list.worchBalanceAnim = Anim(list.pencilsBalance.gameObject);
		list.menuArrow = Anim(Obj("menuArrow", listObj.transform));
		// The five content panels sit under one ScrollRect. Only the quick panel carries labels;
		// the other lists start empty.
		list.scrollView = Obj("ScrollView", listObj.transform).AddComponent<ScrollRect>();
		list.contentPanelPack = Obj("PackList", list.scrollView.transform, 1000, 1500);
		list.contentPanelLevel = Obj("LevelList", list.scrollView.transform, 1000, 1500);
		list.contentPanelQuick = Panel("QuickPanel", list.scrollView.transform, true, "txt_quick_size", "txt_quick_words", "txt_quick_difficulty", "txt_quick_type", "txt_quick_random", "txt_quick_play");
		list.contentPanelAchievement = Obj("AchievementList", list.scrollView.transform, 1000, 1500);
		list.contentPanelShop = Obj("ShopList", list.scrollView.transform, 1000, 1500);
		// The ads button carries a fixed label and an Animator of its own.
		list.adsButton = Obj("AdsButton", listObj.transform);
		Label("freeCoins", list.adsButton.transform, "Free coins video");
		list.adsAnimation = Anim(list.adsButton);
		// The exit, sign-in and no-pencils pop-ups and the grey mask are all created active.
		list.exitPanel = Panel("ExitPopUp", canvas, true, "txt_exit_question");
		list.greyMask = Obj("GreyMask", canvas);
		list.greyMaskSmall = Panel("SignInMask", canvas, true, "txt_sign_in_to_see");
		list.noWorchysPopUp = Panel("NotEnoughPencilsPopUp", canvas, true, "txt_not_enough_pencils");
		list.achievementUnlockedPanel = AchievementPopUp(canvas);

		// The prefabs go to the list as GameObjects. The pack and arcade buttons are both
		// PackButton prefabs.
		list.packButton = PackButtonPrefab("PackButton", prefabs).gameObject;
		list.packArcadeButton = PackButtonPrefab("ArcadeButton", prefabs).gameObject;
		list.levelButton = LevelButtonPrefab("LevelButton", prefabs).gameObject;
		// The back button reuses the level button prefab, with its label renamed and set to "<".
		LevelButton back = LevelButtonPrefab("BackButton", prefabs);
		back.levelLabel.name = "backLabel";
		back.levelLabel.text = "<";
		list.backButton = back.gameObject;
		// The achievement entry prefab is built here with its button, two labels and two icons.
		GameObject achButton = Obj("AchievementButton", prefabs, 200, 100);
		AchievementButton ach = achButton.AddComponent<AchievementButton>();
		ach.button = achButton.AddComponent<Button>();
		ach.achievementLabel = Label("achievementLabel", achButton.transform);
		ach.progressLabel = Label("progressLabel", achButton.transform);
		ach.achievementIcon = Img("achievementIcon", achButton.transform);
		ach.completedIcon = Img("completedIcon", achButton.transform);
		list.achievementButton = achButton;
		list.shopButton = ShopButtonPrefab(prefabs).gameObject;

		// Ten main-menu tutorial overlays, each stored in the TutorialController field of the same
		// name.
		list.tutorial = Tutorial(canvas, "tutorialMainMenu0=txt_tutorial_mainmenu_0", "tutorialMainMenu1=txt_tutorial_mainmenu_1", "tutorialMainMenu2=txt_tutorial_mainmenu_2",
			"tutorialMainMenu3=txt_tutorial_mainmenu_3", "tutorialMainMenu4=txt_tutorial_mainmenu_4", "tutorialMainMenu5=txt_tutorial_mainmenu_5",
			"tutorialMainMenuQuick1=txt_tutorial_quick_1", "tutorialMainMenuQuick2=txt_tutorial_quick_2", "tutorialAds=txt_tutorial_ads", "tutorialMainMenuArcade=txt_tutorial_arcade");

		// Holds the settings and language panels under one tagged object.
		GameObject settingsObj = Tagged("SettingsManager", "SettingsManager", canvas);
		SettingsManager settings = settingsObj.AddComponent<SettingsManager>();
		GameObject settingsPanel = Panel("SettingsPanel", settingsObj.transform, true, "txt_settings_sound", "txt_settings_notifications", "txt_settings_language", "txt_settings_support", "txt_settings_rate");
		// With its Animator disabled and isHidden set, Player.ShowObject skips this panel and
		// everything under it.
		settings.contentPanel = Anim(settingsPanel);
		settings.contentPanel.enabled = false;
		settings.contentPanel.SetBool("isHidden", true);
		// The language panel is hidden from show the same way.
		settings.contentPanelLanguage = Anim(Obj("LanguagePanel", settingsObj.transform, 400, 200));
		settings.contentPanelLanguage.enabled = false;
		settings.contentPanelLanguage.SetBool("isHidden", true);
		// The flag image sits inside the settings panel, so it is hidden along with it.
		settings.langButton = Img("LanguageFlag", settingsPanel.transform).gameObject;
		settings.contentLanguageButtons = Obj("LanguageButtons", settings.contentPanelLanguage.transform);
		settings.audioButton = Obj("AudioButton", settingsPanel.transform);
		Label("soundOff", settings.audioButton.transform, "sound off");
		settings.notificationsButton = Obj("NotificationsButton", settingsPanel.transform);
		Label("notificationsOff", settings.notificationsButton.transform, "notifications off");
		// The language button prefab is an Image with LanguageButton; Describe adds its sprite's
		// name.
		GameObject langPrefab = Img("LanguageButton", prefabs).gameObject;
		langPrefab.AddComponent<LanguageButton>();
		settings.langButtonPrefab = langPrefab;

		// The settings display holds six flag objects, a sound Toggle, two marks, the FAQ pop-up
		// and the translated language title, all under the settings panel.
		DisplaySetting display = Obj("DisplaySetting", settingsPanel.transform).AddComponent<DisplaySetting>();
		display.MenuFlag = Obj("MenuFlag", display.transform);
		display.FlagActiveES = Obj("FlagES", display.transform);
		display.FlagActiveEN = Obj("FlagEN", display.transform);
		display.FlagActiveFR = Obj("FlagFR", display.transform);
		display.FlagActiveDE = Obj("FlagDE", display.transform);
		display.FlagActiveIT = Obj("FlagIT", display.transform);
		display.FlagActivePT = Obj("FlagPT", display.transform);
		display.CheckSound = Obj("CheckSound", display.transform).AddComponent<Toggle>();
		display.MarkAudio = Obj("MarkAudio", display.transform);
		display.MarkNotification = Obj("MarkNotification", display.transform);
		display.FaqPopUp = Panel("FaqPopUp", display.transform, true, "txt_faq_title");
		display.TxtIdioma = Translated("txt_settings_language", display.transform).gameObject;
	}

	/// <summary>
	/// The object is named PowerUp plus its type. The board builds types 0, 1 and 2, matching the
	/// three prices and actions that EstadoJuego loads.
	/// </summary>
	private static PowerUp PowerUpObj(int type, Transform parent)
	{
		GameObject go = Obj("PowerUp" + type, parent);
		PowerUp power = go.AddComponent<PowerUp>();
		power.type = type;
		power.button = go.AddComponent<Button>();
		power.powerUpLabel = Label("txt_powerup", go.transform);
		power.powerUpPriceLabel = Label("price", go.transform);
		power.powerUpIcon = Img("icon", go.transform);
		power.smallDiamondIcon = Img("coin", go.transform);
		return power;
	}

	/// <summary>
	/// Fills the completion pop-up's fields; used for both the story and the arcade completed
	/// panels.
	/// </summary>
	private static LevelCompletedFailedPopUp EndPopUp(GameObject panel)
	{
		LevelCompletedFailedPopUp popUp = panel.AddComponent<LevelCompletedFailedPopUp>();
		popUp.inkField = Label("ink", panel.transform);
		popUp.pencilsField = Label("pencils", panel.transform);
		popUp.timeField = Label("time", panel.transform);
		popUp.bestTimeLabel = Translated("txt_best_time", panel.transform).gameObject;
		popUp.nextButton = Label("next", panel.transform, "next").gameObject;
		return popUp;
	}

	private static void BuildBoard()
	{
		// The same prefab holder, canvas and UIManager as the main menu.
		Transform prefabs = PrefabHolder();
		Transform canvas = Obj("Canvas", null, 1080, 1920).transform;
		Tagged("UIManager", "UIManager", canvas).AddComponent<UIManager>();

		GameObject boardPanel = Obj("BoardPanel", canvas, 1080, 1920);
		// The Text goes on before Timer, on the same tagged object.
		Tagged("Timer", "Timer", boardPanel.transform).AddComponent<Text>().gameObject.AddComponent<Timer>();
		// Tagged WordsToFindBoard and sized 1000 by 400; its words come from the Word prefab.
		GameObject wordsObj = Tagged("WordsToFind", "WordsToFindBoard", boardPanel.transform);
		((RectTransform)wordsObj.transform).sizeDelta = new Vector2(1000, 400);
		DisplayWords words = wordsObj.AddComponent<DisplayWords>();
		// Each Word carries its Text and WordFind on one object, where Player.Show reads the word
		// and whether it was found.
		GameObject wordPrefab = Obj("Word", prefabs);
		wordPrefab.AddComponent<Text>();
		wordPrefab.AddComponent<WordFind>();
		words.normalModePrefab = wordPrefab;
		Tagged("SelectedWord", "SelectedWord", boardPanel.transform).AddComponent<Text>().gameObject.AddComponent<SelectedWord>();
		PowerUpObj(0, boardPanel.transform);
		PowerUpObj(1, boardPanel.transform);
		PowerUpObj(2, boardPanel.transform);

		// EstadoJuego.refreshBalances finds DisplayBoard through this tag.
		GameObject boardObj = Tagged("Board", "Board", canvas);
		((RectTransform)boardObj.transform).sizeDelta = new Vector2(1000, 1000);
		DisplayBoard board = boardObj.AddComponent<DisplayBoard>();
		board.boardPanel = boardPanel;
		board.coinsBalance = Label("coinsBalance", canvas);
		board.levelLetterIcon = Img("levelLetterIcon", canvas);
		// As on the pack button, the level's letter icon gets a Scrollbar.
		board.levelLetterIcon.gameObject.AddComponent<Scrollbar>();
		board.levelLetterFilledIcon = Img("levelLetterFilledIcon", canvas);
		board.levelTypeIcon = Img("levelTypeIcon", canvas);
		board.levelNumberLabel = Label("levelNumber", canvas);
		board.arcadeAddTime = Label("arcadeAddTime", canvas);
		// Both labels get an Animator; the encourage text starts inactive.
		Anim(board.arcadeAddTime.gameObject);
		board.encourageText = Label("encourageText", canvas);
		Anim(board.encourageText.gameObject);
		board.encourageText.gameObject.SetActive(false);

		// The letter prefab is 80 by 80, with its text on a child named value and its Animator on
		// the letter itself.
		GameObject letter = Obj("Letter", prefabs, 80, 80);
		BoardLetter boardLetter = letter.AddComponent<BoardLetter>();
		boardLetter.letter = Label("value", letter.transform).gameObject;
		boardLetter.LetterAnim = Anim(letter);
		board.itemPrefab = letter;
		GameObject selector = Img("Selector", prefabs).gameObject;
		selector.AddComponent<ControlSelector>();
		board.select = selector;

		board.greyMask = Obj("GreyMask", canvas);
		board.startLevelPopUp = Panel("StartLevelPopUp", canvas, true, "txt_start_level");
		// The pause pop-up is tagged and built by hand rather than with Panel, so it keeps the
		// default 100 by 100 size. Its sound-off image goes to soundCheck.
		GameObject pause = Tagged("PausePopUp", "PausePopUp", canvas);
		Translated("txt_pause_title", pause.transform);
		pause.AddComponent<PausePopUp>().soundCheck = Img("soundOff", pause.transform);
		board.pauseMenuPanel = pause;
		// The only pop-up created inactive. Its ShopPopUp gets a shop button prefab, a ScrollRect
		// on the panel and an empty list object.
		board.shopMenuPanel = Panel("ShopPopUp", canvas, false, "txt_shop_title");
		ShopPopUp shop = board.shopMenuPanel.AddComponent<ShopPopUp>();
		shop.shopButton = ShopButtonPrefab(prefabs).gameObject;
		shop.scrollView = board.shopMenuPanel.AddComponent<ScrollRect>();
		shop.contentPanelShop = Obj("ShopList", board.shopMenuPanel.transform);
		board.rateUsPanel = Panel("RateUsPopUp", canvas, true, "txt_rate_us_title");
		board.achievementUnlockedPanel = AchievementPopUp(canvas);
		board.letterUnlockedPanel = Panel("LetterPopUp", canvas, true, "txt_letter_unlocked");
		LetterUnlockedPopUp letterPopUp = board.letterUnlockedPanel.AddComponent<LetterUnlockedPopUp>();
		letterPopUp.letterIcon = Img("letter", board.letterUnlockedPanel.transform);
		letterPopUp.rewardLabel = Label("reward", board.letterUnlockedPanel.transform);
		// Both completed panels get the same fields through EndPopUp; the failed panel gets none.
		board.levelCompletedPanel = Panel("LevelCompletedPopUp", canvas, true, "txt_level_completed");
		EndPopUp(board.levelCompletedPanel);
		board.levelCompletedArcadePanel = Panel("ArcadeCompletedPopUp", canvas, true, "txt_arcade_completed");
		EndPopUp(board.levelCompletedArcadePanel);
		board.levelFailedPanel = Panel("LevelFailedPopUp", canvas, true, "txt_level_failed");
		// Built with no keys; the pop-up's title, price and coins come from its three labels.
		// EstadoJuego refreshes it only while it is active.
		board.extraTimeWordsPanel = Panel("ExtraTimeWordsPopUp", canvas, true);
		LevelExtraTimeWordPopUp extra = board.extraTimeWordsPanel.AddComponent<LevelExtraTimeWordPopUp>();
		extra.titleLabel = Label("title", board.extraTimeWordsPanel.transform);
		extra.priceLabel = Label("price", board.extraTimeWordsPanel.transform);
		extra.coinsLabel = Label("coins", board.extraTimeWordsPanel.transform);

		// Nine board tutorial overlays, each stored in the TutorialController field of the same
		// name.
		board.tutorial = Tutorial(canvas, "tutorialGameScene1=txt_tutorial_board_1", "tutorialGameScene2=txt_tutorial_board_2", "tutorialGameScene3=txt_tutorial_board_3",
			"tutorialGameSceneNormal=txt_tutorial_board_normal", "tutorialGameSceneShuffle=txt_tutorial_board_shuffle", "tutorialGameSceneBlitz=txt_tutorial_board_blitz",
			"tutorialGameSceneRush=txt_tutorial_board_rush", "tutorialArcadeBoard=txt_tutorial_board_arcade", "tutorialGameSceneHiddenLetters=txt_tutorial_board_hidden");
	}
}
