/*
 * Runs a turn-based two-player throwing match: ball events (goal, miss, throw) and the move timer
 * all feed ScoreWork, which animates the score popup, schedules the score update and calls
 * BallCompleted. BallCompleted chains delayed calls: TargetComplete advances the shot count and
 * round, ChangeActivePlayer swaps turns, and SwithToActivePlayer pauses play before FinishedSwitch
 * opens the next move. The switched flag is shared state that marks a move as open and blocks a
 * second completion of the same move. Each round is two shots, one per player. After gameRounds
 * rounds the GameOver coroutine picks the winner by score.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(GameController))]
public class ControllerMultiplayer : MonoBehaviour
{
    // INFO GAMEPLAY
    public float startDistance;
    public Shooter p1_shooter, p2_shooter;
    public GameObject gamePanel, lobbyPanel, roomPanel, helpPanel;

    /// <summary>
    /// Holds 1 or 2 and is flipped by ChangeActivePlayer; PreparePlayers sets who starts.
    /// </summary>
    public int activePlayerID;
    public int p1_score, p2_score;
    public TextMeshProUGUI p1_scoreTxt, p2_scoreTxt;
    public Text p1_name, p2_name;

    //POPUP TEXT
    public TextMeshProUGUI pop_t_targetScore, pop_t_playersMove;
    private AudioSource thisAudio;
    public RectTransform canvasRect;

    /// <summary>
    /// Derived as totalShots / 2 and used to index p1_stats and p2_stats, so both arrays need at
    /// least gameRounds entries.
    /// </summary>
    public int currentRound;
    private int totalShots;
    /// <summary>
    /// Each round moves the throw spot further out: with startDistance 5, round 4 gives activePos 5
    /// + 4 * 1.5 = 11.
    /// </summary>
    private float roundXStep = 1.5f;
    public float activePos;

    public Image p1_timerFill, p2_timerFill;
    private float moveTimeLimit = 60f;

    //STATS
    public Color statsBlockDefColor, statsBlockGreenColor;
    public GameObject p1_stats_block, p2_stats_block;
    public GameObject[] p1_stats, p2_stats;

    private float timer;

    
    /// <summary>
    /// True from FinishedSwitch until the next BallCompleted; while false the timers stop and Fail
    /// and BallCompleted return early.
    /// </summary>
    public bool switched;

    public int gameRounds = 10;

    /// <summary>
    /// Zero means a draw, or that no winner has been set since ResetData.
    /// </summary>
    public int winnerPlayerID;

    public int roomBet;
    public bool debugAim;

    void OnGUI()
    {
    }
    private void OnEnable()
    {
        // Ball's events are static, so the handlers are removed in OnDisable; otherwise a disabled
        // controller would still score shots.
        Ball.OnGoal += Goal;
        Ball.OnFail += Fail;
        Ball.OnThrow += Throw;

    }
    private void OnDisable()
    {
        Ball.OnGoal -= Goal;
        Ball.OnFail -= Fail;
        Ball.OnThrow -= Throw;

    }

    void Awake()
    {
        // This value holds until the first UpdateAim, which lowers it unless debugAim is set.
        Shooter.aimDotsNum = 60;
    }
    void Start()
    {
        thisAudio = GetComponent<AudioSource>();
        gamePanel.SetActive(false);
        // The help panel shows unless the stored flag is 1.
        helpPanel.SetActive(PlayerPrefs.GetInt("multiplayerHideHelp", 0) == 0);
    }
    void Update()
    {
        // Only player 1's move is timed out. Player 2's timer only drives its fill.
        if (switched && activePlayerID == 1 && GameController.data !=null && GameController.data.isPlaying)
        {
            timer += Time.deltaTime;
            // The fill drains from 1 to 0 over the 60 second limit; at 15 s it reads 0.75.
            p1_timerFill.fillAmount = 1- timer / moveTimeLimit;
            if (timer >= moveTimeLimit && !p1_shooter.isBallThrown)
            {
                // This fires once, because the call chain reaches BallCompleted, which clears
                // switched before the next frame.
                playerLostMove(1);
            }
        }
        if (switched && activePlayerID == 2)
        {
            timer += Time.deltaTime;
            p2_timerFill.fillAmount = 1 - timer / moveTimeLimit;
        }
    }

    /// <summary>
    /// Проиграл ход
    /// </summary>
    /// <param name="player_id">Кто проиграл</param>
    public void playerLostMove(int player_id)
    {
        Debug.Log("[MyLog] player losted is " + player_id);
        if (player_id == 1)
        {
            p1_shooter.currentBall.SetActive(false);
            // Hides the round's marker icon, the same child that Throw shrinks.
            p1_stats[currentRound].transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            p2_shooter.currentBall.SetActive(false);
            p2_stats[currentRound].transform.GetChild(0).gameObject.SetActive(false);
        }
        // A lost move goes through the zero-score path, the same as a miss.
        ScoreWork(0, player_id, false, false);
    }

    public void StartPlay()
    {
        GameController.data.StartPlay();
        ResetData();
        roomPanel.SetActive(false);
        gamePanel.SetActive(true);
    }
    private void ShowStartPanel()
    {
        lobbyPanel.SetActive(true);
    }
    private void HideStartPanel()
    {
    }
    //Переключик показа помощи
    public void toggleNoShowAgain()
    {
        // Flips the stored flag between 0 and 1.
        PlayerPrefs.SetInt("multiplayerHideHelp", PlayerPrefs.GetInt("multiplayerHideHelp",0) == 1 ? 0 : 1);
    }
    private void Throw()
    {
        if (activePlayerID == 1)
        p1_stats[currentRound].transform.GetChild(0).DOScale(Vector3.zero, 0.5f);
        else
        p2_stats[currentRound].transform.GetChild(0).DOScale(Vector3.zero, 0.5f);
    }
    //Получаем событие ГОЛ
    private void Goal(float distance, float height, bool floored, bool clear, bool special)
    {
        ScoreWork(GoalScore(distance, floored, clear), activePlayerID, clear, floored);
    }
    /// <summary>
    /// Plays the goal sound and counts the shot; the single-player rounds count their goals here too.
    /// </summary>
    public static int GoalScore(float distance, bool floored, bool clear)
    {
        if (clear) { SoundController.data.playClearGoal(); }
        else { SoundController.data.playGoal(); }

        // The distance is truncated, then multiplied: 7.9 gives 7, clear or floored alone gives
        // 14, and both give 7 * 2 * 3 = 42.
        int resultScore = (int)distance;
        if (clear || floored) { resultScore *= 2; }
        if (floored && clear) { resultScore *= 3; }
        return resultScore;
    }
    private void Fail()
    {
        if (!switched)
        {
            Debug.Log("[MyLog]Wrong fail");
            return;
        }
        ScoreWork(0, activePlayerID, false, false);
    }

    //СЮДА приходит ВСЯ обработка очков и действий
    public void ScoreWork(int resultScore, int player_id, bool clear, bool floored)
    {
        Image curStatsImage = player_id == 1 ? p1_stats[currentRound].GetComponent<Image>() : p2_stats[currentRound].GetComponent<Image>();

       

        // A miss shows no popup and marks the block at once, through UpdateScore with 0.
        if (resultScore == 0)
        {
            BallCompleted();
            UpdateScore(0, player_id, currentRound);
            return;
        }

        // Exactly one bonus applies, and the popup splits the score back out: 14 shows "7x2".
        if (clear != floored)
        {
            curStatsImage.color = Color.yellow;
            pop_t_targetScore.text = (resultScore / 2).ToString()+"x2";
        }
        else if (clear && floored)
        {
            curStatsImage.color = Color.yellow;
            pop_t_targetScore.text = (resultScore / 3).ToString() + "x3";
        }
        else
        {
            curStatsImage.color = statsBlockGreenColor;
            pop_t_targetScore.text = resultScore.ToString();
        }

        /*STATS*/
        pop_t_targetScore.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

        // Starting at -179 degrees lets the OutBack rotation spin the popup in.
        pop_t_targetScore.gameObject.transform.localRotation = Quaternion.Euler(0, 0, -179);

        // Popup timeline: it scales and rotates in over 0 to 0.75 s, flies to the round's block
        // from 0.75 to 1.55 s, and shrinks away from 1 to 1.75 s.
        pop_t_targetScore.gameObject.transform.DOScale(Vector3.one, 0.75f).SetEase(Ease.OutBack);
        pop_t_targetScore.gameObject.transform.DOLocalRotate(Vector3.zero, 0.75f, RotateMode.Fast).SetEase(Ease.OutBack);
        pop_t_targetScore.gameObject.GetComponent<RectTransform>().DOMove(player_id == 1 ? p1_stats[currentRound].GetComponent<RectTransform>().position : p2_stats[currentRound].GetComponent<RectTransform>().position, .8f).SetDelay(0.75f);
        pop_t_targetScore.gameObject.transform.DOScale(Vector3.zero, 0.75f).SetEase(Ease.InBack).SetDelay(1f);

        // Captured now because the punch completes at 1.3 + 0.5 = 1.8 s, after TargetComplete (0.5
        // s) and ChangeActivePlayer (0.75 s) have already changed both fields.
        int temp_id = activePlayerID;
        int temp_round = currentRound;
        if (player_id == 1)
        {
            p1_scoreTxt.gameObject.transform.DOPunchScale(new Vector3(0.5f, 0.5f, 0), 0.5f, 1).SetDelay(1.3f).OnComplete(()=> {
                UpdateScore(resultScore, temp_id, temp_round);
            });
        }
        else
        {
            p2_scoreTxt.gameObject.transform.DOPunchScale(new Vector3(0.5f, 0.5f, 0), 0.5f, 1).SetDelay(1.3f).OnComplete(()=> {
                UpdateScore(resultScore, temp_id, temp_round);
            });
        }

        // The turn switch starts at once and runs alongside the popup animation.
        BallCompleted();
    }

    //Когда попали в цель
    private void BallCompleted()
    {
        // A second result for the same move is ignored.
        if(!switched) { Debug.Log("[MyLog]Catched double COMPLETE"); return; }

        // Runs before TargetComplete raises the round, so it uses the round just played.
        UpdateAim();
        // Delays in order: round advance at 0.5 s, turn swap at 0.75 s, and switch at 1.5 s.
        // FinishedSwitch follows one second later, so the next move opens 2.5 s after the shot.
        Invoke("TargetComplete", 0.5f);
        Invoke("ChangeActivePlayer", 0.75f);
        switched = false;
        Invoke("SwithToActivePlayer", 1.5f);
    }

    /// <summary>
    /// Adds the score to the player's total and fills in the round's block; a zero turns the block
    /// red and shows a sprite instead of a number.
    /// </summary>
    private void UpdateScore(int score, int p_id, int round)
    {

        if (p_id == 1)
        {
            p1_score += score;
            p1_scoreTxt.text = "" + p1_score;
            p1_stats[round].transform.GetChild(1).gameObject.SetActive(true);
            if (score == 0)
            {
                p1_stats[round].GetComponent<Image>().color = Color.red;
                p1_stats[round].transform.GetChild(1).GetComponentInChildren<TextMeshProUGUI>().text = "<sprite=21>";
            }
            else p1_stats[round].transform.GetChild(1).GetComponentInChildren<TextMeshProUGUI>().text = "" + score;
        }
        else
        {
            p2_score += score;
            p2_scoreTxt.text = "" + p2_score;
            p2_stats[round].transform.GetChild(1).gameObject.SetActive(true);
            if (score == 0)
            {
                p2_stats[round].GetComponent<Image>().color = Color.red;
                p2_stats[round].transform.GetChild(1).GetComponentInChildren<TextMeshProUGUI>().text = "<sprite=21>";
            }
            else p2_stats[round].transform.GetChild(1).GetComponentInChildren<TextMeshProUGUI>().text = "" + score;
        }

    }
    //Обновляем данные
    public void ResetData()
    {
        // currentRound is zeroed before SwithToActivePlayer runs, so activePos starts at
        // startDistance.
        p1_scoreTxt.text = p2_scoreTxt.text = "0";
        p1_timerFill.fillAmount = p2_timerFill.fillAmount = 1;
        p1_score = p2_score = 0;
        currentRound = 0;
        totalShots = 0;
        timer = 0;
        p1_shooter.ClearBalls();
        p2_shooter.ClearBalls();
        SwithToActivePlayer();
        UpdateAim();
        pop_t_targetScore.transform.localScale = Vector3.zero;
        ResetStats();
        switched = false;
        winnerPlayerID = 0;
    }
    //Обновляем аимер
    void UpdateAim()
    {
        if (debugAim) { return; }
        // Integer division adds one dot every two rounds: round 5 gives 14 + 2 = 16.
        Shooter.aimDotsNum = 14 + currentRound / 2;

    }
    //Обновляем статы
    void ResetStats()
    {
        // In each block, child 0 is the shot marker and child 1 is the score label.
        foreach (GameObject stat in p1_stats)
        {
            stat.transform.GetChild(0).localScale = Vector3.one;
            stat.transform.GetChild(1).gameObject.SetActive(false);
            stat.GetComponent<Image>().color = statsBlockDefColor;
        }

        foreach (GameObject stat in p2_stats)
        {
            stat.transform.GetChild(0).localScale = Vector3.one;
            stat.transform.GetChild(1).gameObject.SetActive(false);
            stat.GetComponent<Image>().color = statsBlockDefColor;
        }
    }
    public void SwithToActivePlayer()
    {
        // Play is held off for the one-second pause before FinishedSwitch.
        GameController.data.isPlaying = false;

        activePos = startDistance + currentRound * roundXStep;

        Invoke("FinishedSwitch", 1f);
    }
    public void FinishedSwitch()
    {
        switched = true;
        timer = 0;
        GameController.data.isPlaying = true;
        // Player 1 gets the "your_move" banner and player 2 gets "opponent_move".
        if (activePlayerID == 1)
        {
            pop_t_playersMove.text = "<color=yellow>" + Language.instance.GetString("your_move");
            // The idle block turns edge-on to 90 degrees first, and the active block turns face-on
            // after a 0.75 s delay.
            p2_stats_block.GetComponent<RectTransform>().DORotate(new Vector3(90, 0, 0), .75f).SetEase(Ease.InOutSine);
            p1_stats_block.GetComponent<RectTransform>().DORotate(new Vector3(0, 0, 0), .75f).SetEase(Ease.InOutSine).SetDelay(.75f);
            p1_timerFill.gameObject.SetActive(true);
            p2_timerFill.gameObject.SetActive(false);

        }
        else
        {
            pop_t_playersMove.text = Language.instance.GetString("opponent_move");
            p1_stats_block.GetComponent<RectTransform>().DORotate(new Vector3(90, 0, 0), .75f).SetEase(Ease.InOutSine);
            p2_stats_block.GetComponent<RectTransform>().DORotate(new Vector3(0, 0, 0), .75f).SetEase(Ease.InOutSine).SetDelay(.75f);
            p1_timerFill.gameObject.SetActive(false);
            p2_timerFill.gameObject.SetActive(true);
        }

        // The banner slides to y 75 and leaves to -100 after three seconds.
        pop_t_playersMove.GetComponent<RectTransform>().DOMoveY(75, 1f).SetEase(Ease.OutBack);
        pop_t_playersMove.GetComponent<RectTransform>().DOMoveY(-100f, 1f).SetDelay(3f);
    }

    Vector2 WorldToCanvasPosition(Vector3 position)
    {
        //Vector position (percentage from 0 to 1) considering camera size.
        //For example (0,0) is lower left, middle is (0.5,0.5)
        Vector2 temp = Camera.main.WorldToViewportPoint(position);

        //Calculate position considering our percentage, using our canvas size
        //So if canvas size is (1100,500), and percentage is (0.5,0.5), current value will be (550,250)
        temp.x *= canvasRect.sizeDelta.x;
        temp.y *= canvasRect.sizeDelta.y;

        //The result is ready, but, this result is correct if canvas recttransform pivot is 0,0 - left lower corner.
        //But in reality its middle (0.5,0.5) by default, if pivot was not changed, we supposed it is not changed and move anchored position to the half, so this 550,250 will be in middle, not lower left corner
        temp.x -= canvasRect.sizeDelta.x * canvasRect.pivot.x;
        temp.y -= canvasRect.sizeDelta.y * canvasRect.pivot.y;

        return temp;
    }

    IEnumerator GameOver()
    {
        // The last score lands 1.8 s after ScoreWork. TargetComplete runs at 0.5 s and then waits
        // 2 s, so KillAll comes at 2.5 s and no score update is cut off.
        yield return new WaitForSeconds(2);

        DOTween.KillAll();
        p1_shooter.ClearBalls();
        p2_shooter.ClearBalls();
        GameController.data.isPlaying = false;
        gamePanel.SetActive(false);
      
        // Equal scores end as a draw with winner 0.
        if (p1_score == p2_score)
        {
            winnerPlayerID = 0;

        }
        else
        {
            winnerPlayerID = p1_score > p2_score ? 1 : 2;
        }
        Debug.Log("[MyLog] GameOver, winner " + winnerPlayerID);
    }
    public void TechOver()//Принудительный выход, например, тех. окончание
    {
        Debug.Log("[MyLog] TechOver Fired");
        GameController.data.isPlaying = false;
        gamePanel.SetActive(false);
        roomPanel.SetActive(true);
        // Pending score callbacks, turn switches and the game-over routine are dropped, so shots
        // still animating are not added.
        DOTween.KillAll();
        CancelInvoke();
        StopAllCoroutines();
        p1_shooter.ClearBalls();
        p2_shooter.ClearBalls();
    }

    public void PreparePlayers(string p1_name, string p2_name, int p_num_turn)
    {
        // The parameters shadow the Text fields, hence this.
        this.p1_name.text = p1_name;
        this.p2_name.text = p2_name;
        activePlayerID = p_num_turn;

        // Sets the starting block angles at once, to the state FinishedSwitch would tween them to.
        p1_stats_block.GetComponent<RectTransform>().eulerAngles = new Vector3(activePlayerID == 1 ? 0 : 90, 0, 0);
        p2_stats_block.GetComponent<RectTransform>().eulerAngles = new Vector3(activePlayerID == 1 ? 90 : 0, 0, 0);
    }
    public void ChangeActivePlayer()
    {
        // Any value other than 1 becomes 1.
        activePlayerID = activePlayerID == 1 ? 2 : 1;

       
    }
    public void TargetComplete()
    {
        totalShots++;
        // Two shots make a round: shot 1 stays in round 0 and shot 2 moves to round 1, so with 10
        // rounds the game ends on shot 20.
        currentRound = totalShots / 2;
        if (currentRound == gameRounds)
        {
            // No turn follows the last shot.
            CancelInvoke("SwithToActivePlayer");
            StartCoroutine(GameOver());
            return;
        }
       

    }
    public void LostBet()
    {
        // Deducts the room's stake from the saved coin balance and saves it at once.
        Service.instance.data.basketcoins -= roomBet;
        Service.instance.data.Save();
    }
}
