using UnityEngine;

//this class generates random itemspawn on random position of the cube-walls around the level

public class ItemSpawner : CartoonTanksBaseClass{
	//
	//Member variables
	//
	
	//spawnTimer
	private float spawnTimer;
	private float realSpawnRate;
	
	//static bool, because all spawner spawn same item (together)
	//can't be static because of multiple matches at first game-start
	//(first game-end?)
	private bool hasItemActive;
	
	//all the spawnrates
	public float spawnRate = 10;
	/// <summary>
	/// Relative weights for the item choice. Only their share of the sum matters, e.g. 2 and 3 give
	/// 40% and 60%.
	/// </summary>
	public float sr_Mine;
	public float sr_Rocket;
	public float sr_GuidedMissile;
	public float sr_Speed;
	public float sr_Shield;
	public float sr_Repair;
	public float sr_SwitchWall;
	public float sr_ActiveShots;
	public float sr_BulletBounces;
	public float sr_BulletSpeed;
	
	//
	//Properties
	//
	
	public bool HasItemActive{
		set{
			hasItemActive = value;
		}
		get{
			return hasItemActive;
		}
	}
		
	// Use this for initialization
	void Start () {
		//initalize a new random spawnrate
		MakeNewSpawnrate();
		
		// Clients disable their spawners. Only the server picks and spawns items.
		if(Network.isClient)
			enabled = false;
		else
			enabled = true;
	}
	
	// Update is called once per frame
	void Update () {
		
		//there is no condition need to check for Network.isClient, because
		//only server enables itemspawner at all
		if(!hasItemActive && Network.isServer){
			//isCurrentlyActive
			spawnTimer += Time.deltaTime;
			
			//no simultaneous passing possible
			if (spawnTimer >= realSpawnRate){
				string itemName = DetermineSpawnItem();
				SpawnItem(itemName);

				// Counting resumes only after the pickup is taken and hasItemActive is cleared.
				spawnTimer = 0;
			}
		}
	}
	
	/// <summary>
	/// For example, a spawnRate of 10 gives a delay between 8 and 12 seconds.
	/// </summary>
	void MakeNewSpawnrate(){
		//the spawnrate is randomized between (0.8F*spawnRate) and (1.2F*spawnrate)
		realSpawnRate = spawnRate*(0.8F + (Random.value*0.4F));
	}
	
	string DetermineSpawnItem(){
		//prevent another item
		hasItemActive = true;
		//randomize next one already
		MakeNewSpawnrate();
		
		// Weights are summed and compared cumulatively in the fixed order below.
		float spawnrateSum 
		= sr_Mine + sr_Rocket + sr_GuidedMissile + sr_Speed + sr_Shield + sr_Repair + sr_SwitchWall + sr_ActiveShots + sr_BulletBounces + sr_BulletSpeed;
		
		// Returns null when no weight is set. hasItemActive has already been set above.
		if(spawnrateSum<=0)
			{
				Debug.LogError("Itemspawner has unset spawnrates");
				return null;
			}
		
		// With sr_Mine 2, sr_Rocket 3 and the rest 0, randNum falls in 0..5. Values up to 2 give a
		// mine, and values above 2 give a rocket.
		float randNum = Random.value*spawnrateSum;
		
		if(randNum <= sr_Mine)
			return "p_pickup_AMine";
		else if(randNum <= sr_Mine + sr_Rocket)
			return "p_pickup_ARocket";
		else if(randNum <= sr_Mine + sr_Rocket + sr_GuidedMissile)
			return "p_pickup_AGuidedMissile";
		else if(randNum <= sr_Mine + sr_Rocket + sr_GuidedMissile + sr_Speed)
			return "p_pickup_ASpeed";
		else if(randNum <= sr_Mine + sr_Rocket + sr_GuidedMissile + sr_Speed + sr_Shield)
			return "p_pickup_AShield";
		else if(randNum <= sr_Mine + sr_Rocket + sr_GuidedMissile + sr_Speed + sr_Shield + sr_Repair)
			return "p_pickup_ARepair";
		else if(randNum <= sr_Mine + sr_Rocket + sr_GuidedMissile + sr_Speed + sr_Shield + sr_Repair + sr_SwitchWall)
			return "p_pickup_ASwitchWalls";
		else if(randNum <= sr_Mine + sr_Rocket + sr_GuidedMissile + sr_Speed + sr_Shield + sr_Repair + sr_SwitchWall + sr_ActiveShots)
			return "p_pickup_PActiveShots";
		else if(randNum <= sr_Mine + sr_Rocket + sr_GuidedMissile + sr_Speed + sr_Shield + sr_Repair + sr_SwitchWall + sr_ActiveShots + sr_BulletBounces)
			return "p_pickup_PBulletBounce";
		else if(randNum <= sr_Mine + sr_Rocket + sr_GuidedMissile + sr_Speed + sr_Shield + sr_Repair + sr_SwitchWall + sr_ActiveShots + sr_BulletBounces + sr_BulletSpeed)
			return "p_pickup_PBulletSpeed";
		
		//default => an assertion shouldn't reach this
		return null;
	}
	
	void SpawnItem(string _itemName){
		Vector3 spawnPos = transform.Find("L_SpawnItem").transform.position;
		
		//NetworkViewId has to be server-Allocated
		NetworkViewID viewID =  Network.AllocateViewID();
		
		// The server spawns locally with a direct call and sends the same view IDs to the others
		// by RPC. The spawner's own view ID lets the pickup find its spawner.
		networking.nSpawnItem(viewID, networkView.viewID, _itemName, spawnPos);
		networking.networkView.RPC("nSpawnItem", RPCMode.Others, viewID, networkView.viewID, _itemName, spawnPos);
	}
}
