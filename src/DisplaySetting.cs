/*
 * Drives a settings screen. On start it mirrors the stored notification and sound settings into
 * marks and a toggle, hides the FAQ popup and the language menu, and highlights the flag for the
 * current language. Handlers open and close the menu and popup, and refresh the audio or
 * notification mark from the shared game state, which they read but never change.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplaySetting : MonoBehaviour {


	//TEXTOS

	public GameObject MenuFlag;
	public GameObject FlagActiveES;
	public GameObject FlagActiveEN;
	public GameObject FlagActiveFR;
	public GameObject FlagActiveDE;
	public GameObject FlagActiveIT;
	public GameObject FlagActivePT;

	public Toggle CheckSound;
	public GameObject MarkAudio;
	public GameObject MarkNotification;
	public GameObject FaqPopUp;
	public GameObject TxtIdioma;

	// Use this for initialization
	void Start () {

		// A mark is shown when its setting is off and hidden when it is on; the sound toggle
		// follows the setting directly.
		if (EstadoJuego.estadojuego.getNotification_setting ()) {
			MarkNotification.SetActive (false);
		} else {
			MarkNotification.SetActive (true);
		}

		if (EstadoJuego.estadojuego.getSound_setting ()) {
			this.CheckSound.isOn = true;
			this.MarkAudio.SetActive (false);
		} else {
			this.MarkAudio.SetActive (true);
			this.CheckSound.isOn = false;
		}

		FaqPopUp.SetActive (false);

		// All flags are hidden first so that only the one for the current language code shows; a
		// code other than the six listed leaves every flag hidden.
		this.MenuFlag.SetActive (false);
		this.FlagActiveES.SetActive (false);
		this.FlagActiveEN.SetActive (false);
		this.FlagActiveFR.SetActive (false);
		this.FlagActiveDE.SetActive (false);
		this.FlagActiveIT.SetActive (false);
		this.FlagActivePT.SetActive (false);

		switch (EstadoJuego.estadojuego.getActualLanguage()) {
		case "es":
			this.FlagActiveES.SetActive (true);
			break;
		case "en":
			this.FlagActiveEN.SetActive (true);
			break;
		case "fr":
			this.FlagActiveFR.SetActive (true);
			break;
		case "de":
			this.FlagActiveDE.SetActive (true);
			break;
		case "it":
			this.FlagActiveIT.SetActive (true);
			break;
		case "pt":
			this.FlagActivePT.SetActive (true);
			break;
		}
	}

	public void selectLanguageMenu(){
		this.MenuFlag.SetActive (true);
	}

	/// <summary>
	/// Closing the menu repeats the start-up flag reset, so the highlighted flag reflects the
	/// language stored at that moment.
	/// </summary>
	public void backselectLanguageMenu(){
		this.MenuFlag.SetActive (false);
		this.FlagActiveES.SetActive (false);
		this.FlagActiveEN.SetActive (false);
		this.FlagActiveFR.SetActive (false);
		this.FlagActiveDE.SetActive (false);
		this.FlagActiveIT.SetActive (false);
		this.FlagActivePT.SetActive (false);
		switch (EstadoJuego.estadojuego.getActualLanguage()) {
		case "es":
			this.FlagActiveES.SetActive (true);
			break;
		case "en":
			this.FlagActiveEN.SetActive (true);
			break;
		case "fr":
			this.FlagActiveFR.SetActive (true);
			break;
		case "de":
			this.FlagActiveDE.SetActive (true);
			break;
		case "it":
			this.FlagActiveIT.SetActive (true);
			break;
		case "pt":
			this.FlagActivePT.SetActive (true);
			break;
		}
	
	}

	// FUNCIONES SETTINGSCREENAPP

	// Handlers
	public void markSelectAudio () {
	
		// Reads the stored setting rather than the toggle, so the mark only changes if the setting
		// was updated first.
		if (EstadoJuego.estadojuego.getSound_setting ()) {
			this.MarkAudio.SetActive (false);
		} else {
			this.MarkAudio.SetActive (true);
		}
	}

	public void markSelectNotification () {
		
		if (EstadoJuego.estadojuego.getNotification_setting ()) {
			this.MarkNotification.SetActive (false);
		} else {
			this.MarkNotification.SetActive (true);
		}
	}

	public void selectFaqPopUp () {

			this.FaqPopUp.SetActive (true);
	}

	public void backFaqPopUp () {

		this.FaqPopUp.SetActive (false);
	}

}
