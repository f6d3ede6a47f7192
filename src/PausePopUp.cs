/*
 * Shows the sound check image only while the sound setting is off, updated at Start and on demand.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePopUp : MonoBehaviour
{
    public Image soundCheck;
	
    void Start () {
       
		checkStatusSound();
    }
	
	public void checkStatusSound()
	{
        if (EstadoJuego.estadojuego.getSound_setting())
        {
			soundCheck.enabled = false;
		}
		else{
			soundCheck.enabled = true;
		}
	}
	
}
