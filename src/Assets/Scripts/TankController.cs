/*
 * Controls one networked tank. Awake finds the turret, body, locators and ParticleControllerTank
 * and sets up the animation layers. SetAttributes must then supply speed, hit points and bullet
 * stats, because maxHitpoints and defaultMovementSpeed are set only there. Start disables the
 * script on every machine except the owner's, so only the owned tank reads input and sends turret
 * rotation, shots, item use, movement and animation to all peers as RPCs through the shared
 * networking object. The HitPoints setter maps remaining health to damage effects and calls
 * Explode at zero; Explode hides the tank, schedules a respawn and destroys the object 10 seconds
 * later. Statistics are counted only where Network.player equals owner.
 */
using UnityEngine;

public class TankController : CartoonTanksBaseClass {
	private NetworkPlayer owner;
	
	private int tankColor;
	
	private Transform turret;
	private Transform body;
	private Transform shootLocator;
	private Transform damageStatusLocator;
	private Transform explosionLocator;
	private ParticleControllerTank particleControllerTank;
	
	private GameObject mouseCollisionPlane;
	
	/// <summary>
	/// A shield absorbs one whole hit in DamageTank and then clears.
	/// </summary>
	private bool isShielded = false;
	/// <summary>
	/// While this is set, Update and FixedUpdate return immediately. RemoveStun clears it only on
	/// the owner's machine.
	/// </summary>
	public bool isStunned = false;
	
	/// <summary>
	/// Seconds since the last movement RPC and the last turret-rotation RPC. The movement value is
	/// sent with nMoveTank and reset after each owner's fixed step.
	/// </summary>
	private float timeSinceMoveUpdate;
	private float timeSinceTowerRotUpdate;
	
	#region sound fx
	public AudioClip sUseItemRepair;
	public AudioClip sUseItemBoost;
	public AudioClip sDropItem;
	
	public AudioClip sVictory;
	public AudioClip sLose;
	public AudioClip sCheer;
	
	public AudioClip sExplode;
	public AudioClip sDamageTank;
	
	public AudioClip sRespawnPlayer;
	#endregion
	
	#region attributes
	private string tankType;
	private float movementSpeed;
	private float defaultMovementSpeed;
	private float hitPoints;
	private float maxHitpoints;
	private float bulletDamage;
	private float firerate;
	private float timeSinceShot;
	/// <summary>
	/// timeUntilIdleLong counts down in FixedUpdate. idleLongRate is the value it is reset to when
	/// the tank moves or when idleLong is blended in.
	/// </summary>
	private float timeUntilIdleLong;
	private float idleLongRate;
	
	/// <summary>
	/// This class only reads activeShots, comparing it with maxActiveShots before firing. It is
	/// changed through the public field or ActiveShots.
	/// </summary>
	public float activeShots = 0;
	public float bulletBounces;
	public float bulletSpeed;
	public float maxActiveShots;
	#endregion
	
	public bool isAlive = true;
	
	#region item variables
	/// <summary>
	/// The literal string "null" marks an empty slot; it is not a null reference. Update checks for
	/// it before using an item, and Fire3 writes it back.
	/// </summary>
	public string currentStoredItem = "null";
	#endregion
	
	#region getters/setters
	public int TankColor{
		get {return tankColor;}
		set {tankColor = value;}
	}
	
	public Transform Body{
		get {return body;}
	}
	
	public string TankType{
		get {return tankType;}
		set {tankType = value;}
	}
	
	public Transform Turret{
		get {return turret;}
	}
	
	public NetworkPlayer Owner{
		get {return owner;}
		set {owner = value;}
	}
	
	public Transform DamageStatusLocator{
		get {return damageStatusLocator;}
		set {damageStatusLocator = value;}
	}
	
	public Transform ExplosionLocator{
		get {return explosionLocator;}
		set {explosionLocator = value;}
	}
	
	public Transform ShootLocator{
		get {return shootLocator;}
		set {shootLocator = value;}
	}
	
	public bool IsShielded{
		get {return isShielded;}
		set {isShielded = value;}
	}
	
	public string CurrentStoredItem{
		get {return currentStoredItem;}
		set {currentStoredItem = value;}
	}
	
	public ParticleControllerTank ParticleControllerTank{
		get {return particleControllerTank;}
		set {particleControllerTank = value;}
	}
	
	public float ActiveShots{
		get {    return activeShots;     }
		set{	activeShots = value;	    }
	}
	
	public float MaxActiveShots{
		get {	   return maxActiveShots;	}
		set{	maxActiveShots = value;		}
	}

	public float BulletBounces{
		get{	return	bulletBounces;	}
	}
	
	public float BulletDamage{
		get{	return	bulletDamage;	}
	}
	
	public float BulletSpeed{
		get{	return	bulletSpeed;	}
	}
	
	public float HitPoints{
		get {return hitPoints;}
		set {
			hitPoints = value;
			// The ratio of current to maximum hit points picks the effect: 0.35 or less shows
			// fire, 0.67 or less shows smoke, and anything above shows none. For example, 30 of
			// 100 gives 0.3 (bad) and 50 of 100 gives 0.5 (medium). Zero or less explodes before
			// any ratio is checked.
			float hitPointsDivide = hitPoints/maxHitpoints;
			
			if(hitPoints <= 0){
				Explode();
			}
			else if(hitPointsDivide <= 0.35f){
				particleControllerTank.setTankCondition(Constants.objectCondition.bad);
			}
			else if(hitPointsDivide <= 0.67f){
				particleControllerTank.setTankCondition(Constants.objectCondition.medium);
			}
			else{
				particleControllerTank.setTankCondition(Constants.objectCondition.good);
			}
		}
	}
	
	public float MaxHitpoints{
		get {return maxHitpoints;}
		set {maxHitpoints = value;}
	}
	
	public float MovementSpeed{
		get{ return movementSpeed; }
	}
	
	#endregion
	
	void Awake(){
		InitializeScripts();
		
		Transform tankMesh = transform.Find("Tank");
		
		// Expects a child "Tank" that contains "Tank_Turret" and "Tank_Base"; the locators are
		// looked up beneath them.
		turret = tankMesh.transform.Find("Tank_Turret").transform;
		body = tankMesh.transform.Find("Tank_Base").transform;
		
		shootLocator = turret.Find("L_Shoot");
		damageStatusLocator = body.transform.Find("L_Smoke");
		explosionLocator = tankMesh.Find("L_Explosion");
		
		particleControllerTank = transform.Find("p_particle_Tank").GetComponent<ParticleControllerTank>();
		
		firerate = Constants.firerate;
		// Starting at 1 lets the first shot pass the cooldown check at once whenever firerate is
		// below 1 second.
		timeSinceShot = 1;
		
		timeUntilIdleLong = 2;
		idleLongRate = 5;
		
		enabled = true;
		
		// Higher layers take precedence, so shoot (3) overrides cheer (2), idleLong (1), and idle
		// and move (0). idleLong is additive, so it blends on top of the base animation instead of
		// replacing it.
		animation["idle"].layer = 0;
		animation["idleLong"].layer = 1;
		animation["move"].layer = 0;
		animation["cheer"].layer = 2;
		animation["shoot"].layer = 3;
		animation["idle"].speed = 0.5f;
		animation["move"].speed = 0.5f;
		
		animation["idleLong"].blendMode = AnimationBlendMode.Additive;
	}

	void Start () {
		// Registers this view in the buffer before the owner check, so every peer's copy is
		// registered. Explode removes it again.
		networkBuffer.AddToBuffer(owner, networkView.viewID);
		
		if(Network.player != owner){
			enabled = false;
		}
		else{
			// On the owner's machine, a fresh view ID is allocated to spawn the shield-start item
			// for this tank on every peer.
			NetworkViewID uniqueItemID = Network.AllocateViewID();
			networking.networkView.RPC("nUseitemWithViewID", RPCMode.All, Network.player, uniqueItemID, networkView.viewID, "p_item_ShieldStart(Clone)");
			audio.PlayOneShot(sRespawnPlayer);
		}
		
		mouseCollisionPlane = GameObject.Find("p_MouseCollisionPlane");
	}
	
	void Update () {
		if(isStunned)return;
			
		timeSinceTowerRotUpdate += Time.deltaTime;
		timeSinceShot += Time.deltaTime;
		
		RaycastHit mouseRayHit = new RaycastHit();
		Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		Vector3 direction = Vector3.zero;
		Quaternion lookAtRotation = Quaternion.identity;
		            
		// Raycasts against the mouse plane up to 100 units. On a miss, mouseRayHit keeps its
		// default and its point is the origin.
		mouseCollisionPlane.collider.Raycast(mouseRay, out mouseRayHit, 100);
		            
		// Subtracts the mouse point from the turret position on the flattened ground plane, so the
		// direction points away from the cursor. The same rotation is used for the turret RPC and
		// for shots.
		direction = new Vector3(turret.transform.position.x, 0, turret.transform.position.z) - new Vector3(mouseRayHit.point.x, 0, mouseRayHit.point.z);
		lookAtRotation.SetLookRotation(direction);
		
		// The rotation is computed every frame, but the RPC is sent at most once per
		// Constants.towerRotUpdateInterval.
		if(timeSinceTowerRotUpdate > Constants.towerRotUpdateInterval){
			networking.networkView.RPC("nRotateTurret", RPCMode.All, networkView.viewID, lookAtRotation);
			timeSinceTowerRotUpdate = 0;
		}
		
		// Fires only when the button was pressed this frame, the cooldown has passed, and there
		// are fewer live shots than the cap.
		if (Input.GetButtonDown ("Fire1") && timeSinceShot > firerate && activeShots < maxActiveShots) {
			NetworkViewID uniqueShotID = Network.AllocateViewID();
			networking.networkView.RPC("nFireShot", RPCMode.All, networkView.viewID, uniqueShotID, lookAtRotation);
			networking.networkView.RPC("nPlayAnimation", RPCMode.All, networkView.viewID, "shoot");
			
			timeSinceShot = 0;
			
			#region kongregate statistics
			if(Network.player == owner){
				Statistics.shotsFired++;
				KongregateAPI.SubmitStatistic("shotsFired", 1);
			}
			#endregion
		}
		
		if(Input.GetButtonDown("Fire2")){
			// Item use also waits for the shot cooldown but does not reset timeSinceShot.
			if(currentStoredItem != "null" && timeSinceShot > firerate){
				// These three items are sent without a new view ID. Any other item gets a freshly
				// allocated one, so every peer shares the spawned object.
				if(currentStoredItem.Equals("p_pickup_ARepair") || currentStoredItem.Equals("p_pickup_ASwitchWalls") || currentStoredItem.Equals("p_pickup_ASpeed")){
					networking.networkView.RPC("nUseitemWithoutViewID", RPCMode.All, Network.player, networkView.viewID, currentStoredItem);
				}
				else{
					NetworkViewID uniqueItemID = Network.AllocateViewID();
					networking.networkView.RPC("nUseitemWithViewID", RPCMode.All, Network.player, uniqueItemID, networkView.viewID, currentStoredItem);
				}
				
				#region Kongregate statistics
				if(Network.player == owner){
					Statistics.usedSpecialItem++;
					KongregateAPI.SubmitStatistic("usedSpecialItem", 1);
				}
				#endregion
			}
		}
		
		if (Input.GetButtonDown("Fire3")){
			// Dropping clears the slot and sends the "null" name to all peers.
			currentStoredItem = "null";
			networking.networkView.RPC("nUseitemWithoutViewID", RPCMode.All, Network.player, networkView.viewID, currentStoredItem);
			audio.PlayOneShot(sDropItem);
		}
    }
	
	void FixedUpdate(){
		if(isStunned)return;
		
		float movementOnHorizontal = Input.GetAxis("Horizontal");
		float movementOnVertical = Input.GetAxis("Vertical");
		
		Vector3 updatePosition = new Vector3(movementOnHorizontal, 0, movementOnVertical);
		
		timeSinceMoveUpdate += Time.deltaTime;
		timeUntilIdleLong -= Time.deltaTime;
		
		// Velocity is the input scaled by speed and fixedDeltaTime. For example, speed 500, full
		// vertical input and a 0.02 s step give 10 units/s. Diagonal input is not normalised.
		rigidbody.velocity = movementSpeed * updatePosition * Time.fixedDeltaTime;
		
		// Keeps a copy of the velocity so it can be reassigned on the owner's machine after the
		// height clamp and the RPC.
		Vector3 hackVelocity = rigidbody.velocity;
		
		// The height is pinned to 0.5 on every physics step.
		transform.position = new Vector3(transform.position.x, 0.5f, transform.position.z);
		
		if(Owner == Network.player){
			// Sends the time since the last send, the input axes and the position to all peers.
			networking.networkView.RPC("nMoveTank", RPCMode.All, networkView.viewID, timeSinceMoveUpdate, movementOnHorizontal, movementOnVertical, transform.position);
			
			rigidbody.velocity = hackVelocity;
				
			if(updatePosition != Vector3.zero){
				networking.networkView.RPC("nPlayAnimation", RPCMode.All, networkView.viewID, "move");
				// Moving resets the long-idle countdown. Standing still counts it down, and once
				// it drops below zero idleLong is blended in and the countdown restarts at
				// idleLongRate.
				timeUntilIdleLong = idleLongRate;
			}
			else{
				networking.networkView.RPC("nPlayAnimation", RPCMode.All, networkView.viewID, "idle");
				if(timeUntilIdleLong < 0){
					timeUntilIdleLong = idleLongRate;
					animation.Blend("idleLong");
				}
			}
			
			timeSinceMoveUpdate = 0;
		}
	}
	
	#region item functions
	public void ActivateBoost(){
		// Multiplies the current speed, so a boost during a boost compounds. Every scheduled reset
		// restores defaultMovementSpeed, not the speed from before the boost.
		movementSpeed = Constants.speedBoostMultiplicator * movementSpeed;
		
		Invoke("ResetMovementSpeed", Constants.speedBoostDuration);
		particleControllerTank.StartSpeedBoost(Constants.speedBoostDuration);
		
		if(sUseItemBoost != null && options.isSoundFXOn){
			audio.PlayOneShot(sUseItemBoost);
		}
		
		#region Kongregate Statistics
		if(Network.player == owner){
			Statistics.usedBoost++;
			KongregateAPI.SubmitStatistic("usedBoost", 1);
		}
		#endregion
	}
	
	private void ResetMovementSpeed(){
		movementSpeed = defaultMovementSpeed;
	}
	
	/// <summary>
	/// A zero or negative duration schedules nothing, so the tank stays stunned until RemoveStun is
	/// called elsewhere.
	/// </summary>
	public void StunTank(float _duration){
		movementSpeed = 0;
		rigidbody.velocity = Vector3.zero;
		isStunned = true;
		
		if(_duration > 0){
			Invoke("RemoveStun", _duration);
		}
	}
	
	public void RemoveStun(){
		ResetMovementSpeed();
		// On other machines the flag stays set, but Start has already disabled those copies.
		if(Network.player == owner){
			isStunned = false;
		}
	}
	
	public void RepairTank(){
		// Adds the repair amount, clamped to MaxHitpoints; for example, 90 of 100 plus 20 gives
		// 100. Both routes go through the HitPoints setter, which refreshes the damage effects.
		if(HitPoints + Constants.tankRepairAmount <= MaxHitpoints){
			HitPoints += Constants.tankRepairAmount;
		}
		else{
			HitPoints = MaxHitpoints;
		}
		
		particleControllerTank.RepairTank();
		
		if(sUseItemRepair != null && options.isSoundFXOn){
			audio.PlayOneShot(sUseItemRepair);
		}
		
		#region Kongregate Statistics
		if(Network.player == owner){
			Statistics.usedRepair++;
			KongregateAPI.SubmitStatistic("usedRepair", 1);
		}
		#endregion
	}
	#endregion
	
	public void DamageTank(float _damage){
		// A shield swallows the whole hit regardless of damage and is then used up. The damage
		// sound plays in either case.
		if(isShielded){
			isShielded = false;
		}
		else{
			HitPoints -= _damage;
		}
		
		if(sDamageTank != null && options.isSoundFXOn){
			audio.PlayOneShot(sDamageTank);
		}
	}
	
	[RPC]
	public void Explode () {		
		// isAlive makes any call after the first, whether from the setter or the RPC, do nothing.
		if(isAlive){
			particleControllerTank.Explode();
			isAlive = false;
			
			enabled = false;
			// Stops collisions, locks vertical joint motion and hides the turret, body and team
			// plane. The object itself lives on for the respawn timer and the 10-second destroy.
			gameObject.rigidbody.detectCollisions = false;
			
			ConfigurableJoint movementConstraint = GetComponent<ConfigurableJoint>();
			movementConstraint.yMotion = ConfigurableJointMotion.Locked;
			
			rigidbody.velocity = Vector3.zero;
			
			Renderer[] turretRenders = turret.GetComponentsInChildren<Renderer>();
			foreach(Renderer turretRender in turretRenders){
				turretRender.enabled = false;
			}
			
			Renderer[] bodyRenders = body.GetComponentsInChildren<Renderer>();
			foreach(Renderer bodyRender in bodyRenders){
				bodyRender.enabled = false;
			}
			
			transform.Find("TeamPlane").renderer.enabled = false;
			
			networkBuffer.RemoveFromBuffer(owner, networkView.viewID);
			
			Invoke("StartRespawnPlayer", Constants.respawnrate);
			Destroy(this.gameObject, 10);
			
			if(sExplode != null && options.isSoundFXOn){
				audio.PlayOneShot(sExplode);
			}
			
			#region Kongregate Statistics
			if(Network.player == owner){
				Statistics.totalDeaths++;
				Statistics.killsInARow = 0;
				
				KongregateAPI.SubmitStatistic("totalDeaths", 1);
				KongregateAPI.SubmitStatistic("killsInARow", 0);
			}
			#endregion
		}
	}
	
	private void StartRespawnPlayer(){
		// Only the owner's machine asks for a respawn. A server calls the method directly; a
		// client sends it to the server as an RPC.
		if(owner == Network.player){
			if(Network.isServer){
				networking.nRespawnTank(Network.player);
			}
			else if(Network.isClient){
				networking.networkView.RPC("nRespawnTank", RPCMode.Server, Network.player);
			}
		}
		
		if(sRespawnPlayer != null){
			audio.PlayOneShot(sRespawnPlayer);
		}
	}
	
	public void SetOwner(NetworkPlayer _player){
		owner = _player;
	}
	
	public void SetAttributes(string _tankType, float _movementSpeed, float _hitPoints, float _bulletBounces, float _bulletSpeed, float _bulletDamage, float _maxActiveShots, string _currentItem){
		tankType = _tankType;
		movementSpeed = _movementSpeed;
		bulletBounces = _bulletBounces;
		bulletSpeed = _bulletSpeed;
		bulletDamage = _bulletDamage;
		maxActiveShots = _maxActiveShots;
		// HitPoints is assigned before maxHitpoints, so the setter's ratio uses the previous
		// maximum. On a first call, while maxHitpoints is still 0, a positive value divides to
		// infinity and selects good.
		HitPoints = _hitPoints;
		currentStoredItem = _currentItem;
		
		// Unknown tank types fall back to tank 01's maximum hit points and default speed.
		// movementSpeed itself comes from the parameter.
		switch (_tankType)
		{
		case "p_Tank_01":
			maxHitpoints = Constants.tank01_hitPoints;
			defaultMovementSpeed = Constants.tank01_movementSpeed;
			break;
		case "p_Tank_02":
			maxHitpoints = Constants.tank02_hitPoints;
			defaultMovementSpeed = Constants.tank02_movementSpeed;
			break;
		case "p_Tank_03":
			maxHitpoints = Constants.tank03_hitPoints;
			defaultMovementSpeed = Constants.tank03_movementSpeed;
			break;
		default:
			maxHitpoints = Constants.tank01_hitPoints;
			defaultMovementSpeed = Constants.tank01_movementSpeed;
			break;
		}
	}
	
	/// <summary>
	/// _player is the owner of the destroyed tank. A different player counts as a kill, and the
	/// same player as a suicide. While the victory screen is open nothing is counted, but the sound
	/// and the server sync still run.
	/// </summary>
	public void KilledEnemy(NetworkPlayer _player){
		Debug.Log("Player"+Network.player+" killed enemy: "+_player);
		
		if(!UserInterface.isVictoryScreenOpen){
			if(_player != owner){
				networking.networkView.RPC("nPlayAnimation", RPCMode.All, networkView.viewID, "cheer");
				playerController.IncPlayerKills(owner);
			
				// In team mode, a kill on another team adds to the killer's team count (1 red, 2
				// blue). A kill on a teammate, or any kill with teams off, subtracts instead,
				// never going below zero.
				if(GameStats.isTeamsOn && playerController.GetPlayerTeam(owner) != playerController.GetPlayerTeam(_player)){
					if(playerController.GetPlayerTeam(owner) == 1){
						GameStats.redTeamKills++;
					}
					else if(playerController.GetPlayerTeam(owner) == 2){
						GameStats.blueTeamKills++;
					}
				}
				else{
					if(playerController.GetPlayerTeam(owner) == 1){
						if(GameStats.redTeamKills > 0){
							GameStats.redTeamKills--;
						}
					}
					else if(playerController.GetPlayerTeam(owner) == 2){
						if(GameStats.blueTeamKills > 0){
							GameStats.blueTeamKills--;
						}
					}
				}
				
				// tankColor values 0 to 3 pick the red, blue, yellow or green marker; any other
				// value shows none.
				switch(tankColor){
				case 0:
					floatingTextureGenerator.CreateFloatingTextureForAll(transform.position, FloatingTextureGenerator.textures.plusKillRed);
					break;
				case 1:
					floatingTextureGenerator.CreateFloatingTextureForAll(transform.position, FloatingTextureGenerator.textures.plusKillBlue);
					break;
				case 2:
					floatingTextureGenerator.CreateFloatingTextureForAll(transform.position, FloatingTextureGenerator.textures.plusKillYellow);
					break;
				case 3:
					floatingTextureGenerator.CreateFloatingTextureForAll(transform.position, FloatingTextureGenerator.textures.plusKillGreen);
					break;
				}
				
				#region Kongregate statistics
				if(Network.player == owner){
					Statistics.killsInARow++;
					Statistics.totalKills++;
					KongregateAPI.SubmitStatistic("killsInARow", Statistics.killsInARow);
					KongregateAPI.SubmitStatistic("totalKills", 1);
				}
				#endregion
			}
			else{
				// A suicide lowers the owner's kills and team count, each kept at zero or above.
				if(playerController.GetPlayerKills(owner) > 0){ playerController.DecPlayerKills(owner); }
				
				if(playerController.GetPlayerTeam(owner) == 1){
					if(GameStats.redTeamKills > 0){ GameStats.redTeamKills--; }
				}
				else if(playerController.GetPlayerTeam(owner) == 2){
					if(GameStats.blueTeamKills > 0){ GameStats.blueTeamKills--; }
				}
				
				switch(tankColor){
				case 0:
					floatingTextureGenerator.CreateFloatingTextureForAll(transform.position, FloatingTextureGenerator.textures.minusKillRed);
					break;
				case 1:
					floatingTextureGenerator.CreateFloatingTextureForAll(transform.position, FloatingTextureGenerator.textures.minusKillBlue);
					break;
				case 2:
					floatingTextureGenerator.CreateFloatingTextureForAll(transform.position, FloatingTextureGenerator.textures.minusKillYellow);
					break;
				case 3:
					floatingTextureGenerator.CreateFloatingTextureForAll(transform.position, FloatingTextureGenerator.textures.minusKillGreen);
					break;
				}
				
				#region Kongregate statistics
				if(Network.player == owner){
					Statistics.totalDeaths++;
					KongregateAPI.SubmitStatistic("totalSuicides", 1);
				}
				#endregion
			}
		}
		
		if(sCheer != null && options.isSoundFXOn){
			audio.PlayOneShot(sCheer);
		}
		
		// Only the server rebroadcasts player and game stats after these changes.
		if(Network.isServer){
			networking.SyncPlayerStats();
			networking.BroadCastSyncGameStats();
		}
	}
	
	public void IncreaseBulletBounces(){
		// Each increase applies only while the value is below its cap, so it can pass the cap by
		// one step. For example, speed 19 with cap 20 and factor 2 becomes 21.
		if(bulletBounces < Constants.maxBulletBounces){
			bulletBounces += 1;
		}
	}
	
	public void IncreaseBulletSpeed(){
		if(bulletSpeed < Constants.maxBulletSpeed){
			bulletSpeed += Constants.bulletSpeedIncreaseFactor;
		}
	}
	
	public void IncreaseMaxActiveShots(){
		if(maxActiveShots < Constants.maxMaxActiveShots){
			maxActiveShots += 1;
		}
	}
}
