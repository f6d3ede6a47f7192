/*
 * At Start, sets the Text to the EstadoJuego display string keyed by this GameObject's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class interfazidiomas : MonoBehaviour {

	public Text texto;

	// Use this for initialization
	void Start () {

		texto.text = EstadoJuego.estadojuego.getDisplayVariableLanguage(this.name);
	}
}
