/*
 * Plain data holder for one store product: three store SKUs, a type string, display price, title,
 * description and coin amount. Every field is set and read through its own setter and getter.
 * isAds and getPackIdDependingShop are the only members that derive anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopPack{
	private string googleSKU;
	private string iosSKU;
	private string amazonSKU;
	private string type;
	private string price;
	private string title;
	private string description;
	private int coins;

	void Start () {
		googleSKU = string.Empty;
		type = string.Empty;
		price = string.Empty;
		title = string.Empty;
		description = string.Empty;
		coins = 0;
	}

	public void setGoogleSku(string a){
		googleSKU = a;
	}

	public void setiosSku(string a){
		iosSKU = a;
	}

	public void setAmazonSku(string a){
		amazonSKU = a;
	}

	public void setType(string a){
		type = a;
	}

	public void setPrice(string a){
		price = a;
	}

	public void setTitle(string a){
		title = a;
	}

	public void setCoins(int a){
		coins = a;
	}

	public void setDescription(string a){
		description = a;
	}

	public string getGoogleSku(){
		return googleSKU;
	}

	public string getIosSku(){
		return iosSKU;
	}

	public string getAmazonSku(){
		return amazonSKU;
	}

	/// <summary>
	/// Returns the Google SKU on every platform, so ShopPopUp always uses it as the button's pack
	/// ID.
	/// </summary>
	public string getPackIdDependingShop(){
		return googleSKU;
	}

	public string getType(){
		return type;
	}

	public string getPrice(){
		return price;
	}

	public string getTitle(){
		return title;
	}

	public string getDescription(){
		return description;
	}

	public int getCoins(){
		return coins;
	}

	/// <summary>
	/// Exact, case-sensitive match: a type of "NonConsumable" would return false.
	/// </summary>
	public bool isAds(){
		return type == "nonconsumable";
	}
}
