/*
 * Holds the start scene until three subsystems report ready, then loads MainMenu. Each setter
 * marks its flag and, once all three are set, loads the menu and removes this component, so the
 * order of the three calls does not matter.
 */
using UnityEngine;

public class StartScript : MonoBehaviour 
{
	public static StartScript startScript;
	private static bool socialReady;
	private static bool estadoJuegoReady;
	private static bool shopReady;


	
	void Start () 
	{
		Application.targetFrameRate = 60;
		// The flags are static and cleared here, so a setter that runs before this Start loses its
		// flag.
		socialReady = false;
		estadoJuegoReady = false;
		shopReady = false;

		GoogleAnalyticsV4.instance.StartSession();
		GoogleAnalyticsV4.instance.DispatchHits();
		GoogleAnalyticsV4.instance.LogScreen("Start");
	}

	void Awake()
	{
		// The first instance is kept; any later copy destroys its GameObject.
		if (startScript == null)
		{
			startScript = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}
	


	public void setSocialReady()
	{
		socialReady = true;
		if (socialReady && estadoJuegoReady && shopReady)
		{
			Application.LoadLevel("MainMenu");
			Destroy(this);
		}
	}

	public void setEstadoJuegoReady()
	{
		estadoJuegoReady = true;
		if (socialReady && estadoJuegoReady && shopReady)
		{
			Application.LoadLevel("MainMenu");
			Destroy(this);
		}
	}

	public void setShopReady()
	{
		shopReady = true;
		if (socialReady && estadoJuegoReady && shopReady)
		{
			Application.LoadLevel("MainMenu");
			Destroy(this);
		}
	}

}
