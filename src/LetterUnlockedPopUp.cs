using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown when a level's ink fills its pack's letter, with the coins the letter gives.
/// </summary>
public class LetterUnlockedPopUp : MonoBehaviour {
	public Image letterIcon;
	public Text rewardLabel;

	/// <summary>
	/// The pack is the level id / 1000.
	/// </summary>
	public void setLetter(int level){
		letterIcon.sprite = Resources.Load<Sprite>("Sprites/img_mainMenu_letter_" + EstadoJuego.estadojuego.getPackLetterID(level / 1000) + "_filled");
	}

	public void setReward(int coins){
		rewardLabel.text = "+" + coins.ToString();
	}
}
