/*
 * the colors a player's team can have, numbered as Constants.teams (red 1, blue 2)
 */
public enum PlayerTeam
{
	red = 1,
	blue,
	yellow,
	green
}
