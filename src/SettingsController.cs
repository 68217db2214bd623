using UnityEngine;

/// <summary>
/// Holds the settings window that the menu opens and the pause shows.
/// </summary>
public class SettingsController : MonoBehaviour
{
    public GameObject SettingsWindow;
}
