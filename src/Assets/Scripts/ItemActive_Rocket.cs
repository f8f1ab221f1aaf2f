using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rocket that flies straight. The server alone triggers the explosion and sends damage, and every
/// peer credits the kill on its own side.
/// </summary>
public class ItemActive_Rocket : CartoonTanksBaseClass{
	//
	//Member variables
	//
	
	//Player that owns the rocket
	private NetworkPlayer owner ;
	// faster acess to the tankcontrooler
	private TankController originTankController;
	
	private float rocketSpeed;
	private float rocketDamage;
	private Vector3 velocity;
	
	//
	//Properties
	//
	
	public NetworkPlayer Owner{
		set{
			owner = value;
		}
		get{
			return owner;
		}
	}
	
	public TankController OriginTankController{
		set{
			originTankController = value;
		}
		get{
			return originTankController;
		}
	}
	
	public float RocketDamage{
		set{
			rocketDamage = value;
		}
		get{
			return rocketDamage;
		}
	}
	
	public float RocketSpeed{
		set{
			rocketSpeed = value;
		}
		get{
			return rocketSpeed;
		}
	}
	
	// Use this for initialization
	void Start () {
		
		velocity = transform.forward*rocketSpeed;
		
		// Flattened to the ground plane so the rocket flies level.
		velocity.y = 0;
		
	}
	
	void OnCollisionEnter(Collision _collision){
		if(_collision.collider.tag.Equals("Tank")){
			// Only the server broadcasts the explosion. RPCMode.All runs it on the server too.
			if(Network.isServer)
				networkView.RPC("Explode", RPCMode.All);
			
			TankController tankScript = _collision.gameObject.GetComponent<TankController>();
			
			if(!tankScript.IsShielded){
				
				if(Network.isServer)
					networking.networkView.RPC("nDamageTank", RPCMode.All, tankScript.networkView.viewID, rocketDamage);
				
				
					//auch hier muss auf jeden Fall der Client den Score aktualisieren
				if(tankScript.HitPoints <= 0){
					
					//has to be called by the client because Score is only client side
					originTankController.KilledEnemy(tankScript.Owner);
					
					// The kill statistic counts only on the machine of the player who fired.
					if(originTankController.Owner == Network.player)
						{
							Statistics.killsWithRocket++;
							
							KongregateAPI.SubmitStatistic("killsWithRocket",1);
						}
				}
			}
		}
		//dieser Block dient zum ignorieren von bullet
		else if(!_collision.collider.tag.Equals("Bullet")){
			// Any other collider explodes the rocket, except bullets. Bullets neither detonate it
			// nor are they handled here.
			if(Network.isServer)
				networkView.RPC("Explode", RPCMode.All);
		}
	}
	
	void OnTriggerExit(Collider _collider){
		if(_collider.gameObject.CompareTag("Tank")){
			
			// The rocket starts as a trigger so it can leave the firing tank. After it exits a
			// tank it becomes solid.
			collider.isTrigger = false;
			
		}
	}
	
	void FixedUpdate(){
		// Moves against transform.forward at rocketSpeed units per second.
		transform.position -= velocity * Time.deltaTime;
	}
	
	//initializes the rocket
	public void InitializeRocket(float _rocketSpeed, float _rocketDamage, NetworkPlayer _player,  NetworkViewID _allocatedViewID){
		rocketSpeed = _rocketSpeed;
		
		rocketDamage = _rocketDamage;
		
		owner = _player;
		
		networkView.viewID = _allocatedViewID;
		
		//find originTank
		foreach(GameObject tank in GameObject.FindGameObjectsWithTag("Tank")){
			//check that tankTop doesn't have a parent
			if(tank.transform.parent == null){
				// Only root tank objects are checked. If several match, the last tank owned by
				// this player becomes the origin tank.
				TankController newTankController = tank.GetComponent<TankController>();
				
				if(newTankController.Owner == owner){
					originTankController = newTankController;
				}
			}
		}
		
		//buffer for uninstantiate
		//networkBuffer is global and instantiate on server -> only server needs to buffer
		if(Network.isServer)
			networkBuffer.AddToBuffer(owner, _allocatedViewID);
		
	}
	
	//called by explode by collision and tankTrigger
	[RPC]
	void Explode(){
		
		ParticleControllerRocket explosionController 
			= transform.Find("p_particle_Rocket").GetComponent<ParticleControllerRocket>();
		
		explosionController.Explode();
		
		Transform rocketMesh = transform.Find("Rocket");
		rocketMesh.renderer.enabled = false;
		
		
		//deactivate
		enabled = false;
		rigidbody.detectCollisions = false;
		
		Constants.bulletControllerScripts.Remove(this);
		
		//clean up
		
		if(Network.isServer)
			networkBuffer.RemoveFromBuffer(owner, networkView.viewID);
		else
			Debug.Log ("BulletController: neither server nor client buffered the shot");
		
		Destroy(gameObject, 5);
	}
}
