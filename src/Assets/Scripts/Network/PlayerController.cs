/*
 * Keeps a per-player stats table keyed by NetworkPlayer and handles tank spawning for a networked
 * match. The server creates its own entry and spawns itself in Start. Clients ask for a spawn
 * through RequestSpawnPlayer, which relays to SpawnPlayer on the server; that picks a spawn point
 * and broadcasts nSpawnTank to every peer. Entries get a reserved tank color when created, are
 * overwritten by the Sync RPCs and are read or edited through the accessors, while Update rebuilds
 * the red and blue kill totals from them every frame. Most accessors expect the player's entry to
 * exist already.
 */
using UnityEngine;
using System.Collections;
using System;

public class PlayerController : CartoonTanksBaseClass
{
	public GameObject playerSpawnPoint_00;
	public GameObject playerSpawnPoint_01;
	public GameObject playerSpawnPoint_02;
	public GameObject playerSpawnPoint_03;
	public GameObject playerSpawnPoint_04;
	public GameObject playerSpawnPoint_05;
	
	
	/// <summary>
	/// Indexed by the Constants.spawnPoints values; Start fills it from the six Inspector fields
	/// and GetRandomSpawnPosition picks from it by index.
	/// </summary>
	public GameObject[] playerSpawnArray = new GameObject[6];
	/// <summary>
	/// Maps each NetworkPlayer to its PlayerStats object; every per-player accessor below casts the
	/// looked-up value to PlayerStats.
	/// </summary>
	public Hashtable playerStats = new Hashtable();
		
	private TankController tankControllerScript;
	
	/// <summary>
	/// Team totals that Update recomputes from playerStats; nothing in this class increments them
	/// directly.
	/// </summary>
	public int redTeamKills = 0;
	public int blueTeamKills = 0;
	
	/// <summary>
	/// Color codes handed out by GetFirstAvaliableColor; ReleaseColor gives one back when a
	/// player's stats are removed.
	/// </summary>
	ArrayList unAvaliableColors = new ArrayList();
	
	void Start()
	{
		Debug.Log("Creating Player");
	    
		// Copy the Inspector slots into the array at the positions named by the spawn-point
		// constants, so a spawn point can be picked by index.
		playerSpawnArray[(int)Constants.spawnPoints.standardSpawnPoints] = playerSpawnPoint_00;
		playerSpawnArray[(int)Constants.spawnPoints.freeSpawnPoint01] = playerSpawnPoint_01;
		playerSpawnArray[(int)Constants.spawnPoints.freeSpawnPoint02] = playerSpawnPoint_02;
		playerSpawnArray[(int)Constants.spawnPoints.freeSpawnPoint03] = playerSpawnPoint_03;
		playerSpawnArray[(int)Constants.spawnPoints.freeSpawnPoint04] = playerSpawnPoint_04;
		playerSpawnArray[(int)Constants.spawnPoints.freeSpawnPoint05] = playerSpawnPoint_05;
		
		// Only the server makes its own entry here, and the entry must exist before SpawnPlayer,
		// which reads the tank name and color from it.
		if(Network.isServer)
		{
			CreatePlayerStats(Network.player, (int)Constants.teams.none, options.tankName, options.playerName);
			SpawnPlayer(Network.player);
		}
		
		// Runs on every peer and looks up this peer's own entry, so on a client that entry must
		// already be in playerStats by this point.
		SetPlayerName(Network.player, options.playerName);
	}

	void Update()
	{
		// Sums kills from scratch each frame, so changes from the Sync RPCs, the kill counters or
		// removals all show up. Players on neither red nor blue add to no total. Example: red
		// entries with 3 and 2 kills and a blue entry with 4 give totals of 5 and 4.
		int _redTeamKills = 0;
		int _blueTeamKills = 0;
		
		IDictionaryEnumerator _enumerator = playerController.playerStats.GetEnumerator();
		
		while(_enumerator.MoveNext())
		{
			PlayerStats _playerStats = (PlayerStats)_enumerator.Value;

			if(_playerStats.Team == (int)Constants.teams.red)
			{
				_redTeamKills += _playerStats.Kills;
			}
			else if(_playerStats.Team == (int)Constants.teams.blue)
			{
				_blueTeamKills += _playerStats.Kills;
			}
		}
		
		if(redTeamKills != _redTeamKills)
		{
			redTeamKills = _redTeamKills;
		}
		
		if(blueTeamKills != _blueTeamKills)
		{
			blueTeamKills = _blueTeamKills;
		}
	}
	/**
	 * This method is called when we are disconnected from server server
	 */
	void OnDisconnectedFromServer(NetworkDisconnection info) 
	{
		// Loading the menu scene discards this scene's objects, but Options survives scene loads,
		// so it is reset first.
		Debug.Log("Resetting the scene the easy way.");
		options.ResetOptions();
		Application.LoadLevel("menu");
	}
	/**
	 * RPC to sync player stats with active tank
	 */
	[RPC]
	void SyncPlayerStatsWithActiveTank(NetworkPlayer _player, int _tankColor, int _team, string _tankname, string _playerName, 
		int _kills, int _teamKills, NetworkViewID _currentActiveTankViewID)
	{
		// Replaces the whole entry with a new one built from the sent values, so nothing held
		// locally for that player is kept; an unknown player is added.
		if(playerStats.Contains(_player))
		{
			playerStats[_player] = new PlayerStats(_player, _tankColor, _team, _tankname, _playerName, _kills, _teamKills, _currentActiveTankViewID);
		}
		else
		{
			playerStats.Add(_player, new PlayerStats(_player, _tankColor, _team, _tankname, _playerName, _kills, _teamKills, _currentActiveTankViewID));
		}
	}
	/// <summary>
	/// Same add-or-replace as SyncPlayerStatsWithActiveTank, for a player with no tank view ID to
	/// send.
	/// </summary>
	[RPC]
	void SyncPlayerStatsWithoutActiveTank(NetworkPlayer _player, int _tankColor, int _team, string _tankname, string _playerName, 
		int _kills, int _teamKills)
	{
		if(playerStats.Contains(_player))
		{
			playerStats[_player] = new PlayerStats(_player, _tankColor, _team, _tankname, _playerName, _kills, _teamKills);
		}
		else
		{
			playerStats.Add(_player, new PlayerStats(_player, _tankColor, _team, _tankname, _playerName, _kills, _teamKills));
		}
	}
	/// <summary>
	/// The color is reserved while the arguments are evaluated, before Hashtable.Add runs; Add
	/// throws if the player already has an entry.
	/// </summary>
	public void CreatePlayerStats(NetworkPlayer _player, int _team, string _tankName, string _playerName)
	{
		playerStats.Add(_player, new PlayerStats(_player, GetFirstAvaliableColor(), _team, _tankName, _playerName));
	}
	/**
	 * Method called when a player left the session
	 */
	public void RemovePlayerStats(NetworkPlayer _player)
	{
		// The player must have an entry. The color is released before the entry is removed, so a
		// later joiner can get it.
		PlayerStats _playerStats = (PlayerStats)playerStats[_player];
		
		ReleaseColor(_playerStats.TankColor);
		playerStats.Remove(_player);
	}
	/**
	 * RPC called to reset player stats hashtable
	 */
	[RPC]
	public void ResetPlayerStats()
	{
		// Clears all entries by swapping in a new table; colors in unAvaliableColors stay
		// reserved.
		playerStats = new Hashtable();
	}
	int GetFirstAvaliableColor()
	{
		// Checks red, then blue, then yellow, and stops at the first one not in use; 3 is the
		// fallback when all three are taken. Example: red and blue taken with yellow free gives 2.
		// Blue and yellow are checked only once red is taken, so a free red always yields 0. The
		// result is reserved before returning, and 3 is added again even if it is already in the
		// list.
		int _firstAvaliableColor= 0;
		
		if(unAvaliableColors.Contains((int)Constants.tankColors.red))
		{
			_firstAvaliableColor = 1;
			
			if(unAvaliableColors.Contains((int)Constants.tankColors.blue))
			{
				_firstAvaliableColor = 2;
				
				if(unAvaliableColors.Contains((int)Constants.tankColors.yellow))
				{
					_firstAvaliableColor = 3;
				}
			}
		}
		
		unAvaliableColors.Add(_firstAvaliableColor);
		
		return _firstAvaliableColor;
	}
	void ReleaseColor(int _color)
	{
		// ArrayList.Remove drops only the first matching entry and does nothing when the color is
		// absent.
		unAvaliableColors.Remove(_color);
	}
	/// <summary>
	/// Re-picks random slots until the slot is set, has a PlayerSpawnpoint component and is not
	/// blocked, then returns that slot's position.
	/// </summary>
	Vector3 GetRandomSpawnPosition()
	{
		// Generate a random number between 0 and 5
		int _spawnPointIndex = Mathf.RoundToInt(UnityEngine.Random.value*((int)Constants.spawnPoints.totalSpawnPoints-1));
		// Limits the loop to 21 re-picks so a fully blocked map cannot loop forever; after that
		// the last picked slot is used as it is.
		int _loopDetection = 0;
		
		// See if the spawnpoint is occupied
		var _spawnpointTransform = playerSpawnArray[_spawnPointIndex] != null ? playerSpawnArray[_spawnPointIndex].transform : null;
		var _playerSpawnerScript = _spawnpointTransform != null ? _spawnpointTransform.GetComponent<PlayerSpawnpoint>() : null;
			
		while(playerSpawnArray[_spawnPointIndex] == null || _playerSpawnerScript == null || _playerSpawnerScript.isBlocked)
		{
			// Random.value lies in [0,1], so rounding value*(total-1) gives 0 to total-1. The two
			// end indices each get half the chance of the inner ones.
			_spawnPointIndex = Mathf.RoundToInt(UnityEngine.Random.value*((int)Constants.spawnPoints.totalSpawnPoints-1));
			
			_spawnpointTransform = playerSpawnArray[_spawnPointIndex] != null ? playerSpawnArray[_spawnPointIndex].transform : null;
			_playerSpawnerScript = _spawnpointTransform != null ? _spawnpointTransform.GetComponent<PlayerSpawnpoint>() : null;
			
			_loopDetection++;
			
			if(_loopDetection > 20)
			{
				break;
			}
		}
		
		return playerSpawnArray[_spawnPointIndex].transform.position;
	}
	/**
	 * RPC to spawn player
	 */
	[RPC]
	public void RequestSpawnPlayer(NetworkPlayer _player)
	{
		// Clients call this to have the server run SpawnPlayer, because only the server allocates
		// the view ID and broadcasts the spawn.
		networkView.RPC("SpawnPlayer", RPCMode.Server, _player);
	}
	/**
	 * Method to spawm player
	 */
	[RPC]
	public void SpawnPlayer(NetworkPlayer _player)
	{
		// The server allocates one view ID so every peer creates the tank under the same network
		// identity. The tank name picks which stat constants are sent; for a name not listed here
		// no spawn RPC goes out.
		NetworkViewID _allocatedNetworkViewID = Network.AllocateViewID();
		string _tank = playerController.GetPlayerTank(_player);
		
		switch(_tank)
		{
		    case "p_Tank_01":
				// Sent to all peers, this one included, with a fresh random spawn position; the
				// cases differ only in their tank constants.
				networking.networkView.RPC("nSpawnTank", RPCMode.All, _player, _allocatedNetworkViewID, 
					GetRandomSpawnPosition(), playerController.GetPlayerTank(_player), 
					playerController.GetPlayerColor(_player), Constants.tank01_hitPoints, Constants.tank01_bulletBounces, Constants.tank01_bulletSpeed, Constants.tank01_maxActiveShots, "null");
			break;
			
			case "p_Tank_02":
				networking.networkView.RPC("nSpawnTank", RPCMode.All, _player, _allocatedNetworkViewID, 
					GetRandomSpawnPosition(), playerController.GetPlayerTank(_player), 
					playerController.GetPlayerColor(_player), Constants.tank02_hitPoints, Constants.tank02_bulletBounces, Constants.tank02_bulletSpeed, Constants.tank02_maxActiveShots, "null");
			break;
			
			case "p_Tank_03":
				networking.networkView.RPC("nSpawnTank", RPCMode.All, _player, _allocatedNetworkViewID, 
					GetRandomSpawnPosition(), playerController.GetPlayerTank(_player), 
					playerController.GetPlayerColor(_player), Constants.tank03_hitPoints, Constants.tank03_bulletBounces, Constants.tank03_bulletSpeed, Constants.tank03_maxActiveShots, "null");
			break;
		}		
	}
	public int GetPlayerColor(NetworkPlayer _player)
	{
		// These accessors cast the table lookup directly, so for a player with no entry the lookup
		// gives null and the property access throws.
		var _playerStats = (PlayerStats)playerStats[_player];		
		return _playerStats.TankColor;
	}
	public int GetPlayerTeam(NetworkPlayer _player)
	{
		var _playerStats = (PlayerStats)playerStats[_player];
		return _playerStats.Team;
	}
	public void SetPlayerTeam(NetworkPlayer _player, int _team)
	{
		var _playerStats = (PlayerStats)playerStats[_player];
		_playerStats.Team = _team;
	}
	public string GetPlayerTank(NetworkPlayer _player)
	{
		var _playerStats = (PlayerStats)playerStats[_player];
		return _playerStats.Tank;
	}
	public void SetPlayerTank(NetworkPlayer _player, string _tankName)
	{
		var _playerStats = (PlayerStats)playerStats[_player];
		_playerStats.Tank = _tankName;
	}
	public int GetPlayerKills(NetworkPlayer _player)
	{
		var _playerStats = (PlayerStats)playerStats[_player];
		return _playerStats.Kills;
	}
	public string GetPlayerName(NetworkPlayer _player)
	{
		var _playerStats = (PlayerStats)playerStats[_player];
		return _playerStats.PlayerName;
	}
	public void SetPlayerName(NetworkPlayer _player, string _playerName)
	{
		var _playerStats = (PlayerStats)playerStats[_player];
		_playerStats.PlayerName = _playerName;
	}
	public void IncPlayerKills(NetworkPlayer _player)
	{
		var _playerStats = (PlayerStats)playerStats[_player];
		_playerStats.Kills++;	
	}
	public void DecPlayerKills(NetworkPlayer _player)
	{
		var _playerStats = (PlayerStats)playerStats[_player];
		
		// Kills never drop below zero.
		if(_playerStats.Kills > 0)
		{
			_playerStats.Kills--;
		}
	}
	public int GetPlayerTeamKills(NetworkPlayer _player)
	{
		var _playerStats = (PlayerStats)playerStats[_player];
		return _playerStats.TeamKills;
	}
	public TankController GetPlayerActiveTank(NetworkPlayer _player)
	{
		// Unlike the other getters, a missing player gives null here instead of an exception.
		if(playerStats[_player] != null)
		{
			var _playerStats = (PlayerStats)playerStats[_player];
			return _playerStats.CurrentActiveTank;
		}
		else
		{
			return null;
		}
	}
	public void SetPlayerActiveTank(NetworkPlayer _player, TankController _currentActiveTank)
	{
		PlayerStats _playerStats;
		
		// A tank can register before its owner's stats arrive. In that case an entry is created
		// from this peer's own options, with team none and a newly reserved color.
		if(playerStats.ContainsKey(_player))
		{
			_playerStats = (PlayerStats)playerStats[_player];
		}
		else
		{
			CreatePlayerStats(_player, (int)Constants.teams.none, options.tankName, options.playerName);
			_playerStats = (PlayerStats)playerStats[_player];
		}
		
		_playerStats.CurrentActiveTank = _currentActiveTank;
	}
}
