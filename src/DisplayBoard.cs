using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// One instance drives the whole board scene; Start looks up Timer, DisplayWords and UIManager by
/// tag, so those tagged objects must exist in the scene when it runs.
/// </summary>
public class DisplayBoard : MonoBehaviour {

	/// <summary>
	/// Found by its UIManager tag in Start; each setScreen call on it records which board
	/// sub-screen (board, shop, achievement, letter, complete, fail, rate) is showing.
	/// </summary>
	private UIManager uiMan;
	public TutorialController tutorial;

    public Text coinsBalance;
	public Image levelLetterIcon;
	public Image levelLetterFilledIcon;
	public Image levelTypeIcon;
	public Text levelNumberLabel;
	public GameObject boardPanel;
	public GameObject shopMenuPanel;
	public GameObject pauseMenuPanel;
	public GameObject greyMask;
	public GameObject rateUsPanel;
	public GameObject startLevelPopUp;

	/// <summary>
	/// Filled by checkAchievementsFromLevel when a level ends and drained one entry per
	/// processQueueOfPopUps call, so it must be set before that method runs.
	/// </summary>
	private List<AchievementLocal> achievementsUnlocked;
	/// <summary>
	/// Set when finishing a level unlocks a pack letter; processQueueOfPopUps clears it once the
	/// letter pop-up has been shown.
	/// </summary>
	private bool letterUnlockedPopUp;
	public GameObject achievementUnlockedPanel;
	public GameObject letterUnlockedPanel;

	/// <summary>
	/// True when the level was cleared; in arcade it instead records whether submitMaxScoreArcde
	/// returned something other than -1, and arcadeCompleted shows the best label from it.
	/// </summary>
	private bool levelPassed;
	public GameObject levelCompletedPanel;

	// ONLY for blitz mode and rush mode
	public GameObject extraTimeWordsPanel;

	// ONLY for arcade mode
	public GameObject levelCompletedArcadePanel;

	public GameObject levelFailedPanel;

	/// <summary>
	/// Inspector defaults only; Start overwrites both with the level's or arcade round's dimensions
	/// before the pool and board are built.
	/// </summary>
	public int sizeVertical = 8;
	public int sizeHorizontal = 8;
	public GameObject itemPrefab;
	public int offsetHorizontal = 30;
	public int offsetVertical = 30;
	public float initialOffset = 10.0f;
	/// <summary>
	/// -1 in both means no drag is in progress; letterSelected stores the first touched cell here
	/// and letterReleased resets both.
	/// </summary>
	private int initialRow = -1;
	private int initialCol = -1;
	/// <summary>
	/// Indexed [row, column], with sizeVertical rows and sizeHorizontal columns; each cell is a
	/// pooled tile whose value is a one-letter string or EstadoJuego.EMPTY.
	/// </summary>
	private BoardLetter[,] board;
	/// <summary>
	/// Inactive tiles waiting for use; Generate_board takes tiles from the front and
	/// setBoardForArcade appends the old board's tiles at the end.
	/// </summary>
	private List<BoardLetter> boarLetterObjectPool;
	private SelectedWord selWord;
	private DisplayWords wordsToFind;
	private Timer timer;
	/// <summary>
	/// Letters used to pad empty cells, read from EstadoJuego in Start; rellenaTablero picks each
	/// position with equal chance, so a letter listed twice is picked twice as often.
	/// </summary>
	private string abecedario = string.Empty;
	private float sizeWidth;
	private float sizeHeight;
	/// <summary>
	/// Set from Generador's result; Generate_board and resetBoard both loop until it is true, and
	/// Generador also writes it after each recursive call.
	/// </summary>
	private bool boardFilled;
	/// <summary>
	/// One character per direction index 0 to 7; findSolutions only places a word in direction dir
	/// when character dir is '1', and indices 4 to 7 are the reversed forms of 0 to 3.
	/// </summary>
	private string levelDirections;

	private bool isHint;
	/// <summary>
	/// The word being hinted; after a shuffle its initial position is read again so the hint
	/// follows the word to its new place.
	/// </summary>
	private WordFind hintWord;
	/// <summary>
	/// Cell whose tile plays the hint animation; -1 in both means no hint is tracked.
	/// </summary>
	private int hintRow = -1;
	private int hintCol = -1;

	// Selector
	public GameObject select;
	/// <summary>
	/// Direction of the current drag, set by lookForCombination: arriba means the row index falls,
	/// abajo that it rises, derecha that the column index rises, izquierda that it falls.
	/// </summary>
	private bool arriba, abajo, derecha, izquierda;
	/// <summary>
	/// rotacion is the selector angle last applied, undone at the next update; incremento is half
	/// the smaller cell side from drawBoard and shifts the selector toward the first letter.
	/// </summary>
	private float rotacion, incremento;
	private GameObject selector;
	/// <summary>
	/// Counts released drags; it names each new selector and is passed to set_end_selector.
	/// </summary>
	private int num_select;

	/// <summary>
	/// Static, so it is read through the class rather than an instance; set true after each shuffle
	/// and cleared at the next touch in letterSelected.
	/// </summary>
	public static bool pulsa_shuffle=false;

	/// <summary>
	/// Counters to calculate points
	/// </summary>
	private int boardScore;
	private int pencilsScore;
	private int inkScore;
	private int timeScore;
	private int hintPowerUpsUsed;
	private int shufflePowerUpsUsed;
	private int timePowerUpsUsed;
	private AchievementLocal achievementToShare;
	/// <summary>
	/// Sum of the crossing counts of the placements Generador keeps, that is how many letters of
	/// placed words landed on matching letters already on the grid; Generate_board compares it with
	/// the level's minimum.
	/// </summary>
	private int globalScore;

	/// <summary>
	/// List of words found for statistics for arcade
	/// </summary>
	public Text arcadeAddTime;
	/// <summary>
	/// Number of arcade boards completed so far; starts at 0, is raised by setBoardForArcade and
	/// selects the active ArcadeConfiguration in every getArcade getter.
	/// </summary>
	private int arcadeIndex;
	/// <summary>
	/// Arcade round settings, sorted by round number in loadArcadeConfiguration; loaded only in
	/// arcade mode, so the getArcade methods rely on that mode.
	/// </summary>
	private List<ArcadeConfiguration> arcade;
	/// <summary>
	/// Words found over all arcade rounds, created only in arcade mode; it is passed as an array to
	/// generateWordsForArcade and its count is the arcade score.
	/// </summary>
	private List<string> arcadeWordsFound;

	// List for animations of mistake
	private List<BoardLetter> listOfSwypeLetters;

	public Text encourageText;

	/// <summary>
	/// Order matters here: the timer, word list and UI manager are looked up first, sizes and
	/// directions are set before the pool and board array are made, and the board is generated
	/// before drawBoard positions the tiles.
	/// </summary>
	void Start () {
		GoogleAnalyticsV4.instance.LogScreen ("Board");

		achievementUnlockedPanel.SetActive (false);
		letterUnlockedPanel.SetActive (false);
		pauseMenuPanel.SetActive (false);
		rateUsPanel.SetActive (false);
		levelCompletedPanel.SetActive (false);
		levelFailedPanel.SetActive (false);
		levelCompletedArcadePanel.SetActive (false);
		extraTimeWordsPanel.SetActive (false);
		greyMask.SetActive (false);
		startLevelPopUp.SetActive (false);

		// Per-level counters start at zero; the three power-up counts are later passed to
		// checkAchievementsFromLevel.
		boardScore = 0;
		pencilsScore = 0;
		inkScore = 0;
		hintPowerUpsUsed = 0;
		shufflePowerUpsUsed = 0;
		timePowerUpsUsed = 0;
		letterUnlockedPopUp = false;
		levelPassed = false;

		arcadeAddTime.enabled = false;

		// Game state is marked before the board is built; the alphabet read next supplies the
		// filler letters used by rellenaTablero.
		EstadoJuego.estadojuego.setPlayedBoard (true);
		abecedario = EstadoJuego.estadojuego.getAlphabetForBoard ();



        listOfSwypeLetters = new List<BoardLetter>();

        // Each component is fetched by tag only when not already set; if the tagged object is
        // absent, GetComponent is called on null and a NullReferenceException follows.
        if (timer == null)
        {
            GameObject time = GameObject.FindGameObjectWithTag("Timer");
            timer = (Timer)time.GetComponent(typeof(Timer));
        }
        if (wordsToFind == null)
        {
            GameObject wordsBoard = GameObject.FindGameObjectWithTag("WordsToFindBoard");
            wordsToFind = (DisplayWords)wordsBoard.GetComponent(typeof(DisplayWords));
        }

        if (uiMan == null)
        {
			GameObject uiManager = GameObject.FindGameObjectWithTag("UIManager");
            uiMan = (UIManager)uiManager.GetComponent(typeof(UIManager));
        }
		// Marks the plain board screen as current; later pop-ups switch it to board-shop,
		// board-achievement and similar names.
		uiMan.setScreen ("board");

		// Configuración del nivel actual.
		int level = EstadoJuego.estadojuego.getActualLevelUser();
		// levelType names the mode (normal, shuffle, blitz, rush or arcade) and chooses the type
		// icon and the tutorial below.
		string levelType = EstadoJuego.estadojuego.getLevelType(level);

		// Se cargan las configuracioens de la lista de arcade
		if (level == EstadoJuego.MODE_ARCADE_LIVES) {
			this.arcadeWordsFound = new List<string> ();
			this.loadArcadeConfiguration ();
		}

		// Se carga la primera pantalla
        if (level == EstadoJuego.MODE_QUICKPLAY) {
			// Quick play and arcade have no pack, so the letter icon is replaced by a mode icon
			// and the level label is left empty.
			levelLetterIcon.sprite = Resources.Load<Sprite>("Sprites/img_mainMenu_menuSup2_icon_quickPlay");
			levelLetterFilledIcon.enabled = false;
			levelNumberLabel.text = string.Empty;
        } else if (level == EstadoJuego.MODE_ARCADE_LIVES) {
			levelLetterIcon.sprite = Resources.Load<Sprite>("Sprites/img_gameScene_menuSup_icon_arcade_counterPopup");
			levelLetterFilledIcon.enabled = false;
			levelNumberLabel.text = string.Empty;
        } else {
			// For pack levels, level / 1000 selects the pack and level % 1000 the zero-based level
			// inside it; level 2004, for example, uses pack 2 and shows the label 5.
			levelLetterIcon.sprite = Resources.Load<Sprite>("Sprites/img_mainMenu_letter_" + EstadoJuego.estadojuego.getPackLetterID(level / 1000));
            levelLetterFilledIcon.sprite = Resources.Load<Sprite>("Sprites/img_mainMenu_letter_" + EstadoJuego.estadojuego.getPackLetterID(level / 1000) + "_filled");
            // Fraction of the pack's ink already collected, used as the fill of the letter icon
            // through its Scrollbar size.
            float filled = (float)EstadoJuego.estadojuego.getInkPerPack(level / 1000) / (float)EstadoJuego.estadojuego.getMaxInkPerPack(level / 1000);

            // A nearly full pack is drawn at 0.85 so it does not look complete: 0.9 shows as 0.85,
            // while 1.0 and anything up to 0.85 show unchanged.
            if((filled < 1) && (filled > 0.85f))
            {
                levelLetterIcon.GetComponent<Scrollbar>().size = 0.85f;
            }
            else
            {
                levelLetterIcon.GetComponent<Scrollbar>().size = filled;
            }
            levelNumberLabel.text = ((level % 1000) + 1).ToString();
        }

		if (level == EstadoJuego.MODE_ARCADE_LIVES) {
			levelTypeIcon.sprite = Resources.Load<Sprite>("Sprites/img_mainMenu_playPackLevel_icon_gameType_arcade");
		} else {
			levelTypeIcon.sprite = Resources.Load<Sprite>("Sprites/img_mainMenu_playPackLevel_icon_gameType_" + levelType);
		}
		coinsBalance.text = EstadoJuego.estadojuego.getCoinsBalance().ToString();

		// Google Analytics log
        if (level == EstadoJuego.MODE_QUICKPLAY)
        {
			GoogleAnalyticsV4.instance.LogEvent ("Level", "Start", "Quick", 1);
            GoogleAnalyticsV4.instance.LogEvent("Quick", "Type", EstadoJuego.estadojuego.getLevelType(EstadoJuego.MODE_QUICKPLAY), 1);
            GoogleAnalyticsV4.instance.LogEvent("Quick", "Difficulty", EstadoJuego.estadojuego.getLevelAmountWords(EstadoJuego.MODE_QUICKPLAY).ToString(), 1);
            GoogleAnalyticsV4.instance.LogEvent("Quick", "Size", EstadoJuego.estadojuego.getLevelSizeVertical(EstadoJuego.MODE_QUICKPLAY).ToString() + "x" + EstadoJuego.estadojuego.getLevelSizeHorizontal(EstadoJuego.MODE_QUICKPLAY).ToString(), 1);
		} else if (level == EstadoJuego.MODE_ARCADE_LIVES) {
			GoogleAnalyticsV4.instance.LogEvent ("Level", "Start", "Arcade", 1);
		} else {
			GoogleAnalyticsV4.instance.LogEvent ("Level", "Start", "" + EstadoJuego.estadojuego.getActualLevelUser(), 1);
		}

		// Se carga el level de tipo quickplay o de tipo Pack
		if (level != EstadoJuego.MODE_ARCADE_LIVES) {
			// Pack and quick play levels read fixed sizes; arcade takes a square size picked at
			// random from the current round's range.
			levelDirections = EstadoJuego.estadojuego.getLevelDirections (EstadoJuego.estadojuego.getActualLevelUser ());
			sizeHorizontal = EstadoJuego.estadojuego.getLevelSizeHorizontal (EstadoJuego.estadojuego.getActualLevelUser ());
			sizeVertical = EstadoJuego.estadojuego.getLevelSizeVertical (EstadoJuego.estadojuego.getActualLevelUser ());
		} else {
			levelDirections = this.getArcadeDirections ();
			sizeHorizontal = this.getArcadeSizeX ();
			sizeVertical = sizeHorizontal;
		}

		// Pool para BoardLetter
		boarLetterObjectPool = new List<BoardLetter>();
		// The pool holds exactly one board's tiles for fixed levels, but 400 in arcade, enough for
		// a square board of up to 20 by 20, since each round may choose a different size.
		if (EstadoJuego.estadojuego.getActualLevelUser () != EstadoJuego.MODE_ARCADE_LIVES) {
			// Se carga el pool en base al nivel
			for (int i = 0; i < sizeVertical*sizeHorizontal; i++) {
				// Tiles are parented to this object with worldPositionStays false so they use
				// local layout, and stay inactive until Generate_board takes them.
				GameObject newTile = Instantiate (itemPrefab);
				newTile.transform.SetParent (this.gameObject.transform, false);
				BoardLetter temporalBoardLetter = (BoardLetter)newTile.GetComponent (typeof(BoardLetter));
				temporalBoardLetter.gameObject.SetActive (false);
				boarLetterObjectPool.Add (temporalBoardLetter);
				
			}
		} else {
			// Se cargan todos los objetos necesarios
			for (int i = 0; i < 400; i++) {
				GameObject newTile = Instantiate (itemPrefab);
				newTile.transform.SetParent (this.gameObject.transform, false);
				BoardLetter temporalBoardLetter = (BoardLetter)newTile.GetComponent (typeof(BoardLetter));
				temporalBoardLetter.gameObject.SetActive (false);
				boarLetterObjectPool.Add (temporalBoardLetter);
				
			}
		}

		// Rows first: board[i, j] is row i of sizeVertical and column j of sizeHorizontal.
		board = new BoardLetter[sizeVertical, sizeHorizontal];

        // El board se crea en base al nivel
        Generate_board(EstadoJuego.estadojuego.getActualLevelUser());

		// Dibuja el tablero con las palabras esparcidas por todo el tablero.
		drawBoard ();

		// Tutorial...
		tutorial.init();
		// Becomes true when any tutorial starts; in that case the start-level pop-up is not shown
		// at the end.
		bool thereIsMessage = false;
		// Each tutorial pauses the timer while it plays, so no level time is counted during it.
		if (!EstadoJuego.estadojuego.isTutorialGameSceneCompleted()) {
			timer.setPause (true);
			tutorial.transform.gameObject.SetActive (true);
			tutorial.playGameSceneTutorial ();
			thereIsMessage = true;
		} else {
			tutorial.transform.gameObject.SetActive (false);
		}

		// The hidden-letters tutorial runs only for levels with hidden letters whose tutorial has
		// not been completed.
		if (!EstadoJuego.estadojuego.isTutorialGameSceneHiddenCompleted() && EstadoJuego.estadojuego.getHiddenLetters(EstadoJuego.estadojuego.getActualLevelUser()) == true) {
			timer.setPause (true);
			tutorial.transform.gameObject.SetActive (true);
			tutorial.playGameSceneHiddenTutorial ();
			thereIsMessage = true;
		} else {
			tutorial.transform.gameObject.SetActive (false);
		}

		// For each mode the mode's tutorial plays the first time, and for normal, shuffle, blitz
		// and rush also when the current pack equals getPackIdForTutorial; otherwise, if nothing
		// else was shown, the tutorial object is destroyed.
		switch (levelType) {
		case "arcade":
			if (!EstadoJuego.estadojuego.isTutorialGameSceneArcadeCompleted()) {
				timer.setPause (true);
				tutorial.transform.gameObject.SetActive (true);
				tutorial.playGameSceneArcadeTutorial ();
				thereIsMessage = true;
			} else if(!thereIsMessage){
				tutorial.transform.gameObject.SetActive (true);
				Destroy(tutorial.transform.gameObject);
			}
			break;
		case "normal":
			if (!EstadoJuego.estadojuego.isTutorialGameSceneNormalCompleted() || EstadoJuego.estadojuego.getPackIdForTutorial() == (level / 1000)) {
				timer.setPause (true);
				tutorial.transform.gameObject.SetActive (true);
				tutorial.playGameSceneNormalTutorial ();
				thereIsMessage = true;
			} else if(!thereIsMessage){
				tutorial.transform.gameObject.SetActive (true);
				Destroy(tutorial.transform.gameObject);
			}
			break;
		case "shuffle":
			if (!EstadoJuego.estadojuego.isTutorialGameSceneShuffleCompleted() || EstadoJuego.estadojuego.getPackIdForTutorial() == (level / 1000)) {
				timer.setPause (true);
				tutorial.transform.gameObject.SetActive (true);
				tutorial.playGameSceneShuffleTutorial ();
				thereIsMessage = true;
			} else if(!thereIsMessage){
				tutorial.transform.gameObject.SetActive (true);
				Destroy(tutorial.transform.gameObject);
			}
			break;
		case "blitz":
			if (!EstadoJuego.estadojuego.isTutorialGameSceneBlitzCompleted() || EstadoJuego.estadojuego.getPackIdForTutorial() == (level / 1000)) {
				timer.setPause (true);
				tutorial.transform.gameObject.SetActive (true);
				tutorial.playGameSceneBlitzTutorial ();
				thereIsMessage = true;
			} else if(!thereIsMessage){
				tutorial.transform.gameObject.SetActive (true);
				Destroy(tutorial.transform.gameObject);
			}
			break;
		case "rush":
			if (!EstadoJuego.estadojuego.isTutorialGameSceneRushCompleted() || EstadoJuego.estadojuego.getPackIdForTutorial() == (level / 1000)) {
				timer.setPause (true);
				tutorial.transform.gameObject.SetActive (true);
				tutorial.playGameSceneRushTutorial ();
				thereIsMessage = true;
			} else if(!thereIsMessage){
				tutorial.transform.gameObject.SetActive (true);
				Destroy(tutorial.transform.gameObject);
			}
			break;
		}

		// With no tutorial, the board's children are hidden behind the grey mask and the timer
		// stays paused until continueStartLevelPopUp runs.
		if (!thereIsMessage) {
			greyMask.SetActive (true);
			foreach (Transform child in boardPanel.transform) {
				child.gameObject.SetActive (false);
			}
			timer.setPause (true);
			startLevelPopUp.SetActive (true);
		}

		// Chache ads
		EstadoJuego.estadojuego.requestInterstitial ();
	}

	// --------------- PARA NO REPETIR CODIGO -------------

	/// <summary>
	/// Sets the board for arcade.
	/// </summary>
	private void setBoardForArcade() {
		// The round counter rises before any getter runs, so the new board and the time bonus
		// shown as +value both come from the next round's settings.
		this.arcadeIndex++;
		this.arcadeAddTime.gameObject.SetActive (true);
		this.arcadeAddTime.enabled = true;
		this.arcadeAddTime.text = "+" + getArcadeTimePerRound ();
		this.arcadeAnimTime ();
		this.timer.addTime(getArcadeTimePerRound());

		// Elimina los objetos BoardLetter de antiguo tablero
		foreach (BoardLetter boardLetter in this.board) {
			// The old board's tiles are switched off and appended to the pool so the new board can
			// reuse them.
			boardLetter.gameObject.SetActive (false);
			this.boarLetterObjectPool.Add (boardLetter);
		}

		// Destruye los objetos de palabras a encontrar del tablero anterior
		foreach (Transform child in this.wordsToFind.GetComponentInChildren<Transform>()) {
			// The word list UI of the previous round is destroyed before a new word list is set in
			// Generate_board.
			GameObject.Destroy (child.gameObject);
		}

		// Directions and size are chosen again for the new round, and the board array is remade
		// because the size can change.
		this.levelDirections = this.getArcadeDirections ();
		this.sizeHorizontal = this.getArcadeSizeX ();
		this.sizeVertical = this.sizeHorizontal;
		this.board = new BoardLetter[sizeVertical, sizeHorizontal];

		// Regenerating and redrawing give the reused tiles their letters and positions for the new
		// size.
		this.Generate_board (EstadoJuego.MODE_ARCADE_LIVES);
		this.drawBoard ();
	}

	/// <summary>
	/// Generate the board.
	/// </summary>
	/// <param name="levelNumber">Level number.</param>
	private void Generate_board(int levelNumber) {
		// boardAux mirrors the board as plain strings; Generador and findSolutions work on it, and
		// letters reach the tiles only for placements that succeed.
		string[,] boardAux = new string[sizeVertical,sizeHorizontal];

		// Se recorre todo el tablero para crear los objetos de Letras
		for(int i= 0;i< sizeVertical;i++){
			// Each cell takes the first pooled tile, which is then removed from the pool, so the
			// pool must hold at least sizeVertical times sizeHorizontal tiles.
			for(int j=0;j<sizeHorizontal;j++){
				BoardLetter boardLetter = boarLetterObjectPool [0];
				boardLetter.gameObject.SetActive (true);
				board[i,j] = boardLetter;
				board[i,j].initialSetup(i,j,EstadoJuego.EMPTY);
				boarLetterObjectPool.RemoveAt (0);
				boardAux [i, j] = EstadoJuego.EMPTY;
			}
		}

		// Retries until Generador places every word and a random filler passes the uniqueness
		// check.
		bool postBoardCreated = false;
		while(!boardFilled || !postBoardCreated) {	// Se repite hasta que el tablero se rellene y que el tablero sea válido
			// Every attempt starts from an empty grid and empty tile values.
			for(int i= 0;i< sizeVertical;i++) {
				for(int j= 0;j< sizeHorizontal;j++) {
					board[i,j].setValue(EstadoJuego.EMPTY);
					boardAux [i, j] = EstadoJuego.EMPTY;
				}
			}

            // Labels board to find
            if (levelNumber != EstadoJuego.MODE_ARCADE_LIVES) {
                // A new word list is requested on every attempt, so a retry may use different
                // words.
                wordsToFind.setWords(EstadoJuego.estadojuego.generateWordsForLevel(levelNumber));
			} else {
				// Arcade words depend on the round's word count and the board size, and the words
				// found so far are passed along.
				wordsToFind.setWords(EstadoJuego.estadojuego.generateWordsForArcade((this.getArcadeNumOfWords()), this.sizeHorizontal, this.sizeVertical, this.arcadeWordsFound.ToArray()));
			}

			// Total letters of all words; the crossing minimum below is a percentage of it.
			int totalCrossign = 0;
			foreach (string word in wordsToFind.getWords()) {
				totalCrossign += word.Length;
			}

			// globalScore is reset because Generador adds each kept placement's crossing count to
			// it.
			globalScore = 0;
			int minimmalLevelOfCrossingWords = 0;
			if (levelNumber != EstadoJuego.MODE_ARCADE_LIVES) {
				// Integer truncation: words of 5, 6 and 4 letters (15 in total) with a crossing
				// level of 30 need at least 4 shared letters, since 4.5 is truncated.
				minimmalLevelOfCrossingWords = (int)(totalCrossign * (EstadoJuego.estadojuego.getLevelOfCrossingWords (levelNumber) / 100f));
			} else {
				minimmalLevelOfCrossingWords = (int)(totalCrossign * (this.getArcadeLevelOfCrossingWords() / 100f));
			}
			// Write words to the board
			boardFilled=Generador(0, boardAux);

			// Boards with too few crossings are dropped and the loop builds a new one.
			if(globalScore >= minimmalLevelOfCrossingWords) {
				postBoardCreated = false;
				// The filler works on a copy so every one of the five tries starts from the same
				// placed words.
				string[,] boardAuxPost = (string[,]) boardAux.Clone();
				rellenaTablero (boardAuxPost);
				int cont = 0;

				// Up to five random fillers are tried; if none passes, postBoardCreated stays
				// false and the outer loop starts over with a new word list.
				while (cont < 5) {
					bool anyWordInvalid = false;

					// Check for all words
					foreach (string word in wordsToFind.getWords()) {
						// anyWordInvalid is set true as soon as any word does not appear exactly
						// once. Only a filler where every word passes is kept.
						if (!this.checkIfValid (boardAuxPost, word)) {
							anyWordInvalid = true;
						}
					}

					if (!anyWordInvalid) {
						postBoardCreated = true;
						cont = 5;
					} else {
						// A failed filler is discarded and a fresh copy of the placed words is
						// filled again.
						boardAuxPost = (string[,]) boardAux.Clone();
						rellenaTablero (boardAuxPost);
						cont++;
					}
				}

				if (postBoardCreated) {
					// Only empty tiles take filler letters; the placed words were already written
					// to the tiles by Generador.
					copiaTablero (boardAuxPost);
				}
			}
		}
	}
	/// <summary>
	/// Writes the in auxiliary board.
	/// </summary>
	/// <returns>The in auxiliary board.</returns>
	/// <param name="boardAux">Board auxiliary.</param>
	/// <param name="dir">Direction.</param>
	/// <param name="Posx">Posx.</param>
	/// <param name="Posy">Posy.</param>
	/// <param name="wordInBoard">Current word.</param>

	private string[,] writeInBoardAux(string[,] boardAux, int dir, int Posx, int Posy, string wordInBoard){
		// The letters are written into boardAux itself, so the caller sees them.
		// The first index is called Posx but is the row index of the array. Case 0 moves along
		// that index, case 1 along the second index, case 2 adds one to both, and case 3 subtracts
		// one from the first and adds one to the second.
		switch(dir){
			case 0: // Horizontal
				int i = Posx;
				int n = 0;
				// The start cell and length come from a Solution made by findSolutions, whose
				// start ranges keep every index inside the grid.
				while(i < wordInBoard.Length+Posx){
					boardAux[i, Posy]=wordInBoard[n].ToString();
					i++;
					n++;
				}
				break;
			case 1: // Vertical
				int j = Posy;
				int m = 0;
				while(j < wordInBoard.Length+Posy){
					boardAux[Posx, j]=wordInBoard[m].ToString();
					j++;
					m++;
				}
				break;
			case 2: // Horizontal + Vertical in 45 degrees
				int a = Posx;
				int b = Posy;
				int c = 0;
				while(a < wordInBoard.Length+Posx){
					boardAux[a, b]=wordInBoard[c].ToString();
					a++;
					b++;
					c++;
				}
				break;
			case 3: // Horizontal + Vertical in 135 degrees
				int x = Posx;
				int y = Posy;
				int z = 0;
				// Case 3 loops on the second index because the first one falls: a word of length 3
				// at (5, 1) fills (5, 1), (4, 2) and (3, 3).
				while(y < wordInBoard.Length+Posy){
					boardAux[x, y]=wordInBoard[z].ToString();
					x--;
					y++;
					z++;
				}
				break;
		}
		// Returns the same array it was given, so the caller can pass the result straight into the
		// next recursion.
		return boardAux;
	}
	/// <summary>
	/// Checks if the board is valid.
	/// </summary>
	/// <returns><c>true</c>, if valid was checked, <c>false</c> otherwise.</returns>
	/// <param name="boardAux">Board auxiliary.</param>
	/// <param name="word">Word.</param>
	private bool checkIfValid(string[,] boardAux, string word){
		// Counts how often the word can be read on the grid in any of the eight directions,
		// whatever levelDirections allows.
		int num_words_found = 0;

		// Get the reversed string
		string wordReversed = string.Empty;
		// Builds the reversed word one character at a time; scans 4 to 7 look for it along the
		// same lines as scans 0 to 3.
		for (int i = word.Length - 1; i >= 0; i--) {
			wordReversed += word [i];
		}

		// Scans 0 and 4 move along the first index, 1 and 5 along the second, 2 and 6 down the
		// main diagonal, and 3 and 7 up the other diagonal.
		for (int i = 0; i < 8; i++) {
			// Check Right to Left words
			if ((i == 0 || i == 4)) {
				// Start positions stop where the word would leave the grid, so no index goes out
				// of range.
				for (int k = 0; k <= sizeVertical - word.Length; k++) {
					for (int j = 0; j < sizeHorizontal; j++) {
						int l = 0;
						if (i == 0) {
							// l ends as the number of leading letters that match; l equal to the
							// word length is a full match.
							while (l < word.Length && word [l].ToString () == boardAux [k + l, j]) {
								l++;
							}
							if (l == word.Length) {
								num_words_found++;
								// A palindrome such as LEVEL matches forward and reversed at the
								// same cells, so two matches are allowed for it and one for other
								// words; any extra match returns false at once.
								if (word == wordReversed && num_words_found > 2) {
									return false;
								} else if (word != wordReversed && num_words_found > 1) {
									return false;
								}
							}
						} else {
							while (l < word.Length && wordReversed [l].ToString () == boardAux [k + l, j]) {
								l++;
							}
							
							if (l == word.Length) {
								num_words_found++;
								if (word == wordReversed && num_words_found > 2) {
									return false;
								} else if (word != wordReversed && num_words_found > 1) {
									return false;
								}
							}
						}
					}
				}
			}

			// Check Down to Up words
			if ((i == 1 || i == 5)) {
				for (int k = 0; k < sizeVertical; k++) {
					for (int j = 0; j <= sizeHorizontal - word.Length; j++) {
						int l = 0;
						if (i == 1) {
							while (l < word.Length && word [l].ToString () == boardAux [k, j + l]) {
								l++;
							}
							if (l == word.Length) {
								num_words_found++;
								if (word == wordReversed && num_words_found > 2) {
									return false;
								} else if (word != wordReversed && num_words_found > 1) {
									return false;
								}
							}
						} else {
							while (l < word.Length && wordReversed [l].ToString () == boardAux [k, j + l]) {
								l++;
							}
							
							if (l == word.Length) {
								num_words_found++;
								if (word == wordReversed && num_words_found > 2) {
									return false;
								} else if (word != wordReversed && num_words_found > 1) {
									return false;
								}
							}
						}
					}
				}
			}
			
			// Check diagonal left words
			if ((i == 2 || i == 6)) {
				for (int k = 0; k <= sizeVertical - word.Length; k++) {
					for (int j = 0; j <= sizeHorizontal - word.Length; j++) {
						int l = 0;
						if (i == 2) {
							while (l < word.Length && word [l].ToString () == boardAux [k + l, j + l]) {
								l++;
							}
							if (l == word.Length) {
								num_words_found++;
								if (word == wordReversed && num_words_found > 2) {
									return false;
								} else if (word != wordReversed && num_words_found > 1) {
									return false;
								}
							}
						} else {
							while (l < word.Length && wordReversed [l].ToString () == boardAux [k + l, j + l]) {
								l++;
							}
							
							if (l == word.Length) {
								num_words_found++;
								if (word == wordReversed && num_words_found > 2) {
									return false;
								} else if (word != wordReversed && num_words_found > 1) {
									return false;
								}
							}
						}
					}
				}
			}
			
			// Check diagonal right words
			if ((i == 3 || i == 7)) {
				// Starts at row word.Length - 1 because the word climbs: letter l sits at row k -
				// l and column j + l.
				for (int k = word.Length - 1; k < sizeVertical; k++) {
					for (int j = 0; j <= sizeHorizontal - word.Length; j++) {
						int l = 0;
						if (i == 3) {
							while (l < word.Length && word [l].ToString () == boardAux [k - l, j + l]) {
								l++;
							}
							if (l == word.Length) {
								num_words_found++;
								if (word == wordReversed && num_words_found > 2) {
									return false;
								} else if (word != wordReversed && num_words_found > 1) {
									return false;
								}
							}
						} else {
							while (l < word.Length && wordReversed [l].ToString () == boardAux [k - l, j + l]) {
								l++;
							}
							
							if (l == word.Length) {
								num_words_found++;
								if (word == wordReversed && num_words_found > 2) {
									return false;
								} else if (word != wordReversed && num_words_found > 1) {
									return false;
								}
							}
						}
					}
				}
			}
		}
		// The counts must be exact, so a word missing from the grid also fails, because 0 is
		// neither 1 nor 2.
		if(word == wordReversed){
			return num_words_found == 2;
		}else{
			return num_words_found == 1;
		}
	}
	
	/// <summary>
	/// Finds all solutions for a World.
	/// </summary>
	/// <returns>The solutions.</returns>
	/// <param name="boardAux">Board auxiliary.</param>
	/// <param name="word">Word.</param>
	private List<Solution> findSolutions(string[,] boardAux, string word){
		// Lists every legal placement of the word together with its crossing count; Generador
		// sorts and tries them.
		List<Solution> solutions = new List<Solution>();
		bool valida = true;

		// Get the reversed string
		string wordReversed = string.Empty;
		for (int i = word.Length - 1; i >= 0; i--) {
			wordReversed += word [i];
		}
		// Get all solutions, recorre 8 direcciones
		for(int dir = 0; dir < levelDirections.Length; dir++){
			// Only directions whose character in levelDirections is '1' are tried, and a string
			// shorter than 8 limits the directions to its length.
			if(levelDirections[dir] == '1') {
				// Cambia entre la palabra original y su reverso.
				if(dir > 3) {
					// From direction 4 on the reversed word is used; since directions are visited
					// in order, word stays reversed for every later one.
					word = wordReversed;
				}
				// Check Right to Left words
				if((dir == 0 || dir == 4)){
					// The start range keeps the whole word inside the grid; a word longer than the
					// side gives no start and no solution in this direction.
					for(int i = 0;i <= sizeVertical-word.Length;i++){
						for(int j = 0;j<sizeHorizontal;j++){
							int k=0;
							// crossing counts cells that already hold the needed letter, and a
							// cell holding any other letter makes the placement invalid; for CAT
							// over the cells empty, A, empty the placement is valid with crossing
							// 1.
							int crossing = 0;
							valida = true;
							while(k < word.Length && valida){
								if(word[k].ToString() == boardAux[i+k,j]){
									crossing++;
								}else if(boardAux[i+k,j] != EstadoJuego.EMPTY){
									valida = false;
								}
								k++;
							}
							if(valida){
								// The stored dir keeps 4 to 7 for reversed placements; Generador
								// turns them back into 0 to 3 plus a reverse flag.
								solutions.Add( new Solution(dir,i,j,crossing) );
							}
						}
					}
				}
				// Check Down to Up words
				if((dir == 1 || dir == 5)){
					for(int i = 0;i < sizeVertical;i++){
						for(int j = 0 ;j<= sizeHorizontal-word.Length;j++){
							int k=0;
							int crossing = 0;
							valida = true;
							while(k < word.Length && valida){
								if(word[k].ToString() == boardAux[i,j+k]){
									crossing++;
								}else if(boardAux[i,j+k] != EstadoJuego.EMPTY){
									valida = false;
								}
								k++;
							}
							if(valida){
								solutions.Add( new Solution(dir,i,j,crossing) );
							}
						}
					}
				}
				// Check diagonal left words
				if((dir == 2 || dir == 6)){
					for(int i = 0;i<= sizeVertical-word.Length;i++){
						for(int j = 0;j<= sizeHorizontal-word.Length;j++){
							int k=0;
							int crossing = 0;
							valida = true;
							while(k < word.Length && valida){
								if(word[k].ToString() == boardAux[i+k,j+k]){
									crossing++;
								}else if(boardAux[i+k,j+k] != EstadoJuego.EMPTY){
									valida = false;
								}
								k++;
							}
							if(valida){
								solutions.Add( new Solution(dir,i,j,crossing) );
							}
						}
					}
				}
				// Check diagonal right words
				if((dir == 3 || dir == 7)){
					// For the rising diagonal the start is its lowest cell, so the start row
					// begins at word.Length - 1.
					for(int i = word.Length-1; i < sizeVertical;i++){
						for(int j = 0;j<=sizeHorizontal-word.Length;j++){
							int k=0;
							int crossing = 0;
							valida = true;
							while(k < word.Length && valida){
								if(word[k].ToString() == boardAux[i-k,j+k]){
									crossing++;
								}else if(boardAux[i-k,j+k] != EstadoJuego.EMPTY){
									valida = false;
								}
								k++;
							}
							if(valida){
								solutions.Add( new Solution(dir,i,j,crossing) );
							}
						}
					}
				}
			}
		}
		
		// An empty list means the word cannot be placed on this grid.
		return solutions;
	}

	/// <summary>
	/// Gnerates the board recursive form.
	/// </summary>
	/// <returns><c>true</c>, if it was gnerated the board, <c>false</c> otherwise.</returns>
	/// <param name="index">Index.</param>
	/// <param name="boardAux">Board auxiliary.</param>
	private bool Generador(int index, string[,] boardAux){
		// Get word of index word found
		string word = wordsToFind.getWords()[index];
		
		// Places word number index and, through recursion, every later word, returning true once
		// the last one is placed; letters reach the tiles only while a successful recursion
		// unwinds, so the last word is written first.
		int px;
		int py;
		int crossing = 0;
		
		// Search the next word if current is found
		if(wordsToFind.isFound(index)) {
			// Found words are skipped, which lets resetBoard reuse this method for a shuffle that
			// places only the words still to find.
			if(index == wordsToFind.getLengthOfArray()-1) {
				return true;
			}
			return Generador(index + 1, boardAux);
		}

		bool reverse = false;

		// originalWord keeps the forward spelling because positions are always stored under it,
		// even for a reversed placement.
		string originalWord = word;
		string reversedWord = string.Empty;
		for (int i = word.Length - 1; i >= 0; i--) {
			reversedWord += word [i];
		}
		
		List<Solution> listSolutions = findSolutions(boardAux, word);
		// Sorted by crossing, largest first, so taking the first entry prefers the placement
		// sharing the most letters.
		listSolutions.Sort (delegate(Solution x, Solution y) {
			return -1 * x.getCrossing().CompareTo(y.getCrossing());
		});

		while (listSolutions.Count > 0) {
			Solution solut;
			int dir;
			// Get an solution - if word is not last of list get a ramdom solution
			bool allFind = true;
			for(int i = 0; i < index; i++) {
				if (!wordsToFind.isFound(i)) {
					allFind = false;
				}
			}
			if(allFind) {
				// Random.Range with ints excludes the upper bound, so any list position can be
				// picked; the tried placement is removed so a failed branch moves on to another
				// one.
				int numSolution = Random.Range(0,listSolutions.Count);
				solut = listSolutions[numSolution];
				dir = solut.getDir();
				px = solut.getPx();
				py = solut.getPy();
				crossing = solut.getCrossing();
				listSolutions.RemoveAt(numSolution);
			} else {
				solut = listSolutions[0];
				dir = solut.getDir();
				px = solut.getPx();
				py = solut.getPy();
				crossing = solut.getCrossing();
				listSolutions.RemoveAt(0);
			}
			
			// Cambia entre la palabra original y su reverso.
			if (dir > 3) {
				// Directions 4 to 7 are the reversed word written along directions 0 to 3.
				dir -= 4;
				word = reversedWord;
				reverse = true;
			} else {
				word = wordsToFind.getWords()[index];
				reverse = false;
			}
			
			// Si se está en la última palabra a buscar
			if (index == (wordsToFind.getLengthOfArray() - 1)) {
				
				// Se recorre la solucón actual y se escribe en el tablero las letras
				// Se actualiza el estao de la palabra si es inicio o final de la palabra
				switch (dir) {
				// For the last word the tiles are written at once; with a reversed word the first
				// written cell holds the original word's last letter, so it becomes the final
				// position and the last written cell the initial one.
				case 0: // Se escribe y se actualiza Horizontal
					int k = px;
					int j = 0;
					while (k < word.Length + px) {
						if(reverse) {
							if(j == 0) {
								wordsToFind.setFinalPosition(originalWord, k, py);
							} else if(j == word.Length-1) {
								wordsToFind.setInitialPosition(originalWord, k, py);
							}
						} else {
							if(j == 0) {
								wordsToFind.setInitialPosition(word, k, py);
							} else if(j == word.Length-1) {
								wordsToFind.setFinalPosition(word, k, py);
							}
						}
						board[k,py].setValue(word[j].ToString());
						k++;
						j++;
					}
					break;
				case 1: // Se escribe y se actualiza Vertical
					int l = py;
					int m = 0;
					while (l < word.Length + py) {
						if(reverse) {
							if(m == 0) {
								wordsToFind.setFinalPosition(originalWord, px, l);
							} else if(m == word.Length-1) {
								wordsToFind.setInitialPosition(originalWord, px, l);
							}
						} else {
							if(m == 0) {
								wordsToFind.setInitialPosition(word, px, l);
							} else if(m == word.Length-1) {
								wordsToFind.setFinalPosition(word, px, l);
							}
						}
						board[px,l].setValue(word[m].ToString());
						l++;
						m++;
					}
					break;
				case 2: // Se escribe y se actualiza Horizontal + Vertical a 45 grados
					int o = px;
					int n = py;
					int p = 0;
					while (o < word.Length + px) {
						if(reverse) {
							if(p == 0) {
								wordsToFind.setFinalPosition(originalWord, o, n);
							} else if(p == word.Length-1) {
								wordsToFind.setInitialPosition(originalWord, o, n);
							}
						} else {
							if(p == 0) {
								wordsToFind.setInitialPosition(word, o, n);
							} else if(p == word.Length-1) {
								wordsToFind.setFinalPosition(word, o, n);
							}
						}
						board[o,n].setValue(word[p].ToString());
						o++;
						n++;
						p++;
					}
					break;
				case 3: // Se escribe y se actualiza Horizontal + Vertical a 135 grados
					int r = px;
					int q = py;
					int s = 0;
					// The rising diagonal loops on the second index, which grows while the first
					// index falls.
					while (q < word.Length + py) {
						if(reverse) {
							if(s == 0) {
								wordsToFind.setFinalPosition(originalWord, r, q);
							} else if(s == word.Length-1) {
								wordsToFind.setInitialPosition(originalWord, r, q);
							}
						} else {
							if(s == 0) {
								wordsToFind.setInitialPosition(word, r, q);
							} else if(s == word.Length-1) {
								wordsToFind.setFinalPosition(word, r, q);
							}
						}
						board[r, q].setValue(word[s].ToString());
						r--;
						q++;
						s++;
					}
					break;
				}
				// boardAux is updated too, so the filler and the uniqueness check see the last
				// word.
				writeInBoardAux(boardAux,dir,px,py,word);
				// The crossing of every kept placement adds up in globalScore, which
				// Generate_board compares with its minimum.
				globalScore += crossing;
				return true;
			}
			
			// En caso de no ser la última palabra a encontrar, se escribe de modo auxiliar y la siguuiente vuelta de la función recursiva se mantiene
			boardFilled = Generador(index + 1, writeInBoardAux(boardAux,dir,px,py,word));
			// The later words fit, so this word's letters and positions are now written to the
			// tiles in the same way as for the last word.
			if(boardFilled) {
				
				switch (dir) {
				case 0: // Horizontal
					int i = px;
					int g = 0;
					while (i < word.Length + px) {
						if(reverse) {
							if(g == 0) {
								wordsToFind.setFinalPosition(originalWord, i, py);
							} else if(g == word.Length-1) {
								wordsToFind.setInitialPosition(originalWord, i, py);
							}
						} else {
							if(g == 0) {
								wordsToFind.setInitialPosition(word, i, py);
							} else if(g == word.Length-1) {
								wordsToFind.setFinalPosition(word, i, py);
							}
						}
						board[i,py].setValue(word[g].ToString());
						i++;
						g++;
					}
					break;
				case 1: // Vertical
					int j = py;
					int m = 0;
					while (j < word.Length + py) {
						if(reverse) {
							if(m == 0) {
								wordsToFind.setFinalPosition(originalWord, px, j);
							} else if(m == word.Length-1) {
								wordsToFind.setInitialPosition(originalWord, px, j);
							}
						} else {
							if(m == 0) {
								wordsToFind.setInitialPosition(word, px, j);
							} else if(m == word.Length-1) {
								wordsToFind.setFinalPosition(word, px, j);
							}
						}
						board[px,j].setValue(word[m].ToString());
						j++;
						m++;
					}
					break;
				case 2: // Horizontal + Vertical en 45 degrees
					int l = px;
					int k = py;
					int n = 0;
					while (l < word.Length + px) {
						if(reverse) {
							if(n == 0) {
								wordsToFind.setFinalPosition(originalWord, l, k);
							} else if(n == word.Length-1) {
								wordsToFind.setInitialPosition(originalWord, l, k);
							}
						} else {
							if(n == 0) {
								wordsToFind.setInitialPosition(word, l, k);
							} else if(n == word.Length-1) {
								wordsToFind.setFinalPosition(word, l, k);
							}
						}
						
						board[l,k].setValue(word[n].ToString());
						l++;
						k++;
						n++;
					}
					break;
				case 3: // Horizontal + Vertical en 135 degrees
					int r = px;
					int q = py;
					int s = 0;
					while (q < word.Length + py) {
						if(reverse) {
							if(s == 0) {
								wordsToFind.setFinalPosition(originalWord, r, q);
							} else if(s == word.Length-1) {
								wordsToFind.setInitialPosition(originalWord, r, q);
							}
						} else {
							if(s == 0) {
								wordsToFind.setInitialPosition(word, r, q);
							} else if(s == word.Length-1) {
								wordsToFind.setFinalPosition(word, r, q);
							}
						}
						board[r, q].setValue(word[s].ToString());
						r--;
						q++;
						s++;
					}
					break;
				}
				
				globalScore += crossing;
				return true;
			}
		}
		// Every placement failed; the caller moves on to its own next placement, or the whole
		// board is regenerated.
		return false;
	}
	/// <summary>
	/// Resets the board.
	/// </summary>
	/// <param name="levelNumber">Level number.</param>
	private void resetBoard(int levelNumber) {
		// Rebuilds the board for a shuffle with the current word list; only words not yet found
		// are placed, because Generador skips found ones.
		string[,] boardAux = new string[sizeVertical,sizeHorizontal];
		
		bool wordFound = false;
		// boardFilled is cleared so the loop below runs at least once.
		boardFilled = false;
		int totalLetter = 0;
		int numWordsMissing = 0;
		for(int i = 0; i < wordsToFind.getLengthOfArray(); i++) {
			if(!wordsToFind.isFound(i)){
				numWordsMissing++;
				totalLetter += wordsToFind.getWords()[i].Length;
			}
		}

		while(!boardFilled  || !wordFound) {
			// All tiles are cleared, including the cells of found words, so their letters are
			// replaced as well.
			for(int j = 0; j< sizeVertical; j++) {
				for(int k = 0; k < sizeHorizontal; k++) {
					board[j,k].setValue(EstadoJuego.EMPTY);
					boardAux [j, k] = EstadoJuego.EMPTY;
				}
			}
			boardFilled=Generador(0, boardAux);
			string[,] boardAuxPost = (string[,]) boardAux.Clone();
			rellenaTablero (boardAuxPost);
			int cont = 0;
			while (cont < 5) {
				// isValid is set true when any word still to find is not readable exactly once;
				// only a false value keeps the filler.
				bool isValid = false;
				
				// Check for all words
				for(int i = 0; i < wordsToFind.getLengthOfArray(); i++) {
					// Found words are not checked, so their letters may turn up anywhere in the
					// new filler.
					if (!wordsToFind.isFound(i) && !this.checkIfValid (boardAuxPost, wordsToFind.getWords()[i])) {
						isValid = true;
					}
				}
				
				if (!isValid) {
					wordFound = true;
					cont = 5;
				} else {
					boardAuxPost = (string[,]) boardAux.Clone();
					rellenaTablero (boardAuxPost);
					cont++;
				}
			}
			
			// When all five fillers fail, the outer loop generates the placements again.
			if (wordFound) {
				copiaTablero (boardAuxPost);
			}
		}
	}
	/// <summary>
	/// Rellenas the tablero.
	/// </summary>
	/// <param name="boardAux">Board auxiliary.</param>
	private void rellenaTablero(string[,] boardAux){

		// Works in place on the grid passed in, which callers give as a clone so the placed words
		// can be refilled again.
		for(int i=0;i < sizeVertical;i++){
			for(int j=0;j < sizeHorizontal;j++){
				// A random index is drawn for every cell, filled or not, but only cells still
				// EMPTY take the letter.
				int positionInAbecedario = Random.Range(0, abecedario.Length);

				if(boardAux[i,j] == EstadoJuego.EMPTY){	// Vacio -> _
					boardAux[i,j] = abecedario[positionInAbecedario].ToString();

				}
			}
		}
	}
	/// <summary>
	/// Copies the board.
	/// </summary>
	/// <param name="boardAux">Board auxiliary.</param>
	private void copiaTablero(string[,] boardAux){
        for (int i = 0; i < sizeVertical; i++)
        {
            for (int j = 0; j < sizeHorizontal; j++)
            {
                // Tiles that already hold a placed word's letter keep it; the rest take the filler
                // letter of the same cell.
                if (board[i, j].getValue() == EstadoJuego.EMPTY)
                {
                    board[i, j].setValue(boardAux[i, j]);
                }
            }
        }
	}
	/// <summary>
	/// Draws the board
	/// </summary>
	private void drawBoard(){

		// Se obtienen las propiedades de tamaño de cada objeto del tablero a dibujar y del panel del tablero.
		RectTransform itemTransform = itemPrefab.GetComponent<RectTransform>();
		// The prefab rect gives the tile's aspect ratio and the container rect the space to fill.
		RectTransform containerTransform = this.gameObject.GetComponent<RectTransform> ();

		//Se calculan el tamaño de cada objeto en el tablero.
		float width = (containerTransform.rect.width - (sizeHorizontal*offsetHorizontal + initialOffset*2)) / sizeHorizontal;
		// Each side is the space left after gaps and margins, split evenly: a 700-wide container
		// with 8 columns, gaps of 30 and margins of 10 gives (700 - (240 + 20)) / 8 = 55.
		float height = (containerTransform.rect.height - (sizeVertical*offsetVertical + initialOffset*2)) / sizeVertical;
		
		// The smaller ratio marks the limiting side; the other side follows from the prefab ratio,
		// so tiles keep the prefab's shape.
		float ratioX = width / itemTransform.rect.width;
		float ratioY = height / itemTransform.rect.height;
		float ratio = itemTransform.rect.width / itemTransform.rect.height;
		if(ratioX < ratioY) {
			sizeWidth = width;
			sizeHeight = width/ratio;
		} else {
			sizeWidth = height*ratio;
			sizeHeight = height;
		}
		
		// Selector
		if(width > height) {
			// incremento is half the smaller raw cell side, used by lookForCombination to shift
			// the selector.
			incremento = height/2;
		} else {
			incremento = width/2;
		}

		// Space left after tiles, gaps and margins is split on both sides to center the grid; if
		// width limits in the example above it is 700 - (440 + 240 + 20) = 0.
		float offsetHorizontalLeft = (containerTransform.rect.width - (sizeWidth*sizeHorizontal + offsetHorizontal*sizeHorizontal + initialOffset*2)) / 2;
		float offsetVerticalTop = (containerTransform.rect.height - (sizeHeight*sizeVertical + offsetVertical*sizeVertical + initialOffset*2)) / 2;

		//Se ejecutan dos bulces for en la que se van dibujando cada elemento del tablero.
		for(int i = 0; i < sizeVertical; i++) {
			for(int j = 0; j < sizeHorizontal; j++) {

				// Se obtiene los datos del objeto a dibujar.
				RectTransform boardItem = board[i,j].GetComponent<RectTransform> ();

				//Se calcula la posicion del item.
				float xPos = -containerTransform.rect.width / 2.0f + sizeWidth*j + offsetHorizontal*j + initialOffset + offsetHorizontalLeft;
				// The formulas take the container center as origin: x starts at the left edge
				// -width/2, and y steps down from the top edge by whole rows and then one more
				// tile height to reach the tile's bottom edge.
				float yPos = containerTransform.rect.height/2 - (sizeHeight*i + offsetVertical*i + initialOffset + offsetVerticalTop + sizeHeight);
				
				//Se crea el objeto.
				boardItem.offsetMin = new Vector2(xPos , yPos );
				xPos = boardItem.offsetMin.x + sizeWidth;
				yPos = boardItem.offsetMin.y + sizeHeight;
				boardItem.offsetMax = new Vector2(xPos , yPos );
			}
		}
	}
	
	/// <summary>
	/// Check if the letter is valid
	/// </summary>
	/// <returns><c>true</c>, if valid combination was ised, <c>false</c> otherwise.</returns>
	/// <param name="finalRow">Final row.</param>
	/// <param name="finalCol">Final col.</param>
	private bool isValidCombination(int finalRow, int finalCol) {
		// A drag is allowed along a row, a column or a 45-degree diagonal, where the row change
		// equals the column change or its negative: from (2, 3), cell (5, 6) passes but (4, 6)
		// does not.
		if((  (finalRow == initialRow ) || (finalCol == initialCol)) ||  ((finalRow - initialRow == finalCol - initialCol) || (finalRow - initialRow == -(finalCol - initialCol)))){
			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// Looks for combination of letters.
	/// </summary>
	/// <returns>The for combination.</returns>
	/// <param name="row">Row.</param>
	/// <param name="col">Col.</param>
	private string lookForCombination(int row, int col) {
		// Get the letters survey for selecting the word
		string selectedWord = string.Empty;
		// letters counts the cells walked and stays 0 when the drag is back on the start cell.
		int letters = 0;

		// Clear surveyed words
		this.listOfSwypeLetters.Clear ();

		// Select every letter and add to select word
		if((row == initialRow ) && (col == initialCol)) {
			// Back on the start cell only its letter is returned and the direction flags keep the
			// values they had.
			selectedWord = board[row,col].getValue();
		} else if((row == initialRow ) && (col > initialCol)){
			arriba=false;
			abajo=false;
			derecha=true;
			izquierda=false;
			// Letters are read from the start cell toward the current cell, so the string follows
			// the drag and can spell a reversed word.
			for(int i = initialCol; i <= col; i++) {
				this.listOfSwypeLetters.Add(board[row,i]);
				selectedWord += board[row,i].getValue();
				letters++;
			}
		} else if((row == initialRow ) && (col < initialCol)){
			arriba=false;
			abajo=false;
			derecha=false;
			izquierda=true;
			for(int i = initialCol; i >= col; i--) {
				this.listOfSwypeLetters.Add(board[row,i]);
				selectedWord += board[row,i].getValue();
				letters++;
			}
		} else if((row < initialRow ) && (col == initialCol)){
			// A smaller row index counts as up (arriba).
			arriba=true;
			abajo=false;
			derecha=false;
			izquierda=false;
			for(int i = initialRow; i >= row; i--) {
				this.listOfSwypeLetters.Add(board[i,col]);
				selectedWord += board[i,col].getValue();
				letters++;
			}
		} else if((row > initialRow ) && (col == initialCol)){
			arriba=false;
			abajo=true;
			derecha=false;
			izquierda=false;
			for(int i = initialRow; i <= row; i++) {
				this.listOfSwypeLetters.Add(board[i,col]);
				selectedWord += board[i,col].getValue();
				letters++;
			}
		} else if((row < initialRow ) && (col < initialCol)){
			arriba=true;
			abajo=false;
			derecha=false;
			izquierda=true;
			// Diagonal walks use an offset i from the start; here i runs from 0 down to row -
			// initialRow, moving both indices back together.
			for(int i = 0; i >= (row - initialRow); i--) {
				this.listOfSwypeLetters.Add(board[initialRow+i,initialCol+i]);
				selectedWord += board[initialRow+i,initialCol+i].getValue();
				letters++;
			}
		} else if((row > initialRow ) && (col > initialCol)){
			arriba=false;
			abajo=true;
			derecha=true;
			izquierda=false;
			for(int i = 0; i <= (row - initialRow); i++) {
				this.listOfSwypeLetters.Add(board[initialRow+i,initialCol+i]);
				selectedWord += board[initialRow+i,initialCol+i].getValue();
				letters++;
			}
		} else if((row > initialRow ) && (col < initialCol)){
			arriba=false;
			abajo=true;
			derecha=false;
			izquierda=true;
			// Going down-left, the row index rises with i while the column index falls by the same
			// step.
			for(int i = 0; i <= (row - initialRow); i++) {
				this.listOfSwypeLetters.Add(board[initialRow+i,initialCol-i]);
				selectedWord += board[initialRow+i, initialCol-i].getValue();
				letters++;
			}
		} else if((row < initialRow ) && (col > initialCol)){
			arriba=true;
			abajo=false;
			derecha=true;
			izquierda=false;
			for(int i = 0; i >= (row - initialRow); i--) {
				this.listOfSwypeLetters.Add(board[initialRow+i, initialCol-i]);
				selectedWord += board[initialRow+i, initialCol-i].getValue();
				letters++;
			}
		}


		// Selector
		selector.GetComponent<ControlSelector>().set_start_pos();
		// The previous rotation is undone by applying its negative before the new angle is set.
		selector.GetComponent<ControlSelector>().set_adjust_pivot(0.5f,0.5f);
		selector.GetComponent<ControlSelector>().set_rotation(-rotacion);
		
		// Angles follow the drag: 0 right, 45 up-right, 90 up, 135 up-left, 180 left, 225
		// down-left, 270 down, 315 down-right.
		if(arriba) {
			if(derecha) {
				selector.GetComponent<ControlSelector>().set_rotation(45);
				selector.GetComponent<ControlSelector>().set_adjust_tam(1.0f,0.7f);
				selector.GetComponent<ControlSelector>().set_adjust_pivot(0.0f,0.5f);
				selector.GetComponent<ControlSelector>().set_adjust_pos(-incremento/1.5f,-incremento/1.5f);
				// Diagonal length is the letter count times a cell diagonal, less a third of one
				// diagonal; with 55 by 55 cells (diagonal about 77.8) and 4 letters it is about
				// 311.1 - 25.9 = 285.2.
				selector.GetComponent<ControlSelector>().set_long((letters*Mathf.Sqrt(Mathf.Pow(sizeWidth,2)+Mathf.Pow(sizeHeight,2))) - Mathf.Sqrt(Mathf.Pow(sizeWidth,2)+Mathf.Pow(sizeHeight,2))/3);
				rotacion = 45;
			} else if(izquierda) {
				selector.GetComponent<ControlSelector>().set_rotation(135);
				selector.GetComponent<ControlSelector>().set_adjust_tam(1.0f,0.7f);
				selector.GetComponent<ControlSelector>().set_adjust_pivot(0.0f,0.5f);
				selector.GetComponent<ControlSelector>().set_adjust_pos(incremento/1.5f,-incremento/1.5f);
				selector.GetComponent<ControlSelector>().set_long((letters*Mathf.Sqrt(Mathf.Pow(sizeWidth,2)+Mathf.Pow(sizeHeight,2))) - Mathf.Sqrt(Mathf.Pow(sizeWidth,2)+Mathf.Pow(sizeHeight,2))/3);
				rotacion = 135;
			} else {
				selector.GetComponent<ControlSelector>().set_rotation(90);
				selector.GetComponent<ControlSelector>().set_adjust_tam(1.0f,0.8f);
				selector.GetComponent<ControlSelector>().set_adjust_pivot(0.0f,0.5f);
				selector.GetComponent<ControlSelector>().set_adjust_pos(0,-incremento);
				// Straight drags span whole cells: letters times cell height for vertical drags,
				// times cell width for horizontal ones.
				selector.GetComponent<ControlSelector>().set_long(letters*sizeHeight);
				rotacion = 90;
			}
		}else if(abajo) {
			if(derecha) {
				selector.GetComponent<ControlSelector>().set_rotation(315);
				selector.GetComponent<ControlSelector>().set_adjust_tam(1.0f,0.7f);
				selector.GetComponent<ControlSelector>().set_adjust_pivot(0.0f,0.5f);
				selector.GetComponent<ControlSelector>().set_adjust_pos(-incremento/1.5f,+incremento/1.5f);
				selector.GetComponent<ControlSelector>().set_long((letters*Mathf.Sqrt(Mathf.Pow(sizeWidth,2)+Mathf.Pow(sizeHeight,2))) - Mathf.Sqrt(Mathf.Pow(sizeWidth,2)+Mathf.Pow(sizeHeight,2))/3);
				rotacion = 315;
			} else if(izquierda) {
				selector.GetComponent<ControlSelector>().set_rotation(225);
				selector.GetComponent<ControlSelector>().set_adjust_tam(1.0f,0.7f);
				selector.GetComponent<ControlSelector>().set_adjust_pivot(0.0f,0.5f);
				selector.GetComponent<ControlSelector>().set_adjust_pos(incremento/1.5f,+incremento/1.5f);
				selector.GetComponent<ControlSelector>().set_long((letters*Mathf.Sqrt(Mathf.Pow(sizeWidth,2)+Mathf.Pow(sizeHeight,2))) - Mathf.Sqrt(Mathf.Pow(sizeWidth,2)+Mathf.Pow(sizeHeight,2))/3);
				rotacion = 225;
			} else {
				selector.GetComponent<ControlSelector>().set_rotation(270);
				selector.GetComponent<ControlSelector>().set_adjust_tam(1.0f,0.8f);
				selector.GetComponent<ControlSelector>().set_adjust_pivot(0.0f,0.5f);
				selector.GetComponent<ControlSelector>().set_adjust_pos(0,incremento);
				selector.GetComponent<ControlSelector>().set_long(letters*sizeHeight);
				rotacion = 270;
			}			
		} else {
			if(derecha) {
				if(!arriba && !abajo) {
					selector.GetComponent<ControlSelector>().set_rotation(0);
					selector.GetComponent<ControlSelector>().set_adjust_tam(1.0f,0.8f);
					selector.GetComponent<ControlSelector>().set_adjust_pivot(0.0f,0.5f);
					selector.GetComponent<ControlSelector>().set_adjust_pos(-incremento,0);
					selector.GetComponent<ControlSelector>().set_long(letters*sizeWidth);
					rotacion = 0;
				}
			}else if(izquierda) {
				if(!arriba && !abajo) {
					selector.GetComponent<ControlSelector>().set_rotation(180);
					selector.GetComponent<ControlSelector>().set_adjust_tam(1.0f,0.8f);
					selector.GetComponent<ControlSelector>().set_adjust_pivot(0.0f,0.5f);
					selector.GetComponent<ControlSelector>().set_adjust_pos(incremento,0);
					selector.GetComponent<ControlSelector>().set_long(letters*sizeWidth);
					rotacion = 180;
				}
			}
		}

		return selectedWord;
	}

	/// <summary>
	/// Letter selecte from position row and colums and px and py for selector
	/// </summary>
	/// <param name="row">Row.</param>
	/// <param name="col">Col.</param>
	/// <param name="px">The x coordinate.</param>
	/// <param name="py">The y coordinate.</param>
	public void letterSelected(int row, int col, float px, float py) {
		// Any touch clears the shuffle flag left by the last shuffle.
		pulsa_shuffle=false;

		// SelectedWord is found by tag on first use, so the tagged object must exist by then.
		if((selWord == null)) {
			GameObject word = GameObject.FindGameObjectWithTag("SelectedWord");
			selWord = (SelectedWord) word.GetComponent(typeof(SelectedWord));
		}

		// The first touch of a drag opens a selector; later touches only extend the selection.
		if(initialRow == -1 || initialCol == -1) {
			// The start tile is recorded here; each later lookForCombination call clears the list
			// and rebuilds it from the start cell.
			listOfSwypeLetters.Add(board[row,col]);

			// Selector
			rotacion = 0;
			// A new selector object is made for each drag, sized to one cell and named after the
			// current drag count.
			selector = Instantiate(select);
			selector.GetComponent<RectTransform>().sizeDelta = new Vector2(sizeWidth, sizeHeight);
			selector.name = num_select.ToString();
			selector.transform.SetParent (this.gameObject.transform, false);
			selector.transform.localScale = new Vector2(1.0f,1.0f);
			// px and py set transform.position, so they are a world position, not a local one.
			selector.transform.position = new Vector2(px,py);

			initialRow=row;
			initialCol=col;
			selWord.setWord(board[row,col].getValue());

            if (EstadoJuego.estadojuego.getSound_setting())
            {
                SoundManager.SM.playSwypeSound();

            }

        } else if(isValidCombination(row,col)){
			// Touches off the row, column or diagonal of the start cell are ignored, and the
			// selection keeps its last valid form.
			selWord.setWord(lookForCombination(row, col));

            if (EstadoJuego.estadojuego.getSound_setting())
            {
                SoundManager.SM.playSwypeSound();
            }
        }
	}

	/// <summary>
	/// Releases the letter.
	/// </summary>
	public void letterReleased() {
		// The drag count rises on every release, whether the word is valid or not.
		num_select++;

		// If the hinted word was selected while its hint shows, its highlight is stopped. This
		// happens before the word is removed from the list.
		if(hintWord != null && this.hintRow != -1 && selWord.getWord() == hintWord.getValue()) {
			this.stopHint();
        }

        // Si la palabra es existente en el tablero, entonces si se trata de una de las palabras ocultas.
        if (!wordsToFind.isValidWord(selWord.getWord()))
        {
			// isValidWord is asked before deleteWord, while the word is still in the list.
			letterFailedAnimation ();

			// A wrong word ends the selector with false; only a found word outside arcade passes
			// true.
			selector.GetComponent<ControlSelector>().set_end_selector(false, num_select);
		} else {
			letterFoundAnimation ();
			// Outside arcade the encourage text is skipped once the found count reaches the word
			// count minus one; the count is read before this word is removed.
			if (wordsToFind.getNumberOfFoundWords() < (wordsToFind.getLengthOfArray() - 1) || EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_ARCADE_LIVES) {
				encourageTextAnimation ();
			}
			// Se comprueba el modo en el que se está
			SoundManager.SM.playWordFoundSound ();
			// In arcade the found word joins the running list and the level label shows the total
			// found so far.
			if (EstadoJuego.estadojuego.getActualLevelUser () == EstadoJuego.MODE_ARCADE_LIVES) {
				this.arcadeWordsFound.Add (selWord.getWord ());
				levelNumberLabel.text = arcadeWordsFound.Count.ToString ();
				selector.GetComponent<ControlSelector>().set_end_selector(false, num_select);
			} else {
				selector.GetComponent<ControlSelector>().set_end_selector(true, num_select);
			}


        }

        // Shuffle levels end the selector with false again after the earlier call, and reshuffle
        // the board after each found word that is not the last.
        if (EstadoJuego.estadojuego.getLevelType(EstadoJuego.estadojuego.getActualLevelUser()) == EstadoJuego.LEVEL_TYPE_SHUFFLE)
        {
			selector.GetComponent<ControlSelector>().set_end_selector(false, num_select);
			// El movimiento es válido.
			if(wordsToFind.isValidWord(selWord.getWord())) {
				// Si la palabra encontrada es la última en el tablero por encontrar.
				if(wordsToFind.deleteWord(selWord.getWord())) {
					// Finishing a level: pause, compute board score, pencils and ink, check for an
					// unlocked letter and achievements, store the score, then start the pop-up
					// queue; ink comes first because the letter check takes it.
					this.timer.setPause (true);
					// Calculate score
					boardScore = this.calcualteScoreForBoard();
					pencilsScore = this.calculatePencilsForBoard();
					inkScore = EstadoJuego.estadojuego.calculateInkPerLevel(EstadoJuego.estadojuego.getActualLevelUser(), (int)this.timer.timeSpentForLevel());

					// With an unlocked letter the achievement check gets the full word count and
					// true, otherwise the found count and false.
					if (EstadoJuego.estadojuego.checkIfLetterUnlocked (inkScore)) {
						this.letterUnlockedPopUp = true;
						this.achievementsUnlocked = EstadoJuego.estadojuego.checkAchievementsFromLevel (true, EstadoJuego.estadojuego.getLevelType (EstadoJuego.estadojuego.getActualLevelUser ()), (int)this.timer.timeSpentForLevel (), wordsToFind.getWords ().Length, pencilsScore, inkScore, this.hintPowerUpsUsed, this.shufflePowerUpsUsed, this.timePowerUpsUsed, true);
					} else {
						this.achievementsUnlocked = EstadoJuego.estadojuego.checkAchievementsFromLevel (true, EstadoJuego.estadojuego.getLevelType (EstadoJuego.estadojuego.getActualLevelUser ()), (int)this.timer.timeSpentForLevel (), wordsToFind.getNumberOfFoundWords (), pencilsScore, inkScore, this.hintPowerUpsUsed, this.shufflePowerUpsUsed, this.timePowerUpsUsed, false);

					}

					// addLevelScore runs before the pop-ups, so levelCompleted reads the stored
					// best time after this run was recorded.
					EstadoJuego.estadojuego.addLevelScore (EstadoJuego.estadojuego.getActualLevelUser (), boardScore, (int)this.timer.timeSpentForLevel (), pencilsScore, inkScore);

					this.levelPassed = true;

					this.processQueueOfPopUps ();
				} else {
					// Board Shuffle
					this.shuffleBoard ();
				}
			}
		} else {
			// Si la palabra encontrada es la última en el tablero por encontrar.
			if (wordsToFind.deleteWord (selWord.getWord ())) {
				// In arcade the last word starts a new round instead of ending the game, and the
				// selection is reset here because the method returns early.
				if (EstadoJuego.estadojuego.getActualLevelUser () == EstadoJuego.MODE_ARCADE_LIVES) {
					this.setBoardForArcade ();
					this.selWord.setWord (string.Empty);
					this.initialRow = -1;
					this.initialCol = -1;
					return;
				} else {
					this.timer.setPause (true);
					// Calculate score
					boardScore = this.calcualteScoreForBoard ();
					pencilsScore = this.calculatePencilsForBoard ();
					inkScore = EstadoJuego.estadojuego.calculateInkPerLevel (EstadoJuego.estadojuego.getActualLevelUser (), (int)this.timer.timeSpentForLevel ());
					if (EstadoJuego.estadojuego.checkIfLetterUnlocked (inkScore)) {
						this.letterUnlockedPopUp = true;
						this.achievementsUnlocked = EstadoJuego.estadojuego.checkAchievementsFromLevel (true, EstadoJuego.estadojuego.getLevelType (EstadoJuego.estadojuego.getActualLevelUser ()), (int)this.timer.timeSpentForLevel (), wordsToFind.getWords ().Length, pencilsScore, inkScore, this.hintPowerUpsUsed, this.shufflePowerUpsUsed, this.timePowerUpsUsed, true);
					} else {
						this.achievementsUnlocked = EstadoJuego.estadojuego.checkAchievementsFromLevel (true, EstadoJuego.estadojuego.getLevelType (EstadoJuego.estadojuego.getActualLevelUser ()), (int)this.timer.timeSpentForLevel (), wordsToFind.getNumberOfFoundWords (), pencilsScore, inkScore, this.hintPowerUpsUsed, this.shufflePowerUpsUsed, this.timePowerUpsUsed, false);
					}

					EstadoJuego.estadojuego.addLevelScore (EstadoJuego.estadojuego.getActualLevelUser (), boardScore, (int)this.timer.timeSpentForLevel (), pencilsScore, inkScore);

					this.levelPassed = true;
					this.processQueueOfPopUps ();
				}
			}
		}
		// Every other path clears the selection so the next touch starts a new drag.
		selWord.setWord(string.Empty);
		initialRow=-1;
		initialCol=-1;
	}

	/// <summary>
	/// Checks the time over.
	/// </summary>
	public void timeOverForBlitz () {
		// Run when blitz time is over: with every word found the level passes with the usual
		// scoring, otherwise the extra-time pop-up is offered.
		this.timer.setPause (true);

		// The level passes once the found count has reached the number of words.
		if(wordsToFind.getNumberOfFoundWords() >= wordsToFind.getWords().Length) {
			// Calculate score
			boardScore = this.calcualteScoreForBoard();
			pencilsScore = this.calculatePencilsForBoard();
			inkScore = EstadoJuego.estadojuego.calculateInkPerLevel(EstadoJuego.estadojuego.getActualLevelUser(), (int)this.timer.timeSpentForLevel());
			if (EstadoJuego.estadojuego.checkIfLetterUnlocked (inkScore)) {
				this.letterUnlockedPopUp = true;
				this.achievementsUnlocked = EstadoJuego.estadojuego.checkAchievementsFromLevel(true, EstadoJuego.estadojuego.getLevelType(EstadoJuego.estadojuego.getActualLevelUser()), (int)this.timer.timeSpentForLevel(), wordsToFind.getWords().Length, pencilsScore, inkScore, this.hintPowerUpsUsed, this.shufflePowerUpsUsed, this.timePowerUpsUsed, true);
			} else {
				this.achievementsUnlocked = EstadoJuego.estadojuego.checkAchievementsFromLevel(true, EstadoJuego.estadojuego.getLevelType(EstadoJuego.estadojuego.getActualLevelUser()), (int)this.timer.timeSpentForLevel(), wordsToFind.getNumberOfFoundWords(), pencilsScore, inkScore, this.hintPowerUpsUsed, this.shufflePowerUpsUsed, this.timePowerUpsUsed, false);
			}
			
			EstadoJuego.estadojuego.addLevelScore(EstadoJuego.estadojuego.getActualLevelUser(), boardScore, (int)this.timer.timeSpentForLevel(), pencilsScore, inkScore);
			
			this.levelPassed = true;
			this.processQueueOfPopUps ();
		} else {
			launchExtraTimeWordsPopUp();
		}
	}

	/// <summary>
	/// Checks for rush mode
	/// </summary>
	public void timeOverForRush () {
		// Same flow as blitz; for rush, accepting the extra pop-up revives words in
		// addExtraTimeWordsPopUp instead of adding time.
		this.timer.setPause (true);

		if(wordsToFind.getNumberOfFoundWords() >= wordsToFind.getWords().Length) {
			// Calculate score
			boardScore = this.calcualteScoreForBoard();
			pencilsScore = this.calculatePencilsForBoard();
			inkScore = EstadoJuego.estadojuego.calculateInkPerLevel(EstadoJuego.estadojuego.getActualLevelUser(), (int)this.timer.timeSpentForLevel());
			if (EstadoJuego.estadojuego.checkIfLetterUnlocked (inkScore)) {
				this.letterUnlockedPopUp = true;
				this.achievementsUnlocked = EstadoJuego.estadojuego.checkAchievementsFromLevel(true, EstadoJuego.estadojuego.getLevelType(EstadoJuego.estadojuego.getActualLevelUser()), (int)this.timer.timeSpentForLevel(), wordsToFind.getWords().Length, pencilsScore, inkScore, this.hintPowerUpsUsed, this.shufflePowerUpsUsed, this.timePowerUpsUsed, true);
			} else {
				this.achievementsUnlocked = EstadoJuego.estadojuego.checkAchievementsFromLevel(true, EstadoJuego.estadojuego.getLevelType(EstadoJuego.estadojuego.getActualLevelUser()), (int)this.timer.timeSpentForLevel(), wordsToFind.getNumberOfFoundWords(), pencilsScore, inkScore, this.hintPowerUpsUsed, this.shufflePowerUpsUsed, this.timePowerUpsUsed, false);
			}
			
			EstadoJuego.estadojuego.addLevelScore(EstadoJuego.estadojuego.getActualLevelUser(), boardScore, (int)this.timer.timeSpentForLevel(), pencilsScore, inkScore);
			
			this.levelPassed = true;
			this.processQueueOfPopUps ();
		} else {
			launchExtraTimeWordsPopUp();
		}
	}

	/// <summary>
	/// Checks for the arcade mode.
	/// </summary>
	public void timeOverForArcade () {
		// Arcade ends when time runs out; its score is the number of words found over all rounds.
		GoogleAnalyticsV4.instance.LogEvent ("Arcade", "WordsFound", "" + this.arcadeWordsFound.Count, 1);
		if (EstadoJuego.estadojuego.getSound_setting ()) {
			SoundManager.SM.playLevelCompletedSound ();
		}
		this.timer.setPause (true);
		EstadoJuego.estadojuego.submitScoreInLeaderboard(this.arcadeWordsFound.Count);
		// A -1 from submitMaxScoreArcde leaves levelPassed false, any other value sets it, and
		// arcadeCompleted shows the best label from it.
		if (EstadoJuego.estadojuego.submitMaxScoreArcde (this.arcadeWordsFound.Count) == -1) {
			this.levelPassed = false;
		} else {
			this.levelPassed = true;
		}

		// Achievements get false, zero pencils and ink, and the arcade word count in place of a
		// found count.
		this.achievementsUnlocked = EstadoJuego.estadojuego.checkAchievementsFromLevel(false, "arcade", (int)this.timer.timeSpentForLevel(), this.arcadeWordsFound.Count, 0, 0, this.hintPowerUpsUsed, this.shufflePowerUpsUsed, this.timePowerUpsUsed, false);
		// Pencils come from the config of the round reached, not from calculatePencilsForBoard.
		this.pencilsScore = this.getArcadePencils();
		EstadoJuego.estadojuego.addLevelScore(EstadoJuego.estadojuego.getActualLevelUser(), 0, (int)this.timer.timeSpentForLevel(), pencilsScore, 0);
		
        if (EstadoJuego.estadojuego.getArcadeEnterMode() == 0)
        {
            // Missing times become DateTime.MinValue, which skips the update below.
            System.DateTime timeStart = EstadoJuego.estadojuego.getTimeWhenConnected() ?? System.DateTime.MinValue;
            System.DateTime timeEnd = EstadoJuego.estadojuego.getLastConnectionTime() ?? System.DateTime.MinValue;
            if ((timeStart != System.DateTime.MinValue) && (timeEnd != System.DateTime.MinValue))
            {
                // The next arcade time is the last connection time plus the seconds passed since
                // timeStart plus the configured wait; with 300 s passed and a 3600 s wait it is
                // timeEnd plus 3900 s.
                System.DateTime nextTime = timeEnd.AddSeconds((System.DateTime.UtcNow - timeStart).TotalSeconds + EstadoJuego.estadojuego.getArcadeConfigNextTime());

                EstadoJuego.estadojuego.setNextTimeForArcade(nextTime);
            }
        }
        this.processQueueOfPopUps();
	}

	/// <summary>
	/// Check if the power up is active
	/// </summary>
	/// <returns><c>true</c>, if hint power up is active, <c>false</c> otherwise.</returns>
	public bool isHintPowerUpActive() {
		// isHint is refreshed from the hinted tile first, so a hint whose animation has ended
		// counts as inactive.
		this.checkIfHintActive();
		return this.isHint;
	}

	public bool isTimePowerUpActive() {
		// Delegates to the timer, which tracks the time power-up itself.
		return this.timer.isTimePowerUpActive();
	}

	/// <summary>
	/// Power ups available
	/// </summary>
	public void shuffleBoard() {
		// Used by shuffle levels after each found word; shufflePowerUp does the same for the
		// bought power-up and also logs it, plays a sound and counts it.
		this.resetBoard(EstadoJuego.estadojuego.getActualLevelUser());
		pulsa_shuffle = true;
		// A running hint is restarted at the hinted word's new start cell, since the shuffle moved
		// it.
		if(this.isHint) {
			this.resetHint();
		}
	}
	public void shufflePowerUp() {
		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY) {
			GoogleAnalyticsV4.instance.LogEvent ("PowerUp", "Shuffle", "Quick", 1);
		}else{
			GoogleAnalyticsV4.instance.LogEvent ("PowerUp", "Shuffle", "" + EstadoJuego.estadojuego.getActualLevelUser(), 1);
		}
        if (EstadoJuego.estadojuego.getSound_setting())
        {
            SoundManager.SM.playShuffleSound();
        }
		this.resetBoard(EstadoJuego.estadojuego.getActualLevelUser());
		pulsa_shuffle = true;
        coinsBalance.text = EstadoJuego.estadojuego.getCoinsBalance().ToString();
		// The shuffle count is later passed to checkAchievementsFromLevel.
		this.shufflePowerUpsUsed++;
		if(this.isHint) {
			this.resetHint();
		}
	}

	/// <summary>
	/// Hints the power up.
	/// </summary>
	public void hintPowerUp() {
		// Only one hint at a time: a new hint starts only when none is active.
		if(!this.isHintPowerUpActive()) {
			if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY) {
				GoogleAnalyticsV4.instance.LogEvent ("PowerUp", "Hint", "Quick", 1);
			}else{
				GoogleAnalyticsV4.instance.LogEvent ("PowerUp", "Hint", "" + EstadoJuego.estadojuego.getActualLevelUser(), 1);
			}
			this.isHint = true;
			// The hint word comes from DisplayWords, and its initial cell, stored by Generador, is
			// the tile that animates.
			hintWord = this.wordsToFind.getWordForHintPowerUp();
			this.hintRow = this.hintWord.getInitialPositionRow();
			this.hintCol = this.hintWord.getInitialPositionCol();
			this.board[this.hintRow, this.hintCol].hintPowerUp();

            if (EstadoJuego.estadojuego.getSound_setting())
            {
                SoundManager.SM.playHintSound();
            }

            coinsBalance.text = EstadoJuego.estadojuego.getCoinsBalance().ToString();
			this.hintPowerUpsUsed++;
		}
	}

	/// <summary>
	/// Resets the hint.
	/// </summary>
	private void resetHint() {
		// Used after a shuffle: the active hint is stopped on its old cell and started again at
		// the word's new initial cell.
		this.checkIfHintActive ();
		if(this.isHint) {
			// stopHint must run first, while hintRow and hintCol still point at the old tile; it
			// also clears isHint, which is set again at the end.
			this.stopHint();
			this.hintRow = this.hintWord.getInitialPositionRow();
			this.hintCol = this.hintWord.getInitialPositionCol();
			this.board[this.hintRow, this.hintCol].hintPowerUp();
			this.isHint = true;
		}
	}
	/// <summary>
	/// Stops the hint animations.
	/// </summary>
	private void stopHint() {
		// Stops the animation on the hinted tile and resets both indices to -1, the no-hint value
		// that checkIfHintActive tests.
		this.board[this.hintRow, this.hintCol].stopHintPowerUpNow();
		this.isHint = false;
		this.hintCol = -1;
		this.hintRow = -1;
	}

	/// <summary>
	/// Checks if hit.
	/// </summary>
	private void checkIfHintActive() {
		// -1 in both means no hint; otherwise the tile reports whether its hint animation is still
		// running.
		if(this.hintRow == -1 && this.hintCol == -1) {
			this.isHint = false;
		} else {
			this.isHint = board[this.hintRow, this.hintCol].isHintActive();
		}
	}

	/// <summary>
	/// Times the power up.
	/// </summary>
	public void timePowerUp() {
		// The timer is fetched by tag when not yet set, as in Start.
		if(this.timer == null)
        {
            GameObject time = GameObject.FindGameObjectWithTag("Timer");
            this.timer = (Timer) time.GetComponent(typeof(Timer));
        }
		// The coin label is refreshed after the timer call, reading the balance from EstadoJuego.
		this.timer.timePowerUp();
        coinsBalance.text = EstadoJuego.estadojuego.getCoinsBalance().ToString();
		this.timePowerUpsUsed++;
		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY) {
			GoogleAnalyticsV4.instance.LogEvent ("PowerUp", "Time", "Quick", 1);
		}else{
			GoogleAnalyticsV4.instance.LogEvent ("PowerUp", "Time", "" + EstadoJuego.estadojuego.getActualLevelUser(), 1);
		}
	}

	/// <summary>
	/// Calculates the score for board.
	/// </summary>
	/// <returns>The score for board.</returns>
	public int calcualteScoreForBoard() {
		// Time spent in hundredths of a second.
		int timeSpentSecon = (int)(this.timer.timeSpentForLevel() * 100f);
		int maxScorePerBoard = EstadoJuego.estadojuego.getMaxScorePerBoard();
		string typeMode = EstadoJuego.estadojuego.getLevelType (EstadoJuego.estadojuego.getActualLevelUser ());
		// Depending of the level
		if (typeMode == EstadoJuego.LEVEL_TYPE_NORMAL || typeMode == EstadoJuego.LEVEL_TYPE_SHUFFLE || typeMode == EstadoJuego.LEVEL_TYPE_RUSH) {
			// Normal, shuffle and rush score the maximum minus the hundredths, with a floor of
			// 100: with a maximum of 10000, 41.5 s gives 5850 and 99.5 s gives 100.
			if (timeSpentSecon + 100 > maxScorePerBoard) {
				return 100;
			} else {
				return maxScorePerBoard - timeSpentSecon;
			}
		} else if (typeMode == EstadoJuego.LEVEL_TYPE_BLITZ) {
			float factor;
			// Blitz spreads the maximum over the level's blitz time, also counted in hundredths.
			int valorTimer = EstadoJuego.estadojuego.getTimeForBlitz (EstadoJuego.estadojuego.getActualLevelUser()) * 100;
			// The factor spreads the maximum over the blitz time. For example, 10000 / (120 s * 100)
			// = 0.83, and 41 s spent gives 10000 - 3416 = 6584.
			factor = (float)maxScorePerBoard / valorTimer;
			if (timeSpentSecon * factor + 100f > maxScorePerBoard) {
				return 100;
			} else {
				return maxScorePerBoard - (int)(timeSpentSecon * factor);
			}
		}else {
			// Any other type, such as arcade, scores a flat 100.
			return 100;
		}
	}

	/// <summary>
	/// Calculates the pencils for board.
	/// </summary>
	/// <returns>The pencils for board.</returns>
	public int calculatePencilsForBoard() {
		// Quick play always gives exactly 1 pencil.
		if (EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_QUICKPLAY) {
			return 1;
		}
		int timeSpentSecond = (int)this.timer.timeSpentForLevel();
		int maxPencilsPerBoard = EstadoJuego.estadojuego.getMaxAmountPencilsOfLevel(EstadoJuego.estadojuego.getActualLevelUser());
		int actualPencilsPerBoard = EstadoJuego.estadojuego.getGivenPencils(EstadoJuego.estadojuego.getActualLevelUser());
		// Pencils decay with time: max times (leverage / 100) to the power time / packTime,
		// rounded; with max 3, leverage 50 and a pack time of 60, 0 s gives 3 and 120 s gives 3 x
		// 0.25 = 0.75, rounded to 1.
		int calculatedPencils = Mathf.RoundToInt((float)maxPencilsPerBoard * Mathf.Pow(((float)EstadoJuego.estadojuego.getPackPencilsLeverage(EstadoJuego.estadojuego.getActualLevelUser() / 1000) / 100f),((float)timeSpentSecond)/(float)EstadoJuego.estadojuego.getPackPencilsTime(EstadoJuego.estadojuego.getActualLevelUser() / 1000)));
		
		// In case of ware not pencils to give
		if (maxPencilsPerBoard <= actualPencilsPerBoard) {
			// If the level already gave its maximum, 1 is returned; otherwise the award is capped
			// by what remains: max 3, given 2 and calculated 3 give 1.
			return 1;
		} else if (maxPencilsPerBoard < (calculatedPencils + actualPencilsPerBoard)) {
			return (maxPencilsPerBoard - actualPencilsPerBoard);
		} else {
			return calculatedPencils;
		}
	}

	/// <summary>
	/// Opens the popu when level passed good.
	/// </summary>
	public void levelCompleted() {

		if (EstadoJuego.estadojuego.getActualLevelUser () == EstadoJuego.MODE_QUICKPLAY) {
			GoogleAnalyticsV4.instance.LogEvent ("Level", "Completed", "Quick", 1);
		} else {
			GoogleAnalyticsV4.instance.LogEvent ("Level", "Completed", "" + EstadoJuego.estadojuego.getActualLevelUser (), 1);
		}
		if (EstadoJuego.estadojuego.getSound_setting ()) {
			SoundManager.SM.playLevelCompletedSound ();
		}
		// The pop-up shows the ink and pencils computed when the level was finished.
		LevelCompletedFailedPopUp completedPopUp = (LevelCompletedFailedPopUp) levelCompletedPanel.GetComponent(typeof(LevelCompletedFailedPopUp));
		completedPopUp.setInkField(inkScore);
        completedPopUp.setPencilsField(pencilsScore);
		// Whole seconds; the best-time label shows when they equal the stored best time, read
		// after addLevelScore stored this run.
		this.timeScore = (int)this.timer.timeSpentForLevel();
		completedPopUp.setTimeField(this.timeScore);
        int bestTimeForLevel = EstadoJuego.estadojuego.getLevelBestTime(EstadoJuego.estadojuego.getActualLevelUser());
		if(this.timeScore == bestTimeForLevel) {
			completedPopUp.setBestTimeLabel(true);
		}else {
			completedPopUp.setBestTimeLabel(false);
		}
        completedPopUp.setButtons();

        greyMask.SetActive(true);
		levelCompletedPanel.SetActive(true);
	}
	/// <summary>
	/// Opens when the level if failed.
	/// </summary>
	public void levelFailed() {

		// Logs, plays the failed sound and shows the failed panel; this method stores no score.
		if (EstadoJuego.estadojuego.getActualLevelUser () == EstadoJuego.MODE_QUICKPLAY) {
			GoogleAnalyticsV4.instance.LogEvent ("Level", "Failed", "Quick", 1);
		} else {
			GoogleAnalyticsV4.instance.LogEvent ("Level", "Failed", "" + EstadoJuego.estadojuego.getActualLevelUser (), 1);
		}

		if (EstadoJuego.estadojuego.getSound_setting ()) {
			SoundManager.SM.playLevelFailedSound ();
		}
		greyMask.SetActive(true);
		levelFailedPanel.SetActive(true);
	}

	/// <summary>
	/// Opend when the level if failed in arcade.
	/// </summary>
	public void arcadeCompleted() {

		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_ARCADE_LIVES) {
			GoogleAnalyticsV4.instance.LogEvent ("Level", "Completed", "Arcade", 1);
		}
        if (EstadoJuego.estadojuego.getSound_setting())
        {
            SoundManager.SM.playLevelCompletedSound();
        }
        LevelCompletedFailedPopUp completedPopUp = (LevelCompletedFailedPopUp) levelCompletedArcadePanel.GetComponent(typeof(LevelCompletedFailedPopUp));
		// The completed pop-up's fields are reused for arcade: the ink field shows the leaderboard
		// rank and score, the time field the number of words found.
		completedPopUp.setInkField(EstadoJuego.estadojuego.getRankAndScoreInLeaderboard());
        completedPopUp.setPencilsField(pencilsScore);
        completedPopUp.setTimeField(arcadeWordsFound.Count);
        // levelPassed was set in timeOverForArcade from the max-score submission.
        if (this.levelPassed)
        {
            completedPopUp.setBestTimeLabel(true);
        }
        else
        {
            completedPopUp.setBestTimeLabel(false);
        }
		greyMask.SetActive(true);
		levelCompletedArcadePanel.SetActive(true);
	}

	/// <summary>
	/// Launchs the pause menu.
	/// </summary>
	public void launchPauseMenu() {
		// An open shop is closed first; continueShopMenu unpauses the timer, so the pause below
		// must come after it.
		if (shopMenuPanel.activeSelf) {
			continueShopMenu ();
		}
		boardPanel.SetActive(false);
		greyMask.SetActive(true);
		pauseMenuPanel.SetActive(true);
        if (this.timer == null)
        {
            GameObject time = GameObject.FindGameObjectWithTag("Timer");
            this.timer = (Timer)time.GetComponent(typeof(Timer));
        }
        timer.setPause(true);
	}

	/// <summary>
	/// Continues the pause menu.
	/// </summary>
	public void continuePauseMenu() {
		// Reverses launchPauseMenu and restarts the timer.
		boardPanel.SetActive(true);
        greyMask.SetActive(false);
        pauseMenuPanel.SetActive(false);
        if (timer == null)
        {
            GameObject time = GameObject.FindGameObjectWithTag("Timer");
            timer = (Timer)time.GetComponent(typeof(Timer));
        }
        timer.setPause(false);
    }

	/// <summary>
	/// Launchs the shop menu.
	/// </summary>
	public void launchShopMenu() {
		// The board is hidden and the timer paused while the shop is open.
		boardPanel.SetActive(false);
		shopMenuPanel.SetActive(true);
		uiMan.setScreen("board-shop");
		if(this.timer == null) {
			GameObject time = GameObject.FindGameObjectWithTag("Timer");
			this.timer = (Timer) time.GetComponent(typeof(Timer));
		}
		this.timer.setPause(true);
	}
	/// <summary>
	/// Continues the shop menu.
	/// </summary>
	public void continueShopMenu() {
		// Panel de shop para extra time/words
		if (extraTimeWordsPanel.activeSelf) {
			// While the extra-time pop-up is open only the shop closes; the board stays hidden and
			// the timer paused for that pop-up.
			shopMenuPanel.SetActive(false);
			return;
		} else {
			boardPanel.SetActive(true);
			shopMenuPanel.SetActive(false);
		}
        if (timer == null)
        {
            GameObject time = GameObject.FindGameObjectWithTag("Timer");
            timer = (Timer) time.GetComponent(typeof(Timer));
        }
        timer.setPause(false);
    }
	
	/// <summary>
	/// Updates the shop board.
	/// </summary>
	public void updateShopBoard() {
		// The list is refreshed only while the shop is open.
		if (shopMenuPanel.activeSelf) {
			ShopPopUp shopPopUp = shopMenuPanel.GetComponent<ShopPopUp>();
			shopPopUp.updateShopList ();
		}
	}

    /// <summary>
    /// Continue of start level pop up
    /// </summary>
    public void continueStartLevelPopUp()
    {
        // Ends the start pop-up shown by Start: the mask goes, the board shows, the pop-up is
        // destroyed and the timer runs.
        greyMask.SetActive(false);
        foreach (Transform child in boardPanel.transform)
        {
            child.gameObject.SetActive(true);
        }
        // Tiles still in the pool are switched off again so only the current board's tiles show.
        foreach (BoardLetter letter in boarLetterObjectPool)
        {
            letter.gameObject.SetActive(false);
        }
        // The pop-up is destroyed rather than hidden, so it cannot be shown again in this scene.
        GameObject.Destroy(startLevelPopUp.transform.gameObject);
        timer.setPause(false);
        
    }

	/// <summary>
	/// Processes the queue of pop ups.
	/// </summary>
	public void processQueueOfPopUps() {
		// Each call shows one pop-up: the next achievement if any remain, else the unlocked
		// letter, else the final result; calling it again after a pop-up closes moves on to the
		// next.
		this.greyMask.SetActive (true);

		// Close all pop ups to open the at least one´
		if (achievementUnlockedPanel.activeSelf) {
			// Any open achievement or letter pop-up is closed so only one shows.
			achievementUnlockedPanel.SetActive (false);
		}
		if (letterUnlockedPanel.activeSelf) {
			letterUnlockedPanel.SetActive (false);
		}



		// First process the list of achievements.
		if (this.achievementsUnlocked.Count > 0) {
			// Get the top achievement and draw it in the pop up
			this.achievementToShare = this.achievementsUnlocked[0]; 
			// The first achievement is removed as it is shown and kept in achievementToShare for
			// getAchievementShared.
			this.achievementsUnlocked.RemoveAt(0);
			AchievementUnlockedPopUp achievementPopUp = (AchievementUnlockedPopUp) achievementUnlockedPanel.GetComponent(typeof(AchievementUnlockedPopUp));
			achievementPopUp.setTitle(achievementToShare.Name);
			achievementPopUp.setImage(achievementToShare.AchievementID);
            if (EstadoJuego.estadojuego.getSound_setting())
            {
                SoundManager.SM.playAchievementSound();
            }

			this.achievementUnlockedPanel.SetActive (true);
			uiMan.setScreen ("board-achievement");
		} else if(this.letterUnlockedPopUp){    // Now process the unlocked letter to open pop up
			// The flag is cleared so the letter pop-up shows only once.
			this.letterUnlockedPopUp = false;
			LetterUnlockedPopUp letterPopUp = (LetterUnlockedPopUp) letterUnlockedPanel.GetComponent(typeof(LetterUnlockedPopUp));
			letterPopUp.setLetter(EstadoJuego.estadojuego.getActualLevelUser());
			letterPopUp.setReward(EstadoJuego.estadojuego.getCoinRewards(EstadoJuego.estadojuego.getActualLevelUser() / 1000));
            if (EstadoJuego.estadojuego.getSound_setting())
            {
                SoundManager.SM.playLetterSound();
            }
            letterUnlockedPanel.SetActive (true);
			uiMan.setScreen ("board-letter");
		} else {	// Finally process the level passed or level failed popUp. // There is not more pop ups in queue.
            // Arcade always ends with its own panel, whatever levelPassed holds.
            if (EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_ARCADE_LIVES)
            {
                uiMan.setScreen("board-complete");
                this.arcadeCompleted();
            } else if (this.levelPassed) {
				uiMan.setScreen ("board-complete");
				this.levelCompleted();
			} else {
				uiMan.setScreen ("board-fail");
				this.levelFailed();
			}
		}
	}

    /// <summary>
    /// Updates the coins balance.
    /// </summary>
    public void updateCoinsBalance()
    {
        coinsBalance.text = EstadoJuego.estadojuego.getCoinsBalance().ToString();
    }

    /// <summary>
    /// Gets the achievement shared.
    /// </summary>
    /// <returns>The achievement shared.</returns>
    public AchievementLocal getAchievementShared() {
		// Returns the achievement last shown by processQueueOfPopUps.
		return this.achievementToShare;
	}

    /// <summary>
    /// Gets the time for share.
    /// </summary>
    /// <returns>The time for share.</returns>
    public int getTimeForShare() {
		// Seconds recorded by levelCompleted; the field's default 0 is returned before any level
		// completes.
		return this.timeScore;
	}

    /// <summary>
    /// Gets the words for share.
    /// </summary>
    /// <returns>The words for share.</returns>
    public int getWordsForShare() {
		// Relies on arcadeWordsFound, which is created only in arcade mode.
		return this.arcadeWordsFound.Count;
	}

    /// <summary>
    /// Launchs the extra time words pop up.
    /// </summary>
    public void launchExtraTimeWordsPopUp() {
        if (EstadoJuego.estadojuego.getSound_setting())
        {
            SoundManager.SM.playGetExtraThings();
        }
		// The timer is paused and the board hidden while the pop-up is open.
		this.timer.setPause (true);
		greyMask.SetActive(true);
		foreach (Transform child in this.boardPanel.transform) {
			child.gameObject.SetActive (false);
		}
		this.extraTimeWordsPanel.SetActive (true);

		LevelExtraTimeWordPopUp extraPopUp = (LevelExtraTimeWordPopUp) extraTimeWordsPanel.GetComponent(typeof(LevelExtraTimeWordPopUp));
		// setExtraPopUp prepares the pop-up after it has been activated.
		extraPopUp.setExtraPopUp ();
	}

    /// <summary>
    /// Closes the extra time words pop up.
    /// </summary>
    public void closeExtraTimeWordsPopUp() {
		if (EstadoJuego.estadojuego.getActualLevelUser () == EstadoJuego.MODE_QUICKPLAY) {
			GoogleAnalyticsV4.instance.LogEvent ("Extra things popup", "Close", EstadoJuego.estadojuego.getLevelType (EstadoJuego.estadojuego.getActualLevelUser ()), 1);
		} else {
			GoogleAnalyticsV4.instance.LogEvent ("Extra things popup", "Close", EstadoJuego.estadojuego.getLevelType (EstadoJuego.estadojuego.getActualLevelUser ()), 1);
		}
		this.extraTimeWordsPanel.SetActive (false);
		greyMask.SetActive(false);
		// Declining extra time ends the level as failed: achievements get false and zero pencils
		// and ink, and levelPassed is set false before the queue runs.
		this.achievementsUnlocked = EstadoJuego.estadojuego.checkAchievementsFromLevel(false, EstadoJuego.estadojuego.getLevelType(EstadoJuego.estadojuego.getActualLevelUser()), (int)this.timer.timeSpentForLevel(), wordsToFind.getNumberOfFoundWords(), 0, 0, this.hintPowerUpsUsed, this.shufflePowerUpsUsed, this.timePowerUpsUsed, false);
		this.levelPassed = false;
		this.processQueueOfPopUps ();
	}

    /// <summary>
    /// Adds the extra time words pop up.
    /// </summary>
    public void addExtraTimeWordsPopUp() {
		if (EstadoJuego.estadojuego.getActualLevelUser () == EstadoJuego.MODE_QUICKPLAY) {
			GoogleAnalyticsV4.instance.LogEvent ("Extra things popup", "Add", EstadoJuego.estadojuego.getLevelType (EstadoJuego.estadojuego.getActualLevelUser ()), 1);
		} else {
			GoogleAnalyticsV4.instance.LogEvent ("Extra things popup", "Add", EstadoJuego.estadojuego.getLevelType (EstadoJuego.estadojuego.getActualLevelUser ()), 1);
		}

		// Accepting hides the pop-up and shows the board again, hides tiles still in the pool,
		// then adds blitz time or revives rush words and restarts the timer.
		this.extraTimeWordsPanel.SetActive (false);
		greyMask.SetActive(false);
		foreach (Transform child in this.boardPanel.transform) {
			child.gameObject.SetActive (true);
		}
		foreach (BoardLetter letter in boarLetterObjectPool) {
			letter.gameObject.SetActive (false);
		}
		string modeType = EstadoJuego.estadojuego.getLevelType(EstadoJuego.estadojuego.getActualLevelUser());
		if (modeType == EstadoJuego.LEVEL_TYPE_BLITZ) {
			this.timer.addExtraTime();
		}
		if (modeType == EstadoJuego.LEVEL_TYPE_RUSH) {
			this.timer.reviveWords();
		}
        coinsBalance.text = EstadoJuego.estadojuego.getCoinsBalance().ToString();
        timer.setPause(false);
	}

    /// <summary>
    /// Updates the extra time words pop up for rush mode.
    /// </summary>
    public void updateExtraTimeWordsPopUp() {
		// Refreshes the contents of the extra-time pop-up.
		LevelExtraTimeWordPopUp extraPopUp = (LevelExtraTimeWordPopUp) extraTimeWordsPanel.GetComponent(typeof(LevelExtraTimeWordPopUp));
		extraPopUp.updateExtraPopUp ();
	}

	/// <summary>
	/// Load configuration
	/// </summary>
	private void loadArcadeConfiguration() {
		// Inicializa la lista de configiraciones del arcade
		this.arcade = EstadoJuego.estadojuego.getArcadeConfiguration();
		// Ascending by round number, so the getters below find the first round limit above
		// arcadeIndex.
		this.arcade.Sort(delegate(ArcadeConfiguration x, ArcadeConfiguration y) {
			return x.getNumOfRound().CompareTo(y.getNumOfRound());
		});
	}

	/// <summary>
	/// Gets the number words for arcade
	/// </summary>
	/// <returns>The arcade number words.</returns>
	private int getArcadeNumOfWords() {
		// A config applies while arcadeIndex is below its round number: with rounds 3, 6 and 10,
		// boards 0 to 2 use the first, 3 to 5 the second and 6 to 9 the third.
		foreach (ArcadeConfiguration config in this.arcade) {
			if (config.getNumOfRound() > this.arcadeIndex) {
				return config.getNumOfWordsPerRound();
			}
		}

		// Past the last round limit the last config applies, so the list must hold at least one
		// config.
		return this.arcade [this.arcade.Count - 1].getNumOfWordsPerRound();
	}

	/// <summary>
	/// Gets the arcade directions.
	/// </summary>
	/// <returns>The arcade directions.</returns>
	private string getArcadeDirections() {
		// Same round lookup as getArcadeNumOfWords.
		foreach (ArcadeConfiguration config in this.arcade) {
			if (config.getNumOfRound() > this.arcadeIndex) {
				return config.getDirections();
			}
		}
		
		return this.arcade [this.arcade.Count - 1].getDirections();
	}

	/// <summary>
	/// Gets the arcade size x.
	/// </summary>
	/// <returns>The arcade size x.</returns>
	private int getArcadeSizeX() {
		foreach (ArcadeConfiguration config in this.arcade) {
			if (config.getNumOfRound() > this.arcadeIndex) {
				// Random.Range with ints excludes its upper bound, so the + 1 makes the maximum
				// size possible; past the last round the maximum itself is used.
				return Random.Range(config.getMinSizeX(), config.getMaxSizeX() + 1);
			}
		}

		return this.arcade [this.arcade.Count - 1].getMaxSizeX();
	}

	/// <summary>
	/// Gets the arcade size y.
	/// </summary>
	/// <returns>The arcade size y.</returns>
	private int getArcadeSizeY() {
		// Same lookup for the vertical size; Start and setBoardForArcade make arcade boards square
		// from getArcadeSizeX instead.
		foreach (ArcadeConfiguration config in this.arcade) {
			if (config.getNumOfRound() > this.arcadeIndex) {
				return Random.Range(config.getMinSizeY(), config.getMaxSizeY() + 1);
			}
		}

		return this.arcade [this.arcade.Count - 1].getMaxSizeY();
	}

	/// <summary>
	/// Gets the arcade time per round.
	/// </summary>
	/// <returns>The arcade time per round.</returns>
	private int getArcadeTimePerRound() {
		// Value added to the timer at each new round and shown as +value.
		foreach (ArcadeConfiguration config in this.arcade) {
			if (config.getNumOfRound() > this.arcadeIndex) {
				return config.getTimePerRound();
			}
		}
		
		return this.arcade [this.arcade.Count - 1].getTimePerRound();
	}

    /// <summary>
    /// Gets the arcade ratio hidden letters.
    /// </summary>
    /// <returns>The arcade ratio hidden letters.</returns>
    public int getArcadeRatioHiddenLetters()
    {
        // Public, unlike the other round getters, with the same lookup.
        foreach (ArcadeConfiguration config in this.arcade)
        {
            if (config.getNumOfRound() > this.arcadeIndex)
            {
                return config.getRatioHiddenLetters();
            }
        }

        return this.arcade[this.arcade.Count - 1].getRatioHiddenLetters();
    }

    /// <summary>
    /// Gets the arcade level of crossing words.
    /// </summary>
    /// <returns>The arcade level of crossing words.</returns>
    private int getArcadeLevelOfCrossingWords()
    {
        // Percentage used by Generate_board for the arcade crossing minimum.
        foreach (ArcadeConfiguration config in this.arcade)
        {
            if (config.getNumOfRound() > this.arcadeIndex)
            {
                return config.getLevelOfCrossingWords();
            }
        }

        return this.arcade[this.arcade.Count - 1].getLevelOfCrossingWords();
    }

	/// <summary>
	/// Pencils given when arcade ends, taken from the round reached.
	/// </summary>
	private int getArcadePencils() {
		foreach (ArcadeConfiguration config in this.arcade) {
			if (config.getNumOfRound() > this.arcadeIndex) {
				return config.getPencils();
			}
		}
		
		return this.arcade [this.arcade.Count - 1].getPencils();
	}

	/// <summary>
	/// Restarts the +time animation from its first frame on layer 0.
	/// </summary>
	private void arcadeAnimTime() {
		this.arcadeAddTime.GetComponent<Animator> ().Play ("add_time_anim", 0, 0);
	}

    /// <summary>
    /// Shows the interstitial requested at the end of Start.
    /// </summary>
    public void showInterstitial()
    {
        EstadoJuego.estadojuego.presentInterstitial();
    }

    /// <summary>
    /// Rate us position
    /// </summary>
    public void rateUs() {
		// The rate-us pop-up is marked completed as soon as it opens, and any achievement, letter
		// or completed panel is closed first.
		EstadoJuego.estadojuego.setRateUsPopUpCompleted (true);
		if (achievementUnlockedPanel.activeSelf) {
			achievementUnlockedPanel.SetActive (false);
		}
		if (letterUnlockedPanel.activeSelf) {
			letterUnlockedPanel.SetActive (false);
		}
		if (levelCompletedPanel.activeSelf) {
			this.levelCompletedPanel.SetActive (false);
		}

		this.rateUsPanel.SetActive (true);
		uiMan.setScreen ("board-rate");
    }

	//--------------- Animation methods ------------

	/// <summary>
	/// The animation for letter fail
	/// </summary>
	private void letterFailedAnimation () {
		// Random.Range(0, 2) yields 0 or 1, so each swiped tile plays the fail animation with a 1
		// in 2 chance; the list is cleared afterward for the next drag.
		foreach (BoardLetter letter in this.listOfSwypeLetters) {
			int randomNumber = Random.Range(0, 2);
			if(randomNumber == 1) {
				letter.animationLetterFailed();
			}
		}
		// Clear surveyed words
		this.listOfSwypeLetters.Clear ();

	}

	/// <summary>
	/// The animation for letter found
	/// </summary>
	private void letterFoundAnimation () {
		// Arcade skips the found animation and leaves the swipe list as it is; lookForCombination
		// clears it on the next drag.
		if (EstadoJuego.estadojuego.getActualLevelUser () == EstadoJuego.MODE_ARCADE_LIVES) {
			return;
		}
		foreach (BoardLetter letter in this.listOfSwypeLetters) {
			letter.animationLetterFound();
		}
		// Clear surveyed words
		this.listOfSwypeLetters.Clear ();
	}

	/// <summary>
	/// The animationm for encourage text
	/// </summary>
	private void encourageTextAnimation() {

		// Only in 33% of cases
		int randomNumber = Random.Range (1, 101);
		// Multiples of 3 from 1 to 100 number 33, so the text appears on 33 of every 100 finds.
		if (randomNumber % 3 != 0) {
			return;
		}

		// One of four messages, with keys ending in 0 to 3, taken from the language table.
		this.encourageText.text = EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_encourage_message_" + Random.Range(0, 4));
		this.encourageText.enabled = true;
		this.encourageText.gameObject.SetActive(true);
		
		// Randomly pick an animation
		randomNumber=Random.Range(0,3);
		// Three animations with equal chance, each restarted from its first frame.
		if(randomNumber==0) {
			this.encourageText.GetComponent<Animator> ().Play ("anim_encourage_zoom_text", 0, 0);
		}else if(randomNumber==1){
			this.encourageText.GetComponent<Animator> ().Play ("anim_encourage_bottom_to_top", 0, 0);
		} else {
			this.encourageText.GetComponent<Animator> ().Play ("anim_encourage_left_to_right_text", 0, 0);
		}

		//Choose a random color for the title 
		randomNumber = Random.Range (0, 4);
		// One of four colors with equal chance.
		if (randomNumber == 0) {
			this.encourageText.color = new Color32 (211, 30, 209, 255);	// Purple
		} else if (randomNumber == 1) {
			this.encourageText.color = new Color32 (64, 164, 36, 255);	// Green
		} else if (randomNumber == 2) {
			this.encourageText.color = new Color32 (245, 173, 10, 255);	// Orange
		} else {
			this.encourageText.color = new Color32 (119, 208, 195, 255);// Blue
		}
	}

	/// <summary>
	/// Class that represents a solution to a world.
	/// </summary>
	private class Solution {
		/// <summary>
		/// Direction 0 to 7 as produced by findSolutions; 4 to 7 are reversed placements.
		/// </summary>
		private int dir;
		/// <summary>
		/// Start indices: Px is the first (row) index of board and Py the second; for the rising
		/// diagonal this is the lowest cell.
		/// </summary>
		private int Px;
		private int Py;
        private int crossing;

        /// <summary>
        /// Values are fixed when findSolutions creates the placement.
        /// </summary>
        public Solution(int d, int x, int y, int cross)
        {
			dir = d;
			Px = x;
			Py = y;
            crossing = cross;
        }
		private void setDir(int dirAux) {
			dir = dirAux;
		}

		public int getDir() {
			return dir;
		}
		
		private void setPx(int PxAux) {
			Px = PxAux;
		}
		
		public int getPx() {
			return Px;
		}
		
		private void setPy(int PyAux) {
			Py = PyAux;
		}

		public int getPy() {
			return Py;
		}

        /// <summary>
        /// Letters the placement shares with words already on the grid; Generador sorts by it and
        /// adds it to globalScore.
        /// </summary>
        public int getCrossing() {
            return crossing;
        }
	}
}
