/*
 * Runs the tutorial overlays of the MainMenu and Board scenes, one at a time. init hides every
 * overlay of the loaded scene, creates the queue and deactivates this object. Each play method
 * shows a tutorial's first overlay and records its name in playingTutorial. Most of them instead
 * append the name to queueOfTutorials when another tutorial is already showing. Close buttons
 * report a step number to getClikFromCloseTutorial, which moves a multi-step tutorial to its next
 * overlay or, on its last step, marks it completed in EstadoJuego and logs the event with
 * GoogleAnalyticsV4. A finished tutorial then either drains the queue through
 * processQueueOfTutorials or destroys this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialController : MonoBehaviour
{
	public GameObject tutorialMainMenu0;

	public GameObject tutorialMainMenu1;

	public GameObject tutorialMainMenu2;

	public GameObject tutorialMainMenu3;

	public GameObject tutorialMainMenu4;

	public GameObject tutorialMainMenu5;

	public GameObject tutorialMainMenuQuick1;

	public GameObject tutorialMainMenuQuick2;

	public GameObject tutorialAds;

	public GameObject tutorialMainMenuArcade;

	public GameObject tutorialArcadeBoard;

	public GameObject tutorialGameScene1;

	public GameObject tutorialGameScene2;

	public GameObject tutorialGameScene3;

	public GameObject tutorialGameSceneNormal;

	public GameObject tutorialGameSceneShuffle;

	public GameObject tutorialGameSceneBlitz;

	public GameObject tutorialGameSceneRush;

	public GameObject tutorialGameSceneHiddenLetters;

	/// <summary>
	/// Names of tutorials asked for while another was showing, kept in request order; created only
	/// by init, so the queueing play methods depend on init having run.
	/// </summary>
	private List<string> queueOfTutorials;

	/// <summary>
	/// Empty means no tutorial is showing; otherwise it holds the name that
	/// getClikFromCloseTutorial switches on.
	/// </summary>
	private string playingTutorial = string.Empty;

	public void init()
	{
		playingTutorial = string.Empty;
		queueOfTutorials = new List<string>();
		// Only the overlays of the loaded scene are touched, so fields for the other scene's
		// overlays may be left unassigned.
		if (Application.loadedLevelName == "MainMenu")
		{
			tutorialMainMenu0.SetActive(false);
			tutorialMainMenu1.SetActive(false);
			tutorialMainMenu2.SetActive(false);
			tutorialMainMenu3.SetActive(false);
			tutorialMainMenu4.SetActive(false);
			tutorialMainMenu5.SetActive(false);
			tutorialMainMenuQuick1.SetActive(false);
			tutorialMainMenuQuick2.SetActive(false);
			tutorialMainMenuArcade.SetActive(false);
			tutorialAds.SetActive(false);
		}
		if (Application.loadedLevelName == "Board")
		{
			tutorialGameScene1.SetActive(false);
			tutorialGameScene2.SetActive(false);
			tutorialGameScene3.SetActive(false);
			tutorialGameSceneNormal.SetActive(false);
			tutorialGameSceneShuffle.SetActive(false);
			tutorialGameSceneBlitz.SetActive(false);
			tutorialGameSceneRush.SetActive(false);
			tutorialArcadeBoard.SetActive(false);
			tutorialGameSceneHiddenLetters.SetActive(false);
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Unlike most play methods, this starts at once without checking playingTutorial, replacing
	/// whatever name it held.
	/// </summary>
	public void playMainMenuTutorial()
	{
		GoogleAnalyticsV4.instance.LogEvent("Tutorial", "MainMenu", "Step1", 1);
		playingTutorial = "MainMenu";
		tutorialMainMenu0.SetActive(true);
	}

	public void playMainMenuQuickTutorial()
	{
		if (playingTutorial != string.Empty)
		{
			queueOfTutorials.Add("MainMenuQuick");
			return;
		}
		GoogleAnalyticsV4.instance.LogEvent("Tutorial", "Quick", "Step1", 1);
		playingTutorial = "MainMenuQuick";
		tutorialMainMenuQuick1.SetActive(true);
	}

	public void playMainMenuArcadeTutorial()
	{
		if (playingTutorial != string.Empty)
		{
			queueOfTutorials.Add("MainMenuArcade");
			return;
		}
		GoogleAnalyticsV4.instance.LogEvent("Tutorial", "MainMenuArcade", "Step1", 1);
		playingTutorial = "MainMenuArcade";
		tutorialMainMenuArcade.SetActive(true);
	}

	public void playMainMenuAdsTutorial()
	{
		// It may be queued more than once while a tutorial shows; it plays only until it is done.
		if (EstadoJuego.estadojuego.isTutorialMainMenuAdsCompleted())
		{
			return;
		}
		if (playingTutorial != string.Empty)
		{
			queueOfTutorials.Add("MainMenuAds");
			return;
		}
		GoogleAnalyticsV4.instance.LogEvent("Tutorial", "MainMenuAds", "Step1", 1);
		playingTutorial = "MainMenuAds";
		tutorialAds.SetActive(true);
	}

	/// <summary>
	/// Like playMainMenuTutorial, this starts without checking or queueing.
	/// </summary>
	public void playGameSceneTutorial()
	{
		GoogleAnalyticsV4.instance.LogEvent("Tutorial", "GameScene", "Step1", 1);
		playingTutorial = "GameScene";
		tutorialGameScene1.SetActive(true);
	}

	public void playGameSceneArcadeTutorial()
	{
		if (playingTutorial != string.Empty)
		{
			queueOfTutorials.Add("GameSceneArcade");
			return;
		}
		GoogleAnalyticsV4.instance.LogEvent("Tutorial", "GameSceneArcade", "Step1", 1);
		playingTutorial = "GameSceneArcade";
		tutorialArcadeBoard.SetActive(true);
	}

	public void playGameSceneNormalTutorial()
	{
		if (playingTutorial != string.Empty)
		{
			queueOfTutorials.Add("GameSceneNormal");
			return;
		}
		GoogleAnalyticsV4.instance.LogEvent("Tutorial", "GameSceneNormal", "Step1", 1);
		playingTutorial = "GameSceneNormal";
		tutorialGameSceneNormal.SetActive(true);
	}

	public void playGameSceneShuffleTutorial()
	{
		if (playingTutorial != string.Empty)
		{
			queueOfTutorials.Add("GameSceneShuffle");
			return;
		}
		GoogleAnalyticsV4.instance.LogEvent("Tutorial", "GameSceneShuffle", "Step1", 1);
		playingTutorial = "GameSceneShuffle";
		tutorialGameSceneShuffle.SetActive(true);
	}

	public void playGameSceneBlitzTutorial()
	{
		if (playingTutorial != string.Empty)
		{
			queueOfTutorials.Add("GameSceneBlitz");
			return;
		}
		GoogleAnalyticsV4.instance.LogEvent("Tutorial", "GameSceneBlitz", "Step1", 1);
		playingTutorial = "GameSceneBlitz";
		tutorialGameSceneBlitz.SetActive(true);
	}

	public void playGameSceneRushTutorial()
	{
		if (playingTutorial != string.Empty)
		{
			queueOfTutorials.Add("GameSceneRush");
			return;
		}
		GoogleAnalyticsV4.instance.LogEvent("Tutorial", "GameSceneRush", "Step1", 1);
		playingTutorial = "GameSceneRush";
		tutorialGameSceneRush.SetActive(true);
	}

	public void playGameSceneHiddenTutorial()
	{
		if (playingTutorial != string.Empty)
		{
			queueOfTutorials.Add("GameSceneHidden");
			return;
		}
		GoogleAnalyticsV4.instance.LogEvent("Tutorial", "GameSceneHidden", "Step1", 1);
		playingTutorial = "GameSceneHidden";
		tutorialGameSceneHiddenLetters.SetActive(true);
	}

	private void unPauseGame()
	{
		// Clears the Timer's paused flag so its Update resumes counting.
		GameObject timerObj = GameObject.FindGameObjectWithTag("Timer");
		Timer timer = (Timer)timerObj.GetComponent(typeof(Timer));
		timer.setPause(false);
	}

	private void paintBalances()
	{
		// Asks CreateScrollList to redraw the main-menu balances once no tutorial covers them.
		GameObject scrollListObj = GameObject.FindGameObjectWithTag("ScrollList");
		CreateScrollList createScrollList = (CreateScrollList)scrollListObj.GetComponent(typeof(CreateScrollList));
		createScrollList.updateMainMenuBalances();
	}

	private void processQueueOfTutorials()
	{
		// Cleared first, so the first pending tutorial replayed below can start rather than queue
		// itself again.
		playingTutorial = string.Empty;
		// Replaying a tutorial can add to queueOfTutorials, so the loop walks a copy; changing the
		// list inside its own foreach would throw. Example: pending [MainMenuArcade, MainMenuAds]
		// starts Arcade, and Ads goes back into the emptied queue in the same order.
		List<string> pendingTutorials = new List<string>(queueOfTutorials);
		queueOfTutorials.Clear();
		foreach (string tutorial in pendingTutorials)
		{
			if (tutorial == "MainMenuArcade")
			{
				playMainMenuArcadeTutorial();
			}
			if (tutorial == "MainMenuQuick")
			{
				playMainMenuQuickTutorial();
			}
			if (tutorial == "MainMenuAds")
			{
				playMainMenuAdsTutorial();
			}
			if (tutorial == "GameSceneArcade")
			{
				playGameSceneArcadeTutorial();
			}
			if (tutorial == "GameSceneNormal")
			{
				playGameSceneNormalTutorial();
			}
			if (tutorial == "GameSceneShuffle")
			{
				playGameSceneShuffleTutorial();
			}
			if (tutorial == "GameSceneBlitz")
			{
				playGameSceneBlitzTutorial();
			}
			if (tutorial == "GameSceneRush")
			{
				playGameSceneRushTutorial();
			}
			if (tutorial == "GameSceneHidden")
			{
				playGameSceneHiddenTutorial();
			}
		}
		// Still empty only if nothing was pending or every pending tutorial returned early, so the
		// scene is handed back: the board timer restarts or the menu balances repaint.
		if (playingTutorial == string.Empty)
		{
			if (Application.loadedLevelName == "Board")
			{
				unPauseGame();
			}
			if (Application.loadedLevelName == "MainMenu")
			{
				paintBalances();
			}
			gameObject.SetActive(false);
		}
	}

	public void getClikFromCloseTutorial(int step)
	{
		// Steps must match the showing tutorial; any other step, or an empty playingTutorial, does
		// nothing.
		switch (playingTutorial)
		{
		case "MainMenu":
			if (step == 0)
			{
				Object.Destroy(tutorialMainMenu0);
				tutorialMainMenu1.SetActive(true);
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "MainMenu", "Step2", 1);
			}
			else if (step == 1)
			{
				Object.Destroy(tutorialMainMenu1);
				tutorialMainMenu2.SetActive(true);
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "MainMenu", "Step3", 1);
			}
			else if (step == 2)
			{
				Object.Destroy(tutorialMainMenu2);
				tutorialMainMenu3.SetActive(true);
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "MainMenu", "Step4", 1);
			}
			else if (step == 3)
			{
				Object.Destroy(tutorialMainMenu3);
				tutorialMainMenu4.SetActive(true);
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "MainMenu", "Step5", 1);
			}
			else if (step == 4)
			{
				// Opens the tutorial pack through UIManager before showing the final panel, so
				// that panel appears over the pack's screen.
				Object.Destroy(tutorialMainMenu4);
				GameObject screenManagerObj = GameObject.FindGameObjectWithTag("UIManager");
				UIManager uiManager = (UIManager)screenManagerObj.GetComponent(typeof(UIManager));
				uiManager.getClickFromPack(EstadoJuego.estadojuego.getPackIdForTutorial());
				tutorialMainMenu5.SetActive(true);
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "MainMenu", "Step6", 1);
			}
			else if (step == 5)
			{
				// This last step destroys no panel and does not touch the queue; it opens the
				// tutorial level through UIManager.
				EstadoJuego.estadojuego.setTutorialMainMenuCompleted();
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "MainMenu", "Complete", 1);
				GoogleAnalyticsV4.instance.LogEvent("First User Funnel", "Tutorial", "Main Menu", 1);
				GameObject screenManagerObj = GameObject.FindGameObjectWithTag("UIManager");
				UIManager uiManager = (UIManager)screenManagerObj.GetComponent(typeof(UIManager));
				uiManager.getClickFromLevel(EstadoJuego.estadojuego.getLevelIdForTutorial());
			}
			break;
		case "MainMenuQuick":
			// Quick steps count from 1, not 0.
			if (step == 1)
			{
				Object.Destroy(tutorialMainMenuQuick1);
				tutorialMainMenuQuick2.SetActive(true);
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "Quick", "Step2", 1);
			}
			else if (step == 2)
			{
				Object.Destroy(tutorialMainMenuQuick2);
				EstadoJuego.estadojuego.setTutorialMainMenuQuickCompleted();
				// Destroy takes effect at the end of the frame, so the log call after it still
				// runs; this ending skips processQueueOfTutorials, so anything queued is not
				// replayed from here.
				Object.Destroy(gameObject);
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "Quick", "Complete", 1);
			}
			break;
		case "MainMenuArcade":
			if (step == 1)
			{
				Object.Destroy(tutorialMainMenuArcade);
				EstadoJuego.estadojuego.setTutorialMainMenuArcadeCompleted();
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "MainMenuArcade", "Complete", 1);
				// Arcade hands control to the queue, which may start another menu tutorial or hide
				// this object.
				processQueueOfTutorials();
			}
			break;
		case "MainMenuAds":
			if (step == 1)
			{
				Object.Destroy(tutorialAds);
				EstadoJuego.estadojuego.setTutorialMainMenuAdsCompleted();
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "MainMenuAds", "Complete", 1);
				processQueueOfTutorials();
			}
			break;
		case "GameScene":
			if (step == 1)
			{
				Object.Destroy(tutorialGameScene1);
				tutorialGameScene2.SetActive(true);
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "GameScene", "Step2", 1);
			}
			else if (step == 2)
			{
				Object.Destroy(tutorialGameScene2);
				tutorialGameScene3.SetActive(true);
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "GameScene", "Step3", 1);
			}
			else if (step == 3)
			{
				Object.Destroy(tutorialGameScene3);
				EstadoJuego.estadojuego.setTutorialGameSceneCompleted();
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "GameScene", "Complete", 1);
				GoogleAnalyticsV4.instance.LogEvent("First User Funnel", "Tutorial", "GameScene", 1);
				// The first-run game tutorial ends through the queue, so mode tutorials asked for
				// during it, such as blitz or rush, follow straight after.
				processQueueOfTutorials();
			}
			break;
		case "GameSceneArcade":
			if (step == 1)
			{
				Object.Destroy(tutorialArcadeBoard);
				EstadoJuego.estadojuego.setTutorialGameSceneArcadeCompleted();
				// Unpauses directly because this ending destroys the controller instead of
				// processing the queue.
				unPauseGame();
				Object.Destroy(gameObject);
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "GameSceneArcade", "Complete", 1);
			}
			break;
		case "GameSceneNormal":
			if (step == 1)
			{
				Object.Destroy(tutorialGameSceneNormal);
				EstadoJuego.estadojuego.setTutorialGameSceneNormalCompleted();
				unPauseGame();
				Object.Destroy(gameObject);
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "GameSceneNormal", "Complete", 1);
			}
			break;
		case "GameSceneShuffle":
			if (step == 1)
			{
				Object.Destroy(tutorialGameSceneShuffle);
				EstadoJuego.estadojuego.setTutorialGameSceneShuffleCompleted();
				unPauseGame();
				Object.Destroy(gameObject);
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "GameSceneShuffle", "Complete", 1);
			}
			break;
		case "GameSceneBlitz":
			if (step == 1)
			{
				Object.Destroy(tutorialGameSceneBlitz);
				EstadoJuego.estadojuego.setTutorialGameSceneBlitzCompleted();
				unPauseGame();
				Object.Destroy(gameObject);
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "GameSceneBlitz", "Complete", 1);
			}
			break;
		case "GameSceneRush":
			if (step == 1)
			{
				Object.Destroy(tutorialGameSceneRush);
				EstadoJuego.estadojuego.setTutorialGameSceneRushCompleted();
				unPauseGame();
				Object.Destroy(gameObject);
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "GameSceneRush", "Complete", 1);
			}
			break;
		case "GameSceneHidden":
			if (step == 1)
			{
				Object.Destroy(tutorialGameSceneHiddenLetters);
				EstadoJuego.estadojuego.setTutorialGameSceneHiddenCompleted();
				unPauseGame();
				Object.Destroy(gameObject);
				GoogleAnalyticsV4.instance.LogEvent("Tutorial", "GameSceneHidden", "Complete", 1);
			}
			break;
		}
	}
}
