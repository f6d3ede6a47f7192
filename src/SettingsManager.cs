/*
 * Drives the settings menu UI. Start first moves the settings panel down by its own height and the
 * language panel left by its own width. It then builds the flag buttons and matches the sound and
 * notification icons to the values stored in EstadoJuego. The menus open and close through each
 * Animator's "isHidden" bool. Hiding the settings menu also hides the language panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;


public class SettingsManager : MonoBehaviour {
	public Animator contentPanel;
	public Animator contentPanelLanguage;
	public GameObject langButton;
	public GameObject langButtonPrefab;
	public GameObject contentLanguageButtons;
	public GameObject audioButton;
	public GameObject notificationsButton;
	void Start(){
		RectTransform panelPos = contentPanel.gameObject.transform as RectTransform;
		Vector2 newPosVecPanel = panelPos.anchoredPosition;
		newPosVecPanel.y -= panelPos.rect.height;
		panelPos.anchoredPosition = newPosVecPanel;

		RectTransform panelPosLang = contentPanelLanguage.gameObject.transform as RectTransform;
		Vector2 newPosVecPanelLang = panelPosLang.anchoredPosition;
		newPosVecPanelLang.x -= panelPosLang.rect.width;
		panelPosLang.anchoredPosition = newPosVecPanelLang;
		assignLanguageFlags (EstadoJuego.estadojuego.getActualLanguage ());
		checkStatusSound();
		checkStatusNotifications();
	}
	/// <summary>
	/// Clears the old flag buttons and shows the current language's flag on the main button. It
	/// then adds one prefab button for each other language in the list. Sprites are found by
	/// appending the code, for example "de" gives "Sprites/img_settings_flag_de".
	/// </summary>
	public void assignLanguageFlags(string lang){
		EmptyContentLanguageButtons ();
		this.langButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/img_settings_flag_"+EstadoJuego.estadojuego.getActualLanguage());
		foreach(string languageAux in EstadoJuego.estadojuego.getLanguagesList()){
			if(languageAux!=(EstadoJuego.estadojuego.getActualLanguage())){
				GameObject go = Instantiate(langButtonPrefab) as GameObject;
				LanguageButton langButtonAux = go.GetComponent<LanguageButton>();
				langButtonAux.setLanguage(languageAux);
				go.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/img_settings_flag_"+languageAux);
				// Passing false to SetParent keeps the prefab's local layout values instead of its
				// world position, so the layout group places the button.
				go.transform.SetParent(this.contentLanguageButtons.GetComponent<Transform>(),false);
			}
		}
	}
	private void EmptyContentLanguageButtons(){
		foreach(Transform child in this.contentLanguageButtons.transform) {
			Destroy(child.gameObject); 
		}
	}
	public void ToggleSettingsMenu(){
		// The Animator is enabled here. closeSettingsMenu returns early while it is disabled, so
		// closing does nothing until the menu has been toggled once.
		contentPanel.enabled=true;
		bool isHidden = contentPanel.GetBool("isHidden");
		// The panel is showing and is about to hide, so the language panel is hidden along with
		// it.
		if(!isHidden){
			contentPanelLanguage.SetBool("isHidden",true);
		}
		contentPanel.SetBool("isHidden", !isHidden);
	}

	public void closeSettingsMenu(){
		if (!contentPanel.enabled) {
			return;
		}
		bool isHidden = contentPanel.GetBool("isHidden");
		if(!isHidden){
			contentPanelLanguage.SetBool("isHidden",true);
			contentPanel.SetBool("isHidden", !isHidden);
		}
	}

	public void ToggleLanguageMenu(){
		contentPanelLanguage.enabled=true;
		bool isHidden = contentPanelLanguage.GetBool("isHidden");
		contentPanelLanguage.SetBool("isHidden", !isHidden);
		Debug.Log("Show content language");
	}

	/// <summary>
	/// Every child of the audio button is shown when sound is off and hidden when it is on.
	/// </summary>
	public void checkStatusSound(){
		foreach(Transform child in audioButton.transform) { 
			if (EstadoJuego.estadojuego.getSound_setting()) {
				child.gameObject.SetActive (false);
			} else {
				child.gameObject.SetActive (true);
			}
		}
	}

	public void checkStatusNotifications(){
		foreach(Transform child in notificationsButton.transform) { 
			if (EstadoJuego.estadojuego.getNotification_setting()) {
				child.gameObject.SetActive (false);
			} else {
				child.gameObject.SetActive (true);
			}
		}
	}
}
