/*
 * One shop button. Start finds the UIManager by its tag. A click on the pack ID "Ads" logs an
 * analytics event and asks EstadoJuego for a rewarded video. Any other ID is passed to the
 * UIManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.Advertisements;

public class ShopPackButton : MonoBehaviour{
	private UIManager uiMan;
	public Button button;
	public Text shopPackLabel;
	public Text shohPackAmountCoins;
	public Text shohPackTitleCoins;
	public Text shopPackBigText;
	public Text priceLabel;
	public Image shopPackIcon;
	private string shopPackID;

	void Start (){
		GameObject go = GameObject.FindGameObjectWithTag("UIManager");
		uiMan = (UIManager)go.GetComponent(typeof(UIManager));
	}
	public void setPackID(string packID){
		shopPackID = packID;
	}
	public void clickOnShopPack(){
		if (shopPackID == "Ads") {
			GoogleAnalyticsV4.instance.LogEvent ("Ads", "Coins", "Shop", 1);
			EstadoJuego.estadojuego.presentRewardedVideoForCoins ();

		} else {
			// uiMan is only set in Start, so a click before Start has run would reach a null
			// reference.
			uiMan.getClickFromShopPack(shopPackID);
		}
	}
}
