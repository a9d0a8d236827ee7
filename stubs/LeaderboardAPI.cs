// Stand-in for the leaderboard service's plug-in on the "LeaderboardAPI" object, which the menu
// asks for its screens: it prints which screen was asked for.
using UnityEngine;

public class LeaderboardAPI : MonoBehaviour {
	public void ShowLeaderboard(int board) { System.Console.WriteLine("Leaderboard " + board + " shown"); }
	public void ShowAchievements() { System.Console.WriteLine("Achievements shown"); }
}
