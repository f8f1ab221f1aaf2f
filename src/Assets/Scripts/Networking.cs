/*
 * Handles the multiplayer side of the tank game through Unity's legacy networking: connection and
 * level-load callbacks, plus RPC handlers that rebuild tanks, bullets, pickups, item effects, wall
 * state, options and score state on every peer. A client that finishes loading a level rebinds its
 * script references and then asks the server for options, game stats, wall state, buffered items,
 * a spawn and player stats, in that order. After a short delay it broadcasts its own stats. Player
 * stats live in playerController.playerStats, and the server rebroadcasts them whenever they
 * change. Most handlers find their target with NetworkView.Find, so every peer must receive the
 * same allocated view IDs.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using System;

// everything realted to unity multiplayer goes here

public class Networking : CartoonTanksBaseClass {
	// Audio

	public AudioClip sSwitchwalls;
	public AudioClip sShield;


	// static members
	private static Dictionary<string, int> n;
	private static Dictionary<string, int> p;
	private static Dictionary<string, int> q;
	private static Dictionary<string, int> s;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {

	}
	
	/// <summary>
	/// Server-side callback: adds a stats entry for the newly connected player so later syncs and
	/// spawns have a record to update.
	/// </summary>
	void OnPlayerConnected(NetworkPlayer _player) {
		Debug.Log("Creating playerstats");
		playerController.CreatePlayerStats(_player, 0, options.tankName, options.playerName);

	}

	/// <summary>
	/// Client-side callback; only logs, because the real join work waits until the level has
	/// loaded.
	/// </summary>
	void OnConnectedToServer() {
		Debug.Log("Client: I have connected");

	}

	// We can do the following things after a level was loaded. 
	//	In this case it only applies to clients.
	//	Called at any time when a new level has been loaded
	void OnLevelWasLoaded(int _levelNr) {
		Debug.Log("LEVEL WAS LOADED");

		//	obtain GlobalScripts gameobject, which contains all our scripts, including Networking.
		//	Since the root object we're trying to obtain has been duplicated in the meantime,
		//	we'll need to init the references again since we're currently updating the wrong object.
		if (Network.isClient) {
			// Rebinding must come before the RPCs below, because every request after this point
			// goes through these fields.
			GlobalScripts = GameObject.Find("GlobalScripts");

			// initializing obtaining references to all other scripts 
			constants = GlobalScripts.GetComponent<Constants>(); 
			networking = GlobalScripts.GetComponent<Networking>(); 
			networkBuffer = GlobalScripts.GetComponent<NetworkBuffer>();
			options = GameObject.Find("Options(Clone)").gameObject.GetComponent<Options>(); // Find("Options(Clone)") appearently doesn't find it if we do something like an instantiate. In this case it works because options has been instantiated in the last scene
			playerController = GlobalScripts.GetComponent<PlayerController>();

	        // Both requests go to the server. The server answers with RPCMode.Others, so each
	        // answer reaches every client, not just this one.
	        networkView.RPC("RequestSyncOptions", RPCMode.Server);
	        networkView.RPC("BroadCastSyncGameStats", RPCMode.Server);

	        // The wall state, buffered items and spawn are requested before the player stats, so
	        // the stats sync can already see a tank if the spawn has arrived.
	        networking.RequestWallStateSync();
	        networkBuffer.RequestInstantiateBufferedItems(Network.player);
			playerController.RequestSpawnPlayer(Network.player);
			networking.RequestSyncPlayerStats();
			StartCoroutine(WaitAndSync(0.5f)); // couroutine needed to wait a few frames for tank spawn to propagate throughout clients

		}	
	}
	// waits waitTime until sync of playerstats
	IEnumerator WaitAndSync(float waitTime) {
		// Uses a fixed 0.5 second wait. If the spawn has not arrived by then, the else branch
		// sends the stats without a tank view ID.
		yield return new WaitForSeconds(waitTime);
		// check if we already have an active tank, if yes send its viewid too
		if (playerController.GetPlayerActiveTank(Network.player) != null) {
			NetworkViewID tankViewID = playerController.GetPlayerActiveTank(Network.player).networkView.viewID;
			// RPCMode.All includes this client, so the local copy is overwritten with the same
			// values it sends. The tank's view ID lets other peers link the stats entry to the
			// existing tank object.
			playerController.networkView.RPC("SyncPlayerStatsWithActiveTank", RPCMode.All, Network.player, playerController.GetPlayerColor(Network.player), 
			                                 playerController.GetPlayerTeam(Network.player),  playerController.GetPlayerTank(Network.player),
			                                 options.playerName, playerController.GetPlayerKills(Network.player), playerController.GetPlayerTeamKills(Network.player), tankViewID);
		} 
		else {
			Debug.Log(playerController.GetPlayerColor(Network.player));
			playerController.networkView.RPC("SyncPlayerStatsWithoutActiveTank", RPCMode.All, Network.player, playerController.GetPlayerColor(Network.player), 
			                                 playerController.GetPlayerTeam(Network.player),  playerController.GetPlayerTank(Network.player),
			                                 options.playerName, playerController.GetPlayerKills(Network.player), playerController.GetPlayerTeamKills(Network.player));

		}
	}

	// What to do if a player leaves. 
	// 	Called on server.
	void OnPlayerDisconnected(NetworkPlayer _player) {
		// The stats entry is removed and the buffered items are cleared before the resync, so the
		// rebroadcast no longer contains the departed player.
		playerController.RemovePlayerStats(_player);
		networkBuffer.CleanUpAfterPlayer(_player);
		SyncPlayerStats();
	}

// ### Sync PlayerStats functions

	public void RequestSyncPlayerStats() {
		// Clients cannot rebuild the stats themselves, so they ask the server to rebroadcast its
		// authoritative copy.
		networkView.RPC("SyncPlayerStats", RPCMode.Server);	// sync player stays
	}

	[RPC] // execute on server
	public void SyncPlayerStats() {
		// Clears the clients' stats first so that entries the server no longer holds, such as a
		// disconnected player, disappear. Others leaves the server's own table untouched.
		playerController.networkView.RPC("ResetPlayerStats", RPCMode.Others); // not buffered version
		// iterate through player stats and send their info to whole server again
		IDictionaryEnumerator e = playerController.playerStats.GetEnumerator();
		// Sends one RPC per stats entry. Entries with a live tank also carry its view ID, so
		// receivers can attach the existing tank object.
		while(e.MoveNext()) {
			PlayerStats  p = (PlayerStats) e.Value;
			if (p.CurrentActiveTank != null) {
				playerController.networkView.RPC("SyncPlayerStatsWithActiveTank", RPCMode.Others, p.Player, 
				                                 p.TankColor, p.Team, p.Tank, p.PlayerName, p.Kills, p.TeamKills,
				                                 p.CurrentActiveTank.networkView.viewID);
			}
			else {
				playerController.networkView.RPC("SyncPlayerStatsWithoutActiveTank", RPCMode.Others, p.Player, 
				                                 p.TankColor, p.Team, p.Tank, p.PlayerName, p.Kills, p.TeamKills);
		
			}
		}
	}


// ## SPAWN Functions
	[RPC]
	private void nSpawnTank (NetworkPlayer _player, NetworkViewID _allocatedViewID, Vector3 _position, string _tankType, int _tankColor,
	                         float _hitPointsLeft, float _bulletBounces, float _bulletSpeed, float _maxActiveShots, string _currentItem) {
		// Runs on every peer with the same arguments. The tank type string picks the prefab and
		// that model's movement speed and bullet damage. The remaining attributes come from the
		// caller, so a respawned tank can keep its upgrades.
		Transform instance;
		TankController tankController; 
		switch (_tankType) {
		case "p_Tank_01":
			instance = Instantiate(constants.tank01_prefab, _position, Quaternion.identity) as Transform;
			tankController = instance.GetComponent<TankController>();
			tankController.SetAttributes("p_Tank_01", Constants.tank01_movementSpeed, _hitPointsLeft, _bulletBounces, _bulletSpeed, Constants.tank01_bulletDamage, _maxActiveShots, _currentItem);
			break;
		case "p_Tank_02":
			instance = Instantiate(constants.tank02_prefab, _position, Quaternion.identity) as Transform;
			tankController = instance.GetComponent<TankController>();
			tankController.SetAttributes("p_Tank_02", Constants.tank02_movementSpeed, _hitPointsLeft, _bulletBounces, _bulletSpeed, Constants.tank02_bulletDamage, _maxActiveShots, _currentItem);
			break;
		case "p_Tank_03":
			instance = Instantiate(constants.tank03_prefab, _position, Quaternion.identity) as Transform;
			tankController = instance.GetComponent<TankController>();
			Debug.Log(tankController.name);
			tankController.SetAttributes("p_Tank_03", Constants.tank03_movementSpeed, _hitPointsLeft, _bulletBounces, _bulletSpeed, Constants.tank03_bulletDamage, _maxActiveShots, _currentItem);
			break;
		// An unknown type name is logged and falls back to the first tank model, so a tank is
		// still spawned.
		default:
			Debug.LogError("SpawnTank hat prefabname nicht erkannt");
			instance = Instantiate(constants.tank01_prefab, _position, Quaternion.identity) as Transform;
			tankController = instance.GetComponent<TankController>();
			tankController.SetAttributes("p_Tank_01", Constants.tank01_movementSpeed, _hitPointsLeft, _bulletBounces, _bulletSpeed, Constants.tank01_bulletDamage, _maxActiveShots, _currentItem);
			break;
		}
		// set viewId
		tankController = instance.GetComponent<TankController>();
		NetworkView tankNetworkView = instance.GetComponent<NetworkView>();
		// Assigning the view ID allocated by the sender lets later RPCs such as nMoveTank or
		// nDamageTank locate this tank on every peer.
		tankNetworkView.viewID = _allocatedViewID;
		// setOwner
		tankController.SetOwner(_player);
		tankController.HitPoints = _hitPointsLeft;

		// Setting Color
		Transform tankShellSkeletton = tankController.Turret.transform.Find("Tank_Turret1/Tank_Char/Skeleton_Char/transform1/joint5");
		/* The color of the tank has also to be set according to the players choice */ 
		tankController.TankColor = _tankColor;
		// Material slot 4 takes the properties of the slot indexed by _tankColor. For example, a
		// color of 2 copies slot 2 onto slot 4. The color value must therefore be a valid index
		// into this renderer's materials array.
		tankShellSkeletton.renderer.materials[4].CopyPropertiesFromMaterial(tankShellSkeletton.renderer.materials[_tankColor]);

		// play spawn effect on respawn
		tankController.ParticleControllerTank.EmitSpawn();

		// set the new players tank as his currentTank
		playerController.SetPlayerActiveTank(_player, tankController);


	}

	[RPC]
	public void nRespawnTank(NetworkPlayer _player) {
		// Runs on every peer it is sent to. Only the server follows up with a full stats
		// broadcast, so each stats entry points at the new tank.
		playerController.SpawnPlayer(_player);
		if (Network.isServer) {
			SyncPlayerStats(); // needed since spawning player couldn't set tank before spawn
		}

	}

	[RPC]
	private void nSetPlayer(NetworkPlayer _player, NetworkViewID _tankViewID) {
		// Binds an already spawned tank, found by its view ID, to its owning player.
		GameObject g = NetworkView.Find(_tankViewID).gameObject;
		TankController tankController = g.GetComponent<TankController>();
		tankController.Owner = _player;
		
		// add tank to tankControllers for laser pointers
		Constants.tankControllerScripts.Add(tankController);
		//if the tank is equal to the network player, enable it so the event ontrigger enter works
		if (Network.player == _player) {
			// Only the owning machine enables the controller, so trigger events are handled
			// locally for the player's own tank.
			tankController.enabled = true;
		}
	}

	[RPC]
	private void nMoveTank(NetworkViewID _viewID,float _timeSinceUpdate,float _hInput, float _vInput, Vector3 _position) {
		GameObject g = NetworkView.Find(_viewID).gameObject;
		TankController tankController = g.GetComponent<TankController>(); 
		// The tank root and its body are moved separately: the root follows the sender's position,
		// while the body turns toward the input direction.
		Transform body = tankController.Body;
		// because friction can't be applied to network transform smoothing, we need to stop the rigidbody explicitely
		tankController.rigidbody.velocity = Vector3.zero;
		// below line prevents 'pushing' of tank into the ground. plus set x and z to position of sender's
		g.transform.position = new Vector3(_position.x, 0.5f, _position.z);

		// also sync the bodies rotation
		Vector3 movDirection = new Vector3(-_hInput, 0, -_vInput);

		// With no input the body keeps its current rotation, which avoids a look rotation along a
		// zero vector.
		if (movDirection != Vector3.zero) {
			Quaternion rot = Quaternion.identity;
			rot.SetLookRotation(movDirection);
			// Quaternion.Lerp clamps its factor to 0..1. A longer gap since the last update
			// therefore turns the body further toward the target, and once the product reaches 1
			// it snaps fully.
			body.transform.rotation = Quaternion.Lerp (body.transform.rotation, rot, _timeSinceUpdate * Constants.tankBodyRotationSpeed);


		}
	}


	[RPC]
	private void nMoveGuidedMissile(NetworkViewID _viewID, float _timeSinceUpdate, Vector3 _position, Quaternion _rotation) {
		GameObject g = NetworkView.Find(_viewID).gameObject;
		// Position and rotation are copied as absolute values, with no smoothing.
		g.transform.position =_position;
		g.transform.rotation = _rotation;

	}

	[RPC]
	private void nDamageTank(NetworkViewID _viewID, float _damage) {
		GameObject g = NetworkView.Find(_viewID).gameObject;
		TankController tankController = g.GetComponent<TankController>();
		// Damage handling, including any death logic, lives in TankController.DamageTank; this
		// handler only routes the amount to the right tank.
		tankController.DamageTank(_damage);
	}

	[RPC]
	private void nPlayAnimation(NetworkViewID _viewID, string _animationName) {
		Transform tank = NetworkView.Find(_viewID).transform;
		// Crossfades over 0.1 seconds from whatever animation is currently playing.
		tank.animation.CrossFade (_animationName, 0.1f);
	}

	[RPC]
	private void nRotateTurret(NetworkViewID _viewID, Quaternion _rotation) {
		GameObject g = NetworkView.Find(_viewID).gameObject;
		TankController tankController = g.GetComponent<TankController>(); 
		Transform turret = tankController.Turret;
		// The sender's absolute turret rotation replaces the local one.
		turret.rotation = _rotation;
	}

	[RPC]
	private void nSpawnBullet(NetworkViewID _tankViewID, NetworkViewID _allocatedBulletViewID, Vector3 _position, Quaternion _bulletRotation, float _bulletSpeed, float _bouncesLeft, float _bulletDamage) {
		// The shooting tank is looked up only to pass its owner into the bullet, so hits can be
		// credited to that player.
		GameObject g = NetworkView.Find(_tankViewID).gameObject;
		TankController tankController = g.GetComponent<TankController>();

		Transform instance = Instantiate(constants.bullet_prefab, _position, _bulletRotation) as Transform;
		BulletController bulletController = instance.GetComponent<BulletController>();
		// The bullet keeps the view ID allocated by the shooter, so every peer refers to the same
		// bullet.
		bulletController.InitializeBullet(_bulletSpeed, _bouncesLeft, _bulletDamage, tankController.Owner, _allocatedBulletViewID, true);
	}

	[RPC]
	public void nSpawnItem(NetworkViewID _allocatedViewID, NetworkViewID _originItemSpawnerViewID, string _itemName, Vector3 _position) {
		// The originating spawner is handed to the pickup, so the pickup can refer back to the
		// spawner that produced it.
		ItemSpawner originItemSpawner = NetworkView.Find(_originItemSpawnerViewID).GetComponent<ItemSpawner>();
		GameObject instance;
		switch(_itemName) {
		case "p_pickup_AGuidedMissile":
			instance = Instantiate(constants.pickup_AGuidedMissile_prefab, _position, Quaternion.identity) as GameObject;
			break;
		case "p_pickup_AMine":
			instance = Instantiate(constants.pickup_AMine_prefab, _position, Quaternion.identity) as GameObject;
			break;
		case "p_pickup_ARepair":
			instance = Instantiate(constants.pickup_ARepair_prefab, _position, Quaternion.identity) as GameObject;
			break;
		case "p_pickup_ARocket":
			instance = Instantiate(constants.pickup_ARocket_prefab, _position, Quaternion.identity) as GameObject;
			break;
		case "p_pickup_AShield":
			instance = Instantiate(constants.pickup_AShield_prefab, _position, Quaternion.identity) as GameObject;
			break;
		case "p_pickup_ASpeed":
			instance =Instantiate(constants.pickup_ASpeed_prefab, _position, Quaternion.identity) as GameObject;
			break;
		case "p_pickup_ASwitchWalls":
			instance = Instantiate(constants.pickup_ASwitchWalls_prefab, _position, Quaternion.identity) as GameObject;
			break;
		case "p_pickup_PBulletBounce":
			instance = Instantiate(constants.pickup_BulletBounces_prefab, _position, Quaternion.identity) as GameObject;
			break;
		case "p_pickup_PBulletSpeed":
			instance = Instantiate(constants.pickup_BulletSpeed_prefab, _position, Quaternion.identity) as GameObject;
			break;
		case "p_pickup_PActiveShots":
			instance = Instantiate(constants.pickup_MaxActiveShots_prefab, _position, Quaternion.identity) as GameObject;
			break;
		// An unrecognised item name is logged and spawns the max-active-shots pickup, so a pickup
		// object still appears.
		default:
			Debug.Log("Networking-nSpawnItem: couldn't find item to spawn");
			instance = Instantiate(constants.pickup_MaxActiveShots_prefab, _position, Quaternion.identity) as GameObject;
			break;
		}
		ItemPickup itemPickup = instance.GetComponent<ItemPickup>();
		// Links the new pickup to the shared view ID and its spawner.
		itemPickup.InitializeItemPickup(_allocatedViewID, originItemSpawner);
	}


	[RPC]
	private void nFireShot(NetworkViewID _gameObjectViewID, NetworkViewID _allocatedBulledViewID, Quaternion _bulletRotation) {
		GameObject g = NetworkView.Find(_gameObjectViewID).gameObject;
		// Only Tank and DummyTarget tags are handled; a view ID resolving to any other object
		// fires nothing.
		if (g.CompareTag("Tank")) {
			TankController tankController = g.GetComponent<TankController>();
			Transform fireTransform = tankController.Turret.Find("L_Shoot");
			// Called directly rather than as an RPC, since this handler already runs on every
			// receiving peer. Speed, bounces and damage come from the tank's current values at the
			// moment of firing.
			nSpawnBullet(_gameObjectViewID, _allocatedBulledViewID, fireTransform.transform.position, _bulletRotation, tankController.BulletSpeed, tankController.BulletBounces, tankController.BulletDamage);
			tankController.ParticleControllerTank.FireShot();
		}
		else if (g.CompareTag("DummyTarget")) {
			TurretController tController = g.GetComponent<TurretController>();
			Transform fireTransform = tController.Turret.Find("L_Shoot");
			// Dummy targets have no upgrade stats, so their bullets use a fixed speed of 12.5 and
			// damage of 1.0, with only the bounce count read from the turret.
			nSpawnBullet(_gameObjectViewID, _allocatedBulledViewID, fireTransform.transform.position, _bulletRotation, 12.5f, tController.bulletBounces, 1.0f);

		}


	}

	[RPC]
	private void nUseitemWithViewID(NetworkPlayer _player, NetworkViewID _allocatedViewID, NetworkViewID _tankViewID, string _itemName) {
		// Handles items that create networked objects, so each spawned object takes the view ID
		// allocated by the sender.
		GameObject g = NetworkView.Find(_tankViewID).gameObject;
		TankController tankController = g.GetComponent<TankController>();
		switch(_itemName) {
		case "p_item_ShieldStart(Clone)":
			GameObject instanceShield = (GameObject) Instantiate(constants.itemShieldStart_prefab,g.transform.position, g.transform.rotation);
			ItemActive_Shield shield = instanceShield.GetComponent<ItemActive_Shield>();
			shield.InitializeShield(tankController, _allocatedViewID);
			break;
		case "p_pickup_AShield":
			GameObject aShieldInstance = (GameObject) Instantiate(constants.itemShield_prefab,g.transform.position, g.transform.rotation);
			ItemActive_Shield aShield = aShieldInstance.GetComponent<ItemActive_Shield>();
			aShield.InitializeShield(tankController, _allocatedViewID);

			// play sound
			if (tankController.Owner == Network.player) { // we can't play sound on the server!
				// Only the machine that owns the tank plays the shield sound.
				audio.PlayOneShot(sShield);
			}	

			break;
		case "p_pickup_ARocket":
			// Rockets and guided missiles start at the shoot locator, face the turret's direction,
			// and scale their speed from the tank's current bullet speed.
			GameObject rocketInstance = (GameObject) Instantiate(constants.itemRocket_prefab, tankController.ShootLocator.transform.position, tankController.Turret.transform.rotation);
			ItemActive_Rocket rocket = rocketInstance.GetComponent<ItemActive_Rocket>();
			rocket.InitializeRocket(tankController.BulletSpeed * Constants.rocketSpeedMultiplicator, Constants.rocketDamage, tankController.Owner, _allocatedViewID);
			break;
		case "p_pickup_AMine":
			GameObject mineInstance = (GameObject) Instantiate(constants.itemMine_prefab, g.transform.position, Quaternion.identity);
			ItemActive_Mine mine = mineInstance.GetComponent<ItemActive_Mine>();
			mine.InitializeMine(tankController, _allocatedViewID);
			break;
		case "p_pickup_AGuidedMissile":
			GameObject gMissileInstance =  (GameObject) Instantiate(constants.itemGuidedMissile_prefab, tankController.ShootLocator.transform.position, tankController.Turret.transform.rotation);
			ItemActive_GuidedMissile gMissile = gMissileInstance.GetComponent<ItemActive_GuidedMissile>();
			gMissile.InitializeGuidedMissile(tankController.BulletSpeed * Constants.guidedMissileSpeedMultiplicator, Constants.guidedMissileDamage, tankController.Owner, _allocatedViewID);
			break;
		default:
			Debug.Log("sent empty useItem");
			break;

		}
		// The stored item is cleared for every name, including unknown ones that reach the default
		// branch. It is set to the string "null", not to a null reference.
		tankController.CurrentStoredItem = "null";
	}
	
	[RPC]
	private void nUseitemWithoutViewID(NetworkPlayer _player, NetworkViewID _tankViewID, string _itemName) {
		// Handles items whose effect needs no new networked object.
		GameObject g = NetworkView.Find(_tankViewID).gameObject;
		TankController tankController = g.GetComponent<TankController>();
		switch(_itemName) {
		case "p_pickup_ASwitchWalls":
			if (Network.isServer) {
				// Only the server sends the switch, and it sends it buffered, so players who join
				// later replay every wall switch in order.
				networking.networkView.RPC("nSwitchWalls", RPCMode.AllBuffered);
			}
			break;
		case "p_pickup_ARepair":
			tankController.RepairTank();
			break;
		case "p_pickup_ASpeed":
			tankController.ActivateBoost();
			break;
		}
		// As in the view-ID variant, the slot is cleared with the string "null".
		tankController.CurrentStoredItem = "null";
	}

	[RPC]
	private void nSwitchWalls(){
		// Toggles the walls on every peer that receives the RPC, including buffered replays; the
		// sound only plays when sound effects are enabled in the options.
		LevelController.SwitchWalls();
		if (sSwitchwalls != null && options.isSoundFXOn) {
			audio.PlayOneShot(sSwitchwalls);
		}
		

	}

	private void RequestWallStateSync() {
		// Runs on a joining client; the server answers by pushing its wall state to everyone.
		networkView.RPC("WallStateSync", RPCMode.Server);
	}

	[RPC]
	public void WallStateSync(){
		// The enum name is sent as a string, so SetWallstate must compare against the exact names
		// "up" and "down".
		networkView.RPC("SetWallstate", RPCMode.All, LevelController.wallState.ToString());
		Debug.Log(LevelController.wallState.ToString());
	}

	[RPC]
	public void SetWallstate(string _wallState) {

		// Any string other than "up" or "down" leaves the current wall state unchanged.
		if (_wallState.Equals("up")) {
			LevelController.wallState = LevelController.WallState.up;
		}
		if (_wallState.Equals("down")) {
			LevelController.wallState = LevelController.WallState.down;
		}
	}


//	##### Options #######
	// sends the servers (or clients) options to the server/client we just connected to.
	[RPC] 
	public void RequestSyncOptions() {
		// The last argument is always false, so receivers never mark themselves as server through
		// this sync.
		networkView.RPC("SyncOptions", RPCMode.Others, options.currentLevelName, options.gameType, options.gameName, options.isTeamsOn, false);
	}

	//	#### RPC client ###
	// triggered by server to set client options to the ones of the server
	[RPC]
	public void SyncOptions(string _currentLevel, string _gameType, string _gameName, bool _teams, bool _isServer) {
		// Overwrites the receiver's options with the sender's level, game type, team setting and
		// game name.
		options.currentLevelName = _currentLevel;
		options.gameType = _gameType;
		options.isTeamsOn = _teams;
		options.isServer = _isServer;
		options.gameName = _gameName;
	}


	// used to sync GameStats Class of clients and server, only when joining though
	[RPC]
	public void BroadCastSyncGameStats() {
		// The existing comment mentions joining, but ResetGame also calls this directly, so the
		// zeroed team kills reach the other peers.
		networkView.RPC("SyncGameStats", RPCMode.Others, GameStats.redTeamKills, GameStats.blueTeamKills, GameStats.playersInRedTeam, GameStats.playersInBlueTeam, GameStats.isTeamsOn);
	}

	// syncs the gamestats to the others
	[RPC]
	public void SyncGameStats(int _redTeamKills, int _blueTeamKills, int _playersInRedTeam, int _playersInBlueTeam, bool _isTeamsOn) {
		// Every field is overwritten with the sender's values, with no merge.
		GameStats.isTeamsOn = _isTeamsOn;
		GameStats.redTeamKills = _redTeamKills;
		GameStats.blueTeamKills = _blueTeamKills;
		GameStats.playersInRedTeam = _playersInRedTeam;
		GameStats.playersInBlueTeam = _playersInBlueTeam;
		Debug.Log("!!!GAMESTATS SYNCED: redteam: " + GameStats.redTeamKills + " blue team: " + GameStats.blueTeamKills);
	}

	// hide victory screen, reset kills for all playerstats
	[RPC]
	public void ResetGame() {
		// Explodes every active tank on all peers and zeroes each player's kills and team kills.
		IDictionaryEnumerator e = playerController.playerStats.GetEnumerator();
		while (e.MoveNext()) {
			PlayerStats ps = (PlayerStats) e.Value;
			ps.TeamKills = 0;
			ps.Kills = 0;
			if (ps.CurrentActiveTank != null) {
				ps.CurrentActiveTank.networkView.RPC ("Explode", RPCMode.All);
			}

		}
		// The counters are zeroed before the two syncs below, so the broadcasts carry the reset
		// values.
		GameStats.redTeamKills = 0;
		GameStats.blueTeamKills = 0;
		networking.SyncPlayerStats();
		networking.BroadCastSyncGameStats();

		Debug.Log ("Game resetted");
		// Sent last, so the victory screen only closes after the reset state has gone out.
		networkView.RPC("HideVictoryScreen", RPCMode.All);

	}

	[RPC]
	private void HideVictoryScreen() {
		// Only changes a flag; the interface is expected to read it when deciding whether to draw
		// the victory screen.
		UserInterface.isVictoryScreenOpen = false;
	}

	[RPC]
	private void nPrintMessage(NetworkPlayer _originPlayer, string _message) {
		// Only logs the sender and the text on each peer that receives it.
		Debug.Log ("Player("+_originPlayer+") sends: " + _message);
	}

}
