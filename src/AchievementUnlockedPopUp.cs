/*
 * Shows an unlocked achievement's title and loads its icon by zero-padded ID, e.g. 3001 becomes
 * img_achievement_03001.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementUnlockedPopUp : MonoBehaviour
{
	public Text title;
    public Image achievementIcon;

	public void setTitle(string name)
	{
		title.text = name;
    }

    public void setImage(int achievementId)
    {
        achievementIcon.sprite = Resources.Load<Sprite>("Sprites/img_achievement_" + achievementId.ToString("00000"));
    }
}
