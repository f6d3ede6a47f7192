using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the achievement list, filled by CreateScrollList.
/// </summary>
public class AchievementButton : MonoBehaviour {
	private UIManager uiMan;
	public Button button;
	public Text achievementLabel;
	public Text progressLabel;
	public Image achievementIcon;
	public Image completedIcon;

	void Start () {
		GameObject screenManagerObj = GameObject.FindGameObjectWithTag("UIManager");
		uiMan = (UIManager) screenManagerObj.GetComponent(typeof(UIManager));
	}

	public void clickOnAchievement(){
		uiMan.getClickFromAchievement();
	}
}
