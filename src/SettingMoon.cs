/*
 * Scrolls the stars texture sideways without end, one full offset unit every 60 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class SettingMoon : MonoBehaviour
{
    public Renderer stars;
    void Start()
    {
        stars.material.DOOffset(new Vector2(1f, 0f), 60f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
    }
}
