/*
 * Holds one achievement's identifiers, texts, goal and progress. Whenever progress, unlock state
 * or server values change, it persists itself to PreviewLabs.PlayerPrefs under "ACHIEVEMENTS_"
 * followed by its ID. The record has the form "flag;localProgress;serverProgress", with flag 1
 * when unlocked and 0 otherwise. For example, ID 1002 unlocked with 12 local and 10 server
 * progress stores "1;12;10". AchievementController drives the increments and unlock checks, and
 * copyAchievementValues brings in server data.
 */
using UnityEngine;

public class AchievementLocal
{
	private int achievementID;					    //Achievement ID
    private string achievementGoogleID;             //Google Play Achievement ID
    private string achievementIOsID;                //iOS Achievement ID
    private string achievementAmazonID;             //Amazon Achievement ID
    private int position;                           //Achievement position in the list
	private string name;						    //Achievement name
	private string description;					    //Achievement description
    private string type;                            //Incremental/unlockable type
    private string condition;                       //Happening condition
    /// <summary>
    /// The goal that LocalProgress must reach. For category 03 the controller instead compares it
    /// against a completion time.
    /// </summary>
    private int amount;                             //Number of times needed
	private bool unlocked;					        //Achievement unlocked
    private int localProgress;                      //Total local progress
    private int serverProgress;                     //Total server progress
	
	/// <summary>
	/// Amount starts at 0, so an achievement whose goal is never set unlocks on its first
	/// isUnlockedNow check.
	/// </summary>
	public AchievementLocal()
	{
        achievementID = 0;
        achievementGoogleID = string.Empty;
        achievementIOsID = string.Empty;
        achievementAmazonID = string.Empty;
        position = 0;
		name = string.Empty;
		description = string.Empty;
        type = string.Empty;
        condition = string.Empty;
        amount = 0;
		unlocked = false;
        localProgress = 0;
        serverProgress = 0;
	}
	
	public int AchievementID
	{
		get
		{
			return this.achievementID;
		}
		set
		{
			this.achievementID = value;
		}
	}

    public string AchievementGoogleID
    {
        get
        {
            return this.achievementGoogleID;
        }
        set
        {
            this.achievementGoogleID = value;
        }
    }

    public string AchievementIOsID
    {
        get
        {
            return this.achievementIOsID;
        }
        set
        {
            this.achievementIOsID = value;
        }
    }

    public string AchievementAmazonID
    {
        get
        {
            return this.achievementAmazonID;
        }
        set
        {
            this.achievementAmazonID = value;
        }
    }

    public int Position
    {
        get
        {
            return this.position;
        }
        set
        {
            this.position = value;
        }
    }

	public string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	public string Description
	{
		get
		{
			return this.description;
		}
		set
		{
			this.description = value;
		}
	}

    public string Type
    {
        get
        {
            return this.type;
        }
        set
        {
            this.type = value;
        }
    }

    public string Condition
    {
        get
        {
            return this.condition;
        }
        set
        {
            this.condition = value;
        }
    }

    public int Amount
    {
        get
        {
            return this.amount;
        }
        set
        {
            this.amount = value;
        }
    }

	public bool Unlocked
	{
		get
		{
			return this.unlocked;
		}
		set
		{
			this.unlocked = value;
		}
	}

    public int LocalProgress
    {
        get
        {
            return this.localProgress;
        }
        set
        {
            this.localProgress = value;
        }
    }

    public int ServerProgress
    {
        get
        {
            return this.serverProgress;
        }
        set
        {
            this.serverProgress = value;
        }
    }

    public void incrementLocalProgress(int increment)
    {
        // Adds the increment as given, including a negative one, then rewrites the whole record
        // with the current unlock flag.
        this.localProgress += increment;

        if (this.unlocked)
            PreviewLabs.PlayerPrefs.SetString("ACHIEVEMENTS_"+(AchievementID), "1;" + LocalProgress + ";" + ServerProgress);
        else
            PreviewLabs.PlayerPrefs.SetString("ACHIEVEMENTS_" + (AchievementID), "0;" + LocalProgress + ";" + ServerProgress);
    }

    public bool isUnlockedNow()
    {
        // Unlocks once progress reaches the goal; for example, Amount 50 with progress 50 returns
        // true. Every call that meets the condition logs the analytics event again and returns
        // true even when already unlocked, so callers test Unlocked first.
        if (this.localProgress >= this.amount)
        {
			GoogleAnalyticsV4.instance.LogEvent("Achievement", "Unlocked", AchievementID.ToString(), 1);
            this.unlocked = true;
            if (this.unlocked)
                PreviewLabs.PlayerPrefs.SetString("ACHIEVEMENTS_"+(AchievementID), "1;" + LocalProgress + ";" + ServerProgress);
            else
                PreviewLabs.PlayerPrefs.SetString("ACHIEVEMENTS_" + (AchievementID), "0;" + LocalProgress + ";" + ServerProgress);
            return true;
        }

        return false;
    }

    public int compareLocalAndServerProgress()
    {
        // Returns 0 when the values are equal, -1 when local is ahead and 1 when the server is
        // ahead. For example, local 7 and server 4 gives -1.
        if (localProgress == serverProgress)
            return 0;
        else if (localProgress > serverProgress)
            return -1;
        else if (localProgress < serverProgress)
            return 1;

        return 0;
    }

    public void copyAchievementValues(AchievementLocal data)
    {
        // Copies only the Google ID, name, description, unlock flag and local progress. This
        // object's AchievementID, Amount, Type, Position and ServerProgress stay as they were, and
        // the record is written under this object's ID.
        this.achievementGoogleID = data.AchievementGoogleID;
        this.name = data.Name;
        this.description = data.Description;
        this.unlocked = data.Unlocked;
        this.localProgress = data.LocalProgress;
        if (this.unlocked)
            PreviewLabs.PlayerPrefs.SetString("ACHIEVEMENTS_"+(AchievementID), "1;" + LocalProgress + ";" + ServerProgress);
        else
            PreviewLabs.PlayerPrefs.SetString("ACHIEVEMENTS_" + (AchievementID), "0;" + LocalProgress + ";" + ServerProgress);
    }
}
