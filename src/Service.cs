using UnityEngine;

/// <summary>
/// The object that lives across scenes and hands out the shared parts. The menu scene holds one, so
/// a second one wakes each time the menu loads again and removes itself with its shared canvas.
/// </summary>
public class Service : MonoBehaviour
{
    public static Service instance;

    public DataFile data;
    public SharedUIController sharedUI;
    public PlayCenter playCenter;
    public SettingsController settings;
    public AdsController ads;
    public RateApp rateApp;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            sharedUI.DestroyClone();
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        data = PlayerPrefs.HasKey("data") ? JsonUtility.FromJson<DataFile>(PlayerPrefs.GetString("data")) : new DataFile();
    }

    void OnApplicationQuit()
    {
        data.Save();
    }

    /// <summary>
    /// Called after each completed round and each restart.
    /// </summary>
    public void TriggerBreak()
    {
        data.attempt++;
        ads.ShowInterstitial();
    }
}
