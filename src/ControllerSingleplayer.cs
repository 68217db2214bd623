using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Drives a round of the single-player scenes: goals add their points, a miss ends the round.
/// </summary>
[RequireComponent(typeof(GameController))]
public class ControllerSingleplayer : MonoBehaviour
{
    public int score, goals;

    private void OnEnable()
    {
        Ball.OnGoal += Goal;
        Ball.OnFail += Fail;
    }
    private void OnDisable()
    {
        Ball.OnGoal -= Goal;
        Ball.OnFail -= Fail;
    }

    private void Goal(float distance, float height, bool floored, bool clear, bool special)
    {
        int resultScore = ControllerMultiplayer.GoalScore(distance, floored, clear);
        score += resultScore;
        goals++;
        Debug.Log("[MyLog] Goal +" + resultScore + ", score " + score);
    }
    private void Fail()
    {
        GameController.data.isPlaying = false;
        Complete();
    }

    /// <summary>
    /// The best score is kept once the results show, so a continued round still counts as one.
    /// </summary>
    void Complete()
    {
        int index = SceneManager.GetActiveScene().buildIndex;
        DataFile data = Service.instance.data;
        int best = index == 1 ? data.bs_arcade : index == 2 ? data.bs_time : data.bs_distance;
        bool newRecord = score > best;
        if (newRecord && GameController.data.used_continue)
        {
            if (index == 1) data.bs_arcade = score;
            else if (index == 2) data.bs_time = score;
            else data.bs_distance = score;
            data.Save();
        }
        GameController.data.Complete(score, goals, newRecord);
    }
    void AcceptContinue()
    {
        GameController.data.isPlaying = true;
    }
    void DeclineContinue()
    {
        Complete();
    }
}
