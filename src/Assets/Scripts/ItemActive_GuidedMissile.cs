/*
 * A guided missile that the owning player steers toward the mouse cursor while other peers receive
 * its position by RPC. InitializeGuidedMissile must run first. It sets the speed, damage, owner
 * and view ID, finds the owner's root tank, calls StunTank on that tank, and registers the missile
 * in networkBuffer on the server. FixedUpdate moves and steers the missile, and Update ends it on
 * timeout or when the origin tank dies. Any collision except with a Bullet makes the server
 * broadcast Explode. On each peer, Explode hides the missile, plays its particles, removes the
 * stun and destroys the object after 5 seconds.
 */
using UnityEngine;

public class ItemActive_GuidedMissile : CartoonTanksBaseClass{
	//
	//Member variables
	//
	
	//Player that owns the missile
	private NetworkPlayer owner ;
	// faster acess to the tankcontrooler
	private TankController originTankController;
	
	private float missileSpeed;
	private float missileDamage;
	private Vector3 velocity;
	
	private float timeSinceUpdate;
	private float timeSinceStart;
	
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
	
	public float MissileDamage{
		set{
			missileDamage = value;
		}
		get{
			return missileDamage;
		}
	}
	
	public float MissileSpeed{
		set{
			missileSpeed = value;
		}
		get{
			return missileSpeed;
		}
	}
	
	// Use this for initialization
	void Start () {
		
		velocity = transform.forward*missileSpeed;
		
		velocity.y = 0;
		
	}
	
	void OnCollisionEnter(Collision _collision){
		if(_collision.collider.tag.Equals("Tank")){
			Debug.Log ("OnCollisionEnter");
			
			if(Network.isServer)
				networkView.RPC("Explode", RPCMode.All);
			
			TankController tankScript = _collision.gameObject.GetComponent<TankController>();
			
			// Only the server sends damage, but the HitPoints check below runs on every peer, so
			// each peer calls KilledEnemy on its own side.
			if(!tankScript.IsShielded){
				
				if(Network.isServer)
					networking.networkView.RPC("nDamageTank", RPCMode.All, tankScript.networkView.viewID, missileDamage);
				
				if(tankScript.HitPoints <= 0){
					
					//has to be called by the client because Score is only client side
					originTankController.KilledEnemy(tankScript.Owner);
					
					// Only the peer that owns the origin tank counts the statistic, so one kill is
					// recorded once.
					if(originTankController.Owner == Network.player)
						{
							Statistics.killsWithGuidedMissile++;
							
							KongregateAPI.SubmitStatistic("killsWithGuidedMissile",1);
						}
				}
			}
		}
		else if(!_collision.collider.tag.Equals("Bullet")){
			// Bullets pass through without effect, and any other surface explodes the missile.
			if(Network.isServer)
				networkView.RPC("Explode", RPCMode.All);
		}
	}
	
	void OnTriggerExit(Collider _collider){
		if(_collider.gameObject.CompareTag("Tank")){
			
			// The collider stays a trigger until a tank leaves it and only then becomes solid, so
			// later tank contacts go through OnCollisionEnter.
			collider.isTrigger = false;
			
		}
	}
	// Update is called once per frame
	void Update () {
		timeSinceStart += Time.deltaTime;
		// Every peer counts the lifetime, but only the server broadcasts Explode.
		if(timeSinceStart > Constants.guidedMissileDuration || !originTankController.isAlive)
			if(Network.isServer)
				networkView.RPC("Explode", RPCMode.All);
	}
	
	void FixedUpdate(){
		
		velocity = transform.forward*missileSpeed;
		

		// The missile moves against transform.forward, in the horizontal plane only; at speed 10
		// and a fixedDeltaTime of 0.02 it moves 0.2 units per step.
		transform.position -= new Vector3(velocity.x,0,velocity.z)*Time.fixedDeltaTime;

		//only the owner steers the missile
		if(Network.player == owner){
			timeSinceUpdate += Time.fixedDeltaTime;

			RaycastHit hit;
			hit = new RaycastHit();
			Ray ray=Camera.main.ScreenPointToRay(Input.mousePosition);
			
			GameObject mouseCollisionPlane=GameObject.Find("p_MouseCollisionPlane");
			// The ray is tested only against the named plane, up to 100 units; on a miss, hit
			// keeps its default point at the world origin.
			mouseCollisionPlane.collider.Raycast(ray,out hit,100);
			// This vector points from the cursor to the missile, so the look rotation faces away
			// from the cursor, and moving against forward carries the missile toward it.
			Vector3 pos = new Vector3(transform.position.x,0,transform.position.z)-new Vector3(hit.point.x,0,hit.point.z);

			
			Quaternion rot = Quaternion.identity;
			rot.SetLookRotation(pos);

			// Lerp limits the turn rate: with a factor of 5 and a step of 0.02, each step closes
			// 10% of the remaining angle.
			transform.rotation = Quaternion.Lerp(transform.rotation, rot, Time.fixedDeltaTime * Constants.guidedMissileRotationFactor);
			
			Debug.DrawLine(transform.position, hit.point);
			
			// Updates are sent at most once per interval, and the accumulator resets after each
			// send.
			if(timeSinceUpdate > Constants.moveUpdateInterval){
				networking.networkView.RPC("nMoveGuidedMissile", RPCMode.Others, networkView.viewID, timeSinceUpdate, transform.position, transform.rotation);
				
				if(Network.isServer && originTankController.HitPoints <= 0)
					networkView.RPC("Explode", RPCMode.Others);
				
				timeSinceUpdate = 0F;
			}
		}
	}
	
	//initializes the guided missile
	public void InitializeGuidedMissile(float _missileSpeed, float _missileDamage, NetworkPlayer _player, NetworkViewID _allocatedViewID){
		missileSpeed = _missileSpeed;
		
		missileDamage = _missileDamage;
		
		owner = _player;
		
		networkView.viewID = _allocatedViewID;
		
		//find originTank
		foreach(GameObject tank in GameObject.FindGameObjectsWithTag("Tank")){
			//check that tankTop doesn't have a parent
			if(tank.transform.parent == null){
				TankController newTankController = tank.GetComponent<TankController>();
				
				// If several root tanks match the owner, the last one found wins; tagged objects
				// that have a parent are skipped.
				if(newTankController.Owner == owner){
					originTankController = newTankController;
				}
			}
		}
		
		// Explode undoes this through RemoveStun.
		originTankController.StunTank(0F);
		
		//buffer for uninstantiate
		//networkBuffer is global and instantiate on server -> only server needs to buffer
		if(Network.isServer)
			networkBuffer.AddToBuffer(owner, _allocatedViewID);
		
	}
	
	//called by explode by collision and tankTrigger
	[RPC]
	void Explode(){
		
		ParticleControllerGuidedMissile explosionController 
			= transform.Find("p_particle_GuidedMissile").GetComponent<ParticleControllerGuidedMissile>();
		
		explosionController.Explode();
		
		Transform missileMesh = transform.Find("guided_missile");
		missileMesh.renderer.enabled = false;
		
		
		//deactivate
		enabled = false;
		// Disabling stops Update and FixedUpdate, and turning off collision detection stops
		// further contacts from calling Explode again.
		rigidbody.detectCollisions = false;
		
		//clean up
		
		if(Network.isServer)
			networkBuffer.RemoveFromBuffer(owner, networkView.viewID);
		else
			Debug.Log ("BulletController: neither server nor client buffered the shot");
		
		//mute remaining shot for clients
		audio.mute = true;
		
		originTankController.RemoveStun();

		Destroy(gameObject, 5);
	}
}
