/*
 * Feeds balls to a shot point and turns a press, drag and release of the mouse into a throw. Each
 * Update first checks that play is on and, in a match, that this shooter belongs to the active
 * player after the switch. It then replaces a missing or finished ball, holds the unthrown ball at
 * the point, draws the aim arc while the button is held and throws on release.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a ball ready at this shot point while play is on: pressing and dragging shows the aim dots,
/// releasing throws. In a match only the active player's shooter takes the touch.
/// </summary>
public class Shooter : MonoBehaviour
{
    /// <summary>
    /// Static, so every shooter shares this count.
    /// </summary>
    public static int aimDotsNum = 14;

    public bool isBallThrown;
    public GameObject currentBall;
    /// <summary>
    /// 1 or 2 in a match.
    /// </summary>
    public int playerID;
    public float power = 0.02f;

    List<GameObject> balls = new List<GameObject>();
    List<GameObject> aimDots = new List<GameObject>();
    Vector3 pressPosition;
    ControllerMultiplayer match;

    void Start()
    {
        match = GameController.data.GetComponent<ControllerMultiplayer>();
    }
    void Update()
    {
        // match is null outside a match, so the player test applies only in a match.
        if (!GameController.data.isPlaying || match && (match.activePlayerID != playerID || !match.switched))
        {
            return;
        }
        // A new ball is made when there is none, when it was deactivated, or when the thrown one
        // has ended; earlier balls are destroyed first.
        if (!currentBall || !currentBall.activeSelf || isBallThrown && currentBall.GetComponent<Ball>().ended)
        {
            ClearBalls();
            // currentBallID 0 loads ball_1.
            currentBall = Instantiate(Resources.Load("Balls/ball_" + (Service.instance.data.currentBallID + 1)) as GameObject);
            balls.Add(currentBall);
            isBallThrown = false;
        }
        if (isBallThrown)
        {
            return;
        }
        Vector3 point = transform.position;
        if (match)
        {
            // In a match the ball point moves along x to the active player's position.
            point.x = match.activePos;
        }
        currentBall.transform.position = point;

        if (Input.GetMouseButtonDown(0))
        {
            pressPosition = Input.mousePosition;
        }
        if (Input.GetMouseButton(0))
        {
            ShowAim(Velocity());
        }
        if (Input.GetMouseButtonUp(0))
        {
            foreach (GameObject dot in aimDots)
            {
                dot.SetActive(false);
            }
            Debug.Log("[MyLog] Throw, aimed with " + aimDotsNum + " dots");
            isBallThrown = true;
            currentBall.GetComponent<Ball>().Throw(Velocity());
        }
    }

    /// <summary>
    /// Pulled back like a sling; inverseAim throws the way the finger moves.
    /// </summary>
    Vector3 Velocity()
    {
        // Pressed at (300, 200) and now at (100, 100): drag = (200, 100, 0) × 0.02 = (4, 2, 0), so
        // pulling down-left throws up-right.
        Vector3 drag = (pressPosition - Input.mousePosition) * power;
        return Service.instance.data.inverseAim ? -drag : drag;
    }

    void ShowAim(Vector3 velocity)
    {
        while (aimDots.Count < aimDotsNum)
        {
            GameObject dot = new GameObject("AimDot");
            dot.transform.SetParent(transform);
            aimDots.Add(dot);
        }
        for (int i = 0; i < aimDots.Count; i++)
        {
            // Dots sample the path every 0.1 s from t = 0 to 1.3 with a gravity of 9.8, which
            // gives the 4.9t² term.
            float t = i * 0.1f;
            // If aimDotsNum is lowered at run time, the dots beyond it are hidden.
            aimDots[i].SetActive(i < aimDotsNum);
            aimDots[i].transform.position = currentBall.transform.position + velocity * t + new Vector3(0f, -4.9f * t * t, 0f);
        }
    }

    public void ClearBalls()
    {
        foreach (GameObject ball in balls)
        {
            Destroy(ball);
        }
        balls.Clear();
    }
}
