/*
 * Holds one player's record for the session, with every value but the network identity changeable
 * after construction. The constructors chain, so kill and team-kill counts start at zero unless
 * given. The last constructor also looks up the active tank from a network view ID. CompareTo
 * orders records by kills, most first.
 */
using UnityEngine;
using System;

/*
 * stats of one player, kept by the PlayerController for every player in the session
 */
public class PlayerStats : IComparable
{
	private NetworkPlayer player;
	private int tankColor;
	private int team;
	private string tank;
	private string playerName;
	private int kills;
	private int teamKills;
	private TankController currentActiveTank;
	
	public PlayerStats(NetworkPlayer _player, int _tankColor, int _team, string _tank, string _playerName)
		: this(_player, _tankColor, _team, _tank, _playerName, 0, 0)
	{
	}
	public PlayerStats(NetworkPlayer _player, int _tankColor, int _team, string _tank, string _playerName, int _kills, int _teamKills)
	{
		player = _player;
		tankColor = _tankColor;
		team = _team;
		tank = _tank;
		playerName = _playerName;
		kills = _kills;
		teamKills = _teamKills;
	}
	public PlayerStats(NetworkPlayer _player, int _tankColor, int _team, string _tank, string _playerName, int _kills, int _teamKills,
		NetworkViewID _currentActiveTankViewID)
		: this(_player, _tankColor, _team, _tank, _playerName, _kills, _teamKills)
	{
		// When no view matches the ID, CurrentActiveTank stays null instead of failing, so callers
		// must check it.
		NetworkView _tankView = NetworkView.Find(_currentActiveTankViewID);
		
		if(_tankView != null)
		{
			currentActiveTank = _tankView.GetComponent<TankController>();
		}
	}
	
	public NetworkPlayer Player
	{
		get { return player; }
	}
	public int TankColor
	{
		get { return tankColor; }
		set { tankColor = value; }
	}
	public int Team
	{
		get { return team; }
		set { team = value; }
	}
	public string Tank
	{
		get { return tank; }
		set { tank = value; }
	}
	public string PlayerName
	{
		get { return playerName; }
		set { playerName = value; }
	}
	public int Kills
	{
		get { return kills; }
		set { kills = value; }
	}
	public int TeamKills
	{
		get { return teamKills; }
		set { teamKills = value; }
	}
	public TankController CurrentActiveTank
	{
		get { return currentActiveTank; }
		set { currentActiveTank = value; }
	}
	/**
	 * the victory screen sorts the players by their kills, best first
	 */
	public int CompareTo(object _other)
	{
		// The other record's kills are compared with this one's, which reverses the order: with 3
		// here and 5 there, 5.CompareTo(3) is 1, so this record sorts after. An argument that is
		// not a PlayerStats throws InvalidCastException.
		return ((PlayerStats)_other).Kills.CompareTo(kills);
	}
}
