// Stand-in for PPY, the outside leaderboard service. It keeps the last score and shows nothing.
public static class PPY
{
    public const int UI_HOME = 0;
    public const int UI_LEADERBOARD = 1;
    public const int UI_OFFLINE_LEADERBOARD = 2;

    public static int LastScore;

    public static void SetScore(int score)
    {
        LastScore = score;
    }

    public static void ShowSocial(int ui) { }
}
