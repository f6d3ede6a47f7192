using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offered when a blitz level's time or a rush level's words run out: more time, or the words back,
/// for coins.
/// </summary>
public class LevelExtraTimeWordPopUp : MonoBehaviour {
	private UIManager uiMan;
	public Text titleLabel;
	public Text priceLabel;
	public Text coinsLabel;

	private int getPrice(){
		if (EstadoJuego.estadojuego.getLevelType(EstadoJuego.estadojuego.getActualLevelUser()) == EstadoJuego.LEVEL_TYPE_RUSH) {
			return EstadoJuego.estadojuego.getExtraWordPrice();
		}
		return EstadoJuego.estadojuego.getExtraTimePrice();
	}

	public void setExtraPopUp(){
		if (EstadoJuego.estadojuego.getLevelType(EstadoJuego.estadojuego.getActualLevelUser()) == EstadoJuego.LEVEL_TYPE_RUSH) {
			titleLabel.text = EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_extra_words_title");
		} else {
			titleLabel.text = EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_extra_time_title");
		}
		updateExtraPopUp();
	}

	public void updateExtraPopUp(){
		priceLabel.text = getPrice().ToString();
		coinsLabel.text = EstadoJuego.estadojuego.getCoinsBalance().ToString();
	}

	/// <summary>
	/// With enough coins the price is paid and the level goes on; otherwise the board's shop opens.
	/// </summary>
	public void clickOnBuy(){
		if (uiMan == null) {
			GameObject screenManagerObj = GameObject.FindGameObjectWithTag("UIManager");
			uiMan = (UIManager) screenManagerObj.GetComponent(typeof(UIManager));
		}
		int price = getPrice();
		if (EstadoJuego.estadojuego.getCoinsBalance() >= price) {
			EstadoJuego.estadojuego.performPowerUpPurchase(price);
			uiMan.OnTapOnGetExtraThingsWithCoins();
		} else {
			uiMan.getClickFromCoinsInBoards();
		}
	}
}
