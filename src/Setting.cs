/*
 * Shows one of the backdrops in settings and saves the choice in PlayerPrefs under "setting_id".
 * The value 10 means random mode. In that mode Start picks a fresh random backdrop on each launch;
 * any other saved value restores that backdrop.
 */
using System.Collections.Generic;
using UnityEngine;

public class Setting : MonoBehaviour
{
    public List<GameObject> settings;

    public int current_id = 10;

    public static Setting instance;
    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        current_id = PlayerPrefs.GetInt("setting_id", 10);

        if (current_id == 10)
        {
            SetRandomSetting();
        }
        else
        {
            SetSetting(current_id);
        }
    }
    public void SetRandomSetting()
    {
        SetSetting(Random.Range(0, 4));
        // SetSetting has just saved the random index, so current_id is set back to 10 and saved
        // again to keep random mode for the next launch.
        current_id = 10;
        PlayerPrefs.SetInt("setting_id", current_id);
    }
    public void SetSetting(int id)
    {
        for (int i = 0; i < settings.Count; i++)
        {
            settings[i].SetActive(i == id);
        }
        current_id = id;
        PlayerPrefs.SetInt("setting_id", current_id);

        Camera.main.backgroundColor = Color.white;
    }
}
