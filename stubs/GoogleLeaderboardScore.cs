// Plain stand-in for the leaderboard plug-in's GoogleLeaderboardScore, written from the
// project's callers: FrontEndMenu only declares a list of it, so the type is empty.
public class GoogleLeaderboardScore
{
}
