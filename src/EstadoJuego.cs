/*
 * Keeps one game-state object alive across scene loads. Awake reads the JSON game data from
 * Resources and the saved profile from the prefs store, and the first Update starts the games
 * server, ads, store and games service. Most setters change the profile in memory and raise a save
 * flag, and Update writes the profile on its next run. Queued requests to the games server run one
 * at a time, each after unlockServerLock releases the lock. After a purchase or an ad reward, the
 * new balances are shown again on whichever main menu list or board is loaded, found by tag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using LitJson;

/// <summary>
/// The game state. One object of the Start scene that lives across scenes; it owns the game data, the
/// player's profile and settings, and the services (games server, ads, games service, store), and
/// every script asks it. Level ids: a story level is pack * 1000 + index, -1 is quick play and -10
/// arcade.
/// </summary>
public class EstadoJuego : MonoBehaviour
{
	/// <summary>
	/// The one live instance, set by the first Awake; any later copy destroys itself and leaves
	/// this one.
	/// </summary>
	public static EstadoJuego estadojuego;

	/// <summary>
	/// The quick and arcade ids are answered by getLevelType and the quick fields or settings,
	/// never by the level data.
	/// </summary>
	public const int MODE_QUICKPLAY = -1;
	public const int MODE_ARCADE_LIVES = -10;
	public const string EMPTY = "_";
	public const string LEVEL_TYPE_NORMAL = "normal";
	public const string LEVEL_TYPE_BLITZ = "blitz";
	public const string LEVEL_TYPE_SHUFFLE = "shuffle";
	public const string LEVEL_TYPE_RUSH = "rush";
	/// <summary>
	/// Sent in the support mail's subject.
	/// </summary>
	public const string BUNDLE_VERSION = "1.0";

	/// <summary>
	/// The game's own key for the server-calls file.
	/// </summary>
	private const string SECRET = "sopa-de-letras-llamadas-servidor";

	//Game data
	private Setting setting;
	private List<Pack> packs;
	/// <summary>
	/// Each level's raw JSON by id, filled while the packs are read; if an id repeats, the last one
	/// read is kept.
	/// </summary>
	private Dictionary<int, JsonData> levels;
	private List<DiccionarioPalabra> dictionaries;
	private Dictionary<string, DisplayLanguages> languages;
	private List<ShopPack> shopPacks;
	private List<ArcadeConfiguration> arcadeConfiguration;
	private JsonData gameSettings;
	/// <summary>
	/// Read once in loadGameData, and turned into achievements only on the first LoadAchievements.
	/// </summary>
	private JsonData achievementDefinitions;

	//Player
	private Usuario usuario;
	/// <summary>
	/// One entry per played level, keyed by level id; a level gets its entry on its first
	/// addLevelScore.
	/// </summary>
	private Dictionary<int, Progression> progressions;
	private AchievementController achievements;
	/// <summary>
	/// Holds "local", "server" or "local-server". LoadAchievements moves "server" to "local-server"
	/// after a sign-in that began from "local".
	/// </summary>
	private string achievementStatus = "local";
	private bool achievementsLoaded;
	/// <summary>
	/// Raised by LoadAchievements when the status is not "local"; Update clears it once the main
	/// menu's list exists.
	/// </summary>
	private bool socialConnectPending;
	private bool connectRequested;

	//Current play
	private int actualLevel;
	private bool playedBoard;
	private int arcadeEnterMode;
	/// <summary>
	/// The quick game's board, used whenever actualLevel is MODE_QUICKPLAY. It lives only in
	/// memory, since saveUser does not write it.
	/// </summary>
	private string quickType = LEVEL_TYPE_NORMAL;
	private int quickSizeH = 8;
	private int quickSizeV = 8;
	private int quickWords = 4;
	/// <summary>
	/// The default sets only directions 0 and 1, which longestWordThatFits maps to sizeV and sizeH.
	/// </summary>
	private string quickDirections = "11000000";

	//Services
	private Server server;
	private AdsFyber ads;
	private SocialGameCenter social;
	private bool servicesStarted;
	/// <summary>
	/// Server actions wait here in order; Update runs at most one per frame, and only while the
	/// lock is released.
	/// </summary>
	private Queue<Action> serverQueue = new Queue<Action>();
	/// <summary>
	/// Starts locked: nothing in the queue runs, the sign-up or login included, until
	/// unlockServerLock is first called.
	/// </summary>
	private bool serverLocked = true;

	/// <summary>
	/// Each flag is cleared before its work runs, so a request raised during that work waits for
	/// the next frame.
	/// </summary>
	private bool userSaveReq;
	private bool achievementsSaveReq;
	private bool serverSaveReq;

	void Awake()
	{
		// Each build of the Start scene adds an EstadoJuego. A later one destroys itself, so the
		// first keeps its profile and services.
		if (estadojuego != null) {
			Destroy(gameObject);
			return;
		}
		estadojuego = this;
		DontDestroyOnLoad(gameObject);
		// Game data comes first, because loadUser reads the starting balances and the default
		// language from what loadGameData set.
		loadGameData();
		loadUser();
	}

	/// <summary>
	/// The services start on the first frame, once every Start of the scene has run, so StartScript
	/// hears the ready calls.
	/// </summary>
	void Update()
	{
		if (!servicesStarted) {
			servicesStarted = true;
			startServices();
		}
		// ads exists from here on, since startServices ran just above on the first frame.
		ads.Update();
		if (userSaveReq) {
			userSaveReq = false;
			saveUser();
		}
		if (achievementsSaveReq) {
			achievementsSaveReq = false;
			// Only flushes the prefs store; it writes no values of its own.
			PreviewLabs.PlayerPrefs.Flush();
		}
		if (serverSaveReq) {
			serverSaveReq = false;
			// Saving the server calls is queued rather than run, so it waits its turn behind any
			// server action in progress.
			addActionToServerQueue(delegate {
				server.SaveServerCalls();
			});
		}
		// Waits for the main menu, since the result is shown by its list. A null list of unlocked
		// achievements is passed on as an empty one.
		if (socialConnectPending && getScrollList() != null) {
			socialConnectPending = false;
			List<AchievementLocal> unlocked = achievements.googleProcessAchievementAccordingToServerStatus();
			getScrollList().clickOnSocialConnect(unlocked ?? new List<AchievementLocal>());
		}
		// One server action at a time: the next starts once the last one unlocks.
		if (!serverLocked && serverQueue.Count > 0) {
			// The lock is taken before the action runs, so even an action that unlocks at once
			// leaves the next one for a later frame.
			serverLocked = true;
			serverQueue.Dequeue()();
		}
	}

	private void startServices()
	{
		server = new Server();
		server.init();
		// An empty id means there is no account yet, so the game signs up; otherwise it logs in
		// with the saved id and password. The missed-calls check is queued after, so it runs only
		// once that call has released the lock.
		if (usuario.get_user_id() == string.Empty) {
			addActionToServerQueue(delegate {
				server.serverUserSignUp();
			});
		} else {
			addActionToServerQueue(delegate {
				server.serverUserLogin(usuario.get_user_id(), usuario.get_user_password());
			});
		}
		addActionToServerQueue(delegate {
			server.checkForMissedCalls();
		});
		ads = new AdsFyber();
		ads.init();
		// The ready call goes out right after ads init, while the shop's ready call waits for the
		// store's callback.
		StartScript.startScript.setEstadoJuegoReady();
		Store.Init(delegate {
			StartScript.startScript.setShopReady();
		});
		social = new SocialGameCenter();
		social.LoginGameCenter();
	}

	#region Game data

	private static JsonData readData(string name)
	{
		// Loads Resources/Data/name as a TextAsset and parses its text with LitJson.
		return JsonMapper.ToObject(Resources.Load<TextAsset>("Data/" + name).text);
	}

	private void loadGameData()
	{
		gameSettings = readData("settings");
		setting = new Setting();
		setting.setPlatform((string)gameSettings["platform"]);
		List<string> langs = new List<string>();
		foreach (JsonData l in gameSettings["languages"]) {
			langs.Add((string)l);
		}
		setting.setLanguagesList(langs);
		setting.set_max_score_board((int)gameSettings["maxScorePerBoard"]);
		// Power-ups 0 to 2: both arrays need at least three entries.
		for (int i = 0; i < 3; i++) {
			setting.setPowerUpPrice(i, (int)gameSettings["powerUpPrices"][i]);
			setting.setPowerUpAction(i, (int)gameSettings["powerUpActions"][i]);
		}
		setting.setExtraTimeAmount((int)gameSettings["extraTimeAmount"]);
		setting.setExtraTimePrice((int)gameSettings["extraTimePrice"]);
		setting.setExtraWordPrice((int)gameSettings["extraWordPrice"]);
		setting.setArcadePrice((int)gameSettings["arcadePrice"]);
		setting.setArcadeTime((int)gameSettings["arcadeTime"]);
		setting.setArcadeGapTime((int)gameSettings["arcadeNextTime"]);
		setting.setMaxVideoAdsDay((int)gameSettings["maxVideoAdsDay"]);

		packs = new List<Pack>();
		levels = new Dictionary<int, JsonData>();
		foreach (JsonData p in readData("packs")) {
			Pack pack = new Pack();
			pack.setPack_id((int)p["id"]);
			pack.setPosition((int)p["position"]);
			pack.setUnlocked((int)p["unlocked"]);
			pack.setPrice((int)p["price"]);
			pack.setCoinRewards((int)p["coinRewards"]);
			pack.setLetterID((string)p["letter"]);
			pack.setPencilLeverage((int)p["pencilLeverage"]);
			pack.setPencilTime((int)p["pencilTime"]);
			pack.setRewards((string)p["rewardTimes"], (string)p["rewardInks"]);
			pack.setDictionaries((string)p["dictionaries"]);
			foreach (JsonData l in p["levels"]) {
				pack.addLevel((int)l["id"]);
				// A level belongs to its pack through addLevel, and its own JSON is kept here for
				// the level getters.
				levels[(int)l["id"]] = l;
			}
			packs.Add(pack);
		}

		dictionaries = new List<DiccionarioPalabra>();
		foreach (JsonData d in readData("dictionaries")) {
			dictionaries.Add(new DiccionarioPalabra((string)d["lang"], (int)d["cat"], (string)d["words"], (string)d["alphabet"]));
		}

		// DisplayLanguages reads "key:value" entries joined by ';'.
		languages = new Dictionary<string, DisplayLanguages>();
		JsonData texts = readData("languages");
		foreach (string lang in texts.Keys) {
			List<string> entries = new List<string>();
			foreach (string key in texts[lang].Keys) {
				// For example, key txt_pause_title with value Pause becomes
				// "txt_pause_title:Pause".
				entries.Add(key + ":" + (string)texts[lang][key]);
			}
			languages[lang] = new DisplayLanguages(string.Join(";", entries.ToArray()));
		}

		shopPacks = new List<ShopPack>();
		foreach (JsonData s in readData("shop")) {
			ShopPack shopPack = new ShopPack();
			shopPack.setGoogleSku((string)s["googleSku"]);
			shopPack.setType((string)s["type"]);
			shopPack.setPrice((string)s["price"]);
			shopPack.setTitle((string)s["title"]);
			shopPack.setCoins((int)s["coins"]);
			shopPacks.Add(shopPack);
		}

		arcadeConfiguration = new List<ArcadeConfiguration>();
		foreach (JsonData a in readData("arcade")) {
			ArcadeConfiguration config = new ArcadeConfiguration();
			config.setNumOfRound((int)a["round"]);
			config.setDirections((string)a["directions"]);
			config.setNumOfWordsPerRound((int)a["words"]);
			// One minSize and one maxSize serve both axes.
			config.setMinSizeX((int)a["minSize"]);
			config.setMaxSizeX((int)a["maxSize"]);
			config.setMinSizeY((int)a["minSize"]);
			config.setMaxSizeY((int)a["maxSize"]);
			config.setRatioHiddenLetters((int)a["hiddenRatio"]);
			config.setLevelOfCrossingWords((int)a["crossing"]);
			config.setTimePerRound((int)a["time"]);
			config.setPencils((int)a["pencils"]);
			arcadeConfiguration.Add(config);
		}

		achievementDefinitions = readData("achievements");
	}

	private Pack getPack(int pack)
	{
		// A linear search by id. It returns null when no pack has the id, and each caller in this
		// class turns that into 0, empty or false.
		foreach (Pack p in packs) {
			if (p.getPack_id() == pack) {
				return p;
			}
		}
		return null;
	}

	private JsonData getLevel(int level)
	{
		JsonData data;
		return levels.TryGetValue(level, out data) ? data : null;
	}

	private int getLevelValue(int level, string key)
	{
		JsonData data = getLevel(level);
		// Any id without level data reads 0 for every key.
		return data == null ? 0 : (int)data[key];
	}

	public Pack[] getPacks()
	{
		return packs.ToArray();
	}

	public List<int> getLevelsOfPack(int pack)
	{
		Pack p = getPack(pack);
		// A new list, so sorting it in getNextLevel leaves the pack's own order alone.
		return p == null ? new List<int>() : new List<int>(p.getLevels());
	}

	public int getLevelPosition(int level)
	{
		return getLevelValue(level, "position");
	}

	public int getPackPrice(int pack)
	{
		Pack p = getPack(pack);
		return p == null ? 0 : p.getPrice();
	}

	public string getPackLetterID(int pack)
	{
		Pack p = getPack(pack);
		return p == null ? string.Empty : p.getLetterID();
	}

	public int getCoinRewards(int pack)
	{
		Pack p = getPack(pack);
		return p == null ? 0 : p.getCoinRewards();
	}

	public int getPackPencilsLeverage(int pack)
	{
		Pack p = getPack(pack);
		return p == null ? 0 : p.getPencilLeverage();
	}

	public int getPackPencilsTime(int pack)
	{
		Pack p = getPack(pack);
		return p == null ? 0 : p.getPencilTime();
	}

	public int isPackUnlocked(int pack)
	{
		Pack p = getPack(pack);
		if (p == null) {
			return 0;
		}
		// Returns an int rather than a bool, so getNumberOfPacksUnlocked can sum it. A pack is
		// open when its data says unlocked is 1 or when its id, kept as text, is among the
		// player's unlocked packs.
		return (p.getUnlocked() == 1 || usuario.get_PacksUnlocked().Contains(pack.ToString())) ? 1 : 0;
	}

	public int getNumberOfPacksUnlocked()
	{
		int count = 0;
		foreach (Pack p in packs) {
			count += isPackUnlocked(p.getPack_id());
		}
		return count;
	}

	public string getLevelType(int level)
	{
		// Quick play answers with the chosen type and the arcade with a fixed type; an unknown
		// level gives an empty string.
		if (level == MODE_QUICKPLAY) {
			return quickType;
		}
		if (level == MODE_ARCADE_LIVES) {
			return "arcade";
		}
		JsonData data = getLevel(level);
		return data == null ? string.Empty : (string)data["type"];
	}

	public string getLevelDirections(int level)
	{
		if (level == MODE_QUICKPLAY) {
			return quickDirections;
		}
		JsonData data = getLevel(level);
		// A level without data falls back to the two straight directions.
		return data == null ? "11000000" : (string)data["directions"];
	}

	public int getLevelSizeHorizontal(int level)
	{
		// Quick play reads the chosen size; other ids read the level data, which is 0 when
		// unknown.
		return level == MODE_QUICKPLAY ? quickSizeH : getLevelValue(level, "sizeH");
	}

	public int getLevelSizeVertical(int level)
	{
		return level == MODE_QUICKPLAY ? quickSizeV : getLevelValue(level, "sizeV");
	}

	public int getLevelAmountWords(int level)
	{
		return level == MODE_QUICKPLAY ? quickWords : getLevelValue(level, "words");
	}

	public int getLevelOfCrossingWords(int level)
	{
		return getLevelValue(level, "crossing");
	}

	public bool getHiddenLetters(int level)
	{
		JsonData data = getLevel(level);
		// False for any id without level data.
		return data != null && (bool)data["hidden"];
	}

	public int getRatioOfHiddenLetters(int level)
	{
		return getLevelValue(level, "hiddenRatio");
	}

	public int getTimeForBlitz(int level)
	{
		// Quick play reads its time from the settings file; other ids read the level data.
		return level == MODE_QUICKPLAY ? (int)gameSettings["quickBlitzTime"] : getLevelValue(level, "blitzTime");
	}

	public int getTimeForWordRush(int level)
	{
		return level == MODE_QUICKPLAY ? (int)gameSettings["quickRushTime"] : getLevelValue(level, "rushTime");
	}

	public int getMaxAmountPencilsOfLevel(int level)
	{
		return getLevelValue(level, "maxPencils");
	}

	public int getMaxScorePerBoard()
	{
		return setting.get_max_score_board();
	}

	public int getPowerUpPrice(int type)
	{
		return setting.getPowerUpPrice(type);
	}

	public int getPowerUpAction(int type)
	{
		return setting.getPowerUpAction(type);
	}

	public int getExtraTimeAmount()
	{
		return setting.getExtraTimeAmount();
	}

	public int getExtraTimePrice()
	{
		return setting.getExtraTimePrice();
	}

	public int getExtraWordPrice()
	{
		return setting.getExtraWordPrice();
	}

	public List<ArcadeConfiguration> getArcadeConfiguration()
	{
		// A copy, so callers can change their list without touching this one.
		return new List<ArcadeConfiguration>(arcadeConfiguration);
	}

	public int getArcadePrice()
	{
		return setting.getArcadePrice();
	}

	public int getArcadeTime()
	{
		return setting.getArcadeTime();
	}

	public int getArcadeConfigNextTime()
	{
		return setting.getArcadeGapTime();
	}

	public List<ShopPack> getShopPackList()
	{
		// Returns the list itself, not a copy.
		return shopPacks;
	}

	public List<string> getLanguagesList()
	{
		return setting.getListOfLanguages();
	}

	public string getCurrentPlatform()
	{
		return setting.getPlatform();
	}

	public int getPackIdForTutorial()
	{
		return (int)gameSettings["tutorialPack"];
	}

	public int getLevelIdForTutorial()
	{
		return (int)gameSettings["tutorialLevel"];
	}

	#endregion

	#region Words and texts

	/// <summary>
	/// The longest word that a board of this size holds in one of the given directions: '1' at index
	/// 0 or 4 runs along the rows' index, 1 or 5 along the columns', the others diagonally.
	/// </summary>
	private static int longestWordThatFits(int sizeH, int sizeV, string directions)
	{
		int longest = 0;
		for (int dir = 0; dir < directions.Length; dir++) {
			if (directions[dir] != '1') {
				continue;
			}
			// For example, sizeH 10 and sizeV 6 with "11000000" give 6 for index 0 and 10 for
			// index 1, so 10. With no '1' at all the result is 0, so no word fits.
			int length = (dir % 4 == 0) ? sizeV : (dir % 4 == 1) ? sizeH : Math.Min(sizeH, sizeV);
			longest = Math.Max(longest, length);
		}
		return longest;
	}

	/// <summary>
	/// Picks up to count distinct words at random from the language's dictionaries of those
	/// categories (all when null) that fit in longest letters, leaving out the excluded ones.
	/// </summary>
	private string[] pickWords(int[] categories, int count, int longest, string[] excluded)
	{
		List<string> candidates = new List<string>();
		foreach (DiccionarioPalabra d in dictionaries) {
			// Takes only dictionaries in the current language, and only those of the listed
			// categories when categories are given.
			if (d.getLanguage() != getActualLanguage() || (categories != null && Array.IndexOf(categories, d.getCatID()) < 0)) {
				continue;
			}
			for (int i = 0; i < d.getSize(); i++) {
				string word = d.getWord(i).Trim();
				// Words are trimmed; one-letter words, repeats and excluded words are left out.
				if (word.Length > 1 && word.Length <= longest && !candidates.Contains(word) && Array.IndexOf(excluded, word) < 0) {
					candidates.Add(word);
				}
			}
		}
		List<string> words = new List<string>();
		// Drawn without replacement, so no word comes twice. With fewer candidates than count the
		// array is shorter: 3 candidates for count 4 give 3 words.
		while (words.Count < count && candidates.Count > 0) {
			int index = UnityEngine.Random.Range(0, candidates.Count);
			words.Add(candidates[index]);
			candidates.RemoveAt(index);
		}
		return words.ToArray();
	}

	public string[] generateWordsForLevel(int level)
	{
		int longest = longestWordThatFits(getLevelSizeHorizontal(level), getLevelSizeVertical(level), getLevelDirections(level));
		// Level 3002 reads pack 3 and its dictionary categories; quick play takes every category
		// of the language.
		Pack p = getPack(level / 1000);
		int[] categories = (level == MODE_QUICKPLAY || p == null) ? null : p.getDictionaries();
		return pickWords(categories, getLevelAmountWords(level), longest, new string[0]);
	}

	/// <summary>
	/// The arcade's directions are not passed, so its words fit the board in any direction.
	/// </summary>
	public string[] generateWordsForArcade(int count, int sizeX, int sizeY, string[] alreadyFound)
	{
		// For example, a 7 by 5 board allows words of at most 5 letters.
		return pickWords(null, count, Math.Min(sizeX, sizeY), alreadyFound);
	}

	public string getAlphabetForBoard()
	{
		// The first dictionary in the current language supplies the alphabet; with none, the 26
		// Latin capitals are used.
		foreach (DiccionarioPalabra d in dictionaries) {
			if (d.getLanguage() == getActualLanguage()) {
				return d.getAlphabet();
			}
		}
		return "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
	}

	public string getDisplayVariableLanguage(string key)
	{
		DisplayLanguages texts;
		if (!languages.TryGetValue(getActualLanguage(), out texts)) {
			// A language without texts gives the same fixed placeholder for every key.
			return "No valor";
		}
		return texts.getValorVarLanguage(key);
	}

	public string getActualLanguage()
	{
		// Read from the settings on each call, so a change applies to the next words and texts
		// drawn.
		return setting.get_language();
	}

	public void setLanguage(string lang)
	{
		setting.set_language(lang);
		// Like the other setters, it only raises the save flag; the prefs are written on the next
		// Update.
		setUserSaveReq();
	}

	#endregion

	#region Player

	public int getActualLevelUser()
	{
		return actualLevel;
	}

	public void setActualLevelUser(int level)
	{
		actualLevel = level;
		setUserSaveReq();
	}

	/// <summary>
	/// The next level of the same pack by position; -1 after the pack's last level and outside
	/// story levels.
	/// </summary>
	public int getNextLevel()
	{
		List<int> ofPack = getLevelsOfPack(actualLevel / 1000);
		// Quick and arcade ids, and levels missing from the pack worked out from the id, give -1.
		if (actualLevel < 0 || !ofPack.Contains(actualLevel)) {
			return -1;
		}
		// Ordered by position, not by id: with 2001 at position 1, 2003 at 2 and 2002 at 3, the
		// level after 2003 is 2002.
		ofPack.Sort(delegate(int x, int y) {
			return getLevelPosition(x).CompareTo(getLevelPosition(y));
		});
		int index = ofPack.IndexOf(actualLevel);
		return index + 1 < ofPack.Count ? ofPack[index + 1] : -1;
	}

	/// <summary>
	/// The quick game's board; the next board played is the quick game.
	/// </summary>
	public void setQuickMode(string type, int sizeH, int sizeV, int words, string directions)
	{
		setActualLevelUser(MODE_QUICKPLAY);
		quickType = type;
		quickSizeH = sizeH;
		quickSizeV = sizeV;
		quickWords = words;
		quickDirections = directions;
	}

	public int getCoinsBalance()
	{
		return usuario.get_coins_balance();
	}

	public int getPencilsBalance()
	{
		return usuario.get_pencils_balance();
	}

	public int getLettersBalance()
	{
		return usuario.get_Letters().Count;
	}

	public int getNumberOfSession()
	{
		return usuario.getNumberOfSession();
	}

	public bool getPlayedBoard()
	{
		return playedBoard;
	}

	public void setPlayedBoard(bool played)
	{
		playedBoard = played;
		setUserSaveReq();
	}

	private Progression getProgression(int level)
	{
		Progression p;
		return progressions.TryGetValue(level, out p) ? p : null;
	}

	public int getLevelBestTime(int level)
	{
		Progression p = getProgression(level);
		// 0 means no time yet, the same meaning addLevelScore gives it.
		return p == null ? 0 : p.getBestTime();
	}

	public int getGivenPencils(int level)
	{
		Progression p = getProgression(level);
		return p == null ? 0 : p.getGivenPencils();
	}

	public int getInkPerPack(int pack)
	{
		// Sums the ink of each level of the pack that has a progression.
		int ink = 0;
		foreach (int level in getLevelsOfPack(pack)) {
			Progression p = getProgression(level);
			ink += p == null ? 0 : p.getInk();
		}
		return ink;
	}

	public int getMaxInkPerPack(int pack)
	{
		Pack p = getPack(pack);
		return p == null ? 0 : p.getMaxNumberOfInkPerPack();
	}

	/// <summary>
	/// The ink that this time earns on the level, less what the level already gave.
	/// </summary>
	public int calculateInkPerLevel(int level, int time)
	{
		Pack pack = getPack(level / 1000);
		if (level < 0 || pack == null) {
			return 0;
		}
		Progression p = getProgression(level);
		// For example, if the time earns 3 ink and the level already gave 2, the result is 1. Had
		// it already given 3 or more, the result is 0.
		return Math.Max(0, pack.calculateInkPerTime(time) - (p == null ? 0 : p.getInk()));
	}

	/// <summary>
	/// True when this ink fills the letter of the current level's pack: the letter is added and the
	/// pack's coin reward paid.
	/// </summary>
	public bool checkIfLetterUnlocked(int ink)
	{
		Pack pack = getPack(actualLevel / 1000);
		// Quick and arcade ids never unlock a letter, and neither does zero or negative ink.
		if (actualLevel < 0 || pack == null || ink <= 0) {
			return false;
		}
		int before = getInkPerPack(pack.getPack_id());
		// Only crossing the maximum counts: with a maximum of 30, 28 before plus 3 new unlocks it,
		// while 30 before, or 28 plus 1, does not. The pack's ink is read as already stored, so
		// this must run before addLevelScore adds the same ink.
		if (before >= pack.getMaxNumberOfInkPerPack() || before + ink < pack.getMaxNumberOfInkPerPack()) {
			return false;
		}
		usuario.addLetter(pack.getLetterID());
		// The reward coins also go to the server; the letter is saved with the profile.
		usuario.addCoins(pack.getCoinRewards());
		sendBalance(pack.getCoinRewards(), 0);
		setUserSaveReq();
		return true;
	}

	public void addLevelScore(int level, int score, int time, int pencils, int ink)
	{
		Progression p = getProgression(level);
		bool isNew = p == null;
		// A first score creates a zeroed progression in the current language.
		if (isNew) {
			p = new Progression(level, 0, 0, 0, 0, getActualLanguage());
			progressions[level] = p;
		}
		// A best time of 0 means none yet, and lower is better: a best of 90 and a time of 75 give
		// 75.
		if (p.getBestTime() == 0 || time < p.getBestTime()) {
			p.setBestTime(time);
		}
		p.addScore(score);
		p.addGivenPencils(pencils);
		p.addInk(ink);
		// The pencils won go to the player's balance as well as to the level.
		usuario.addPencils(pencils);
		setUserSaveReq();
		// The closure runs later from the queue. A level that was new at this call is submitted;
		// otherwise its score is added under the object id stored by
		// setObjectIDToLevelInProgression.
		addActionToServerQueue(delegate {
			if (isNew) {
				server.serverSubmitLevelScore(level, score, time, ink, p.getLanguage());
			} else {
				server.serverAddLevelScore(p.getObjectID(), score, level, time, ink, p.getLanguage());
			}
		});
		// Sent as a change of 0 coins plus the pencils won.
		sendBalance(0, pencils);
	}

	public void setObjectIDToLevelInProgression(int level, string objectID)
	{
		Progression p = getProgression(level);
		if (p != null) {
			p.setObjectID(objectID);
			setUserSaveReq();
		}
	}

	public string getFBID()
	{
		return usuario.getFBID();
	}

	public void setFBID(string id)
	{
		usuario.setFBID(id);
		setUserSaveReq();
	}

	public void setFBInfoInServer(string name, string email, string id, string gender)
	{
		addActionToServerQueue(delegate {
			server.serverSubmitFBInfo(name, email, id, gender);
		});
	}

	public string getUserID()
	{
		return usuario.get_user_id();
	}

	public string getUserPassword()
	{
		return usuario.get_user_password();
	}

	public void setUserID(string id)
	{
		usuario.set_user_id(id);
	}

	public void setUserPassword(string password)
	{
		usuario.set_user_password(password);
	}

	public void setUserBalanceID(string id)
	{
		usuario.set_serverUserBalanceObjectID(id);
	}

	public string getServerUserBalanceObjectID()
	{
		return usuario.get_serverUserBalanceObjectID();
	}

	public void setLastUpdateTime(DateTime? time)
	{
		usuario.set_lastUpdateServer(time);
	}

	#endregion

	#region Spending

	public bool performPackPurchase(int pack)
	{
		int price = getPackPrice(pack);
		// Packs cost pencils; an unknown id or a short balance changes nothing and returns false.
		if (getPack(pack) == null || usuario.get_pencils_balance() < price) {
			return false;
		}
		usuario.removePencils(price);
		// The id is kept as text, the form that isPackUnlocked looks for.
		usuario.setPacksUnlocked(pack.ToString());
		setUserSaveReq();
		// The spend goes to the server as a negative pencil change.
		sendBalance(0, -price);
		return true;
	}

	public void performPowerUpPurchase(int price)
	{
		// When coins are short, nothing changes and the caller is not told.
		if (usuario.get_coins_balance() < price) {
			return;
		}
		usuario.removeCoins(price);
		setUserSaveReq();
		sendBalance(-price, 0);
	}

	public bool performArcadePurchase()
	{
		// The arcade costs coins at the settings' price; returns false when coins are short.
		int price = setting.getArcadePrice();
		if (usuario.get_coins_balance() < price) {
			return false;
		}
		usuario.removeCoins(price);
		setUserSaveReq();
		sendBalance(-price, 0);
		return true;
	}

	/// <summary>
	/// The store answers whether the pack was paid; only then are its coins, or the end of ads,
	/// given.
	/// </summary>
	public void performShopPackPurchase(string sku)
	{
		// The pack is found by the id that depends on the store; an unknown sku does nothing.
		ShopPack pack = shopPacks.Find(s => s.getPackIdDependingShop() == sku);
		if (pack == null) {
			return;
		}
		// The callback can run after this method returns, and the pack is captured for it.
		Store.Purchase(sku, delegate(string product, bool paid) {
			if (!paid) {
				return;
			}
			// A paid ads pack calls setAvoidAds and adds no coins. Any other pack adds its coins,
			// with the purchase sound when sound is on.
			if (pack.isAds()) {
				usuario.setAvoidAds();
			} else {
				usuario.addCoins(pack.getCoins());
				sendBalance(pack.getCoins(), 0);
				if (getSound_setting()) {
					SoundManager.SM.playPurchaseCoins();
				}
			}
			setUserSaveReq();
			// Passing true also redraws both shop lists.
			refreshBalances(true);
		});
	}

	public void addCoinsBalanceFromAds(int coins)
	{
		usuario.addCoins(coins);
		setUserSaveReq();
		sendBalance(coins, 0);
		// Redraws the balances only; the shop lists are left as they are.
		refreshBalances(false);
	}

	/// <summary>
	/// The main menu's list, when the main menu is the scene loaded.
	/// </summary>
	private static CreateScrollList getScrollList()
	{
		// Null whenever no object tagged ScrollList exists, as on the board.
		GameObject list = GameObject.FindGameObjectWithTag("ScrollList");
		return list == null ? null : (CreateScrollList)list.GetComponent(typeof(CreateScrollList));
	}

	/// <summary>
	/// Shows the new balances on the screen that is loaded, and the shop lists again when asked.
	/// </summary>
	private void refreshBalances(bool shops)
	{
		CreateScrollList scrollList = getScrollList();
		if (scrollList != null) {
			scrollList.updateMainMenuBalances();
			if (shops) {
				scrollList.updateShopList();
			}
		}
		GameObject boardObj = GameObject.FindGameObjectWithTag("Board");
		if (boardObj != null) {
			DisplayBoard board = (DisplayBoard)boardObj.GetComponent(typeof(DisplayBoard));
			board.updateCoinsBalance();
			if (shops) {
				board.updateShopBoard();
			}
			// The extra time and words pop-up is redrawn only while it is open.
			if (board.extraTimeWordsPanel.activeSelf) {
				board.updateExtraTimeWordsPopUp();
			}
		}
	}

	/// <summary>
	/// The games server gets the balance: submitted the first time, then changed by the difference.
	/// </summary>
	private void sendBalance(int coins, int pencils)
	{
		addActionToServerQueue(delegate {
			// The action reads the balances when it runs, not when it is queued, while the deltas
			// passed in are fixed at the call. Unlocked packs are joined with ';'.
			string packsBalance = string.Join(";", usuario.get_PacksUnlocked().ToArray());
			if (usuario.get_serverUserBalanceObjectID() == string.Empty) {
				server.serverSubmitUserBalance(usuario.get_coins_balance(), usuario.get_pencils_balance(), packsBalance);
			} else {
				server.serverUserModifyBalance(usuario.get_serverUserBalanceObjectID(), coins, pencils, packsBalance);
			}
		});
	}

	#endregion

	#region Settings, tutorials and rate-us

	public bool getSound_setting()
	{
		return setting.get_sound();
	}

	public void setSound_setting(bool sound)
	{
		setting.set_sound(sound);
		setUserSaveReq();
	}

	public bool getNotification_setting()
	{
		return setting.get_notification();
	}

	public void setNotification_setting(bool notification)
	{
		setting.set_notification(notification);
		setUserSaveReq();
	}

	/// <summary>
	/// The reminder to come back and play, scheduled when notifications are switched on, the
	/// settings' notificationHours later.
	/// </summary>
	public void enableNotifications()
	{
		// Notification id 1 is the same one that disableNotifications cancels.
		LocalNotifications.Schedule(1, TimeSpan.FromHours((int)gameSettings["notificationHours"]), getDisplayVariableLanguage("txt_notification_title"), getDisplayVariableLanguage("txt_notification_body"));
	}

	public void disableNotifications()
	{
		LocalNotifications.Cancel(1);
	}

	public void sendMail()
	{
		// The subject carries the version and the body the user id, both URL-escaped.
		Application.OpenURL("mailto:support@examplestudio.com?subject=" + WWW.EscapeURL("Support " + BUNDLE_VERSION) + "&body=" + WWW.EscapeURL("User: " + usuario.get_user_id()));
	}

	/// <summary>
	/// Eleven flags, in the order of the USER_TUTORIALS string that loadUser reads and saveUser
	/// writes.
	/// </summary>
	public bool isTutorialMainMenuCompleted() { return usuario.getTutorialMainMenu(); }
	public bool isTutorialMainMenuArcadeCompleted() { return usuario.getTutorialMainMenuArcade(); }
	public bool isTutorialMainMenuAdsCompleted() { return usuario.getTutorialMainMenuAds(); }
	public bool isTutorialMainMenuQuickCompleted() { return usuario.getTutorialMainMenuQuick(); }
	public bool isTutorialGameSceneCompleted() { return usuario.getTutorialGameScene(); }
	public bool isTutorialGameSceneArcadeCompleted() { return usuario.getTutorialGameSceneArcade(); }
	public bool isTutorialGameSceneNormalCompleted() { return usuario.getTutorialGameSceneNormal(); }
	public bool isTutorialGameSceneShuffleCompleted() { return usuario.getTutorialGameSceneShuffle(); }
	public bool isTutorialGameSceneBlitzCompleted() { return usuario.getTutorialGameSceneBlitz(); }
	public bool isTutorialGameSceneRushCompleted() { return usuario.getTutorialGameSceneRush(); }
	public bool isTutorialGameSceneHiddenCompleted() { return usuario.getTutorialGameSceneHidden(); }

	public void setTutorialMainMenuCompleted() { usuario.setTutorialMainMenuCompleted(); setUserSaveReq(); }
	public void setTutorialMainMenuArcadeCompleted() { usuario.setTutorialMainMenuArcadeCompleted(); setUserSaveReq(); }
	public void setTutorialMainMenuAdsCompleted() { usuario.setTutorialMainMenuAdsCompleted(); setUserSaveReq(); }
	public void setTutorialMainMenuQuickCompleted() { usuario.setTutorialMainMenuQuickCompleted(); setUserSaveReq(); }
	public void setTutorialGameSceneCompleted() { usuario.setTutorialGameSceneCompleted(); setUserSaveReq(); }
	public void setTutorialGameSceneArcadeCompleted() { usuario.setTutorialGameSceneArcadeCompleted(); setUserSaveReq(); }
	public void setTutorialGameSceneNormalCompleted() { usuario.setTutorialGameSceneNormalCompleted(); setUserSaveReq(); }
	public void setTutorialGameSceneShuffleCompleted() { usuario.setTutorialGameSceneShuffleCompleted(); setUserSaveReq(); }
	public void setTutorialGameSceneBlitzCompleted() { usuario.setTutorialGameSceneBlitzCompleted(); setUserSaveReq(); }
	public void setTutorialGameSceneRushCompleted() { usuario.setTutorialGameSceneRushCompleted(); setUserSaveReq(); }
	public void setTutorialGameSceneHiddenCompleted() { usuario.setTutorialGameSceneHiddenCompleted(); setUserSaveReq(); }

	public bool getRateUsPopUpCompleted()
	{
		return usuario.getRateUsPopUpCompleted();
	}

	public void setRateUsPopUpCompleted(bool completed)
	{
		usuario.setRateUsPopUpCompleted(completed);
		setUserSaveReq();
	}

	public void setNextTimeForRateUsPopUp(DateTime? time)
	{
		usuario.setNextTimeForRateUsPopUp(time);
		setUserSaveReq();
	}

	#endregion

	#region Arcade and leaderboard

	public int getArcadeEnterMode()
	{
		return arcadeEnterMode;
	}

	public void setArcadeEnterMode(int mode)
	{
		arcadeEnterMode = mode;
	}

	public DateTime? getNextTimeForArcade()
	{
		return usuario.getNextTimeForArcade();
	}

	public void setNextTimeForArcade(DateTime time)
	{
		usuario.setNextTimeForArcade(time);
		setUserSaveReq();
	}

	public DateTime? getLastConnectionTime()
	{
		return usuario.getLastConnectionDate();
	}

	public DateTime? getTimeWhenConnected()
	{
		return usuario.getTimeWhenConnected();
	}

	public bool getIsConnectionTimeUpdated()
	{
		return usuario.getIsConnectionTimeUpdated();
	}

	/// <summary>
	/// Keeps a new best arcade word count and returns it; -1 when it is not a new best.
	/// </summary>
	public int submitMaxScoreArcde(int words)
	{
		// An equal count is not a new best: with 12 kept, 12 gives -1 and 13 gives 13.
		if (words <= usuario.getMaxScoreArcade()) {
			return -1;
		}
		usuario.setMaxScoreArcade(words);
		setUserSaveReq();
		return words;
	}

	public void submitScoreInLeaderboard(int words)
	{
		// social is created in startServices on the first Update, like server and ads.
		social.submitScoreToLeaderboard(words);
	}

	public int getRankAndScoreInLeaderboard()
	{
		return social.getPositionAndScoreInLeaderboard();
	}

	#endregion

	#region Achievements

	/// <summary>
	/// Fills the achievements from their definitions and the saved progress, once; then, when the
	/// games service is signed in, syncs them as soon as the main menu shows.
	/// </summary>
	public void LoadAchievements()
	{
		if (!achievementsLoaded) {
			achievementsLoaded = true;
			foreach (JsonData a in achievementDefinitions) {
				AchievementLocal ach = new AchievementLocal();
				ach.AchievementID = (int)a["id"];
				ach.AchievementGoogleID = (string)a["googleId"];
				ach.Position = (int)a["position"];
				ach.Name = (string)a["name"];
				ach.Description = (string)a["description"];
				ach.Type = (string)a["type"];
				ach.Condition = (string)a["condition"];
				ach.Amount = (int)a["amount"];
				// Saved as unlocked;local;server, so "1;5;3" is unlocked with local progress 5 and
				// server progress 3. An entry with nothing saved reads "0;0;0".
				string[] saved = PreviewLabs.PlayerPrefs.GetString("ACHIEVEMENTS_" + ach.AchievementID, "0;0;0").Split(';');
				ach.Unlocked = saved[0] == "1";
				ach.LocalProgress = int.Parse(saved[1]);
				ach.ServerProgress = int.Parse(saved[2]);
				achievements.addAchievement(ach);
			}
			// Runs after every achievement has been added.
			achievements.populateAuxiliarLists();
		}
		// A player who was playing locally and now signs in has the local progress merged once.
		if (connectRequested && achievementStatus == "server") {
			achievementStatus = "local-server";
		}
		connectRequested = false;
		// Update finishes the sync once the main menu's list exists; a player whose status is
		// "local" gets no sync.
		socialConnectPending = achievementStatus != "local";
	}

	public string getAchievementStatus()
	{
		return achievementStatus;
	}

	public void setAchievementsStatus(string status)
	{
		achievementStatus = status;
	}

	public List<AchievementLocal> checkAchievementsFromLevel(bool complete, string type, int time, int words, int pencils, int ink, int hint, int shuffle, int stop, bool letter)
	{
		return achievements.processAchievementsFromLevel(complete, type, time, words, pencils, ink, hint, shuffle, stop, letter);
	}

	public List<AchievementLocal> checkAchievementsFromMenu(bool box)
	{
		return achievements.processAchievementsFromMainMenu(box);
	}

	public List<AchievementLocal> getListOfAchievementsInOrder()
	{
		return achievements.getOrderedListOfAchievements();
	}

	public AchievementLocal getAchievementByID(string googleID)
	{
		return social.loadAchievement(googleID);
	}

	public void unlockAchievement(string googleID)
	{
		social.unlockAchievement(googleID);
	}

	public void incrementAchievement(string googleID, int steps)
	{
		social.incrementAchievement(googleID, steps);
	}

	/// <summary>
	/// Signs in to the games service; the achievements are then synced and shown.
	/// </summary>
	public void googleConnectToGoogle()
	{
		// Remembers whether the player was local before signing in, which the next
		// LoadAchievements needs.
		connectRequested = achievementStatus == "local";
		social.LoginGameCenter();
	}

	#endregion

	#region Saving and server

	public void setUserSaveReq()
	{
		userSaveReq = true;
	}

	public void setAchievementsSaveReq()
	{
		achievementsSaveReq = true;
	}

	public void setServerSaveReq()
	{
		serverSaveReq = true;
	}

	public void addActionToServerQueue(Action action)
	{
		serverQueue.Enqueue(action);
	}

	public void unlockServerLock()
	{
		// Lets Update start the next queued server action.
		serverLocked = false;
	}

	private static string dateToString(DateTime? date)
	{
		// Dates are stored as ticks; an empty string means no date, and a date read back is marked
		// UTC.
		return date.HasValue ? date.Value.Ticks.ToString() : string.Empty;
	}

	private static DateTime? stringToDate(string s)
	{
		return s == string.Empty ? (DateTime?)null : new DateTime(long.Parse(s), DateTimeKind.Utc);
	}

	private void loadUser()
	{
		usuario = new Usuario();
		progressions = new Dictionary<int, Progression>();
		achievements = new AchievementController();
		usuario.set_user_id(PreviewLabs.PlayerPrefs.GetString("USER_USERID"));
		usuario.set_user_password(PreviewLabs.PlayerPrefs.GetString("USER_PASSWORD"));
		DateTime lastUpdate;
		// This date is stored as DateTime text rather than ticks, so it is parsed back; text that
		// does not parse leaves it unset.
		if (DateTime.TryParse(PreviewLabs.PlayerPrefs.GetString("USER_LASTUPDATESERVER"), out lastUpdate)) {
			usuario.set_lastUpdateServer(lastUpdate);
		}
		usuario.set_serverUserBalanceObjectID(PreviewLabs.PlayerPrefs.GetString("USER_SERVERUSERBALANCEOBJECTID"));
		usuario.setVideoAdsShownToday(PreviewLabs.PlayerPrefs.GetInt("USER_VIDEOSADSSHOWNTODAY"));
		DateTime lastConnection;
		if (DateTime.TryParse(PreviewLabs.PlayerPrefs.GetString("USER_LASTCONNECTIONDATE"), out lastConnection)) {
			usuario.setUpLastConnectionDate(lastConnection);
		}
		// The settings file's coins and pencils are the defaults when nothing is saved.
		usuario.set_coins_balance(PreviewLabs.PlayerPrefs.GetInt("USER_COINS", (int)gameSettings["startCoins"]));
		usuario.set_pencils_balance(PreviewLabs.PlayerPrefs.GetInt("USER_PENCILS", (int)gameSettings["startPencils"]));
		usuario.set_letters(PreviewLabs.PlayerPrefs.GetString("USER_LETTERS"));
		// Only a non-empty saved list is passed on.
		if (PreviewLabs.PlayerPrefs.GetString("USER_PACKSUNLOCKED") != string.Empty) {
			usuario.setPacksUnlocked(PreviewLabs.PlayerPrefs.GetString("USER_PACKSUNLOCKED"));
		}
		usuario.setNumberOfSession(PreviewLabs.PlayerPrefs.GetInt("USER_SESSIONS"));
		usuario.setFBID(PreviewLabs.PlayerPrefs.GetString("USER_FBID"));
		usuario.setMaxScoreArcade(PreviewLabs.PlayerPrefs.GetInt("USER_MAXSCOREARCADE"));
		usuario.setRateUsPopUpCompleted(PreviewLabs.PlayerPrefs.GetInt("USER_RATEUSCOMPLETED") == 1);
		usuario.setNextTimeForRateUsPopUp(stringToDate(PreviewLabs.PlayerPrefs.GetString("USER_NEXTTIMERATEUS")));
		DateTime? nextArcade = stringToDate(PreviewLabs.PlayerPrefs.GetString("USER_NEXTTIMEARCADE"));
		if (nextArcade.HasValue) {
			usuario.setNextTimeForArcade(nextArcade.Value);
		}
		if (PreviewLabs.PlayerPrefs.GetInt("USER_ADS", 1) == 0) {
			usuario.setAvoidAds();
		}
		// One character per flag, eleven in all; a new player has none done.
		string tutorials = PreviewLabs.PlayerPrefs.GetString("USER_TUTORIALS", "00000000000");
		if (tutorials[0] == '1') usuario.setTutorialMainMenuCompleted();
		if (tutorials[1] == '1') usuario.setTutorialMainMenuArcadeCompleted();
		if (tutorials[2] == '1') usuario.setTutorialMainMenuAdsCompleted();
		if (tutorials[3] == '1') usuario.setTutorialMainMenuQuickCompleted();
		if (tutorials[4] == '1') usuario.setTutorialGameSceneCompleted();
		if (tutorials[5] == '1') usuario.setTutorialGameSceneArcadeCompleted();
		if (tutorials[6] == '1') usuario.setTutorialGameSceneNormalCompleted();
		if (tutorials[7] == '1') usuario.setTutorialGameSceneShuffleCompleted();
		if (tutorials[8] == '1') usuario.setTutorialGameSceneBlitzCompleted();
		if (tutorials[9] == '1') usuario.setTutorialGameSceneRushCompleted();
		if (tutorials[10] == '1') usuario.setTutorialGameSceneHiddenCompleted();
		setting.set_language(PreviewLabs.PlayerPrefs.GetString("SETTINGS_LANGUAGE", setting.get_language()));
		setting.set_sound(PreviewLabs.PlayerPrefs.GetInt("SETTINGS_SOUND", 1));
		setting.set_notification(PreviewLabs.PlayerPrefs.GetInt("SETTINGS_NOTIFICATION", 1));
		actualLevel = PreviewLabs.PlayerPrefs.GetInt("USER_ACTUALLEVEL");
		playedBoard = PreviewLabs.PlayerPrefs.GetInt("USER_PLAYEDBOARD") == 1;
		// USER_PROGRESSIONS lists the level ids, and each id's progression has its own key, e.g.
		// PROGRESSION_2001.
		foreach (string level in PreviewLabs.PlayerPrefs.GetString("USER_PROGRESSIONS").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) {
			Progression p = new Progression();
			p.loadFromString(PreviewLabs.PlayerPrefs.GetString("PROGRESSION_" + level));
			progressions[p.getLevelID()] = p;
		}

		// A new start counts a session and the day's connection.
		usuario.increaseNumberOfSession();
		usuario.setLastConnectionDate(DateTime.UtcNow);
		// Saved at once, so this session's count and connection date are written even if nothing
		// else changes.
		saveUser();
	}

	private void saveUser()
	{
		PreviewLabs.PlayerPrefs.SetString("USER_USERID", usuario.get_user_id());
		PreviewLabs.PlayerPrefs.SetString("USER_PASSWORD", usuario.get_user_password());
		PreviewLabs.PlayerPrefs.SetString("USER_SERVERUSERBALANCEOBJECTID", usuario.get_serverUserBalanceObjectID());
		// Written only when set, so an unset time never overwrites an older saved one.
		if (usuario.get_lastUpdateServer().HasValue) {
			PreviewLabs.PlayerPrefs.SetString("USER_LASTUPDATESERVER", usuario.get_lastUpdateServer().ToString());
		}
		PreviewLabs.PlayerPrefs.SetInt("USER_VIDEOSADSSHOWNTODAY", usuario.getVideoAdsShownToday());
		PreviewLabs.PlayerPrefs.SetInt("USER_COINS", usuario.get_coins_balance());
		PreviewLabs.PlayerPrefs.SetInt("USER_PENCILS", usuario.get_pencils_balance());
		PreviewLabs.PlayerPrefs.SetString("USER_LETTERS", string.Join(";", usuario.get_Letters().ToArray()));
		PreviewLabs.PlayerPrefs.SetString("USER_PACKSUNLOCKED", string.Join(";", usuario.get_PacksUnlocked().ToArray()));
		PreviewLabs.PlayerPrefs.SetInt("USER_SESSIONS", usuario.getNumberOfSession());
		PreviewLabs.PlayerPrefs.SetString("USER_FBID", usuario.getFBID());
		PreviewLabs.PlayerPrefs.SetInt("USER_MAXSCOREARCADE", usuario.getMaxScoreArcade());
		PreviewLabs.PlayerPrefs.SetInt("USER_RATEUSCOMPLETED", usuario.getRateUsPopUpCompleted() ? 1 : 0);
		PreviewLabs.PlayerPrefs.SetString("USER_NEXTTIMERATEUS", dateToString(usuario.getNextTimeForRateUsPopUp()));
		DateTime? nextArcade = usuario.getNextTimeForArcade();
		// DateTime.MinValue counts as no arcade time and is saved as an empty string.
		PreviewLabs.PlayerPrefs.SetString("USER_NEXTTIMEARCADE", nextArcade == DateTime.MinValue ? string.Empty : dateToString(nextArcade));
		PreviewLabs.PlayerPrefs.SetInt("USER_ADS", usuario.getAds() ? 1 : 0);
		bool[] tutorials = {
			usuario.getTutorialMainMenu(), usuario.getTutorialMainMenuArcade(), usuario.getTutorialMainMenuAds(), usuario.getTutorialMainMenuQuick(),
			usuario.getTutorialGameScene(), usuario.getTutorialGameSceneArcade(), usuario.getTutorialGameSceneNormal(), usuario.getTutorialGameSceneShuffle(),
			usuario.getTutorialGameSceneBlitz(), usuario.getTutorialGameSceneRush(), usuario.getTutorialGameSceneHidden()
		};
		StringBuilder flags = new StringBuilder();
		foreach (bool done in tutorials) {
			flags.Append(done ? '1' : '0');
		}
		PreviewLabs.PlayerPrefs.SetString("USER_TUTORIALS", flags.ToString());
		PreviewLabs.PlayerPrefs.SetString("SETTINGS_LANGUAGE", setting.get_language());
		PreviewLabs.PlayerPrefs.SetInt("SETTINGS_SOUND", setting.get_sound() ? 1 : 0);
		PreviewLabs.PlayerPrefs.SetInt("SETTINGS_NOTIFICATION", setting.get_notification() ? 1 : 0);
		PreviewLabs.PlayerPrefs.SetInt("USER_ACTUALLEVEL", actualLevel);
		PreviewLabs.PlayerPrefs.SetInt("USER_PLAYEDBOARD", playedBoard ? 1 : 0);
		List<string> levelIds = new List<string>();
		// Each progression is written under its own key, and the id list lets loadUser find them
		// again.
		foreach (Progression p in progressions.Values) {
			levelIds.Add(p.getLevelID().ToString());
			PreviewLabs.PlayerPrefs.SetString("PROGRESSION_" + p.getLevelID(), p.saveToString());
		}
		PreviewLabs.PlayerPrefs.SetString("USER_PROGRESSIONS", string.Join(";", levelIds.ToArray()));
		PreviewLabs.PlayerPrefs.Flush();
	}

	private static byte[] keyBytes(bool useHashing)
	{
		byte[] key = Encoding.UTF8.GetBytes(SECRET);
		// When hashed, the key is the 32-byte SHA-256 of the text, so the cipher is AES-256. When
		// not hashed, the UTF-8 bytes are used as the key directly, and Aes accepts only 16, 24 or
		// 32 bytes.
		return useHashing ? SHA256.Create().ComputeHash(key) : key;
	}

	/// <summary>
	/// AES with the game's key (hashed when asked); the random IV goes before the cipher text, all
	/// in base 64.
	/// </summary>
	public static string EncryptData(string toEncrypt, bool useHashing)
	{
		if (toEncrypt == null) {
			return null;
		}
		using (Aes aes = Aes.Create()) {
			aes.Key = keyBytes(useHashing);
			// A new random IV on each call, so encrypting the same text twice gives different
			// output.
			aes.GenerateIV();
			byte[] plain = Encoding.UTF8.GetBytes(toEncrypt);
			byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
			// Layout: the 16-byte IV, then the cipher text from the default CBC mode with PKCS7
			// padding.
			byte[] all = new byte[aes.IV.Length + cipher.Length];
			aes.IV.CopyTo(all, 0);
			cipher.CopyTo(all, aes.IV.Length);
			return Convert.ToBase64String(all);
		}
	}

	public static string DecryptData(string toDecrypt, bool useHashing)
	{
		if (toDecrypt == null) {
			return null;
		}
		// The first 16 bytes are the IV and the rest the cipher text. useHashing must match the
		// value used when encrypting.
		byte[] all = Convert.FromBase64String(toDecrypt);
		using (Aes aes = Aes.Create()) {
			aes.Key = keyBytes(useHashing);
			byte[] iv = new byte[16];
			Array.Copy(all, iv, 16);
			aes.IV = iv;
			return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(all, 16, all.Length - 16));
		}
	}

	#endregion

	#region Ads

	private bool underDailyVideoLimit()
	{
		// Compares the day's video count with the settings' maximum: with a maximum of 5, the
		// limit is reached after five videos.
		return usuario.getVideoAdsShownToday() < setting.getMaxVideosAdsDay();
	}

	public void requestInterstitial()
	{
		// Interstitials follow the player's ads flag. Rewarded videos for coins follow the daily
		// limit instead, and the video for continuing follows neither.
		if (isAdsEnabled()) {
			ads.requestInterstitial();
		}
	}

	public void presentInterstitial()
	{
		if (isAdsEnabled()) {
			ads.presentInterstitial();
		}
	}

	public void requestRewardedVideoForCoins()
	{
		if (underDailyVideoLimit()) {
			ads.requestRewardedVideoForCoins();
		}
	}

	public void presentRewardedVideoForCoins()
	{
		if (underDailyVideoLimit()) {
			ads.presentRewardedVideoForCoins();
		}
	}

	public void presentRewardedVideoForContinue()
	{
		ads.presentRewardedVideoForContinue();
	}

	public bool isVideoForCoinsReady()
	{
		return ads.isRewardedVideoReady() && underDailyVideoLimit();
	}

	public bool isVideoForContinueReady()
	{
		return ads.isRewardedVideoReady();
	}

	/// <summary>
	/// A video is ready: the main menu shows its ads button while the day's limit is not reached.
	/// </summary>
	public void setVideoForCoinsReady()
	{
		if (getScrollList() != null && underDailyVideoLimit()) {
			getScrollList().enableButtonForAds();
		}
	}

	public void setIncrementOfVideoAdsShown()
	{
		usuario.incrementVideoAdsShownToday(1);
		setUserSaveReq();
		// Reaching the limit hides the ads button on the main menu at once.
		if (getScrollList() != null && !underDailyVideoLimit()) {
			getScrollList().disableButtonForAds();
		}
	}

	/// <summary>
	/// The video for the arcade entry was watched: the arcade starts.
	/// </summary>
	public void continueFromAds()
	{
		// Enter mode 1 is set before the Board loads, with the arcade's id as the current level.
		setArcadeEnterMode(1);
		setActualLevelUser(MODE_ARCADE_LIVES);
		Application.LoadLevel("Board");
	}

	public void continueFailedFromAds()
	{
		// Only logs; nothing in the game state changes.
		Debug.Log("Video for the arcade closed before its end");
	}

	public bool isAdsEnabled()
	{
		return usuario.getAds();
	}

	#endregion
}
