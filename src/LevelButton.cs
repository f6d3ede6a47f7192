using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of a pack's level list: its number, type, best time and ink. The negative ids are the
/// back entry (-1) and the arcade entries (-10 to -13).
/// </summary>
public class LevelButton : MonoBehaviour {
	private UIManager uiMan;
	public Button button;
	public Text levelLabel;
	public Image levelTypeIcon;
	public Text bestTimeLabel;
	public Image emptyInkIcon;
	public Image filledInkIcon;
	public Image fullAndClosedInkIcon;
	public int levelId;

	void Start () {
		GameObject screenManagerObj = GameObject.FindGameObjectWithTag("UIManager");
		uiMan = (UIManager) screenManagerObj.GetComponent(typeof(UIManager));
	}

	/// <summary>
	/// The ink the level gave against the best a level of its pack can give: none shows the empty
	/// icon, some the filled one, all of it the full and closed one.
	/// </summary>
	public void setInk(){
		int pack = levelId / 1000;
		int maxInk = EstadoJuego.estadojuego.getMaxInkPerPack(pack) / EstadoJuego.estadojuego.getLevelsOfPack(pack).Count;
		int ink = maxInk - EstadoJuego.estadojuego.calculateInkPerLevel(levelId, 0);
		filledInkIcon.gameObject.SetActive(ink > 0 && ink < maxInk);
		fullAndClosedInkIcon.gameObject.SetActive(ink >= maxInk);
	}

	public void clickOnLevel(){
		uiMan.getClickFromLevel(levelId);
	}
}
