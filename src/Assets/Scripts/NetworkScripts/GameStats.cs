/*
 * Static team kill counts, team sizes and a teams-mode flag shared game-wide.
 */
using UnityEngine;
using System.Linq.Expressions;

public class GameStats :MonoBehaviour
{
	public static int redTeamKills = 0;
	public static int blueTeamKills = 0;
	public static int playersInRedTeam =0;
	public static int playersInBlueTeam = 0;
	public static bool isTeamsOn = false;
}
