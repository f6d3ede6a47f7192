/*
 * Holds one arcade round's settings as plain fields written through setter methods and read back
 * through matching getters. There is no validation or cross-checking, so a minimum size above its
 * maximum, or a negative count, is stored exactly as given.
 */
using UnityEngine;

public class ArcadeConfiguration
{
    /// <summary>
    /// Integer fields start at 0 and directions starts as an empty string. A getter called before
    /// its setter returns those defaults.
    /// </summary>
    private int numOfRound;
    private string directions = string.Empty;
    private int numOfWordsPerRound;
    private int minSizeX;
    private int maxSizeX;
    private int minSizeY;
    private int maxSizeY;
    private int ratioHiddenLetters;
    private int levelOfCrossingWords;
    private int timePerRound;
    private int pencils;

    /// <summary>
    /// The constructor sets nothing; every value comes from the setters afterwards.
    /// </summary>
    public ArcadeConfiguration()
    {
    }

    public void setNumOfRound(int value)
    {
        this.numOfRound = value;
    }
    public void setDirections(string value)
    {
        this.directions = value;
    }
    public void setNumOfWordsPerRound(int value)
    {
        this.numOfWordsPerRound = value;
    }
    public void setMinSizeX(int value)
    {
        this.minSizeX = value;
    }
    public void setMinSizeY(int value)
    {
        this.minSizeY = value;
    }
    public void setMaxSizeX(int value)
    {
        this.maxSizeX = value;
    }
    public void setMaxSizeY(int value)
    {
        this.maxSizeY = value;
    }
    public void setRatioHiddenLetters(int value)
    {
        this.ratioHiddenLetters = value;
    }
    public void setLevelOfCrossingWords(int value)
    {
        this.levelOfCrossingWords = value;
    }
    public void setTimePerRound(int value)
    {
        this.timePerRound = value;
    }
    public void setPencils(int value)
    {
        this.pencils = value;
    }

    public int getNumOfRound()
    {
        return this.numOfRound;
    }
    public string getDirections()
    {
        return this.directions;
    }
    public int getNumOfWordsPerRound()
    {
        return this.numOfWordsPerRound;
    }
    public int getMinSizeX()
    {
        return this.minSizeX;
    }
    public int getMinSizeY()
    {
        return this.minSizeY;
    }
    public int getMaxSizeX()
    {
        return this.maxSizeX;
    }
    public int getMaxSizeY()
    {
        return this.maxSizeY;
    }
    public int getRatioHiddenLetters()
    {
        return this.ratioHiddenLetters;
    }
    public int getLevelOfCrossingWords()
    {
        return this.levelOfCrossingWords;
    }
    public int getTimePerRound()
    {
        return this.timePerRound;
    }
    public int getPencils()
    {
        return this.pencils;
    }
}
