/*
 * Shows a level clock as mm:ss in the Text component on the same object, advancing it by
 * Time.deltaTime each frame. Start reads the current level's type from EstadoJuego and sets a mode
 * flag. In blitz and arcade the clock counts down from a limit and tells DisplayBoard when it
 * reaches zero. In rush it counts up while also running a per-word countdown through DisplayWords,
 * and any other type just counts up. setPause stops all of this, and the time power-up freezes the
 * clock for a while as it flashes green.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
	/// <summary>
	/// Seconds of play, summed only on frames that are neither paused nor under the power-up;
	/// timeSpentForLevel returns it unchanged.
	/// </summary>
	private float time;

	private string minutes;

	private string seconds;

	private Text value;

	private Color initialColor;

	private bool blitz;

	private int timeForBlitz;

	private bool rush;

	private int timeForWordRush;

	private float countDownForWordRush;

	private bool arcade;

	private int timeForArcade;

	private DisplayBoard board;

	private DisplayWords wordsToFind;

	private bool paused;

	/// <summary>
	/// Seconds left of the power-up freeze; while above zero, Update returns before touching time
	/// or the digits.
	/// </summary>
	private float extraTimePowerUp;

	public int timePowerUpValue = 10;

	/// <summary>
	/// addExtraTime rebuilds the blitz limit from the level's base each call, so this count, not
	/// the previous limit, sets the total.
	/// </summary>
	private int numberOfExtraTimes;

	private static int timeLimitForRuningOutOfTime = 10;

	/// <summary>
	/// Stays true once the warning zone is entered, so the colour is restored if extra time lifts
	/// the seconds back above the threshold.
	/// </summary>
	private bool runingOutOfTime;

	private void Start()
	{
		value = GetComponent<Text>();
		value.text = string.Empty;
		if (EstadoJuego.estadojuego.getLevelType(EstadoJuego.estadojuego.getActualLevelUser()) == "arcade")
		{
			arcade = true;
			timeForArcade = EstadoJuego.estadojuego.getArcadeTime();
		}
		if (EstadoJuego.estadojuego.getLevelType(EstadoJuego.estadojuego.getActualLevelUser()) == "blitz")
		{
			blitz = true;
			timeForBlitz = EstadoJuego.estadojuego.getTimeForBlitz(EstadoJuego.estadojuego.getActualLevelUser());
		}
		if (EstadoJuego.estadojuego.getLevelType(EstadoJuego.estadojuego.getActualLevelUser()) == "rush")
		{
			rush = true;
			timeForWordRush = EstadoJuego.estadojuego.getTimeForWordRush(EstadoJuego.estadojuego.getActualLevelUser());
			// Rush needs DisplayWords from the start, because Update's rush branch calls
			// updateWordRushTimer on it.
			if (wordsToFind == null)
			{
				GameObject wordsBoard = GameObject.FindGameObjectWithTag("WordsToFindBoard");
				wordsToFind = (DisplayWords)wordsBoard.GetComponent(typeof(DisplayWords));
			}
			wordsToFind.activateWordRush();
		}
		// Captured before any flashing, so both the warning blink and the power-up blink can
		// return to it.
		initialColor = value.color;
		int secondsLeft = timeForBlitz - (int)Mathf.Floor(time);
		// secondsLeft / 60 is integer division before Floor, so 125 gives minutes "02" and seconds
		// "05".
		minutes = Mathf.Floor(secondsLeft / 60).ToString("00");
		seconds = (secondsLeft % 60).ToString("00");
		value.text = minutes + ":" + seconds;
	}

	private void Update()
	{
		if (paused)
		{
			return;
		}
		if (extraTimePowerUp > 0f)
		{
			extraTimePowerUp -= Time.deltaTime;
			// Blinks once per second: 8.6 floors to 8 (even, green), 7.6 floors to 7 (odd,
			// original colour).
			if (Mathf.FloorToInt(extraTimePowerUp) % 2 == 0)
			{
				value.color = new Color(0f, 0.8f, 0f, 1f);
			}
			else
			{
				value.color = initialColor;
			}
			return;
		}
		// Reached only when no power-up is running, so frozen seconds never count toward the level
		// time.
		time += Time.deltaTime;
		if (blitz)
		{
			int secondsLeft = timeForBlitz - (int)Mathf.Floor(time);
			minutes = Mathf.Floor(secondsLeft / 60).ToString("00");
			seconds = (secondsLeft % 60).ToString("00");
			value.text = minutes + ":" + seconds;
			if (secondsLeft <= timeLimitForRuningOutOfTime && extraTimePowerUp <= 0f)
			{
				runingOutOfTime = true;
				// Alternates each whole second, e.g. 10 red, 9 original, 8 red, down to zero.
				if (secondsLeft % 2 == 0)
				{
					value.color = new Color(0.8f, 0f, 0f, 1f);
				}
				else
				{
					value.color = initialColor;
				}
			}
			if (secondsLeft > timeLimitForRuningOutOfTime && runingOutOfTime && extraTimePowerUp <= 0f)
			{
				value.color = initialColor;
			}
			// secondsLeft is an integer, so this fires on every frame during the zero second, not
			// once; time keeps rising and secondsLeft goes negative afterwards.
			if (secondsLeft == 0)
			{
				if (board == null)
				{
					GameObject boardObj = GameObject.FindGameObjectWithTag("Board");
					board = (DisplayBoard)boardObj.GetComponent(typeof(DisplayBoard));
				}
				board.timeOverForBlitz();
			}
			return;
		}
		// Same countdown as blitz, but against timeForArcade, which addTime can raise during play.
		if (arcade)
		{
			int secondsLeft = timeForArcade - (int)Mathf.Floor(time);
			minutes = Mathf.Floor(secondsLeft / 60).ToString("00");
			seconds = (secondsLeft % 60).ToString("00");
			value.text = minutes + ":" + seconds;
			if (secondsLeft <= timeLimitForRuningOutOfTime && extraTimePowerUp <= 0f)
			{
				runingOutOfTime = true;
				if (secondsLeft % 2 == 0)
				{
					value.color = new Color(0.8f, 0f, 0f, 1f);
				}
				else
				{
					value.color = initialColor;
				}
			}
			if (secondsLeft > timeLimitForRuningOutOfTime && runingOutOfTime && extraTimePowerUp <= 0f)
			{
				value.color = initialColor;
			}
			if (secondsLeft == 0)
			{
				if (board == null)
				{
					GameObject boardObj = GameObject.FindGameObjectWithTag("Board");
					board = (DisplayBoard)boardObj.GetComponent(typeof(DisplayBoard));
				}
				board.timeOverForArcade();
			}
			return;
		}
		if (rush)
		{
			countDownForWordRush += Time.deltaTime;
			// Example: timeForWordRush 5 and 3.4 s elapsed shows "02"; at 5.0 s the difference is
			// zero, the words go inactive and the countdown restarts.
			if (timeForWordRush - Mathf.Floor(countDownForWordRush) == 0f)
			{
				if (wordsToFind == null)
				{
					GameObject wordsBoard = GameObject.FindGameObjectWithTag("WordsToFindBoard");
					wordsToFind = (DisplayWords)wordsBoard.GetComponent(typeof(DisplayWords));
				}
				wordsToFind.setInactive();
				resetTimerForWordRush();
			}
			else
			{
				wordsToFind.updateWordRushTimer((timeForWordRush - Mathf.Floor(countDownForWordRush)).ToString("00"));
			}
		}
		// Rush and untimed levels both end here and show elapsed time, e.g. 125.7 gives "02:05".
		minutes = Mathf.Floor(time / 60f).ToString("00");
		seconds = Mathf.Floor(time % 60f).ToString("00");
		value.text = minutes + ":" + seconds;
	}

	public void resetTimerForWordRush()
	{
		countDownForWordRush = 0f;
	}

	public void timePowerUp()
	{
		// Repeated calls while active do not stack or restart the nine seconds.
		if (extraTimePowerUp <= 0f)
		{
			if (EstadoJuego.estadojuego.getSound_setting())
			{
				SoundManager.SM.playTimeSound();
			}
			extraTimePowerUp = 9f;
		}
	}

	public bool isTimePowerUpActive()
	{
		return extraTimePowerUp > 0f;
	}

	public void setPause(bool pauseAux)
	{
		paused = pauseAux;
	}

	public float timeSpentForLevel()
	{
		return time;
	}

	public void addExtraTime()
	{
		numberOfExtraTimes++;
		// Example: base 60, extra amount 30, second call gives 60 + 30 × 2 = 120.
		timeForBlitz = EstadoJuego.estadojuego.getTimeForBlitz(EstadoJuego.estadojuego.getActualLevelUser()) + EstadoJuego.estadojuego.getExtraTimeAmount() * numberOfExtraTimes;
	}

	public void addTime(int a)
	{
		timeForArcade += a;
	}

	/// <summary>
	/// Gives the current word a fresh rush countdown.
	/// </summary>
	public void reviveWords()
	{
		resetTimerForWordRush();
	}
}
