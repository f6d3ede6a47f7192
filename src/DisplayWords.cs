/*
 * Builds a grid of word objects for a word-search board, tracks which words are found and checks
 * submitted words. setWords creates one WordFind per word, or reuses them outside arcade-lives
 * mode, and on first build sizes and places the grid; deleteWord marks words found and reports
 * completion. In rush mode one random unfound word is the timed target, and finding it resets the
 * tagged Timer and picks another.
 */
using UnityEngine;
using System;

public class DisplayWords : MonoBehaviour
{
	public int minNumOfColumns = 3;
	public int maxNumOfColumns = 4;
	public int minNumOfRows = 4;
	public int maxNumOfRows = 8;
	// Values for the distance between words
	public int offsetHorizontal = 30;
	public int offsetVertical = 30;
	public int initialOffset = 5;
		
	public GameObject normalModePrefab;

	private string[] wordValues;
	private WordFind[] wordClass;
	private int wordsFound;
	private int wordsInactive;
	private int numOfColumns;
	private bool rush;
	/// <summary>
	/// Index of the current rush target in wordClass; it starts at 0, so the first
	/// setNewWordRushIndex clears the value of word 0.
	/// </summary>
	private int wordRushIndex;
	private Timer timerObj;
	private DisplayBoard board;

	public void setWords (string[] wordsAux)
	{
		bool reuseWordObjects = false;

		// Arcade-lives mode discards the previous objects and counts, so a fresh set of WordFind
		// objects is instantiated below.
		if (EstadoJuego.estadojuego.getActualLevelUser () == EstadoJuego.MODE_ARCADE_LIVES) {
			wordsFound = 0;
			wordsInactive = 0;
			wordClass = null;
		}
		// Reuse writes the new values into the existing objects by index, so the new list must be
		// no longer than the arrays built first; no relayout happens.
		if (wordClass != null){
			reuseWordObjects = true;
		} else{
			wordValues = new string[wordsAux.Length];
			wordClass = new WordFind[wordsAux.Length];
		}

		for (int i = 0; i < wordsAux.Length; i++) {
			wordValues [i] = wordsAux [i];
			if (reuseWordObjects){
				wordClass [i].setValue (wordValues [i]);
			} else{
				GameObject instantiatedObject = Instantiate (normalModePrefab) as GameObject;   //instantiat de l'objecte de tipus paraula.
				instantiatedObject.transform.SetParent (this.gameObject.transform, false);  //fica la paraula en el display de paraules
				WordFind wordFind = instantiatedObject.GetComponent("WordFind") as WordFind;
				if (wordFind != null){
					wordFind.initialSetup ();
					wordFind.setValue (wordValues [i]);
					wordClass [i] = wordFind;
				}
			}
		}

		if (!reuseWordObjects) {
			// Setup for the position of each word
			if (wordValues.Length / minNumOfColumns < maxNumOfRows) {
				numOfColumns = minNumOfColumns;
			} else {
				numOfColumns = maxNumOfColumns;
			}

			displayWords ();
			if (rush){
				setNewWordRushIndex ();
			}
		}
	}

	public void setInitialPosition (string wordAux, int initialRow, int initialCol)
	{
		for (int i = 0; i < wordClass.Length; i++){
			if (wordValues [i] == wordAux) {
				wordClass [i].setInitialPosition (initialRow, initialCol);
			}
		}

	}

	public void setFinalPosition (string wordAux, int finalRow, int finalCol)
	{
		for (int i = 0; i < wordClass.Length; i++){
			if (wordValues [i] == wordAux) {
				wordClass [i].setFinalPosition (finalRow, finalCol);
			}
		}
	}

	public string[] getWords ()
	{
		return this.wordValues;
	}

	public int getNumberOfFoundWords ()
	{
		return this.wordsFound;
	}

	public int getLengthOfArray ()
	{
		return wordValues.Length;
	}

	public bool isFound (int index)
	{
		return wordClass[index].isFound();
	}

	public bool isActive (int index)
	{
		return wordClass[index].isActive();
	}

	public bool isValidWord(string word)
	{
		for (int i = 0; i < wordValues.Length; i++) {
			if (word == wordValues[i] && !this.isFound(i) && this.isActive(i)) {
				return true;
			}
		}
		return false;
	}

	public WordFind getWordForHintPowerUp()
	{
		int index = UnityEngine.Random.Range(0, wordValues.Length);
		// Redraws random indices until one is active and not yet found, so at least one such word
		// must exist for it to return.
		while (!this.isActive(index) || this.isFound(index))
		{
			index = UnityEngine.Random.Range(0, wordValues.Length);

		}
		return this.wordClass[index];
	}

	public void activateWordRush ()
	{
		this.rush = true;
	}

	public void setInactive ()
	{
		if (board == null) {
			GameObject boardObj = GameObject.FindGameObjectWithTag ("Board");
			board = (DisplayBoard)boardObj.GetComponent (typeof(DisplayBoard));
		}
		board.timeOverForRush ();
	}

	private void setNewWordRushIndex ()
	{
		this.wordClass[wordRushIndex].updateValue(string.Empty);
		int index = UnityEngine.Random.Range(0, wordValues.Length);
		while (!this.isActive(index) || this.isFound(index))
		{
			index = UnityEngine.Random.Range(0, wordValues.Length);

		}
		this.wordRushIndex = index;
		this.wordClass[index].setAsWordRushTarget();
	}

	public void updateWordRushTimer (string aux)
	{
		this.wordClass [wordRushIndex].updateValue (aux);
	}


	// Check that the word sent is a valid word and delete it if found
	public bool deleteWord (string word)
	{
		for (int i = 0; i < wordValues.Length; i++) {
			// Every matching active, unfound entry is marked, so a duplicated word counts once per
			// copy.
			if (word == wordValues[i] && this.isActive(i) && !this.isFound(i)) {
				this.wordClass[i].wordFound();
				wordsFound ++;
				if (i == wordRushIndex && rush) {
					if (timerObj == null) {
						GameObject timerobj = GameObject.FindGameObjectWithTag ("Timer");
						timerObj = (Timer)timerobj.GetComponent(typeof(Timer));
					}
					timerObj.resetTimerForWordRush();
					// A new target is picked only while words remain, since selecting one needs an
					// active unfound word.
					if (wordsFound + wordsInactive < wordValues.Length) {
						setNewWordRushIndex ();
					}
				}
			}
		} 
		// Returns true once found plus inactive words cover the whole list, whether or not this
		// word matched.
		if (wordsFound + wordsInactive == wordValues.Length) {
			return true;
		} else {
			return false;
		}
	}

	private void displayWords ()
	{
		RectTransform panelRectDisplay = this.gameObject.GetComponent<RectTransform>();	//el rectangle de display
		// Cell width is the panel width minus one gap per column and both insets, split across
		// columns: 600 wide with 3 columns gives (600 - (90 + 10)) / 3 ≈ 166.7.
		float objWordWidth = (panelRectDisplay.rect.width - (numOfColumns * offsetHorizontal +  initialOffset * 2)) / numOfColumns;
		float objWordHeight = 0;
		// The row count is the word count divided by columns, rounded up, but at least
		// minNumOfRows: 10 words in 3 columns give 3, raised to 4; 14 words give 4 remainder 2, so
		// 5 rows.
		if (wordValues.Length / numOfColumns < minNumOfRows) {
			objWordHeight = (panelRectDisplay.rect.height - (minNumOfRows * offsetVertical +  initialOffset * 2)) / minNumOfRows;
		} else {
			if (wordValues.Length % numOfColumns == 0) {
				objWordHeight = (panelRectDisplay.rect.height - (((wordValues.Length / numOfColumns)) * offsetVertical +  initialOffset * 2)) / (((wordValues.Length/ numOfColumns)));
			} else {
				objWordHeight = (panelRectDisplay.rect.height - ((((wordValues.Length / numOfColumns) + 1) * offsetVertical) + initialOffset * 2)) / ((wordValues.Length / numOfColumns) + 1);
			}
		}
		float incrPosX = objWordWidth;
		float incrPosY = objWordHeight;

		int j = 0;
		int colAux = 0;
		for (int i = 0; i < wordValues.Length; i++) //bucle per=  a cada paraula que hi ha en wordValues
		{
			RectTransform objPosition = wordClass[i].gameObject.GetComponent<RectTransform>();	//el RectTransform de la paraula objPosition

			// Coordinates are from the panel centre: x steps one cell plus gap per column from the
			// inset left edge, and y is the cell's lower edge, one row lower per step from the
			// inset top.
			float posX = -(panelRectDisplay.rect.width / 2.0f) + incrPosX * colAux + offsetHorizontal * colAux + initialOffset;	//el punt esquerra superior del quadrat.
			float posY = (panelRectDisplay.rect.height / 2.0f) - ((incrPosY * j) + offsetVertical * j + initialOffset + incrPosY);
																						//el punt esquerra superior del quadrat.
			objPosition.offsetMin = new Vector2 (posX, posY);

			posX = objPosition.offsetMin.x + incrPosX;	//posX -> eix x dreta (eix x del punt)
			posY = objPosition.offsetMin.y + incrPosY;	//posY -> eix y baix de el punt (eix y del punt)

			objPosition.offsetMax = new Vector2 (posX, posY);
												//el punt dret inferior de el quadrat.


			colAux = (colAux + 1);
			colAux %= numOfColumns;
			if (colAux == 0) {
				j = j + 1;
			}
		}
	}

	public WordFind[] getWordClassArray ()
	{
		return wordClass;
	}
}
