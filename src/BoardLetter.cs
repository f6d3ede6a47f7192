/*
 * Represents one letter tile on the board. initialSetup locates the UIManager through its tag and
 * the tile's child Text, then stores the row, column and letter. Click, drag and release events
 * forward the tile's coordinates and position to that UIManager. A hint flag drives a blinking
 * animation that restarts when the object is re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoardLetter : MonoBehaviour 
{
	private UIManager uiMan;
    
    private int row;
    private int col;
    
    private Text value;

	private bool isBlinking;
    
    public GameObject letter;
    
    public Animator LetterAnim;

	void OnEnable()
	{
		// A tile that was blinking resumes its hint animation when it is enabled again, because
		// the flag survives while the Animator's playing state does not.
		if (this.isBlinking)
			hintPowerUp();
	}

    public void initialSetup(int rowAux, int colAux, string valueAux)
    {
        GameObject canvasAux = GameObject.FindGameObjectWithTag("UIManager");
        this.uiMan = canvasAux.GetComponent(typeof(UIManager)) as UIManager;
        
        // Takes the first Text among the children; setValue and getValue go through it, so
        // initialSetup must run before either is used.
        this.value = gameObject.GetComponentInChildren<Text>();

		this.setRow(rowAux);
		this.setCol(colAux);
        this.setValue(valueAux);

		this.isBlinking = false;
    }

    public void setRow(int rowAux)
    {
        this.row = rowAux;
    }

    public void setCol(int colAux)
    {
        this.col = colAux;
    }

	public void setValue(string valueAux)
	{
		this.value.text = valueAux; 
	}

	public int getRow()
	{
		return this.row;
	}

	public int getCol()
	{
		return this.col;
	}

	public string getValue()
	{
		return this.value.text;
	}

    public void isValidWord()
    {
		// Reports the tile's local position, while clickOnWord reports its world position after
		// first signalling the start of a click.
		this.uiMan.getCallFromWord(this.getRow(), this.getCol(), gameObject.transform.localPosition.x, gameObject.transform.localPosition.y);
    }

    public void clickOnWord()
    {
	    this.uiMan.getClickFromWord();
	    this.uiMan.getCallFromWord(this.getRow(), this.getCol(), gameObject.transform.position.x, gameObject.transform.position.y);
    }

	public void clickReleased()
	{
		this.uiMan.getClickReleasedFromWord ();
	}

    //----------------------
    // HINT POWER-UP
    //----------------------
	public void hintPowerUp()
	{
		this.isBlinking = true;
		this.runHintPowerUp();
	}

	private void runHintPowerUp()
	{
		LetterAnim.Play("HintAnimation", 0, 0f);
	}

    public void stopHintPowerUpNow()
    {
		// Restarts the normal state and clears the flag, so a later OnEnable no longer restarts
		// the hint.
		this.LetterAnim.Play("LetterNormalState", 0, 0f);
     
        this.isBlinking = false;
    }

    public bool isHintActive()
    {
	    return this.isBlinking;
    }

    public void animationLetterFailed()
    {
        LetterAnim.Play("LetterFailedAnimation", 0, 0f);
    }

    public void animationLetterFound()
    {
        // Letters in shuffle levels skip the found animation.
        if (EstadoJuego.estadojuego.getLevelType(EstadoJuego.estadojuego.getActualLevelUser()) != "shuffle")
    	    LetterAnim.Play("LetterFoundAnimation", 0, 0f);
    }
}
