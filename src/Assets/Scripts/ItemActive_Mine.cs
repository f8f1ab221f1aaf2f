using UnityEngine;

/// <summary>
/// Mine that arms 3 seconds after it appears and damages a tank entering its trigger.
/// </summary>
public class ItemActive_Mine : CartoonTanksBaseClass{
	//
	//Member variables
	//
	
	//Player that own the mine
	private NetworkPlayer owner ;
	// faster acess to the tankcontrooler
	private TankController originTankController;
	
	//controls the uvAnimatin of the particlecontroller
	private ParticleControllerMine particleControllerMine;
	
	//countdown
	private float activeTimer;
	private bool isActive;
	
	//audio
	public AudioClip sMineActivated;
	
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
	
	void OnTriggerEnter(Collider _collider){
		// Tanks are ignored during the arming delay. The tank's trigger collider is on a child
		// object, so the TankController is read from its parent.
		if(isActive && _collider.transform.CompareTag("Tank")){
			
			//get originTankController
			originTankController = playerController.GetPlayerActiveTank(owner);
			
			//get TankController
			TankController tankScript = _collider.transform.parent.GetComponent<TankController>();
			
			//server applies damage
			if(Network.isServer){
				
				//apply Damage
				networking.networkView.RPC("nDamageTank", RPCMode.All, tankScript.networkView.viewID, Constants.mineDamage);
				
				//show and destroy mine
				networkView.RPC("DestroyMine", RPCMode.All);
			}
			
			//only client can call KilledEnemy() because it's scripted as player side only
			if(tankScript.HitPoints <= 0){
				
				//has to be called by the client because Score is only client side
				originTankController.KilledEnemy(tankScript.Owner);
				
				// The kill statistic counts only on the machine of the player who laid the mine.
				if(originTankController.Owner == Network.player)
					{
						Statistics.killsWithMine++;
						
						KongregateAPI.SubmitStatistic("killsWithMine",1);
					}
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		particleControllerMine = transform.Find("particleMine").GetComponent<ParticleControllerMine>();
	}
	
	// Update is called once per frame
	void Update () {
		// Once armed, the timer stops counting.
		if(activeTimer > 3F && !isActive){
			isActive = true;
		}
		else
			activeTimer+=Time.deltaTime;
	}
	
	//initializes the MineItem
	public void InitializeMine(TankController _tankController, NetworkViewID _allocatedViewID){
		owner = _tankController.Owner;
		
		networkView.viewID = _allocatedViewID;

		//set spwanplace
		transform.position = new Vector3(transform.position.x, 0, transform.position.z);
		
		//networkBuffer is global and instantiate on server -> only server needs to buffer
		if(Network.isServer)
			networkBuffer.AddToBuffer(owner, networkView.viewID);
	}
	
	//called by explode by collision and tankTrigger
	[RPC]
	void DestroyMine(){

		//disable meshMine
		transform.Find("mine").renderer.enabled = false;
		transform.Find("schadow_plane").renderer.enabled = false;
		
		//particle
		particleControllerMine.Explode();
		
		//sound
		audio.PlayOneShot(sMineActivated);

		//deactivate colliding
		enabled = false;
		
		// Trigger messages still reach a disabled script. Clearing isActive is what stops a second
		// detonation before destruction.
		isActive = false;
		
		//update buffer
		networkBuffer.RemoveFromBuffer(owner, networkView.viewID);
			
		//destroy
		Destroy(gameObject, 5);
	}
}
