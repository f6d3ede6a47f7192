/*
 * Turns quick-mode selector choices (1 to 5) into board size, word count, direction mask and game
 * type. It mirrors each choice into its Animator's integer parameter, then writes the result into
 * EstadoJuego. The word count depends on board area, so setSize recomputes it from the last chosen
 * word tier. setRandom picks every option, stores them and loads the Board scene.
 */
using UnityEngine;

public class QuickModeController : MonoBehaviour
{
	public Animator selectorSize;
	public Animator selectorWords;
	public Animator selectorDifficulty;
	public Animator selectorType;
	
	public int minNumWords = 4;
	public int maxNumWords = 32;
    public int minSizeVertical = 8;
    public int minSizeHorizontal = 8;
    public int maxSizeVertical = 8;
    public int maxSizeHorizontal = 8;
	
	private int sizeHorizontal = 8;
	private int sizeVertical = 8;
	private int numWords = 4;
	/// <summary>
	/// An eight-character 0/1 string passed on unchanged to setQuickMode.
	/// </summary>
	private string directions = "11000000";
	private string type = "normal";
	
	/// <summary>
	/// Float, so the area division in determineAmountOfWords keeps fractions.
	/// </summary>
	private float maxRatioWords = 8;
	
	/// <summary>
	/// Last chosen word tier, remembered so setSize can recompute numWords.
	/// </summary>
	private int numOfWords = 1;
	
	public void resetSelectorValue()
	{
		setType (1);
		setDifficult (1);
		setWords (1);
		// setWords runs before setSize so that setSize recomputes tier 1 against the 8x8 board.
		setSize (1);
	}
	
	public void setSize(int sizeAux){
		switch (sizeAux) {
		case 1:
			sizeHorizontal = 8;
			sizeVertical = 8;
			break;
		case 2:
			sizeHorizontal = 10;
			sizeVertical = 10;
			break;
		case 3:
			sizeHorizontal = 12;
			sizeVertical = 12;
			break;
		case 4:
			sizeHorizontal = 14;
			sizeVertical = 14;
			break;
		case 5:
			sizeHorizontal = 18;
			sizeVertical = 18;
			break;
		}

		// Unknown values keep the previous size but still set the animator parameter; the other
		// setters behave the same way.
		selectorSize.SetInteger ("isSize", sizeAux);
		setWords (numOfWords);
	}
	
	public void setWords(int wordsAux){
		numOfWords = wordsAux;
		selectorWords.SetInteger ("isWords", wordsAux);
		numWords = determineAmountOfWords (wordsAux);
	}
	
	public void setDifficult(int difficultAux){
		switch (difficultAux) {
		case 1:
			directions = "11000000";
			break;
		case 2:
			directions = "11110000";
			break;
		case 3:
			directions = "11001100";
			break;
		case 4:
			directions = "00001111";
			break;
		case 5:
			directions = "11111111";
			break;
		}
		
		selectorDifficulty.SetInteger ("isDifficulty", difficultAux);
	}
	
	public void setType(int typeAux){
		switch (typeAux) {
		case 1:
			type = "normal";
			break;
		case 2:
			type = "blitz";
			break;
		case 3:
			type = "shuffle";
			break;
		case 4:
			type = "rush";
			break;
		}
		
		selectorType.SetInteger ("isType", typeAux);
	}
	
	public void setRandom(){
		// The integer Random.Range excludes its upper bound, so size, words and difficulty get 1
		// to 5 and type gets 1 to 4.
		int value = Random.Range (1,6);
		
		setSize (value);
		
		value = Random.Range (1,6);
		setWords (value);
		
		value = Random.Range (1,6);
		setDifficult (value);
		
		value = Random.Range (1,5);
		setType (value);
		
		writeQuickModeInUserStatus ();
		
		Application.LoadLevel ("Board");
	}
	
	public void writeQuickModeInUserStatus(){
		
		EstadoJuego.estadojuego.setQuickMode (type, sizeHorizontal, sizeVertical, numWords, directions);
	}
	
	private int determineAmountOfWords(int value){
		
		// Tier step is (int)(area/8 - minNumWords) / 4. For 8x8 it is (8-4)/4 = 1, giving tiers 4,
		// 5, 6, 7, 8. For 18x18 it is (int)36.5/4 = 9, giving 4, 13, 22, 31, and tier 5 gives
		// (int)40.5 = 40.
		int aux = (int)(((sizeHorizontal*sizeVertical)/maxRatioWords) - minNumWords)/4;
		
		switch (value) {
		case 1:
			return minNumWords;
		case 2:
			return minNumWords + aux;
		case 3:
			return minNumWords + aux*2;
		case 4:
			return minNumWords + aux*3;
		case 5:
			return (int)(((sizeHorizontal*sizeVertical)/maxRatioWords));

		}
		
		return minNumWords;
	}
	
}
