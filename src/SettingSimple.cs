/*
 * On every ball throw, sets the main camera background to a color from randomColors. It listens to
 * Ball.OnThrow only while enabled.
 */
using UnityEngine;
using DG.Tweening;

public class SettingSimple : MonoBehaviour
{
    public Color[] randomColors;
    private Color lastColor;

    public Camera cam;

    void Start()
    {
        cam = Camera.main;
    }

    private void OnEnable()
    {
        Ball.OnThrow += Throw;
    }
    private void OnDisable()
    {
        Ball.OnThrow -= Throw;
    }
    private void Throw()
    {
        ChangeColor();
    }

    void ChangeColor()
    {
        cam.backgroundColor = GetRandomColor();
    }

    Color GetRandomColor()
    {
        Color newColor = randomColors[Random.Range(0, randomColors.Length)];

        // Draws again whenever the pick equals the previous color, so two throws in a row never
        // share a color.
        if (lastColor == newColor)
        {
            return GetRandomColor();
        }

        lastColor = newColor;

        return newColor;
    }
}
