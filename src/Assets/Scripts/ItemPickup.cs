using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rotating pickup. Power-ups apply at once, while active items go into the tank's single storage
/// slot. The pickup is then network-destroyed 10 seconds later.
/// </summary>
public class ItemPickup : CartoonTanksBaseClass{
	//
	//Member variables
	//

	//reference to the spawner
	private ItemSpawner originItemSpawnerScript;
	
	//audio
	public AudioClip sPickupSound;
	
	//dict for itemname <-> script
	static Dictionary<string, int> itemScripts;
	
	//TriggerCanWork
	private bool canTrigger = true;

	//
	//Properties
	//
	
	public ItemSpawner OriginItemSpawnerScript{
		set{
			originItemSpawnerScript = value;
		}
		get{
			return originItemSpawnerScript;
		}
	}
	
	protected void OnTriggerEnter(Collider _collider){
		if(_collider.tag.Equals("Tank") && canTrigger){
			// The tank tag sits on a child collider, and the TankController is on its parent.
			ItemPickedUp(_collider.gameObject.transform.parent.gameObject);
		}
	}
	
	protected void OnTriggerStay(Collider _collider){
		// Lets a tank already standing on an active item take it as soon as its storage slot
		// empties.
		if(_collider.tag.Equals("Tank") && canTrigger){
			ItemPickedUp(_collider.gameObject.transform.parent.gameObject);
		}
	}
		
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		transform.RotateAroundLocal( new Vector3(0.4F,1,0.4F), 1F * Time.deltaTime);
	}
	
		// initializes the pickup item
	public void InitializeItemPickup(NetworkViewID _viewID, ItemSpawner _itemSpawner){
		originItemSpawnerScript = _itemSpawner;
		
		networkView.viewID = _viewID;
		
		//networkBuffer is global and instantiate on server -> only server needs to buffer
		if(Network.isServer)
			networkBuffer.AddToBuffer(Network.player, networkView.viewID);
	}
	
	protected void ItemPickedUp(GameObject _tank){
		
		TankController tankScript = _tank.GetComponent<TankController>();
		
		//name == tag
		string name;
		
		// Instantiated prefabs carry a "(Clone)" suffix. Stripping it gives the prefab name used
		// as the key, e.g. "p_pickup_PBulletSpeed(Clone)" becomes "p_pickup_PBulletSpeed".
		if(gameObject.name.EndsWith("(Clone)")){
			name = gameObject.name.Replace("(Clone)", string.Empty);
		}
		else
			name = gameObject.name;
			
		switch(name){
		case "p_pickup_PBulletBounce":
			tankScript.IncreaseBulletBounces();
			//audio
			if(sPickupSound != null && tankScript.Owner == Network.player && options.isSoundFXOn)
				audio.PlayOneShot(sPickupSound);
		
			StartDestroy();
			break;
		case "p_pickup_PBulletSpeed":
			tankScript.IncreaseBulletSpeed();
			//audio
			if(sPickupSound != null && tankScript.Owner == Network.player && options.isSoundFXOn)
				audio.PlayOneShot(sPickupSound);
		
			StartDestroy();
			break;
		case "p_pickup_PActiveShots":
			tankScript.IncreaseMaxActiveShots();
			//audio
			if(sPickupSound != null && tankScript.Owner == Network.player && options.isSoundFXOn)
				audio.PlayOneShot(sPickupSound);
		
			StartDestroy();
			break;
		//all other items
		default:
			
			// Active items are taken only when the slot holds the string "null". Otherwise the
			// pickup stays in place.
			if(tankScript.CurrentStoredItem.Equals("null")){
				tankScript.CurrentStoredItem = name;
				
				//audio
				if(sPickupSound != null && tankScript.Owner == Network.player && options.isSoundFXOn)
					audio.PlayOneShot(sPickupSound);
				
				StartDestroy();
			}
			break;
		}
	}
	
	void StartDestroy(){

		//remove rotationfrom the parent
		transform.rotation = Quaternion.identity;
			
		//effect emit particle
		Transform particle = transform.Find("pickup_item");
		particle.particleEmitter.Emit();
		
		//disable the colliding
		canTrigger = false;
		// Trigger messages still reach disabled scripts, so canTrigger is what blocks further
		// pickups.
		enabled = false;
		
		//disabler the picture
		renderer.enabled = false;
		
		//let the spawner spawn a new item
		//check for null because of clones
		if(originItemSpawnerScript != null)
			originItemSpawnerScript.HasItemActive = false;
		else
			Debug.Log ("ItemPickup-Destroy: originItemSpawner was null");

		if(Network.isServer){
			networkBuffer.RemoveFromBuffer(Network.player, networkView.viewID);
		}
		
		// The delay lets the particle burst and sound finish. Invoke calls the Destroy method by
		// name.
		Invoke("Destroy", 10);
		
	}
	
	void Destroy(){
		//safe networkDestroy
		Network.Destroy(gameObject);
	}       
}
