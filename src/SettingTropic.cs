/*
 * Animates the tropical backdrop. The ocean tiling swings back and forth while its offset keeps
 * scrolling. A yacht shuttles between local x -33 and -10 and turns around at each end, and a bird
 * flies across again and again with flapping wings. SendYachtToPoint and RotateYacht call each
 * other from tween completion callbacks to form the yacht loop, and currentYAngle carries the
 * heading from one to the other.
 */
using UnityEngine;
using DG.Tweening;

public class SettingTropic : MonoBehaviour
{
    public Transform Yacht = null;
    public Transform Bird = null;
    private float currentYAngle = -90f;


    public Renderer ocean;
    public float waterTimeCycle = 10f;

    void Start()
    {
        ocean.material.DOTiling(new Vector2(20f, 160f), waterTimeCycle).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
        ocean.material.DOOffset(new Vector2(1f, 0f), 60f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);

        // With no yacht, the bird setup below is skipped as well.
        if (Yacht == null)
        {
            return;
        }
        SendYachtToPoint(-33f);
        Yacht.eulerAngles = new Vector3(-5f, 0f, -2f);
                
        if (Bird == null)
        {
            return;
        }

        SendBirdToPoint();
        Bird.GetChild(0).DORotate(new Vector3(-120f, 0f, 0f), 1f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        Bird.GetChild(1).DORotate(new Vector3(120f, 0f, 0f), 1f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }

    private void SendYachtToPoint(float newX)
    {
        // Removes the yacht's earlier tweens, including the endless rocking, so each leg has
        // exactly one rocking tween.
        DOTween.Kill(Yacht);

        float currentX = Yacht.localPosition.x;
        // Twelve seconds per unit between absolute x values. Example: from -10 to -33 takes (33 -
        // 10) * 12 = 276 seconds.
        float duration = Mathf.Abs(Mathf.Abs(newX) - Mathf.Abs(currentX)) * 12f;

        // Rocks around currentYAngle, so the heading set by RotateYacht is kept while sailing.
        Yacht.DORotate(new Vector3(5f, currentYAngle, 2f), 5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

        Yacht.DOLocalMoveX(newX, duration).SetEase(Ease.Linear).OnComplete(()=> {
     
            // Reaching -33 turns the yacht to -180; reaching any other point turns it to 0.
            RotateYacht(newX == -33 ? -180 : 0);
        });

    }
    void RotateYacht(float newAngle)
    {
        DOTween.Kill(Yacht);

        Yacht.DORotate(new Vector3(0f, newAngle, 0f), 1f).SetEase(Ease.Linear).OnComplete(()=> {

            // Heading -180 sends it on to -10; heading 0 sends it back to -33.
            SendYachtToPoint(newAngle == -180 ? -10 : -33);
        });

        currentYAngle = newAngle;
    }
    private void SendBirdToPoint()
    {
        DOTween.Kill(Bird);


        // Each pass restarts at x -38 with a new random height between -0.5 and 2.
        Bird.position = new Vector3(-38f, Random.Range(-0.5f, 2f), 53.8f);

        Bird.DOLocalMoveX(0f, 40f).SetEase(Ease.Linear).OnComplete(()=> {
            SendBirdToPoint();
        });
    }
}
