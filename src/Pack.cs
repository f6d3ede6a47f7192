/*
 * Holds one word pack's settings: shop price, unlock flag, power-up values, dictionary ids, level
 * ids and a tiered ink reward table built from semicolon-separated strings. The loader fills it
 * through the setters, and the getters read it back. setRewards also tracks the largest single
 * reward, which getMaxNumberOfInkPerPack multiplies by the level count to give the pack's ink
 * ceiling.
 */
using System.Collections.Generic;
using System;

public class Pack
{
	private int pack_id;
	private int position; //Product of caroussel
	private int unlocked;
	private int price;
	private int coinRewards;
	private string letterID;
	private int pencilLeverage; //This power up substract a word in the board.
	private int pencilTime; //This powerUp give more time to the user when solving the board
	private int maxInkPerLevel;
	/// <summary>
	/// Kept in the order given to setRewards; both reward lookups return the first entry whose
	/// limit covers the time.
	/// </summary>
	private List<InkReward> rewards;  //Tiempo || Recompensa en tinta;
	/// <summary>
	/// Stays null until setDictionaries is called, since the constructor does not create it.
	/// </summary>
	private int[] dictionaries;
	private List<int> levels; //Id of every level

	public Pack()
	{
		pack_id = 0;
		position = 0;
		unlocked = 0;
		price = 0;
		coinRewards = 0;
		letterID = string.Empty;
		pencilLeverage = 0;
		pencilTime = 0;
		maxInkPerLevel = 0;
		rewards = new List<InkReward> ();
		levels = new List<int> ();
	}

	public void setPack_id(int a)
	{
		pack_id = a;
	}
	public void setPosition(int a)
	{
		position = a;
	}
	public void setUnlocked(int a)
	{
		unlocked = a;
	}
	public void setPrice(int a)
	{
		price = a;
	}
	public void setCoinRewards(int a)
	{
		coinRewards = a;
	}
	public void setLetterID(string a)
	{
		letterID = a;
	}
	public void setPencilLeverage(int a)
	{
		pencilLeverage = a;
	}
	public void setPencilTime(int a)
	{
		pencilTime = a;
	}
	/// <summary>
	/// Both strings are split on ';' and paired by index, with time driving the loop. For example,
	/// "30;60" and "3;1" give (30,3),(60,1) and maxInkPerLevel 3. An empty or non-numeric entry
	/// makes int.Parse throw.
	/// </summary>
	public void setRewards(string timeL, string rewardP)
	{
		string[] time = timeL.Split (';');
		string[] reward = rewardP.Split (';');
		for (int i = 0; i < time.Length; i++) {
			rewards.Add (new InkReward (int.Parse (time [i]), int.Parse (reward [i])));
			if(maxInkPerLevel < int.Parse (reward [i])){
				maxInkPerLevel = int.Parse (reward [i]); 
			}
		}

	}
	public void setDictionaries(string a)
	{
		string[] dictionariesAux = a.Split (';');
		dictionaries = new int[dictionariesAux.Length];
		for (int i = 0; i < dictionariesAux.Length; i++) {
			dictionaries[i] = int.Parse (dictionariesAux[i]);
		}
	}
	/// <summary>
	/// Sorting after every add keeps levels ascending; duplicates are kept.
	/// </summary>
	public void addLevel(int a)
	{
		levels.Add (a);
		levels.Sort ();
	}

	public int getPack_id()
	{
		return pack_id;
	}
	public int getPosition()
	{
		return position;
	}
	public int getUnlocked()
	{
		return unlocked;
	}
	public int getPrice()
	{
		return price;
	}
	public int getCoinRewards()
	{
		return coinRewards;
	}
	public string getLetterID()
	{
		return letterID;
	}
	public int getPencilLeverage()
	{
		return pencilLeverage;
	}
	public int getPencilTime()
	{
		return pencilTime;
	}
	/// <summary>
	/// Returns the reward of the first entry whose limit is at least tm. With (30,3),(60,1), tm 45
	/// gives 1, and tm 90 matches nothing and falls back to 1.
	/// </summary>
	public int getRewardByTime(int tm)
	{
		foreach (InkReward ir in rewards) {

			if(tm <= ir.getTimeLimit()){
				return ir.getReward();
			}
		}
		return 1;
	}
	public List<int> getRewardTimes()
	{
		List<int> times = new List<int> ();
		foreach (InkReward ir in rewards) {
			
			times.Add(ir.getTimeLimit());
		}
		return times;
	}
	public List<int> getRewardAmounts()
	{
		List<int> amounts = new List<int> ();
		foreach (InkReward ir in rewards) {
			
			amounts.Add(ir.getReward());
		}
		return amounts;
	}
	public int[] getDictionaries()
	{
		return dictionaries;
	}
	public List<int> getLevels()
	{
		return levels;
	}
	public int getMaxNumberOfInkPerLevel()
	{
		return maxInkPerLevel;
	}
	/// <summary>
	/// For example, 10 levels with a top reward of 3 give 30.
	/// </summary>
	public int getMaxNumberOfInkPerPack()
	{
		return (int)(levels.Count * maxInkPerLevel);
	}
	/// <summary>
	/// Same first-match scan as getRewardByTime, but a time past every limit yields 0 instead of 1.
	/// </summary>
	public int calculateInkPerTime(int tm){
		foreach (InkReward aux in rewards) {

			if(aux.getTimeLimit() >= tm){
				return aux.getReward();
			}
		}
		return 0;
	}

	/// <summary>
	/// Pairs a time limit with the ink given for finishing within it.
	/// </summary>
	private class InkReward{

		private int tmLimit;
		private int reward;


		public InkReward()
		{
			tmLimit = 0;
			reward = 0;
		}
		public InkReward(int a, int b){
			tmLimit = a;
			reward = b;
		}

		public void setTimeLimit(int a)
		{
			tmLimit = a;
		}
		public void setReward(int a)
		{
			reward = a;
		}

		public int getReward()
		{
			return reward;
		}
		public int getTimeLimit()
		{
			return tmLimit;
		}
	}



	
	
}
