/*
 * Plays two-player matches in scene 4 through typed commands and checks turn order, shot distance,
 * scoring, the move timer, the end of the match and bet settlement. Each test loads the scene with
 * Play, then StartMatch sets the round count and starts play. A shot is the Throw drag, then hit
 * events, then a wait that lets the turn pass before the next shot.
 */
using UnityEngine;
using Xunit;

public class MatchTests : GameTest
{
    ControllerMultiplayer match;

    /// <summary>
    /// The component is fetched and gameRounds is set before StartPlay runs, so the match starts
    /// with that round count; the final wait gives it a second to show the first move.
    /// </summary>
    void StartMatch(int rounds = 10)
    {
        match = GameController.data.GetComponent<ControllerMultiplayer>();
        match.gameRounds = rounds;
        Run("click GameController PreparePlayers Ann Bob 1", "click GameController ControllerMultiplayer.StartPlay", "wait 1");
    }
    /// <summary>
    /// Returns null when the slot has no text child, because of the null-conditional access.
    /// </summary>
    static string Slot(GameObject[] stats, int round)
    {
        return stats[round].transform.GetComponentInChildren<TMPro.TextMeshProUGUI>()?.text;
    }

    [Fact]
    public void MatchAlternatesShotsGrowsDistanceAndEndsWithWinner()
    {
        Play(4);
        Assert.NotNull(Find("HelpPanel"));
        Run("toggle NoShowAgain");
        StartMatch();
        Assert.Equal("<color=yellow>Your move", Text("MovePopup"));
        string output = "";
        for (int shot = 0; shot < 20; shot++)
        {
            Assert.Equal(shot % 2 + 1, match.activePlayerID);
            // Integer division gives both players in a round the same distance. Shot 5 gives 5 + 2
            // * 1.5 = 8, and the last pair of shots is at 18.5.
            Assert.Equal(5f + shot / 2 * 1.5f, match.activePos);
            output += Run(Throw, shot == 0 ? "hit Goal" : "hit Floor", "hit Floor", "wait 3");
            if (shot == 0)
            {
                Assert.Equal("Opponent's move", Text("MovePopup"));
            }
        }
        Assert.Contains("aimed with 14 dots", output);
        Assert.Contains("aimed with 18 dots", output);
        Assert.Equal(10, match.p1_score);
        Assert.Equal(0, match.p2_score);
        Assert.Contains("GameOver, winner 1", output);
        Assert.Null(Find("GamePanel"));

        // The coins and the bet are set directly, and the check reads the JSON saved under the
        // data key, so the 25-coin loss has to reach storage, not only memory.
        Data.basketcoins = 100;
        match.roomBet = 25;
        Run("click GameController LostBet", "click GameController TechOver");
        Assert.Equal(75, JsonUtility.FromJson<DataFile>(PlayerPrefs.GetString("data")).basketcoins);
        Assert.NotNull(Find("RoomPanel"));
        // The help panel stays hidden after a restart only if the NoShowAgain choice was saved.
        Restart();
        Play(4);
        Assert.Null(Find("HelpPanel"));
    }

    [Fact]
    public void ShotsScoreDoubleTripleAndMissesAndTheMoveTimerLosesTheMove()
    {
        Play(4);
        StartMatch();
        Run(Throw, "hit Goal", "wait 3");
        Assert.Equal(10, match.p1_score);
        Assert.Equal("5x2", Text("TargetScorePopup"));
        Run(Throw, "hit Floor", "hit Goal", "wait 3");
        Assert.Equal(30, match.p2_score);
        Run(Throw, "hit Rim", "hit Goal", "wait 3");
        Assert.Equal(16, match.p1_score);
        Assert.Equal("6", Slot(match.p1_stats, 1));
        Run(Throw, "hit Floor", "hit Floor", "wait 3");
        Assert.Equal(30, match.p2_score);
        Assert.Equal("<sprite=21>", Slot(match.p2_stats, 1));
        Assert.Equal(Color.red, match.p2_stats[1].GetComponent<UnityEngine.UI.Image>().color);

        // The turn has not passed after 38 more seconds but has after 40, so the move timer runs
        // out in that window and player 1 is marked with a missed move.
        Run("wait 38");
        Assert.Equal(1, match.activePlayerID);
        Assert.Contains("player losted is 1", Run("wait 2"));
        Assert.Equal("<sprite=21>", Slot(match.p1_stats, 2));
        Run("wait 2");
        Assert.Equal(2, match.activePlayerID);
    }

    [Fact]
    public void EvenMatchEndsInATie()
    {
        Play(4);
        StartMatch(1);
        string output = Run(Throw, "hit Goal", "wait 3", Throw, "hit Goal", "wait 3");
        Assert.Equal(match.p1_score, match.p2_score);
        Assert.Contains("GameOver, winner 0", output);
        Run("wait 70");
        Assert.False(GameController.data.isPlaying);
    }
}
