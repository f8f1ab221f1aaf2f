using UnityEngine;

/// <summary>
/// Shield that follows its tank for maxActiveTime seconds and marks the tank shielded meanwhile.
/// While shielded, rockets and missiles deal no damage.
/// </summary>
public class ItemActive_Shield : CartoonTanksBaseClass{
	//
	//Member variables
	//
	
	//Player that owns the shield
	private NetworkPlayer owner ;
	// faster acess to the tankcontrooler
	private TankController originTankController;

	//countdown
	private float activeTimer;
	private float maxActiveTime = 3;
	
	//create shelds with seperate color because they don't work correctly on CloneMaterial
	public Material shieldRed;
	public Material shieldBlue;
	public Material shieldYellow;
	public Material shieldGreen;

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
	
	// Use this for initialization
	void Start () {
		// InitializeShield must have set originTankController before the first frame.
		originTankController.IsShielded = true;
	}
	
	// Update is called once per frame
	void Update () {
		
		activeTimer+=Time.deltaTime;
		
		// The shield follows the tank every frame instead of being parented to it.
		transform.position = originTankController.transform.position;
		
		//detroy shield after a short time
		if(activeTimer > maxActiveTime){
			DestroyShield();
		}
	}

	//initializes the shield
	public void InitializeShield(TankController _tankController, NetworkViewID _allocatedViewID){
		originTankController = _tankController;
		
		owner = _tankController.Owner;

		networkView.viewID = _allocatedViewID;
		
		// A team outside these four cases keeps the prefab's own material.
		switch(playerController.GetPlayerTeam(_tankController.Owner))
			{
			case (int)PlayerTeam.red:
				renderer.material = shieldRed;
				break;
			case (int)PlayerTeam.blue:
				renderer.material = shieldBlue;
				break;
			case (int)PlayerTeam.yellow:
				renderer.material = shieldYellow;
				break;
			case (int)PlayerTeam.green:
				renderer.material = shieldGreen;
				break;
			}
		
		//networkBuffer is global and instantiate on server -> only server needs to buffer
		if(Network.isServer)
			networkBuffer.AddToBuffer(owner, networkView.viewID);
	}
	
	void DestroyShield(){
		// The flag lives on the tank and must be cleared before this object goes away.
		originTankController.IsShielded = false;
		
		//networkBuffer is global and instantiate on server -> only server needs to buffer
		if(Network.isServer)
			networkBuffer.RemoveFromBuffer(owner, networkView.viewID);

		Destroy(gameObject);
	}
}
