/*
 * Fills the shop scroll content with one button for each ShopPack from EstadoJuego. Packs whose
 * isAds is true are skipped while EstadoJuego reports ads as disabled. updateShopList destroys the
 * current buttons and builds them again from the current list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;


public class ShopPopUp : MonoBehaviour {
	public GameObject shopButton;
	public ScrollRect scrollView;
	public GameObject contentPanelShop;

	// Use this for initialization
	void Start () {
		PopulateShopList();
	}

	private void PopulateShopList(){
		List<ShopPack> shopPacks = EstadoJuego.estadojuego.getShopPackList ();
		// Numbers the icons by position among the buttons shown, starting at 1. It is raised only
		// for packs that get a button, so the third visible pack gets "buyMoney3".
		int countShopButton = 1;
		foreach(ShopPack shopPackAux in shopPacks){
			if (shopPackAux.isAds () && !EstadoJuego.estadojuego.isAdsEnabled()) {
				continue;
			}
			GameObject go = Instantiate(shopButton) as GameObject;
			ShopPackButton sp = go.GetComponent<ShopPackButton>();
			sp.setPackID(shopPackAux.getPackIdDependingShop());
			// A pack worth 0 coins is shown with the remove-ads title and no coin labels. Further
			// down, the same test adds " / Restore" to its price label.
			if (shopPackAux.getCoins () == 0) {
				sp.shopPackBigText.text = EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_remove_ads_title");
				sp.shohPackTitleCoins.gameObject.SetActive (false);
				sp.shohPackAmountCoins.gameObject.SetActive (false);
			} else {
				sp.shohPackAmountCoins.text = shopPackAux.getCoins().ToString();
				sp.shopPackBigText.gameObject.SetActive (false);
			}
			sp.shopPackLabel.text = shopPackAux.getTitle ();
			if (shopPackAux.getCoins () == 0) {
				sp.priceLabel.text = shopPackAux.getPrice()+" / Restore";
			} else {
				sp.priceLabel.text = shopPackAux.getPrice ();
			}
			// Icon priority: the ad pack icon comes first, then a price of exactly "0" gets icon
			// 6, and everything else gets the numbered icon.
			if (shopPackAux.isAds()) {
				sp.shopPackIcon.sprite = Resources.Load<Sprite>("Sprites/img_mainMenu_shop_icon_noAds");
			} else if (shopPackAux.getPrice () == "0") {
				sp.shopPackIcon.sprite = Resources.Load<Sprite>("Sprites/img_mainMenu_shop_icon_buyMoney6");
			} else {
				sp.shopPackIcon.sprite = Resources.Load<Sprite>("Sprites/img_mainMenu_shop_icon_buyMoney"+countShopButton.ToString());
			}

			go.transform.SetParent(this.contentPanelShop.GetComponent<Transform>(),false);
			countShopButton++;
		}
	}
	private void EmptyContentPanelShop(){
		foreach(Transform child in this.contentPanelShop.transform) {
			Destroy(child.gameObject); 
		}
	}
	public void updateShopList(){
		EmptyContentPanelShop ();
		PopulateShopList ();
	}
}
