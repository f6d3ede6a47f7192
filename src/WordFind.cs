/*
 * Drives the Text label for one word of the word list: it keeps the real word, the grid start and
 * end cells, and found and active state. setValue builds the displayed form, replacing a share of
 * letters with '-' depending on the mode. The arcade-lives mode reads its ratio from the board's
 * DisplayBoard; other levels read theirs from EstadoJuego. State changes recolor the label, and
 * while marked as the rush target Update pulses its color every frame. initialSetup must run first
 * because it captures the Text component and its starting color.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WordFind : MonoBehaviour {

	private string valueToShow;
	private string valueToShowRush;
	private string realValue;
	private Text value;
	private bool found;
	private bool activated;
	private int initialPositionRow;
	private int initialPositionCol;
	private int finalPositionRow;
	private int finalPositionCol;
	private bool rush;
	private bool increasing = true;
	private Color initialColor;
	private DisplayBoard board;

	/// <summary>
	/// Each frame moves red toward 1 and blue toward 0 by 0.01, then back to the starting color;
	/// the direction flips at the 0.95/0.05 thresholds and again on reaching the start values.
	/// </summary>
	public void Update(){
		if(rush){
			Color clr = value.color;
			if(increasing){
				if(clr.r < 1.0f){
					clr.r += 0.01f;
				}
				if(clr.b > 0.0f){
					clr.b -= 0.01f;
				}
			} else {
				if(clr.r > initialColor.r){
					clr.r -= 0.01f;
				}
				if(clr.b < initialColor.b){
					clr.b += 0.01f;
				}
			}
			if(clr.r >= 0.95f && clr.b <= 0.05f){
				increasing = false;
			}
			if(clr.r <= initialColor.r && clr.b >= initialColor.b){
				increasing = true;
			}
			value.color = clr;
		}
	}
	
	/// <summary>
	/// Must precede setValue and the state setters, which all dereference value; the color captured
	/// here is what setActive restores.
	/// </summary>
	public void initialSetup(){
		value = this.GetComponent<Text>();
		found = false;
		activated = true;
		initialColor = value.color;
		realValue = string.Empty;
		valueToShow = string.Empty;
	}

	private void setValueToShow ()
	{
		value.text = valueToShow;
	}

	private void calculateValueToShow()
	{
		// Arcade-lives takes its hiding ratio from the board, which is looked up by tag once and
		// then cached in board.
		if(EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_ARCADE_LIVES){
			if(board == null){
				GameObject gmObj = GameObject.FindGameObjectWithTag("Board");
				board = (DisplayBoard) gmObj.GetComponent(typeof(DisplayBoard));
			}
			int arcadeRatioHidden = board.getArcadeRatioHiddenLetters();
			if(arcadeRatioHidden > 0){
				// Percentage of the word length, truncated: length 8 at 25 hides 2 letters, length
				// 5 at 25 gives 1.25 and hides 1.
				int sizeOfHidden = (int) (realValue.Length * (((double)arcadeRatioHidden)/100));
								
				int i = 0;
				valueToShow = realValue;
				
				while(i < sizeOfHidden){
					int positionToRemove = UnityEngine.Random.Range (0, realValue.Length);
					// Redraws until it lands on a position not yet hidden, so each pass hides a
					// different letter.
					while(valueToShow[positionToRemove] == '-'){
						positionToRemove = UnityEngine.Random.Range (0, realValue.Length);
					}
					
					char [] auxiliar = valueToShow.ToCharArray();
					auxiliar[positionToRemove] = '-';
					valueToShow = new string(auxiliar);
					i++;
				}

			} else {
				valueToShow = realValue;
			}
		
			// Keeps the masked word on its own so updateValue can append a suffix without stacking
			// earlier ones.
			valueToShowRush = valueToShow;
			setValueToShow ();
		} else {
			// Outside arcade-lives, hiding is a per-level switch and ratio from EstadoJuego, with
			// the same masking loop.
			if(EstadoJuego.estadojuego.getHiddenLetters(EstadoJuego.estadojuego.getActualLevelUser())){
				int sizeOfHidden = (int) (realValue.Length * (((double)EstadoJuego.estadojuego.getRatioOfHiddenLetters(EstadoJuego.estadojuego.getActualLevelUser()))/100));
				
				int i = 0;
				valueToShow = realValue;
				
				while(i < sizeOfHidden){
					int positionToRemove = UnityEngine.Random.Range (0, realValue.Length);
					while(valueToShow[positionToRemove] == '-'){
						positionToRemove = UnityEngine.Random.Range (0, realValue.Length);
					}
					
					char [] auxiliar = valueToShow.ToCharArray();
					auxiliar[positionToRemove] = '-';
					valueToShow = new string(auxiliar);
					i++;
				}
				
			} else {
				valueToShow = realValue;
			}

			valueToShowRush = valueToShow;
			setValueToShow ();
		}
	}

	public void setValue (string valueAux)
	{
		realValue = valueAux;
		calculateValueToShow();
	}

	public string getValue ()
	{
		return realValue;
	}

	public void updateValue (string aux)
	{
		// Rebuilds from the stored masked word: "CA-T" with "3" shows "CA-T 3", and a later call
		// replaces the suffix instead of adding to it.
		valueToShow = valueToShowRush + " " + aux;
		setValueToShow ();
	}

	public void setActive ()
	{
		value.color = initialColor;
		rush = false;
		activated = true;
	}

	public void setInactive ()
	{
		// Dim translucent red; rush is also cleared so Update stops overriding this color.
		value.color = new Color (0.6f, 0f, 0f, 0.3f);
		rush = false;
		activated = false;
	}

	public void setAsWordRushTarget ()
	{
		rush = true;
	}

	public void setInitialPosition (int row, int col)
	{
		initialPositionRow = row;
		initialPositionCol = col;
	}

	public void setFinalPosition (int row, int col)
	{
		finalPositionRow = row;
		finalPositionCol = col;
	}

	public int getInitialPositionRow ()
	{
		return initialPositionRow;
	}

	public int getInitialPositionCol ()
	{
		return initialPositionCol;
	}

	public int getFinalPositionRow ()
	{
		return finalPositionRow;
	}

	public int getFinalPositionCol ()
	{
		return finalPositionCol;
	}

	public bool isFound()
	{
		return found;
	}

	public bool isActive()
	{
		return activated;
	}

	public void wordFound()
	{
		// Translucent green; found stays true from here on, while the activated flag is left as it
		// was.
		value.color = new Color (0.2f, 0.4f, 0.2f, 0.3f);
		rush = false;
		found = true;
	}
}
