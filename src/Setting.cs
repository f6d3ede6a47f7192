/*
 * Holds the game's settings: the player's choices (language, sound, notifications, fbg) and
 * numeric values such as power-up prices and actions, extra-time and extra-word prices, arcade
 * values and a daily video-ad limit. Most numeric fields start at -1, meaning not yet supplied.
 * checkIfNeedsToLoadNewData reports whether any of its ten checked values still holds -1. Each
 * value has a getter and a setter. Three flags also have int setters that treat only 1 as true.
 */
using UnityEngine;
using System.Collections.Generic;

public class Setting{

	private string platform;

	private string language = string.Empty;
	private bool sound = true;
	private bool notification = true;
	private bool fbg = true;

	/// <summary>
	/// -1 is the "not loaded" marker that checkIfNeedsToLoadNewData looks for; a real value of -1
	/// would look the same as a value never set.
	/// </summary>
	private int max_score_board=-1;

	private int powerUpPrice0 = -1;
	private int powerUpPrice1 = -1;
	private int powerUpPrice2 = -1;

	private int powerUpAction0 = -1;
	private int powerUpAction1 = -1;
	private int powerUpAction2 = -1;

	private int extraTimeAmount = -1;
	private int extraTimePrice = -1;
	private int extraWordPrice = -1;

	private List<string> languagesList;

	private int arcadePrice = -1;
	private int arcadeTime = -1;
	private int arcadeGapTime = -1;

	/// <summary>
	/// Starts at 10 rather than -1 and is not in the reload check, so it never causes a reload.
	/// </summary>
	private int maxVideoAdsDay = 10;

	public Setting(){
		// Replaces the empty-string field initializer, so a new Setting reports "es" until
		// set_language is called.
		language = "es";
		sound = true;
		notification = true;
		fbg = true;
		languagesList = new List<string>();
		platform = string.Empty;
	}

	public string get_language(){
		return language;
	}

	public bool get_sound(){
		return sound;
	}

	public bool get_notification(){
		return notification;
	}

	public bool get_fbg(){
		return fbg;
	}

	public int get_max_score_board(){
		return max_score_board;
	}

	/// <summary>
	/// Indexes 0, 1 and 2 pick a slot; any other index returns 0, not -1, so getPowerUpPrice(5)
	/// gives 0.
	/// </summary>
	public int getPowerUpPrice(int typeAux){
		switch (typeAux) {
		case 0:
			return powerUpPrice0;
		case 1:
			return powerUpPrice1;
		case 2:
			return powerUpPrice2;
		default:
			return 0;
		}
	}

	public int getPowerUpAction(int typeAux){
		switch (typeAux) {
		case 0:
			return powerUpAction0;
		case 1:
			return powerUpAction1;
		case 2:
			return powerUpAction2;
		default:
			return 0;
		}
	}

	public int getArcadePrice(){
		return arcadePrice; 
	}

	public int getArcadeTime(){
		return arcadeTime; 
	}

	public int getArcadeGapTime(){
		return arcadeGapTime; 
	}

	public string getPlatform(){
		return platform;
	}

	/// <summary>
	/// Returns the stored list itself, so changes the caller makes to it also change the settings.
	/// </summary>
	public List<string> getListOfLanguages(){
		return languagesList;
	}

	public int getExtraTimePrice(){
		return extraTimePrice;
	}

	public int getExtraTimeAmount(){
		return extraTimeAmount;
	}

	public int getExtraWordPrice(){
		return extraWordPrice;
	}
	public int getMaxVideosAdsDay(){
		return maxVideoAdsDay;
	}

	public void set_language(string a){
		language = a;
	}

	/// <summary>
	/// Only 1 turns the flag on; 0, 2 or -1 all turn it off.
	/// </summary>
	public void set_sound(int a){
		if (a == 1) {
			sound = true;
		} else {
			sound = false;
		}
	}

	public void set_sound(bool a){
		sound = a;
	}

	public void set_notification(int a){
		if (a == 1) {
			notification = true;
		} else {
			notification = false;
		}
	}

	/// <summary>
	/// Unlike the int overload, the bool overload also tells EstadoJuego to enable or disable
	/// notifications before it stores the flag.
	/// </summary>
	public void set_notification(bool a){
		if (a) {
			EstadoJuego.estadojuego.enableNotifications();
		} else {
			EstadoJuego.estadojuego.disableNotifications();
		}
		notification = a;
	}

	public void set_fbg(int a){
		if (a == 1) {
			fbg = true;
		} else {
			fbg = false;
		}
	}

	public void set_fbg(bool a){
		fbg = a;
	}

	public void set_max_score_board(int a){
		max_score_board = a;
	}

	/// <summary>
	/// Indexes outside 0 to 2 are ignored, and the stored prices stay as they were.
	/// </summary>
	public void setPowerUpPrice(int typeAux, int priceAux){
		switch (typeAux) {
		case 0:
			powerUpPrice0 = priceAux;
			break;
		case 1:
			powerUpPrice1 = priceAux;
			break;
		case 2:
			powerUpPrice2 = priceAux;
			break;
		default:
			return;
		}
	}

	public void setPowerUpAction(int typeAux, int actionAux){
		switch (typeAux) {
		case 0:
			powerUpAction0 = actionAux;
			break;
		case 1:
			powerUpAction1 = actionAux;
			break;
		case 2:
			powerUpAction2 = actionAux;
			break;
		default:
			return;
		}
	}

	public void setLanguagesList(List<string> langListAux){
		languagesList = langListAux;
	}

	public void setArcadePrice(int a){
		arcadePrice = a; 
	}

	public void setArcadeTime(int a){
		arcadeTime = a; 
	}

	public void setArcadeGapTime(int a){
		arcadeGapTime = a; 
	}

	public void setPlatform(string plat){
		platform = plat;
	}

	public void setExtraTimePrice(int a){
		extraTimePrice = a;
	}

	public void setExtraTimeAmount(int a){
		extraTimeAmount = a;
	}

	public void setExtraWordPrice(int a){
		extraWordPrice = a;
	}

	public void setMaxVideoAdsDay(int a){
		maxVideoAdsDay = a;
	}

	/// <summary>
	/// True when any of the score-board, power-up or extra-time/word values is still -1. For
	/// example, if everything is set except extraWordPrice, it returns true. Arcade values,
	/// platform, the language list and maxVideoAdsDay are not checked.
	/// </summary>
	public bool checkIfNeedsToLoadNewData(){
		if (max_score_board == -1 || powerUpPrice0 == -1 || powerUpPrice1 == -1 || powerUpPrice2 == -1 || powerUpAction0 == -1 || powerUpAction1 == -1 || powerUpAction2 == -1 || extraTimeAmount == -1 || extraTimePrice == -1 || extraWordPrice == -1) {
			return true;
		}
		return false;
	}
}
