/*
 * Holds one level's saved progress: score, best time, ink, pencils given, language and an object
 * id. It round-trips through a seven-field semicolon string. saveToString and loadFromString use
 * the same fixed field order, so changing one requires changing the other.
 */
using UnityEngine;

public class Progression 
{

	private int levelID;
	private int score;
	private int bestTime;
	private int ink;
	private int givenPencils;
	private string language;
	private string objectID;
	
	public Progression() {
		levelID = 0;
		score = 0;
		bestTime = 0;
		ink = 0;
		givenPencils = 0;
		language = string.Empty;
		objectID = string.Empty;
	}
	
	public Progression(int levID, int sc, int tm, int inkAux, int pencils, string lan) 
	{	
		levelID = levID;
		score = sc;
		bestTime = tm;
		ink = inkAux;
		givenPencils = pencils;
		language = lan;
		objectID = string.Empty;
	}
		
		//Setters and getters
	#region public get / set functions
		
	
	public void setLevelID(int a)
	{
		levelID = a;
	}	
	public void setScore(int a)
	{
		score = a;
	}	
	public void setBestTime(int a)
	{
		bestTime = a;
	}	
	public void setInk(int a)
	{
		ink = a;
	}
	public void setGivenPencils(int a)
	{
		givenPencils = a;
	}
	public void setLanguage(string a)
	{
		language = a;
	}
	public void setObjectID(string a)
	{
		objectID = a;
	}

	public int getLevelID()
	{
		return levelID;
	}
	public int getScore()
	{
		return score;
	}
	public int getBestTime()
	{
		return bestTime;
	}
	public int getInk()
	{
		return ink;
	}
	public int getGivenPencils()
	{
		return givenPencils;
	}
	public string getLanguage()
	{
		return language;
	}
	public string getObjectID()
	{
		return objectID;
	}

	public void addScore(int a)
	{
		score += a;
	}

	public void addInk(int a)
	{
		ink += a;
	}

	public void addGivenPencils(int a)
	{
		givenPencils += a;
	}

	#endregion
	
	#region functions manage in game

	/// <summary>
	/// Field order is levelID, score, bestTime, ink, givenPencils, language, objectID, for example
	/// "3;120;45;2;1;en;" with an empty objectID. A ';' inside language or objectID would shift
	/// later fields on load.
	/// </summary>
	public string saveToString(){
		
		return levelID.ToString()+";"+score.ToString()+";"+bestTime.ToString()+";"+ink.ToString()+";"+givenPencils.ToString()+";"+language+";"+objectID;
	}

	/// <summary>
	/// Needs at least seven fields; fewer throw IndexOutOfRangeException, and a non-numeric value
	/// in the first five makes int.Parse throw.
	/// </summary>
	public void loadFromString(string progressionValue){

		string[] values = progressionValue.Split(';');
		
		levelID = int.Parse (values[0]);
		score = int.Parse (values[1]);
		bestTime = int.Parse (values[2]);
		ink = int.Parse (values[3]);
		givenPencils = int.Parse (values[4]);
		language = values [5];
		objectID = values [6];

	}
	#endregion
}
