using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end of a level or of the arcade: ink, pencils, time and the best-time mark. In arcade the
/// time field holds the words found.
/// </summary>
public class LevelCompletedFailedPopUp : MonoBehaviour {
	public Text inkField;
	public Text pencilsField;
	public Text timeField;
	public GameObject bestTimeLabel;
	public GameObject nextButton;

	public void setInkField(int ink){
		inkField.text = ink.ToString();
	}

	public void setPencilsField(int pencils){
		pencilsField.text = pencils.ToString();
	}

	/// <summary>
	/// Seconds are shown as minutes and seconds, so 125 reads "02:05".
	/// </summary>
	public void setTimeField(int time){
		if (EstadoJuego.estadojuego.getActualLevelUser() == EstadoJuego.MODE_ARCADE_LIVES) {
			timeField.text = time.ToString();
		} else {
			timeField.text = (time / 60).ToString("00") + ":" + (time % 60).ToString("00");
		}
	}

	public void setBestTimeLabel(bool best){
		bestTimeLabel.SetActive(best);
	}

	/// <summary>
	/// Next is offered only while the pack has a following level.
	/// </summary>
	public void setButtons(){
		nextButton.SetActive(EstadoJuego.estadojuego.getNextLevel() != -1);
	}
}
