/// <summary>
/// One leaderboard entry as SharedUIController.UpdateLB shows it.
/// </summary>
public class Score
{
    public int rank;
    public string nickname;
    public long score;
    public string img_url;
    public string player_id;
}
