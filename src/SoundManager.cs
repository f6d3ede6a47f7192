/*
 * Keeps one persistent set of game sounds and plays background music and effects according to the
 * current scene and the stored sound setting. Awake keeps the first instance in SM, and Start
 * binds the AudioSource components by position and starts the menu music. Update polls the loaded
 * scene name each frame to swap music on a scene change. Every play method checks soundEnabled,
 * which is read from EstadoJuego only in Start and checkIfSoundEnabled.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Instance kept by Awake; a later copy destroys its own GameObject.
	/// </summary>
	public static SoundManager SM;
	
	private AudioSource sndMainMenuBackground;
	private AudioSource sndBoardBackground;

	private AudioSource sndClick;

	private AudioSource sndLevelCompleted;
	private AudioSource sndLevelFailed;
	private AudioSource sndWordFound;
	private AudioSource sndWordMissed;

	private AudioSource sndHint;
	private AudioSource sndTime;
	private AudioSource sndShuffle;
	private AudioSource sndSwype;
	private AudioSource sndAchievement;
	private AudioSource sndLetter;
	private AudioSource sndOpenBox;
	private AudioSource sndPurchaseCoins;
	private AudioSource sndLevelAddExtraThings;


	private string sSceneName;

	private string previousSceneName;

	private bool soundEnabled;


	void Start () {
		// Components are bound by their order on the object, so it needs at least 16 AudioSources
		// in exactly this order. Only the two background tracks loop.
		AudioSource[] audios = GetComponents<AudioSource>();
		sndMainMenuBackground = audios[0];
		sndMainMenuBackground.loop = true;
		sndBoardBackground = audios[1];
		sndBoardBackground.loop = true;
		sndClick = audios[2];
		sndLevelCompleted = audios[3];
		sndLevelFailed = audios[4];
		sndWordFound = audios[5];
		sndWordMissed = audios[6];
		sndHint = audios[7];
		sndTime = audios[8];
		sndShuffle = audios[9];
		sndSwype = audios[10];
		sndAchievement = audios[11];
		sndLetter = audios[12];
		sndOpenBox = audios[13];
		sndPurchaseCoins = audios[14];
		sndLevelAddExtraThings = audios[15];

		soundEnabled = EstadoJuego.estadojuego.getSound_setting ();

		if (soundEnabled)
		{
			sndMainMenuBackground.Play();
		}
	}

	void Awake()
	{
		if (SM != null)
		{
			Destroy(gameObject);
		}
		else
		{
			SM = this;
		}
		DontDestroyOnLoad(this);
	}

	void Update () {
		// sSceneName starts null, so the first Update always counts as a scene change, with
		// previousSceneName null.
		if (sSceneName != Application.loadedLevelName)
		{
			previousSceneName = sSceneName;
			sSceneName = Application.loadedLevelName;
			onChangeOfScene();
		}
	}

	private void onChangeOfScene()
	{
		if (!soundEnabled) return;
		// Entering Board always restarts the board music. MainMenu switches back only when coming
		// from Board, so other scenes keep whatever is already playing.
		if (sSceneName == "Board")
		{
			stopAllAudio();
			sndBoardBackground.Play();
		}
		else if (sSceneName == "MainMenu" && previousSceneName == "Board")
		{
			stopAllAudio();
			sndMainMenuBackground.Play();
		}
	}

	private void stopAllAudio()
	{
		// Stops every AudioSource on this object, music included.
		AudioSource[] audios = GetComponents<AudioSource>();
		foreach(AudioSource audioo in audios)
		{
			audioo.Stop();
		}
	}

	/// <summary>
	/// Call after the sound setting changes. Turning sound on starts the music for MainMenu or
	/// Board, and turning it off silences everything.
	/// </summary>
	public void checkIfSoundEnabled()
	{
		soundEnabled = EstadoJuego.estadojuego.getSound_setting ();
		
		if (soundEnabled)
		{
			if (Application.loadedLevelName == "MainMenu")
			{
				sndMainMenuBackground.Play();
			}
			if (Application.loadedLevelName == "Board")
			{
				playBoardBackgroundSound();
			}
		}
		else
		{
			stopAllAudio();
		}
	}

	#region playMethods
	public void playClickSound()
	{
		if (soundEnabled)
		{
			sndClick.Play ();
		}
	}

	public void playBoardBackgroundSound()
	{
		if (soundEnabled)
		{
			sndBoardBackground.Play ();
		}
	}

	public void playHintSound()
	{
		if (soundEnabled)
		{
			sndHint.Play();
		}
	}

	public void playTimeSound()
	{
		if (soundEnabled)
		{
			sndTime.Play();
		}
	}

	public void playShuffleSound()
	{
		if (soundEnabled)
		{
			sndShuffle.Play();
		}
	}

	public void playWordFoundSound()
	{
		if (soundEnabled)
		{
			sndWordFound.Play();
		}
	}

	public void playWordMissedSound()
	{
		if (soundEnabled)
		{
			sndWordMissed.Play();
		}
	}

	public void playSwypeSound()
	{
		if (soundEnabled)
		{
			sndSwype.Play();
		}
	}

	public void playLevelCompletedSound()
	{
		// Silences music and effects before the jingle, even when sound is off.
		stopAllAudio();
		if (soundEnabled)
		{
		    sndLevelCompleted.Play();
		}
	}

	public void playLevelFailedSound()
	{
		stopAllAudio();
		if (soundEnabled)
		{
		    sndLevelFailed.Play();
		}
	}

	public void playAchievementSound()
	{
		stopAllAudio();
		if (soundEnabled)
		{
		    sndAchievement.Play();
		}
	}

	public void playLetterSound()
	{
		stopAllAudio();
		if (soundEnabled)
		{
			sndLetter.Play();
		}
	}

	public void playOpenBox()
	{
		if (soundEnabled)
		{
			sndOpenBox.Play();
		}
	}

	public void playPurchaseCoins()
	{
		if (soundEnabled)
		{
			sndPurchaseCoins.Play();
		}
	}

	public void playGetExtraThings()
	{
		if (soundEnabled)
		{
			sndLevelAddExtraThings.Play();
		}
	}

	#endregion playMethods

}
