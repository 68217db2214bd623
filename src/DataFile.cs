using System;
using System.Collections.Generic;

/// <summary>
/// Serializable so the player state can be written out and read back.
/// </summary>
[System.Serializable]
public class DataFile
{
    public float music_volume, sound_volume;
    public bool rateMeAsked = false;
    public bool inverseAim;
    public bool tester = false;
    public int bs_arcade, bs_distance, bs_time, attempt, numLaunch, currentBallID, basketcoins;
    public List<int> OpenedBalls;
    public string lastPlayedDate;
    public string customLanguage;

    /// <summary>
    /// Writes the player state to PlayerPrefs, where Service reads it back at start.
    /// </summary>
    public void Save()
    {
        UnityEngine.PlayerPrefs.SetString("data", UnityEngine.JsonUtility.ToJson(this));
        UnityEngine.PlayerPrefs.Save();
    }
}
