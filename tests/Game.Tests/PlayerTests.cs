/*
 * Runs the game end to end as a player would, in a console host. Each test starts it with
 * Player.Start, drives it with typed commands ("tap", "swipe", "wait", "back", "list") through
 * Player.Execute, and reads the result back in four places: the screen text from Player.Show, the
 * lines EngineHost logged, the EstadoJuego singleton, and files in the data folder. The
 * constructor gives every test a new data folder and a clean environment, and Dispose fails the
 * test if any script exception was reported. Most tests first pass the first-start tutorial and
 * then the first level, built from the chain TutorialIntoFirstLevel, FindAllWords and
 * CloseAchievementPopUps. Environment variables, EngineHost's static lists, Store's paid flag and
 * the game singleton are all shared by the whole process, so the tests must run one after another.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs, run as a player runs them: the player's scenes and typed commands, on a new data folder.
/// </summary>
public class PlayerTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance of the class for each test, so each test gets its own folder
	/// under the temp path. The folder does not exist until the game first asks for
	/// persistentDataPath, which creates it.
	/// </summary>
	private readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	public PlayerTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		// Passing null removes the variable. A switch a test set, such as GAME_OFFLINE=1,
		// therefore cannot carry into the next test.
		foreach (string name in new[] { "GAME_OFFLINE", "GAME_SIGNIN", "GAME_AD_OFFERS", "GAME_AD_VIDEO", "GAME_AD_COINS", "GAME_FB" }) {
			Environment.SetEnvironmentVariable(name, null);
		}
		Store.SetPaidForTest(false);
		// Echo is turned off to keep the console quiet. Clearing the log means Printed only holds
		// this test's lines. Clearing the errors means Dispose only judges exceptions from this
		// test.
		EngineHost.echo = false;
		EngineHost.log.Clear();
		EngineHost.errors.Clear();
	}

	public void Dispose()
	{
		// A script exception never stops a test on its own, because the frame loop catches it and
		// hands it to Report. This check is the only place it turns into a failure. It runs before
		// the folder is deleted.
		Assert.Empty(EngineHost.errors);
		if (Directory.Exists(dataDir)) {
			Directory.Delete(dataDir, true);
		}
	}

	/// <summary>
	/// The static is read on every use, so after a test calls Player.Start again it sees whatever
	/// instance is current then.
	/// </summary>
	private static EstadoJuego Game {
		get { return EstadoJuego.estadojuego; }
	}

	/// <summary>
	/// Commands run in order, and only the last command's output is returned; the earlier outputs
	/// are dropped. With no commands the result is the empty string.
	/// </summary>
	private static string Run(params string[] commands)
	{
		string output = string.Empty;
		foreach (string command in commands) {
			output = Player.Execute(command);
		}
		return output;
	}

	private static string Screen()
	{
		return Player.Show();
	}

	private static string Printed()
	{
		return string.Join("\n", EngineHost.log);
	}

	private static string Grid()
	{
		// Multiline mode makes ^ and $ match at each line. The result keeps only board rows,
		// meaning lines of leading spaces, a row number and a colon, such as "     9: ...". Tests
		// compare two such snapshots to see whether the letters moved.
		return string.Join("\n", Regex.Matches(Screen(), "^ +\\d+: .*$", RegexOptions.Multiline).Select(m => m.Value));
	}

	private static DisplayWords Words()
	{
		// This only works on the Board scene. Elsewhere no object carries the tag,
		// FindGameObjectWithTag gives null, and the GetComponent call throws.
		return (DisplayWords)GameObject.FindGameObjectWithTag("WordsToFindBoard").GetComponent(typeof(DisplayWords));
	}

	/// <summary>Swipes from the word's first letter to its last, as read off the board.</summary>
	private static void FindWord(int index)
	{
		// The swipe is built from the word's stored start and end cells. For example, a word from
		// row 2, column 3 to row 2, column 6 becomes "swipe 2 3 2 6".
		WordFind word = Words().getWordClassArray()[index];
		Run("swipe " + word.getInitialPositionRow() + " " + word.getInitialPositionCol() + " " + word.getFinalPositionRow() + " " + word.getFinalPositionCol());
	}

	private static void FindAllWords()
	{
		// The count is read once, but isFound is checked on each pass, so words that are already
		// found are not swiped again.
		int count = Words().getLengthOfArray();
		for (int i = 0; i < count; i++) {
			if (!Words().isFound(i)) {
				FindWord(i);
			}
		}
	}

	private static void CloseAchievementPopUps()
	{
		// The loop runs while the popup marker stays on screen, so stacked achievement popups are
		// closed one tap at a time. The cap of 20 stops the loop if the marker never goes away.
		for (int i = 0; i < 20 && Screen().Contains("[AchievementPopUp]"); i++) {
			Run("tap UIManager onTapOnCloseAchievement");
		}
	}

	/// <summary>The first start's tutorial: six main-menu steps into the tutorial level, then the board's.</summary>
	private static void TutorialIntoFirstLevel()
	{
		for (int step = 0; step <= 5; step++) {
			Run("tap TutorialController getClikFromCloseTutorial " + step);
		}
		// The board's own tutorial takes four taps, and the last one repeats step 1.
		Run("tap TutorialController getClikFromCloseTutorial 1", "tap TutorialController getClikFromCloseTutorial 2",
			"tap TutorialController getClikFromCloseTutorial 3", "tap TutorialController getClikFromCloseTutorial 1");
	}

	/// <summary>
	/// The level-completed popup is left open. Callers go on from there with taps such as
	/// onTapOnQuitLevelCompleted or onTapOnNextLevelCompleted.
	/// </summary>
	private static void PlayFirstLevel()
	{
		TutorialIntoFirstLevel();
		FindAllWords();
		CloseAchievementPopUps();
	}

	[Fact]
	public void StartSignsUpAndReachesTheMainMenuWithThePacksListed()
	{
		Player.Start();
		Assert.Equal("MainMenu", Application.loadedLevelName);
		string screen = Screen();
		// On a fresh folder pack 1 is open and pack 2 is locked with a price of 3, shown as the
		// trailing "| 3".
		Assert.Contains("PackButton#0 (pack 1, open, ink 0%) | Animales", screen);
		Assert.Contains("PackButton#1 (pack 2, locked) | Frutas | 3", screen);
		Assert.Contains("[games server] signed up", Printed());
		Assert.Contains("[tutorialMainMenu0]", screen);
	}

	[Fact]
	public void PackListsItsLevelsAndBackReturnsToThePacks()
	{
		Player.Start();
		Run("tap PackButton#0 clickOnPack");
		string levels = Screen();
		// Level buttons map to level IDs as 1000 + index − 1: LevelButton#1 is level 1000 and
		// LevelButton#5 is level 1004. LevelButton#0 is the back button, as the next tap shows.
		Assert.Contains("LevelButton#1 (level 1000, normal, ink none) | Nivel 1 | Mejor tiempo   -", levels);
		Assert.Contains("LevelButton#5 (level 1004, normal, ink none) | Nivel 5", levels);
		Run("tap LevelButton#0 clickOnLevel");
		Assert.Contains("PackButton#3 (pack 4, locked) | Todo | 10", Screen());
	}

	[Fact]
	public void LockedPackIsBoughtWithPencilsOnlyWhenThereAreEnough()
	{
		Player.Start();
		Run("tap PackButton#1 clickOnPack");
		// With no pencils the locked pack only opens the not-enough popup and stays locked.
		Assert.Contains("[NotEnoughPencilsPopUp]", Screen());
		Assert.Equal(0, Game.isPackUnlocked(2));
		PlayFirstLevel();
		Run("tap UIManager onTapOnQuitLevelCompleted", "tap UIManager onTapOnStory");
		// The first level pays 3 pencils, exactly the price of pack 2.
		Assert.Equal(3, Game.getPencilsBalance());
		Run("tap PackButton#2 clickOnPack", "wait 2");
		Assert.Equal(1, Game.isPackUnlocked(2));
		Assert.Equal(0, Game.getPencilsBalance());
		Assert.Contains("title: Box explorer I", Screen());
		Run("tap UIManager onTapOnCloseAchievement");
		Assert.Contains("(pack 2, open, ink 0%) | Frutas", Screen());
	}

	[Fact]
	public void StoryLevelIsWonBySwipingItsWords()
	{
		Player.Start();
		TutorialIntoFirstLevel();
		Assert.Equal("Board", Application.loadedLevelName);
		string[] words = Words().getWords();
		Assert.Equal(4, words.Length);
		// A swipe that starts and ends on the same cell must not count as a word.
		Run("swipe 0 0 0 0");
		Assert.Equal(0, Words().getNumberOfFoundWords());
		// Waiting two seconds makes the best time at least 2, which is checked below.
		Run("wait 2");
		FindAllWords();
		Assert.Equal(4, Words().getNumberOfFoundWords());
		CloseAchievementPopUps();
		string screen = Screen();
		Assert.Contains("[LevelCompletedPopUp]", screen);
		Assert.Contains("ink: 3", screen);
		Assert.Contains("pencils: 3", screen);
		Assert.Contains("txt_best_time", screen);
		// This string match only holds for a single-digit time. For example, a best time of 2 must
		// show as "time: 00:02".
		Assert.Contains("time: 00:0" + Game.getLevelBestTime(1000), screen);
		Assert.True(Game.getLevelBestTime(1000) >= 2);
		Run("tap UIManager onTapOnNextLevelCompleted");
		Assert.Equal(1001, Game.getActualLevelUser());
	}

	[Fact]
	public void BlitzOffersExtraTimeForCoinsAndClosingFailsTheLevel()
	{
		Player.Start();
		PlayFirstLevel();
		// Level 1001 is timed. Ninety-one seconds without finding words runs its clock out, and
		// the extra-time offer appears.
		Run("tap UIManager onTapOnNextLevelCompleted", "tap TutorialController getClikFromCloseTutorial 1", "wait 91");
		Assert.Contains("title: Compra tiempo extra", Screen());
		Run("tap LevelExtraTimeWordPopUp clickOnBuy");
		// A fresh start has 100 coins, as the rewarded-video test shows, so 75 means the extra
		// time cost 25.
		Assert.Equal(75, Game.getCoinsBalance());
		Assert.Matches("Timer: 00:[23]\\d", Screen());
		// When the bought time also runs out, closing the offer fails the level and counts once
		// toward Master I.
		Run("wait 31", "tap UIManager OnTapOnCloseOnGetExtraThings");
		Assert.Contains("[LevelFailedPopUp]", Screen());
		Assert.Equal(1, Game.getListOfAchievementsInOrder().First(a => a.Name == "Master I").LocalProgress);
	}

	[Fact]
	public void ShuffleRebuildsTheBoardRushTimesEachWordAndHiddenLettersShowDashes()
	{
		Player.Start();
		PlayFirstLevel();
		// With the arcade button at index 0, PackButton#1 is pack 1, and LevelButton#3 is level
		// 1002.
		Run("tap UIManager onTapOnQuitLevelCompleted", "tap PackButton#1 clickOnPack", "tap LevelButton#3 clickOnLevel", "tap TutorialController getClikFromCloseTutorial 1");
		Assert.Equal("shuffle", Game.getLevelType(1002));
		string before = Grid();
		FindWord(0);
		// On the shuffle level, finding a word must change the board rows.
		Assert.NotEqual(before, Grid());
		Run("tap UIManager onTapOnBackBoard", "tap UIManager onTapOnQuitPause", "tap PackButton#1 clickOnPack", "tap LevelButton#4 clickOnLevel", "tap TutorialController getClikFromCloseTutorial 1");
		// Level 1003, reached through LevelButton#4, shows a per-word time in the twenties. The
		// 26-second wait lets that time run out.
		Assert.Matches("words to find: .* 2\\d", Screen());
		Run("wait 26");
		Assert.Contains("title: Compra mas tiempo para las palabras", Screen());
		Run("tap UIManager OnTapOnCloseOnGetExtraThings", "tap UIManager onTapOnQuitLevelFailed", "tap PackButton#1 clickOnPack", "tap LevelButton#5 clickOnLevel",
			"tap TutorialController getClikFromCloseTutorial 1", "tap TutorialController getClikFromCloseTutorial 1");
		// Level 1005, reached through LevelButton#5, hides letters, which the word labels show as
		// dashes.
		Assert.Contains("-", string.Join(",", Words().getWordClassArray().Select(w => w.GetComponent<UnityEngine.UI.Text>().text)));
	}

	[Fact]
	public void PowerUpsAreBoughtWithCoinsAndTooFewCoinsOpensTheShop()
	{
		Player.Start();
		TutorialIntoFirstLevel();
		Run("tap PowerUp#1 clickOnPpowerUp", "tap PowerUp#1 clickOnPpowerUp");
		// The costs follow from a 100-coin start. Two taps on PowerUp#1 leave 80, so each costs
		// 10. PowerUp#0 then leaves 50, so it costs 30. Five taps on PowerUp#2 use up the last 50,
		// at 10 each.
		Assert.Equal(80, Game.getCoinsBalance());
		Run("tap PowerUp#0 clickOnPpowerUp");
		Assert.Equal(50, Game.getCoinsBalance());
		string before = Grid();
		for (int i = 0; i < 5; i++) {
			Run("tap PowerUp#2 clickOnPpowerUp");
		}
		Assert.Equal(0, Game.getCoinsBalance());
		Assert.NotEqual(before, Grid());
		// Single throws unless exactly one letter plays the hint animation, so the hint marks one
		// cell.
		BoardLetter hinted = EngineHost.AllObjects().Select(go => go.GetComponent<BoardLetter>()).Single(l => l != null && l.GetComponent<Animator>().playing == "HintAnimation");
		// The check only needs the hinted cell to be the first letter of at least one of the four
		// words.
		int[] hintedWords = Enumerable.Range(0, 4).Where(i => Words().getWordClassArray()[i].getInitialPositionRow() == hinted.getRow() && Words().getWordClassArray()[i].getInitialPositionCol() == hinted.getCol()).ToArray();
		Assert.NotEmpty(hintedWords);
		foreach (int word in hintedWords) {
			// Each hinted word is swiped twice, so the found count proves a second swipe of a
			// found word adds nothing.
			FindWord(word);
			FindWord(word);
		}
		Assert.Equal(hintedWords.Length, Words().getNumberOfFoundWords());
		// With no coins the tap opens the shop, and the balance stays at 0.
		Run("tap PowerUp#2 clickOnPpowerUp");
		Assert.Equal(0, Game.getCoinsBalance());
		Assert.Contains("[ShopPopUp]", Screen());
	}

	[Fact]
	public void PauseStopsTheClockAndItsButtonsReplayQuitAndToggleSound()
	{
		Player.Start();
		TutorialIntoFirstLevel();
		Run("wait 2");
		string clock = Screen().Split('\n').First(l => l.Contains("Timer"));
		Run("tap UIManager onTapOnBackBoard");
		Assert.Contains("[PausePopUp]", Screen());
		Run("wait 5", "tap UIManager onTapOnSoundPause");
		Assert.False(Game.getSound_setting());
		Run("tap UIManager onTapOnContinuePause");
		// The clock line captured before the pause must be unchanged after five paused seconds.
		// After two more running seconds it must differ.
		Assert.Contains(clock.Trim(), Screen());
		Run("wait 2");
		Assert.DoesNotContain(clock.Trim(), Screen());
		string[] words = Words().getWords();
		Run("tap UIManager onTapOnBackBoard", "tap UIManager onTapOnReplayPause");
		Assert.Equal("Board", Application.loadedLevelName);
		// After a replay, the found words plus the remaining ones add up to the level's four
		// words.
		Assert.Equal(4, Words().getNumberOfFoundWords() + Words().getLengthOfArray());
		Run("tap TutorialController getClikFromCloseTutorial 1", "tap UIManager onTapOnBackBoard", "tap UIManager onTapOnQuitPause");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void QuickModePlaysABoardOfTheChosenSizeWordsAndDirections()
	{
		Player.Start();
		Run("tap UIManager onTapOnQuick", "tap UIManager onTapOnSizeQuick 2", "tap UIManager onTapOnWordQuick 5", "tap UIManager onTapOnDifficultQuick 2",
			"tap UIManager onTapOnTypeQuick 2", "tap UIManager onTapOnPlayQuick");
		// The quick game runs under MODE_QUICKPLAY, and its settings are stored under level -1.
		Assert.Equal(EstadoJuego.MODE_QUICKPLAY, Game.getActualLevelUser());
		Assert.Equal("blitz", Game.getLevelType(-1));
		Assert.Equal("11110000", Game.getLevelDirections(-1));
		Assert.Equal(12, Words().getLengthOfArray());
		// Rows are numbered from 0, so a "9:" row and no "10:" row means the board has ten rows.
		Assert.Contains("     9: ", Screen());
		Assert.DoesNotContain("    10: ", Screen());
		Run("tap UIManager onTapOnPlayOnStartLevel", "wait 41");
		FindAllWords();
		CloseAchievementPopUps();
		Assert.Contains("[LevelCompletedPopUp]", Screen());
		// The submitted score for level -1 must have four digits starting with 6.
		Assert.Matches("\"levelID\":\"-1\",\"score\":\"6\\d{3}\"", Printed());
	}

	[Fact]
	public void ArcadeRoundsAddTimeAndItsBestGoesToTheLeaderboardWithACooldown()
	{
		Player.Start();
		PlayFirstLevel();
		Run("tap UIManager onTapOnQuitLevelCompleted", "tap UIManager onTapOnStory");
		Assert.Contains("PackButton#0 (arcade)", Screen());
		Run("tap TutorialController getClikFromCloseTutorial 1", "tap PackButton#0 clickOnPack", "tap LevelButton#2 clickOnLevel", "tap TutorialController getClikFromCloseTutorial 1");
		// LevelButton#2 on the arcade pack enters the lives arcade, and 130 seconds end it.
		Assert.Equal(EstadoJuego.MODE_ARCADE_LIVES, Game.getActualLevelUser());
		Run("wait 130");
		Assert.Contains("[ArcadeCompletedPopUp]", Screen());
		Run("tap UIManager onTapOnQuitLevelCompleted");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Run("tap LevelButton#4 clickOnLevel", "tap UIManager onTapOnPlayOnStartLevel");
		string[] first = Words().getWords();
		FindAllWords();
		// Clearing a round adds 20 seconds and deals a new set of words that shares none with the
		// first set.
		Assert.Contains("arcadeAddTime: +20", Screen());
		Assert.Empty(first.Intersect(Words().getWords()));
		Run("wait 80");
		CloseAchievementPopUps();
		string end = Screen();
		Assert.Contains("[ArcadeCompletedPopUp]", end);
		Assert.Contains("time: 3", end);
		Assert.Contains("txt_best_time", end);
		// Ending an arcade round sets the next allowed start more than 59 minutes ahead. Tapping
		// the arcade again then stays on the menu and shows the countdown.
		Assert.True(Game.getNextTimeForArcade() > DateTime.UtcNow.AddMinutes(59));
		Run("tap UIManager onTapOnFacebookShareOnArcadeComplete");
		Assert.Contains("[facebook] feed post: Arcade terminado! | Un juego de sopa de letras | He encontrado ", Printed());
		Run("tap UIManager onTapOnQuitLevelCompleted", "tap LevelButton#2 clickOnLevel");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Contains("Siguiente partida en", Screen());
	}

	[Fact]
	public void ArcadeForCoinsIsPaidWhenThereAreEnoughAndOpensTheShopWhenShort()
	{
		Player.Start();
		PlayFirstLevel();
		Run("tap UIManager onTapOnQuitLevelCompleted", "tap TutorialController getClikFromCloseTutorial 1", "tap PackButton#0 clickOnPack", "tap LevelButton#4 clickOnLevel");
		Assert.Equal("Board", Application.loadedLevelName);
		// Entering the coin arcade takes 50 of the 100 coins.
		Assert.Equal(50, Game.getCoinsBalance());
		// PowerUp#0 costs 30, which leaves 20. That is below the 50-coin price, so the next tap on
		// the coin arcade opens the shop list instead of a board.
		Run("tap TutorialController getClikFromCloseTutorial 1", "tap PowerUp#0 clickOnPpowerUp", "back", "tap UIManager onTapOnQuitPause", "tap LevelButton#4 clickOnLevel");
		Assert.Equal(20, Game.getCoinsBalance());
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Contains("[ShopList]", Screen());
	}

	[Fact]
	public void SigningInLaterMergesTheLocalAchievementsIntoTheGamesService()
	{
		Environment.SetEnvironmentVariable("GAME_SIGNIN", "later");
		Player.Start();
		Assert.Equal("local", Game.getAchievementStatus());
		PlayFirstLevel();
		Run("tap UIManager onTapOnQuitLevelCompleted", "tap UIManager onTapOnAchievements");
		// Before sign-in, the screen shows the service's figure of 0%. The merge then sends the
		// local 4 of 20, which shows as 4 / 20 = 20%.
		Assert.Contains("Detective I | 0%", Screen());
		Assert.Contains("[SignInMask]", Screen());
		Run("tap UIManager onTapOnGooglePlusConnect", "tap UIManager onTapOnAchievements");
		Assert.Equal("server", Game.getAchievementStatus());
		Assert.Contains("Detective I | 20%", Screen());
		Assert.Contains("[games service] achievement Detective I: 4 of 20", Printed());
		Run("tap UIManager getClickFromLeaderboard", "tap AchievementButton#0 clickOnAchievement");
		Assert.Contains("[games service] leaderboard shown", Printed());
		Assert.Contains("[games service] achievements shown", Printed());
		Player.Start();
		// The merged progress of 4 is still there after a new start.
		Assert.Equal(4, Game.getListOfAchievementsInOrder().First(a => a.Name == "Detective I").LocalProgress);
	}

	[Fact]
	public void LeaderboardTapWhileSignedOutStartsASignIn()
	{
		Environment.SetEnvironmentVariable("GAME_SIGNIN", "refuse");
		Player.Start();
		// The log is cleared after the start, so Printed must equal the single refusal line
		// exactly.
		EngineHost.log.Clear();
		Run("tap UIManager getClickFromLeaderboard");
		Assert.Equal("[games service] sign-in refused", Printed());
	}

	[Fact]
	public void ShopPurchaseIsAnsweredUnpaidAndAFreeVideoPaysItsCoins()
	{
		Environment.SetEnvironmentVariable("GAME_AD_OFFERS", "1");
		Environment.SetEnvironmentVariable("GAME_AD_COINS", "40");
		Player.Start();
		Run("tap UIManager onTapOnShop");
		Assert.Contains("ShopPackButton#1 Bolsa de monedas | 200", Screen());
		Assert.Contains("ShopPackButton#3 Sin anuncios | Quitar anuncios | 1.99 / Restore", Screen());
		Run("tap ShopPackButton#1 clickOnShopPack", "tap ShopPackButton#3 clickOnShopPack");
		// The store answers unpaid, so the coin pack adds nothing and ads stay on.
		Assert.Equal(100, Game.getCoinsBalance());
		Assert.True(Game.isAdsEnabled());
		Assert.Contains("[store] purchase of coins_small not paid", Printed());
		Run("tap ShopPackButton#0 clickOnShopPack");
		// The free video pays the 40 set in GAME_AD_COINS: 100 + 40 = 140.
		Assert.Equal(140, Game.getCoinsBalance());
		Assert.Contains("coinsBalance: 140", Screen());
		Store.SetPaidForTest(true);
		Run("tap ShopPackButton#2 clickOnShopPack", "tap ShopPackButton#3 clickOnShopPack");
		// Once purchases are answered paid, the coin pack brings the balance to 1340, which is
		// 1200 above 140. The no-ads pack turns ads off and disappears from the shop.
		Assert.Equal(1340, Game.getCoinsBalance());
		Assert.False(Game.isAdsEnabled());
		Assert.DoesNotContain("Sin anuncios", Screen());
	}

	[Fact]
	public void RewardedVideosStopAtTheDailyLimitAndAClosedOnePaysNothing()
	{
		Environment.SetEnvironmentVariable("GAME_AD_VIDEO", "close");
		Player.Start();
		// Offers are switched on only after the start, and the check waits eleven seconds before
		// the video counts as ready.
		Environment.SetEnvironmentVariable("GAME_AD_OFFERS", "1");
		Run("wait 11");
		Assert.True(Game.isVideoForCoinsReady());
		Run("tap UIManager onTapOnGetFreeCoinsMainMenu");
		// A video closed early pays nothing, so the balance stays at the starting 100.
		Assert.Equal(100, Game.getCoinsBalance());
		Environment.SetEnvironmentVariable("GAME_AD_VIDEO", null);
		for (int i = 0; i < 6; i++) {
			Run("tap UIManager onTapOnGetFreeCoinsMainMenu");
		}
		// Six more taps add only 50 before the daily limit leaves no video ready.
		Assert.Equal(150, Game.getCoinsBalance());
		Assert.False(Game.isVideoForCoinsReady());
		Player.Start();
		Run("tap UIManager onTapOnGetFreeCoinsMainMenu");
		// The limit still holds after a new start on the same data folder.
		Assert.Equal(150, Game.getCoinsBalance());
	}

	[Fact]
	public void SettingsChangeLanguageSoundAndNotificationsAndAreSaved()
	{
		Player.Start();
		Run("tap UIManager onTapOnLanguage en", "tap UIManager onTapOnCheckSound", "tap UIManager onTapOnCheckNotification",
			"tap UIManager onTapOnSupport", "tap UIManager onTapOnRateUs");
		// Turning notifications off cancels notification 1. Turning them on again below schedules
		// it for 24 hours ahead.
		Assert.Contains("[notification] cancelled 1", Printed());
		Assert.Contains("[open url] mailto:support@examplestudio.com", Printed());
		Assert.Contains("[open url] market://details?id=", Printed());
		Player.Start();
		// Language, sound and notification choices come back after a restart.
		Assert.Equal("en", Game.getActualLanguage());
		Assert.False(Game.getSound_setting());
		Assert.False(Game.getNotification_setting());
		Assert.Contains("txt_menu_story: Story", Screen());
		Assert.Contains("Sprites/img_settings_flag_es", Run("list LanguageButton"));
		Run("tap UIManager onTapOnCheckNotification");
		Assert.Contains("[notification] scheduled 1 in 24 h: Words are waiting", Printed());
	}

	[Fact]
	public void SocialPagesOpenTheirAddressesAndSharesPostTheResult()
	{
		Player.Start();
		Run("tap UIManager onTapOnInstagram", "tap UIManager onTapOnTwitter");
		Assert.Contains("[open url] https://instagram.com/examplestudio/", Printed());
		Assert.Contains("[open url] https://twitter.com/ExampleStudio", Printed());
		PlayFirstLevel();
		Run("tap UIManager onTapOnTwitterShareOnLevelComplete", "tap UIManager onTapOnFacebookShareOnLevelComplete");
		// The time reads 00:00 because PlayFirstLevel finds the words without any wait.
		Assert.Contains("[open url] http://twitter.com/intent/tweet?text=Nivel+completado!+He+terminado+el+nivel+1+de+Animales+en+00%3A00", Printed());
		Assert.Contains("[facebook] login accepted", Printed());
		Assert.Contains("[facebook] feed post: Nivel completado! | Un juego de sopa de letras | He terminado el nivel 1 de Animales en 00:00", Printed());
		// The share logs in first and stores the returned ID, which is then sent to the games
		// server.
		Assert.Equal("100000000000001", Game.getFBID());
		Assert.Contains("[games server] saved fbInfo", Printed());
	}

	[Fact]
	public void TutorialsShowOnceAndTheirCompletionIsSaved()
	{
		Player.Start();
		TutorialIntoFirstLevel();
		// Both tutorials are marked done after one pass.
		Assert.True(Game.isTutorialMainMenuCompleted());
		Assert.True(Game.isTutorialGameSceneCompleted());
		Run("tap UIManager onTapOnBackBoard", "tap UIManager onTapOnQuitPause");
		Assert.DoesNotContain("[tutorialMainMenu0]", Screen());
		Player.Start();
		// Tutorials do not show again, not even after a restart.
		Assert.DoesNotContain("[tutorialMainMenu0]", Screen());
		Run("tap PackButton#1 clickOnPack", "tap LevelButton#2 clickOnLevel");
		// The timed level still shows its own tutorial.
		Assert.Contains("[tutorialGameSceneBlitz]", Screen());
		Assert.DoesNotContain("[tutorialGameScene1]", Screen());
	}

	[Fact]
	public void RateUsShowsOnceAfterThreePacksAndFiveSessionsThenGoesOn()
	{
		Player.Start();
		PlayFirstLevel();
		Run("tap UIManager onTapOnNextLevelCompleted", "tap TutorialController getClikFromCloseTutorial 1");
		FindAllWords();
		CloseAchievementPopUps();
		Run("tap UIManager onTapOnNextLevelCompleted", "tap TutorialController getClikFromCloseTutorial 1");
		FindAllWords();
		CloseAchievementPopUps();
		// Three levels at 3 pencils each give 9.
		Assert.Equal(9, Game.getPencilsBalance());
		Run("tap UIManager onTapOnQuitLevelCompleted", "tap UIManager onTapOnStory", "tap PackButton#2 clickOnPack", "tap UIManager onTapOnCloseAchievement",
			"tap PackButton#3 clickOnPack", "tap UIManager onTapOnCloseAchievement");
		// Pack 1 plus the two bought packs makes 3 unlocked packs.
		Assert.Equal(3, Game.getNumberOfPacksUnlocked());
		for (int i = 0; i < 4; i++) {
			// These four starts plus the first make five sessions, which is the second condition
			// named in the test's title.
			Player.Start();
		}
		Run("tap PackButton#1 clickOnPack", "tap LevelButton#1 clickOnLevel", "tap UIManager onTapOnPlayOnStartLevel");
		FindAllWords();
		CloseAchievementPopUps();
		Run("tap UIManager onTapOnNextLevelCompleted");
		Assert.Contains("[RateUsPopUp]", Screen());
		Assert.True(Game.getRateUsPopUpCompleted());
		Run("tap UIManager onTapOnNeverRate");
		// Refusing to rate goes on to the next level, 1001, on the Board.
		Assert.Equal(1001, Game.getActualLevelUser());
		Assert.Equal("Board", Application.loadedLevelName);
	}

	[Fact]
	public void BackKeyGoesBackOnEachScreenAndThePackListAsksToExit()
	{
		Player.Start();
		Run("back");
		Assert.Contains("[ExitPopUp]", Screen());
		Run("tap UIManager onTapOnNoOnExitPopUp");
		// The answer "no" closes the exit popup and keeps the game running.
		Assert.DoesNotContain("[ExitPopUp]", Screen());
		Run("tap PackButton#0 clickOnPack", "back");
		Assert.Contains("PackButton#0", Screen());
		TutorialIntoFirstLevel();
		Run("back");
		Assert.Contains("[PausePopUp]", Screen());
		Run("back");
		Assert.DoesNotContain("[PausePopUp]", Screen());
		Run("back", "tap UIManager onTapOnQuitPause", "tap TutorialController getClikFromCloseTutorial 1", "tap PackButton#1 clickOnPack", "tap LevelButton#1 clickOnLevel",
			"tap TutorialController getClikFromCloseTutorial 1", "back", "tap UIManager onTapOnQuitPause", "back");
		Assert.Contains("[PackList]", Screen());
		// The back key on the level list returns to the pack list without asking to exit. Only the
		// next back key on the pack list asks.
		Assert.DoesNotContain("[ExitPopUp]", Screen());
		Run("back", "tap UIManager onTapOnYesOnExitPopUp");
		Assert.True(EngineHost.quitRequested);
	}

	[Fact]
	public void OfflineCallsAreSavedEncryptedAndSentOnTheNextStart()
	{
		Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
		Player.Start();
		PlayFirstLevel();
		Run("tap UIManager onTapOnFacebookShareOnLevelComplete", "wait 1");
		string calls = File.ReadAllText(Path.Combine(dataDir, "worch007.txt"));
		// While offline, the calls go to the file encrypted, line by line, so the plain text
		// "signup" does not appear. Each record starts with an encrypted "{" line, as written at
		// the end of this class.
		Assert.DoesNotContain("signup", calls);
		Assert.Equal("{", EstadoJuego.DecryptData(calls.Split('\n')[0].Trim(), true));
		// No user ID exists until an online start signs up.
		Assert.Equal(string.Empty, Game.getUserID());
		Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
		Player.Start();
		Run("wait 1");
		// An online start sends the queued calls and empties the file.
		Assert.Empty(File.ReadAllText(Path.Combine(dataDir, "worch007.txt")));
		Assert.NotEqual(string.Empty, Game.getUserID());
		string server = File.ReadAllText(Path.Combine(dataDir, "games-server.json"));
		Assert.Contains("\"levelID\": \"1000\"", server);
		Assert.Contains("\"pencilsBalance\": \"3\"", server);
		// The saved Facebook info must carry this user's ID, even though it was recorded before
		// any ID existed.
		Assert.Contains("\"playerID\": \"" + Game.getUserID() + "\",\n        \"version\"", Regex.Split(server, "\"fbInfo\"")[1]);
		Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
		Player.Start();
		Run("tap PackButton#2 clickOnPack");
		Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
		Player.Start();
		Assert.Contains("[games server] logged in " + Game.getUserID(), Printed());
		server = File.ReadAllText(Path.Combine(dataDir, "games-server.json"));
		// A pack bought offline is sent on the next online start, which logs in with the existing
		// ID.
		Assert.Contains("\"pencilsBalance\": 0,\n        \"packagesBalance\": \"2\"", server);
	}

	[Fact]
	public void CallsThatFailedAreSentOnceTheServerAnswersInTheSameSession()
	{
		Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
		Player.Start();
		PlayFirstLevel();
		for (int i = 0; i < 2; i++) {
			Run("tap UIManager onTapOnReplayLevelCompleted");
			FindAllWords();
			CloseAchievementPopUps();
		}
		Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
		Run("tap UIManager onTapOnQuitLevelCompleted", "tap UIManager onTapOnStory", "tap PackButton#2 clickOnPack", "wait 1");
		Assert.NotEqual(string.Empty, Game.getUserID());
		// The stored progress record keeps the score as its second ';'-separated field. The server
		// must hold that same score for level 1000.
		string score = PreviewLabs.PlayerPrefs.GetString("PROGRESSION_1000").Split(';')[1];
		Assert.Matches("\"levelID\": \"1000\",\\s*\"score\": \"" + score + "\"", File.ReadAllText(Path.Combine(dataDir, "games-server.json")));
	}

	[Fact]
	public void ProgressComesBackOnANewStart()
	{
		Player.Start();
		PlayFirstLevel();
		Run("tap UIManager onTapOnQuitLevelCompleted", "tap UIManager onTapOnStory", "tap PackButton#2 clickOnPack", "tap UIManager onTapOnCloseAchievement");
		int coins = Game.getCoinsBalance();
		Player.Start();
		Assert.Equal(coins, Game.getCoinsBalance());
		Assert.Equal(0, Game.getPencilsBalance());
		Assert.Equal(1, Game.isPackUnlocked(2));
		Assert.Equal(3, Game.getInkPerPack(1));
		Assert.Equal(2, Game.getNumberOfSession());
		Run("tap UIManager onTapOnAchievements");
		Assert.Contains("Detective I | 20%", Screen());
		Assert.Contains("Box explorer I | 100%", Screen());
	}

	[Fact]
	public void InterstitialsShowWhenLoadedAndAVideoOpensTheArcade()
	{
		Environment.SetEnvironmentVariable("GAME_AD_OFFERS", "1");
		Player.Start();
		PlayFirstLevel();
		Run("tap UIManager onTapOnQuitLevelCompleted");
		Assert.Contains("[ads] interstitial shown", Printed());
		Run("tap UIManager onTapOnStory", "tap TutorialController getClikFromCloseTutorial 1");
		Assert.Contains("[AdsButton]", Screen());
		Assert.Contains("[tutorialAds]", Screen());
		Run("tap UIManager onTapOnGetFreeCoinsMainMenu", "tap TutorialController getClikFromCloseTutorial 1");
		Assert.DoesNotContain("[Tutorial]", Screen());
		Run("tap PackButton#0 clickOnPack", "tap LevelButton#3 clickOnLevel");
		Assert.Equal("Board", Application.loadedLevelName);
		Assert.Equal(1, Game.getArcadeEnterMode());
		Assert.Equal(110, Game.getCoinsBalance());
	}

	// The rules the jobs rest on.

	[Fact]
	public void PackLetterUnlocksOnceWithItsCoinsWhenItsInkFills()
	{
		Player.Start();
		PlayFirstLevel();
		for (int level = 1001; level <= 1004; level++) {
			Run("tap UIManager onTapOnCloseLetter", "tap UIManager onTapOnNextLevelCompleted", "tap TutorialController getClikFromCloseTutorial 1", "tap TutorialController getClikFromCloseTutorial 1");
			Assert.Equal(level, Game.getActualLevelUser());
			FindAllWords();
			CloseAchievementPopUps();
		}
		Assert.Contains("[LetterPopUp]", Screen());
		Assert.Contains("reward: +50", Screen());
		Assert.Equal(150, Game.getCoinsBalance());
		Assert.Equal(1, Game.getLettersBalance());
		Assert.Equal(15, Game.getInkPerPack(1));
		Run("tap UIManager onTapOnTwitterShareOnLetterUnlocked", "tap UIManager onTapOnCloseLetter");
		Assert.Contains("He+desbloqueado+la+letra+A", Printed());
		Assert.Contains("[LevelCompletedPopUp]", Screen());
		int pencils = Game.getPencilsBalance();
		Run("tap UIManager onTapOnReplayLevelCompleted", "tap TutorialController getClikFromCloseTutorial 1", "tap TutorialController getClikFromCloseTutorial 1");
		FindAllWords();
		CloseAchievementPopUps();
		Assert.DoesNotContain("[LetterPopUp]", Screen());
		Assert.Equal(1, Game.getLettersBalance());
		Assert.Equal(pencils + 1, Game.getPencilsBalance());
	}

	[Fact]
	public void InkComesFromTheFirstTierThatFitsTheTimeLessWhatTheLevelGave()
	{
		Player.Start();
		// 30 seconds gives 3 ink and 31 seconds gives 2, so the first tier's limit is 30 seconds.
		// 121 seconds gives 0, and a quick game never gives ink.
		Assert.Equal(3, Game.calculateInkPerLevel(1001, 30));
		Assert.Equal(2, Game.calculateInkPerLevel(1001, 31));
		Assert.Equal(0, Game.calculateInkPerLevel(1001, 121));
		Assert.Equal(0, Game.calculateInkPerLevel(EstadoJuego.MODE_QUICKPLAY, 10));
		Game.addLevelScore(1001, 100, 50, 1, 2);
		// After the level has given 2, a time worth 3 gives only 3 − 2 = 1.
		Assert.Equal(1, Game.calculateInkPerLevel(1001, 10));
		Assert.Equal(50, Game.getLevelBestTime(1001));
		Game.addLevelScore(1001, 100, 70, 1, 0);
		// A slower time of 70 keeps the best time at 50, and a later 0 does not lower what the
		// level has given.
		Assert.Equal(50, Game.getLevelBestTime(1001));
		Assert.Equal(2, Game.getGivenPencils(1001));
	}

	[Fact]
	public void WordsFitTheBoardInItsDirectionsAndArcadeLeavesOutTheFoundOnes()
	{
		Player.Start();
		Game.setQuickMode("normal", 10, 4, 50, "10000000");
		// With only the first direction allowed on a 4-wide board, every word has at most 4
		// letters.
		Assert.All(Game.generateWordsForLevel(-1), w => Assert.True(w.Length <= 4));
		Game.setQuickMode("normal", 10, 4, 50, "01000000");
		// The second direction allows words longer than 4.
		Assert.Contains(Game.generateWordsForLevel(-1), w => w.Length > 4);
		Game.setQuickMode("normal", 10, 4, 50, "00010001");
		Assert.All(Game.generateWordsForLevel(-1), w => Assert.True(w.Length <= 4));
		string[] level = Game.generateWordsForLevel(2002);
		// The words generated for level 2002 are five distinct words.
		Assert.Equal(5, level.Distinct().Count());
		string[] found = Game.generateWordsForArcade(100, 5, 5, new string[0]);
		Assert.All(found, w => Assert.True(w.Length <= 5));
		string[] next = Game.generateWordsForArcade(100, 5, 5, found.Take(10).ToArray());
		Assert.Empty(next.Intersect(found.Take(10)));
		// Excluding ten found words removes exactly those ten and nothing else.
		Assert.Equal(found.Length - 10, next.Length);
	}

	[Fact]
	public void ServerActionsRunOneAtATime()
	{
		Player.Start();
		int first = 0, second = 0;
		Game.addActionToServerQueue(delegate { first++; });
		Game.addActionToServerQueue(delegate { second++; });
		Run("wait 1");
		Assert.Equal(1, first);
		// The second action waits until unlockServerLock is called, even after a full second.
		Assert.Equal(0, second);
		Game.unlockServerLock();
		Run("wait 1");
		Assert.Equal(1, second);
		File.Delete(Path.Combine(dataDir, "games-server.json"));
		Player.Start();
		// With the server file gone, the start reports ObjectNotFound. The queue still runs the
		// next action afterwards without an unlock call.
		Assert.Contains("[games server] ObjectNotFound", Printed());
		Game.addActionToServerQueue(delegate { second++; });
		Run("wait 1");
		Assert.Equal(2, second);
	}

	[Fact]
	public void AnUnreadableServerCallsFileIsDroppedAndTheStartGoesOn()
	{
		Directory.CreateDirectory(dataDir);
		// A calls file that cannot be read is deleted, and the start still signs up.
		File.WriteAllText(Path.Combine(dataDir, "worch007.txt"), "not a saved call\n");
		Player.Start();
		Assert.NotEqual(string.Empty, Game.getUserID());
		Assert.False(File.Exists(Path.Combine(dataDir, "worch007.txt")));
		File.WriteAllText(Path.Combine(dataDir, "worch007.txt"), "not a saved call\n");
		// A second calls file holds one well-formed encrypted level-score record next to the
		// unreadable file.
		File.WriteAllLines(Path.Combine(dataDir, "worch007b.txt"), new[] { "{", "object:levelscore", "action:submit", "params:1004;500;40;2;es", "}" }.Select(l => EstadoJuego.EncryptData(l, true)));
		Player.Start();
		Run("wait 1");
		// The valid record is sent exactly once, and the unreadable file is dropped again.
		Assert.Single(Regex.Matches(File.ReadAllText(Path.Combine(dataDir, "games-server.json")), "\"levelID\": \"1004\""));
		Assert.False(File.Exists(Path.Combine(dataDir, "worch007.txt")));
	}
}
