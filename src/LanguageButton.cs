using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A flag in the language menu; a tap switches the game to its language.
/// </summary>
public class LanguageButton : MonoBehaviour {
	private UIManager uiMan;
	private string language;

	void Start () {
		GameObject screenManagerObj = GameObject.FindGameObjectWithTag("UIManager");
		uiMan = (UIManager) screenManagerObj.GetComponent(typeof(UIManager));
	}

	public void setLanguage(string lang){
		language = lang;
	}

	public void clickOnLanguage(){
		uiMan.onTapOnLanguage(language);
	}
}
