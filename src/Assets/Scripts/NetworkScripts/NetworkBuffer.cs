/*
 * Keeps, for each network player, the networked objects tied to that player. A newly joined player
 * can then be sent spawn RPCs that rebuild every existing tank, bullet and item on their machine.
 * RequestInstantiateBufferedItems forwards a player's request to the server, which walks all
 * buffers in InstantiateBufferedItems. CleanUpAfterPlayer destroys a player's objects across the
 * network and drops their entry.
 */
using UnityEngine;
using System.Collections;
using System;

public class NetworkBuffer : CartoonTanksBaseClass {
	/// <summary>
	/// Maps each NetworkPlayer to an inner Hashtable of NetworkViewID to the GameObject that owns
	/// that view.
	/// </summary>
	Hashtable playerBuffer = new Hashtable(); //<NetworkPlayer(), Hashtable()>
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// The inner table is created on a player's first entry. Hashtable.Add throws ArgumentException
	/// when the same view ID is added twice for one player.
	/// </summary>
	public void AddToBuffer(NetworkPlayer _player, NetworkViewID _viewID){
		GameObject _go = NetworkView.Find(_viewID).gameObject;

		if (playerBuffer[_player] == null){
			playerBuffer.Add(_player, new Hashtable());
		}
		
		Hashtable viewIDs = (Hashtable)playerBuffer[_player];
		viewIDs.Add(_viewID, _go);
	}
	
	/// <summary>
	/// Removing a view ID that is not in the table does nothing; only an unknown player is logged.
	/// </summary>
	public void RemoveFromBuffer(NetworkPlayer _player, NetworkViewID _viewID){
		if (playerBuffer[_player] == null){
			Debug.LogError("Networkbuffer: Playerbuffer is empty");
			return;
		}
		Hashtable viewIDs = (Hashtable)playerBuffer[_player];
		viewIDs.Remove(_viewID);
	}
	
	[RPC]
	public void RequestInstantiateBufferedItems(NetworkPlayer _player){
		// Finds the buffer on the GlobalScripts object and sends the request to the server, where
		// the buffered objects live.
		GlobalScripts= GameObject.Find("GlobalScripts");
		networkBuffer = GlobalScripts.GetComponent<NetworkBuffer>();
		networkBuffer.networkView.RPC("InstantiateBufferedItems", RPCMode.Server,_player);
	}
	
	[RPC]
	public void  InstantiateBufferedItems(NetworkPlayer _player){
		// Replays every player's buffer to the one target player, so the RPCs reach only that
		// player.
		IDictionaryEnumerator outer = playerBuffer.GetEnumerator();

		while (outer.MoveNext()) {
			IDictionaryEnumerator inner = ((Hashtable)outer.Value).GetEnumerator();
			while(inner.MoveNext()){
				GameObject _current = (GameObject)inner.Value;
				Debug.Log("spawning: "+_current.name);
				
				//TANK ------------------------
				if (_current.tag=="Tank"){
					TankController tankControllerScript = _current.GetComponent<TankController>();
				
                  // The argument order must match the parameter list of nSpawnTank, since RPC
                  // arguments are matched by position.
                  networking.networkView.RPC("nSpawnTank", _player,  tankControllerScript.Owner, // _viewOwner
				                 _current.networkView.viewID, // _sourceviewID
				                 _current.transform.position, //_spawnPosition
				                 tankControllerScript.TankType, // _tankType
				                 tankControllerScript.TankColor, //tankColor
				                 tankControllerScript.HitPoints, // _hitPoints
				                 tankControllerScript.BulletBounces, // _bounces
				                 tankControllerScript.BulletSpeed, // _bulletSpeed
				                 tankControllerScript.MaxActiveShots, // _maxActiveShots
				                 tankControllerScript.CurrentStoredItem);
				}
				//--------------
				else if (_current.tag=="Bullet"){
					BulletController bulletControllerScript = _current.GetComponent<BulletController>();
                    networking.networkView.RPC("nSpawnBullet", _player,
				               bulletControllerScript.OriginTankController.networkView.viewID, //_originTankviewID, 
				               bulletControllerScript.networkView.viewID, //_bulletviewID, 
				               bulletControllerScript.transform.position, //_spawnPosition, 
				               bulletControllerScript.transform.rotation, //_spawnRotation, 
				               bulletControllerScript.BulletSpeed, //_BulletSpeed, 
				               bulletControllerScript.BulletBounces, //_BulletBounces, 
				                 bulletControllerScript.BulletDamage);//_BulletDamage
				}
				else if (_current.CompareTag("Item")){
                   Debug.Log("spawningItem");
				   ItemPickup itemPickupScript = _current.GetComponent<ItemPickup>();
					String spawnname;
					// Spawned objects carry Unity's '(Clone)' suffix, so 'Mine(Clone)' is sent as
					// 'Mine'.
					if (_current.name.EndsWith("(Clone)")) {
						spawnname = _current.name.Replace("(Clone)", string.Empty);
				    } else {
						spawnname = _current.name;
					}
                    networking.networkView.RPC("nSpawnItem",
                                 _player,
				                 _current.networkView.viewID, //_viewID,
				                 itemPickupScript.OriginItemSpawnerScript.networkView.viewID, // originItemSpawnerViewID,
				                 spawnname, //itemname,
				                 itemPickupScript.transform.position); //position
				}
				else{
						// Objects with none of the three tags are skipped, so no spawn RPC is sent
						// for them.
						Debug.LogWarning("buffered item not instantiated");
				}
			}
		}
	}
	
	/// <summary>
	/// A player with no buffer is ignored.
	/// </summary>
	public void CleanUpAfterPlayer(NetworkPlayer _player){
		if (playerBuffer[_player] == null){
			return;
		}
		Hashtable viewIDs = (Hashtable)playerBuffer[_player];
		IDictionaryEnumerator inner = viewIDs.GetEnumerator();
		while(inner.MoveNext()){
			GameObject _current = (GameObject)inner.Value;
			Debug.Log("cleaning: "+_current.name);
			// Buffered RPCs for the view are removed first, so players who join later are not sent
			// that object again.
			Network.RemoveRPCs(_current.networkView.viewID);
			Network.Destroy(_current);
		}
		// Dropping the entry after the loop avoids changing the table while it is being
		// enumerated.
		playerBuffer.Remove(_player);
	}
}
