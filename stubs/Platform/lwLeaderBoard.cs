// Stands in for the Game Center leaderboard plug-in: records each leaderboard asked for, does nothing else.
using System.Collections.Generic;

public class lwLeaderBoard
{
	public static List<string> ShownLeaderBoards = new List<string>();

	public static void ShowLeaderBoard(string sLeaderBoardId)
	{
		ShownLeaderBoards.Add(sLeaderBoardId);
	}
}
