// Stand-in for the id.net SDK's Highscore: one row of a leaderboard page.
public class Highscore {
	public string Nickname;
	public string Pid;
	public int Score;
	public string RDate;
}
