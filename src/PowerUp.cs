/*
 * Lets one power-up button show its localized label, price and icon for its type, then buy and
 * trigger the effect on tap. Start reads the action and price from EstadoJuego. A tap looks up the
 * UIManager and DisplayBoard by tag the first time it is needed. If the price is covered, it hands
 * off to the matching UIManager handler, and otherwise it opens the shop.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PowerUp : MonoBehaviour
{

	private UIManager uiMan;
	private DisplayBoard board;

	[Range(0,2)]
	public int type ;  //0 - Time, 1 - Hint, 2 - Shuffle.
	private int action;
	private int price;
	
	public Button button;
    public Text powerUpLabel;
    public Text powerUpPriceLabel;
    public Image powerUpIcon;
    public Image smallDiamondIcon;

	void Start () {
		
		// type selects the action value, price, icon sprite "img_powerUp_<type>" and the label key
		// suffix.
		action = EstadoJuego.estadojuego.getPowerUpAction(type);
		price = EstadoJuego.estadojuego.getPowerUpPrice(type);
		powerUpIcon.sprite = Resources.Load<Sprite> ("Sprites/img_powerUp_" + type);
		smallDiamondIcon.sprite = Resources.Load<Sprite> ("Sprites/img_currency_small_icon");

		powerUpPriceLabel.text = price.ToString();

		switch (type) {
		
		case 0: powerUpLabel.text = EstadoJuego.estadojuego.getDisplayVariableLanguage(powerUpLabel.name + "_time"); break;
		case 1: powerUpLabel.text = EstadoJuego.estadojuego.getDisplayVariableLanguage(powerUpLabel.name + "_hint"); break;
		case 2: powerUpLabel.text = EstadoJuego.estadojuego.getDisplayVariableLanguage(powerUpLabel.name + "_shuffle"); break;
		
		default: return;
		}
	}

	public int getAction()
	{
		return action;
	}

	public int getPrice(int price)
	{
		return this.price;
	}

	/// <summary>
	/// Not a pure check: when the balance covers the price it calls performPowerUpPurchase before
	/// returning true.
	/// </summary>
	public bool canBePurchased(){
		
		if (price <= EstadoJuego.estadojuego.getCoinsBalance ()) {
			EstadoJuego.estadojuego.performPowerUpPurchase (price);
			return true;
		}
		else{
			return false;
		}
	}

	public void clickOnPpowerUp()
	{
		if (uiMan == null){
			GameObject managerUI= GameObject.FindGameObjectWithTag("UIManager");
			uiMan = (UIManager) managerUI.GetComponent(typeof(UIManager));
		}
		
		if (board == null){
			GameObject managerBoard= GameObject.FindGameObjectWithTag("Board");
			board = (DisplayBoard) managerBoard.GetComponent(typeof(DisplayBoard));
		}

		switch (type) {
		//TIMER
		case 0 :
			// Time and hint taps do nothing while that power-up is already active, so no second
			// charge happens; shuffle has no such guard.
			if(board.isTimePowerUpActive() == false)
			{
				if(canBePurchased()){
					uiMan.OnTapOnTimerPowerUp ();
				}
				else{
					board.launchShopMenu();
				}
			}
			break;		
		//HINT
		case 1 :
			if(board.isHintPowerUpActive() == false)
			{
				if(canBePurchased()){
					uiMan.OnTapOnHintPowerUp ();
				}
				else{
					board.launchShopMenu();
				}
			}
			break;

		//SHUFFLE
		case 2:
			if(canBePurchased()){
				uiMan.OnTapOnShufflePowerUp ();
			}
			else{
				board.launchShopMenu();
			}
			break;
		default:
			return;
		}
	}
}
