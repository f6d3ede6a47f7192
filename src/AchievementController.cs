/*
 * Keeps the game's achievements in one master list plus eight bucket lists keyed by ID / 1000, and
 * advances them from gameplay events. Callers add each achievement, then call
 * populateAuxiliarLists once so that getAchievementByID and the category processors find anything.
 * Level results and treasure-box openings run through per-category processors, which raise
 * progress, let each achievement persist itself and collect the ones that unlock on that call. On
 * the google-games platform with a non-local achievement status, local values are then reconciled
 * with the server copies held by EstadoJuego. The platform and status strings also decide whether
 * callers get the unlock list or an empty one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementController
{
    /// <summary>
    /// Master list in insertion order until getOrderedListOfAchievements sorts it in place. The
    /// bucket lists hold the same objects, so a change made through either is seen by both.
    /// </summary>
    private List<AchievementLocal> listOfAchievements = new List<AchievementLocal>();
    /// <summary>
    /// Bucket for IDs whose ID / 1000 is 0, that is 0–999; each following bucket covers the next
    /// thousand, e.g. 3002 goes to listAchievementType03. Only populateAuxiliarLists fills the
    /// buckets.
    /// </summary>
    private List<AchievementLocal> listAchievementType00 = new List<AchievementLocal>();
    private List<AchievementLocal> listAchievementType01 = new List<AchievementLocal>();
    private List<AchievementLocal> listAchievementType02 = new List<AchievementLocal>();
    private List<AchievementLocal> listAchievementType03 = new List<AchievementLocal>();
    private List<AchievementLocal> listAchievementType04 = new List<AchievementLocal>();
    private List<AchievementLocal> listAchievementType05 = new List<AchievementLocal>();
    private List<AchievementLocal> listAchievementType06 = new List<AchievementLocal>();
    /// <summary>
    /// Last bucket, 7000–7999. IDs of 8000 or more, or of -1000 or less, fall into no bucket.
    /// </summary>
    private List<AchievementLocal> listAchievementType07 = new List<AchievementLocal>();

	public List<AchievementLocal> getListOfAchievements()
    {
        // Returns the live list rather than a copy, so a caller that adds or removes entries
        // changes the controller's own state.
        return listOfAchievements;
    }

    public List<AchievementLocal> getOrderedListOfAchievements()
    {
        // Sorts the master list itself by ascending Position, so later getListOfAchievements calls
        // also see this order. List.Sort is not stable, so entries with equal Position may come
        // out in any order.
        listOfAchievements.Sort(delegate(AchievementLocal x, AchievementLocal y)
                        {
                            return x.Position.CompareTo(y.Position);
                        }
        );
        return listOfAchievements;
    }
	
	public void addAchievement(AchievementLocal ach)
	{
		// Appends to the master list only, with no duplicate check. The achievement stays
		// invisible to getAchievementByID and to the processors until populateAuxiliarLists runs.
		listOfAchievements.Add(ach);
	}
	
    public AchievementLocal getAchievementByID(int achID)
    {
        // Integer division picks the bucket, and then the bucket is scanned linearly. For example,
        // 5003 / 1000 = 5 searches listAchievementType05. C# truncates toward zero, so -500 gives
        // 0 and searches bucket 00, while 8000 gives 8 and hits the default.
        int typeOfAchievement = achID / 1000;

        switch(typeOfAchievement)
        {
            case 0:
                {
                    foreach(AchievementLocal achievement in listAchievementType00)
                    {
                        if(achievement.AchievementID == achID)
                            return achievement;
                    }
                    break;
                }
            case 1:
                {
                    foreach(AchievementLocal achievement in listAchievementType01)
                    {
                        if(achievement.AchievementID == achID)
                            return achievement;
                    }
                    break;
                }
            case 2:
                {
                    foreach(AchievementLocal achievement in listAchievementType02)
                    {
                        if(achievement.AchievementID == achID)
                            return achievement;
                    }
                    break;
                }
            case 3:
                {
                    foreach(AchievementLocal achievement in listAchievementType03)
                    {
                        if(achievement.AchievementID == achID)
                            return achievement;
                    }
                    break;
                }
            case 4:
                {
                    foreach(AchievementLocal achievement in listAchievementType04)
                    {
                        if(achievement.AchievementID == achID)
                            return achievement;
                    }
                    break;
                }
            case 5:
                {
                    foreach(AchievementLocal achievement in listAchievementType05)
                    {
                        if(achievement.AchievementID == achID)
                            return achievement;
                    }
                    break;
                }
            case 6:
                {
                    foreach(AchievementLocal achievement in listAchievementType06)
                    {
                        if(achievement.AchievementID == achID)
                            return achievement;
                    }
                    break;
                }
            case 7:
                {
                    foreach(AchievementLocal achievement in listAchievementType07)
                    {
                        if(achievement.AchievementID == achID)
                            return achievement;
                    }
                    break;
                }
            default:
                {
                    // An ID outside every bucket range gives null without any scan.
                    return null;
                }
        }

        // Reached when the chosen bucket held no achievement with this ID, including when
        // populateAuxiliarLists has not run yet.
        return null;
    }
	
	public void populateAuxiliarLists()
	{
		// Each call appends every achievement again without clearing the buckets. A second call
		// would therefore list each object twice, and the processors would then count each event
		// twice for it.
		foreach (AchievementLocal ach in listOfAchievements)
        {
            int typeOfAchievement = ach.AchievementID / 1000;

            switch (typeOfAchievement)
            {
                case 0:
                    {
                        listAchievementType00.Add(ach);
                        break;
                    }
                case 1:
                    {
                        listAchievementType01.Add(ach);
                        break;
                    }
                case 2:
                    {
                        listAchievementType02.Add(ach);
                        break;
                    }
                case 3:
                    {
                        listAchievementType03.Add(ach);
                        break;
                    }
                case 4:
                    {
                        listAchievementType04.Add(ach);
                        break;
                    }
                case 5:
                    {
                        listAchievementType05.Add(ach);
                        break;
                    }
                case 6:
                    {
                        listAchievementType06.Add(ach);
                        break;
                    }
                case 7:
                    {
                        listAchievementType07.Add(ach);
                        break;
                    }
                default:
                    // Achievements outside 0–7999 remain only in the master list. The Google sync
                    // still visits them, but no processor changes their progress.
                    break;
            }
        }
	}
	
	//####################################################################################################
	//####################################################################################################
	//########################################LEVEL CALLS#################################################
	//####################################################################################################
	//####################################################################################################
	
    public List<AchievementLocal> processAchievementsFromLevel(bool complete, string type, int time, int wordsFound, int pencilsAwarded, int inkAwarded, int hintPowerUps, int shufflePowerUps, int stopPowerUps, bool letterUnlocked)
    {
        // Runs every level-driven category in a fixed order and concatenates what each one
        // unlocked. Category 04 is not run here; processAchievementsFromMainMenu handles it.
        List<AchievementLocal> achievementsUnlocked = new List<AchievementLocal>();

        // Words found, level completions, unlocked messages, play time and power-up use are
        // counted whether or not the level was completed; categories 01 and 02 filter for
        // themselves inside their processors.
        achievementsUnlocked.AddRange(processAchievementType00(wordsFound));
        achievementsUnlocked.AddRange(processAchievementType01(complete));
        achievementsUnlocked.AddRange(processAchievementType02(letterUnlocked));

        // Category 03 is timed completion, so it is skipped on failed levels.
        if(complete)
            achievementsUnlocked.AddRange(processAchievementType03(type, time));

        // Play time and power-up categories still run on failed levels, so time spent and
        // power-ups used there also count.
        achievementsUnlocked.AddRange(processAchievementType05(time));
        achievementsUnlocked.AddRange(processAchievementType06(hintPowerUps, shufflePowerUps, stopPowerUps));
        achievementsUnlocked.AddRange(processAchievementType07(hintPowerUps, shufflePowerUps, stopPowerUps));

        // Requests a save through EstadoJuego after every category has run. Each achievement has
        // already written its own PlayerPrefs record inside the processors.
        EstadoJuego.estadojuego.setAchievementsSaveReq();
        
        // The server is reconciled only on google-games with a status other than "local". The list
        // that the sync returns is not merged into this method's result.
        if (EstadoJuego.estadojuego.getCurrentPlatform() == "google-games" && EstadoJuego.estadojuego.getAchievementStatus() != "local")
            googleCompareAchievementsAndAdd();
        
        // On google-nogames, or on google-games with status "local", the caller receives an empty
        // list even when something unlocked. Progress and unlock flags have still changed and been
        // persisted. Any other platform string gets the real list.
        if (EstadoJuego.estadojuego.getCurrentPlatform() == "google-nogames" || (EstadoJuego.estadojuego.getCurrentPlatform() == "google-games" && EstadoJuego.estadojuego.getAchievementStatus() == "local"))
            return new List<AchievementLocal>();

        return achievementsUnlocked;
    }
    
    //####################################################################################################
	//####################################################################################################
	//######################################MAIN MENU CALLS###############################################
	//####################################################################################################
	//####################################################################################################
	
    public List<AchievementLocal> processAchievementsFromMainMenu(bool boxOpen)
    {
        // Main-menu counterpart of the level path: it runs only category 04 and follows the same
        // save, sync and return rules.
        List<AchievementLocal> achievementsUnlocked = new List<AchievementLocal>();

        achievementsUnlocked.AddRange(processAchievementType04(boxOpen));
        
        EstadoJuego.estadojuego.setAchievementsSaveReq();
        
        if (EstadoJuego.estadojuego.getCurrentPlatform() == "google-games" && EstadoJuego.estadojuego.getAchievementStatus() != "local")
            googleCompareAchievementsAndAdd();
        
        if (EstadoJuego.estadojuego.getCurrentPlatform() == "google-nogames" || (EstadoJuego.estadojuego.getCurrentPlatform() == "google-games" && EstadoJuego.estadojuego.getAchievementStatus() == "local"))
            return new List<AchievementLocal>();

        return achievementsUnlocked;
    }
    
    //####################################################################################################
	//####################################################################################################
	//####################################ACHIEVEMENT 00s#################################################
	//####################################################################################################
	//####################################################################################################

    /// <summary>
    /// Add words found in the levels
    /// </summary>
    /// <param name="wordsFound">Amount of words founded in the level</param>
    private List<AchievementLocal> processAchievementType00(int wordsFound)
    {
        // Every locked category-00 achievement gains wordsFound. For example, with Amount 100 and
        // progress 95, finding 8 words gives 103, which unlocks the achievement and returns it.
        // Unlocked entries are skipped, so their progress stops growing.
        List<AchievementLocal> achievementsUnlocked = new List<AchievementLocal>();

        foreach(AchievementLocal achievement00 in listAchievementType00)
        {
            if(!achievement00.Unlocked)
            {
                achievement00.incrementLocalProgress(wordsFound);
                
                // isUnlockedNow also sets Unlocked, so later levels skip this achievement.
                if(achievement00.isUnlockedNow())
                    achievementsUnlocked.Add(achievement00);
            }
        }

        return achievementsUnlocked;
    }

    //####################################################################################################
	//####################################################################################################
	//####################################ACHIEVEMENT 01s#################################################
	//####################################################################################################
	//####################################################################################################

    /// <summary>
    /// Level complete
    /// </summary>
    /// <param name="complete">Level result (complete/incomplete)</param>
    private List<AchievementLocal> processAchievementType01(bool complete)
    {
        List<AchievementLocal> achievementsUnlocked = new List<AchievementLocal>();

        // A failed level leaves category 01 untouched. Each completed level adds 1, so an
        // achievement with Amount 10 unlocks on the tenth completion.
        if(!complete)
            return achievementsUnlocked;

        foreach(AchievementLocal achievement01 in listAchievementType01)
        {
            if(!achievement01.Unlocked)
            {
                achievement01.incrementLocalProgress(1);
                
                if(achievement01.isUnlockedNow())
                    achievementsUnlocked.Add(achievement01);
            }
        }

        return achievementsUnlocked;
    }
    
    //####################################################################################################
	//####################################################################################################
	//####################################ACHIEVEMENT 02s#################################################
	//####################################################################################################
	//####################################################################################################
	
    /// <summary>
    /// Level Message
    /// </summary>
    /// <param name="letterUnlocked">Level with message unlocked (true/false)</param>
    private List<AchievementLocal> processAchievementType02(bool letterUnlocked)
    {
        List<AchievementLocal> achievementsUnlocked = new List<AchievementLocal>();

        // Only levels in which the letter was unlocked count, and each such level adds 1 to every
        // locked category-02 achievement.
        if(!letterUnlocked)
            return achievementsUnlocked;
        
        foreach(AchievementLocal achievement02 in listAchievementType02)
        {
            if(!achievement02.Unlocked)
            {
                achievement02.incrementLocalProgress(1);
                
                if(achievement02.isUnlockedNow())
                    achievementsUnlocked.Add(achievement02);
            }
        }

        return achievementsUnlocked;
    }
    
    //####################################################################################################
	//####################################################################################################
	//####################################ACHIEVEMENT 03s#################################################
	//####################################################################################################
	//####################################################################################################
	
    /// <summary>
    /// Level complete with a mode-time configuration
    /// </summary>
    /// <param name="type">Type of level (normal/rush/shuffle/blitz)</param>
    /// <param name="time">Elapsed time till level completion</param>
    private List<AchievementLocal> processAchievementType03(string type, int time)
    {
        List<AchievementLocal> achievementsUnlocked = new List<AchievementLocal>();
        // -1 marks an unknown mode. Bucket 03 holds only IDs 3000–3999, whose remainder by 1000 is
        // 0–999, so an unknown mode can never match and unlocks nothing.
        int typeLevel = -1;

        // Maps the mode to the ID remainder, which ties each mode to exactly one ID: normal 3000,
        // blitz 3001, shuffle 3002 and rush 3003.
        switch(type)
        {
            case "normal":
                        {
                            typeLevel = 0;
                            break;
                        }
                    case "blitz":
                        {
                            typeLevel = 1;
                            break;
                        }
                    case "shuffle":
                        {
                            typeLevel = 2;
                            break;
                        }
                    case "rush":
                        {
                            typeLevel = 3;
                            break;
                        }
                    default: 
                        {
                            typeLevel = -1;
                            break;
                        }
        }

        foreach(AchievementLocal achievement03 in listAchievementType03)
        {
            // Amount acts as a time limit and must be beaten strictly. For ID 3001 with Amount 90,
            // a blitz time of 75 unlocks it, but a time of 90 does not.
            if(!achievement03.Unlocked && time < achievement03.Amount && achievement03.AchievementID%1000==typeLevel)
            {
                // Unlocks directly instead of going through incrementLocalProgress and
                // isUnlockedNow, so LocalProgress is unchanged and no analytics event is logged.
                achievement03.Unlocked = true;
                // Writes the same key format that AchievementLocal uses, with Amount in the middle
                // field where the other writers put LocalProgress.
                PreviewLabs.PlayerPrefs.SetString("ACHIEVEMENTS_" + (achievement03.AchievementID), "1;" + achievement03.Amount + ";" + achievement03.ServerProgress);
                achievementsUnlocked.Add(achievement03);
                // Returns on the first match, so each call unlocks at most one category-03
                // achievement.
                return achievementsUnlocked;
            }
        }

        return achievementsUnlocked;
    }
    
    //####################################################################################################
	//####################################################################################################
	//####################################ACHIEVEMENT 04s#################################################
	//####################################################################################################
	//####################################################################################################
	
    /// <summary>
    /// Open treasure box
    /// </summary>
    /// <param name="boxOpen">Box open (true)</param>
    private List<AchievementLocal> processAchievementType04(bool boxOpen)
    {
        List<AchievementLocal> achievementsUnlocked = new List<AchievementLocal>();

        // Each main-menu call adds 1 to every locked category-04 achievement.
        foreach(AchievementLocal achievement04 in listAchievementType04)
        {
            if(!achievement04.Unlocked)
            {
                achievement04.incrementLocalProgress(1);
                
                if(achievement04.isUnlockedNow())
                    achievementsUnlocked.Add(achievement04);
            }
        }

        return achievementsUnlocked;
    }
    
    //####################################################################################################
	//####################################################################################################
	//####################################ACHIEVEMENT 05s#################################################
	//####################################################################################################
	//####################################################################################################

    /// <summary>
    /// Amount of time spent playing the game
    /// </summary>
    /// <param name="time">Time spent till completing the level</param>
    private List<AchievementLocal> processAchievementType05(int time)
    {
        List<AchievementLocal> achievementsUnlocked = new List<AchievementLocal>();

        foreach(AchievementLocal achievement05 in listAchievementType05)
        {
            if(!achievement05.Unlocked)
            {
                // Converts time to whole units of 60 by rounding. Math.Round rounds halves to
                // even, so 150 gives 2.5, which becomes 2; 90 gives 1.5, which becomes 2; 30 gives
                // 0.5, which becomes 0.
                achievement05.incrementLocalProgress((int)Math.Round(time/60f, 0));
                
                if(achievement05.isUnlockedNow())
                    achievementsUnlocked.Add(achievement05);
            }
        }

        return achievementsUnlocked;
    }
    
    //####################################################################################################
	//####################################################################################################
	//####################################ACHIEVEMENT 06s#################################################
	//####################################################################################################
	//####################################################################################################

    /// <summary>
    /// Power-up usage (selected)
    /// </summary>
    /// <param name="hintPowerUps">Number of hint power-ups used during the level</param>
    /// <param name="shufflePowerUps">Number of shuffle power-ups used during the level</param>
    /// <param name="stopPowerUps">Number of stop power-ups used during the level</param>
    private List<AchievementLocal> processAchievementType06(int hintPowerUps, int shufflePowerUps, int stopPowerUps)
    {
        List<AchievementLocal> achievementsUnlocked = new List<AchievementLocal>();

        foreach(AchievementLocal achievement06 in listAchievementType06)
        {
            // The ID remainder selects the power-up: 0 for hint, 1 for shuffle and 2 for stop.
            // Because the remainders differ, at most one branch applies to each achievement. For
            // example, 6001 gains 3 when three shuffles were used, and a count of zero skips it.
            if(hintPowerUps>0 && achievement06.AchievementID%1000==0 && !achievement06.Unlocked)
            {
                achievement06.incrementLocalProgress(hintPowerUps);
                if(achievement06.isUnlockedNow())
                    achievementsUnlocked.Add(achievement06);
            }
            else if(stopPowerUps>0 && achievement06.AchievementID%1000==2 && !achievement06.Unlocked)
            {
                achievement06.incrementLocalProgress(stopPowerUps);
                if(achievement06.isUnlockedNow())
                    achievementsUnlocked.Add(achievement06);
            }
            else if(shufflePowerUps>0 && achievement06.AchievementID%1000==1 && !achievement06.Unlocked)
            {
                achievement06.incrementLocalProgress(shufflePowerUps);
                if(achievement06.isUnlockedNow())
                    achievementsUnlocked.Add(achievement06);
            }
        }

        return achievementsUnlocked;
    }
    
    //####################################################################################################
	//####################################################################################################
	//####################################ACHIEVEMENT 07s#################################################
	//####################################################################################################
	//####################################################################################################

    /// <summary>
    /// Power-up usage (all of them)
    /// </summary>
    /// <param name="hintPowerUps">Number of hint power-ups used during the level</param>
    /// <param name="shufflePowerUps">Number of shuffle power-ups used during the level</param>
    /// <param name="stopPowerUps">Number of stop power-ups used during the level</param>
    private List<AchievementLocal> processAchievementType07(int hintPowerUps, int shufflePowerUps, int stopPowerUps)
    {
        List<AchievementLocal> achievementsUnlocked = new List<AchievementLocal>();

        foreach(AchievementLocal achievement07 in listAchievementType07)
        {
            if(!achievement07.Unlocked)
            {
                // Adds the total of all three power-up counts. A level with no power-ups adds 0
                // but still rewrites the persisted record.
                achievement07.incrementLocalProgress(hintPowerUps + stopPowerUps + shufflePowerUps);
                if(achievement07.isUnlockedNow())
                    achievementsUnlocked.Add(achievement07);
            }
        }

        return achievementsUnlocked;
    }
    
    //####################################################################################################
	//####################################################################################################
	//#########################################GOOGLE METHODS#############################################
	//####################################################################################################
	//####################################################################################################
    
    private List<AchievementLocal> googleCompareAchievementsAndAdd()
    {
        // Matches each local achievement to the server copy that EstadoJuego returns for its
        // Google ID. A null server copy would throw when its fields are read. Returns the
        // achievements that are unlocked locally but not on the server.
        List<AchievementLocal> achievementsUnlocked = new List<AchievementLocal>();
        
        foreach (AchievementLocal achievement in listOfAchievements)
        {
            AchievementLocal achievementOnServer = EstadoJuego.estadojuego.getAchievementByID(achievement.AchievementGoogleID);
            
            //Unlockable achievements
            if (achievement.Type == "unlockable")
            {
                // A local unlock that the server lacks is pushed to the server. Every other case,
                // including a server-side unlock, overwrites the local values with the server's.
                if (achievement.Unlocked && !achievementOnServer.Unlocked)
                {
                    EstadoJuego.estadojuego.unlockAchievement(achievement.AchievementGoogleID);
                    achievementsUnlocked.Add(achievement);
                }
                else
                {
                    achievement.copyAchievementValues(achievementOnServer);
                }
            }
            else
            {
                //Local achievement is lower than the server, passer values to the local object
                if (achievement.LocalProgress < achievementOnServer.LocalProgress)
                {
                    // The server is ahead, so the local object adopts its values. For example,
                    // local 10 and server 25 makes local 25, and Unlocked also takes the server's
                    // value.
                    achievement.copyAchievementValues(achievementOnServer);
                }
                //Local achievement is higher than the server, updates the server
                else if (achievement.LocalProgress > achievementOnServer.LocalProgress)
                {
                    // The local copy is ahead, so the server is incremented by the difference. For
                    // example, local 40 and server 25 sends 15. Equal progress sends nothing.
                    EstadoJuego.estadojuego.incrementAchievement(achievement.AchievementGoogleID, (achievement.LocalProgress - achievementOnServer.LocalProgress));
                }
                //Updating the unlocked status in all cases
                if (achievement.Unlocked && !achievementOnServer.Unlocked)
                {
                    achievementsUnlocked.Add(achievement);
                }
            }  
        }
        
        // Requests a save because copyAchievementValues may have changed local values.
        EstadoJuego.estadojuego.setAchievementsSaveReq();

        return achievementsUnlocked;
    }

    private void googleOverwriteValuesWithServer()
    {
        // Every local achievement adopts the server's name, text, progress and unlock state
        // unconditionally, even where local progress was higher.
        foreach (AchievementLocal achievement in listOfAchievements)
        {
            AchievementLocal achievementOnServer = EstadoJuego.estadojuego.getAchievementByID(achievement.AchievementGoogleID);
            achievement.copyAchievementValues(achievementOnServer);
        }
        EstadoJuego.estadojuego.setAchievementsSaveReq();
    }

    public List<AchievementLocal> googleProcessAchievementAccordingToServerStatus()
    {
        // The status string chooses the action. Only "local-server" returns a list; every other
        // status returns null, so callers must check for null.
        string status = EstadoJuego.estadojuego.getAchievementStatus();

        switch (status)
        {
            case "local":
                return null;
            case "server":
                googleOverwriteValuesWithServer();
                return null;
            case "local-server":
                // The status switches to "server" before the merge, so later calls overwrite local
                // values from the server instead of merging again.
                EstadoJuego.estadojuego.setAchievementsStatus("server");
                return googleCompareAchievementsAndAdd();
            default:
                return null;
        }
    }
}
