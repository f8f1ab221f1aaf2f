/*
 * Drives the particle effects of one tank. Awake looks up named child transforms under
 * DamageStatus, TankExplosion and FireShot, plus three single effects, and the public methods
 * either switch those emitters on or fire one-off bursts. Timed stops take two routes: Update
 * counts elapsed time for the speed boost and the explosion while their flags are set, and Invoke
 * schedules the repair stop and the delayed firing smoke. Awake must run before any public method,
 * since every method uses the transforms it found.
 */
using UnityEngine;

public class ParticleControllerTank : MonoBehaviour {
	private Transform tankExplosion;
	private Transform damageStatus;
	private Transform fireShot;
	private Transform explosionInnerFire;
	private Transform explosionOuterFire;
	private Transform explosionSmoke;
	private Transform explosionSparks;
	private Transform damageStatusSmoke;
	private Transform damageStatusFire;
	private Transform fireShotFireSmall;
	private Transform fireShotFireBig;
	private Transform fireShotSmoke;
	private Transform fireShotTurretSmoke;
	private Transform repairTank;
	private Transform speedBoost;
	private Transform spawnTank;
	
	#region private variables
	
	/// <summary>
	/// Flag and accumulated seconds for the boost. Update adds deltaTime while the flag is set, and
	/// StopSpeedBoost clears both.
	/// </summary>
	private bool speedBoostStarted = false;
	private float speedBoostStartedTime = 0;
	
	/// <summary>
	/// Update clears this pair only once smokeDuration has passed. Inner and outer fire therefore
	/// stop in the same pass or earlier only while their durations are no longer than
	/// smokeDuration.
	/// </summary>
	private bool explosionStarted = false;
	private float explosionStartedTime = 0;
	
	#endregion
	
	#region delay times
	
	/// <summary>
	/// Delays in seconds after FireShot: a smoke puff at 0.1, turret smoke on at 0.5 and off at
	/// 2.5, so the turret smokes for about 2 seconds.
	/// </summary>
	private float smokeDelay = 0.1f;
	private float startTurretSmokeDelay = 0.5f;
	private float stopTurretSmokeDelay = 2.5f;
	
	#endregion
	
	#region duration times
	
	private float repairTankDuration = 3f;
	/// <summary>
	/// Starts at the shared constant, but StartSpeedBoost overwrites it with the caller's duration.
	/// </summary>
	private float speedBoostDuration = Constants.speedBoostDuration;
	private float innerFireDuration = 1.5f;
	private float outerFireDuration = 1.5f;
	private float smokeDuration = 1.5f;
	
	#endregion

	void Awake(){
		damageStatus = transform.Find("DamageStatus");
		
		// Transform.Find returns null for a missing child, so these names must exist in the prefab
		// for the later emitter calls to work.
		damageStatusSmoke = damageStatus.transform.Find("Smoke");
		damageStatusFire = damageStatus.Find("Fire");
		
		tankExplosion = transform.Find("TankExplosion");
		
		explosionInnerFire = tankExplosion.Find("InnerCore");
		explosionOuterFire = tankExplosion.Find("OuterCore");
		explosionSmoke = tankExplosion.Find("Smoke");
		explosionSparks = tankExplosion.Find("Sparks");
		
		fireShot = transform.Find("FireShot");
		
		fireShotFireSmall = fireShot.Find("fireSmall");
		fireShotFireBig = fireShot.Find("fireBig");
		fireShotSmoke = fireShot.Find("smoke");
		fireShotTurretSmoke = fireShot.Find("turretSmoke");
		
		repairTank = transform.Find("RepairTank");
		speedBoost = transform.Find("SpeedBoost");
		spawnTank = transform.Find("SpawnTank");
	}
	
	void Start () {}
	
	void Update () {
		if(speedBoostStarted){
			speedBoostStartedTime += Time.deltaTime;
			// The comparison is strictly greater, so the boost stops on the first frame whose
			// accumulated time exceeds the duration.
			if(speedBoostStartedTime > speedBoostDuration){
				StopSpeedBoost();
			}
		}
		if(explosionStarted){
			explosionStartedTime += Time.deltaTime;
			
			// All three checks run on every frame. With every duration at 1.5, inner fire, outer
			// fire and smoke all switch off in the same frame, for example 1.52 s after Explode.
			if(explosionStartedTime > innerFireDuration){
				explosionInnerFire.particleEmitter.emit = false;
			}
			if(explosionStartedTime > outerFireDuration){
				explosionOuterFire.particleEmitter.emit = false;
			}
			
			if(explosionStartedTime > smokeDuration){
				explosionSmoke.particleEmitter.emit = false;
				// Reset here so that a later Explode counts from zero again.
				explosionStartedTime = 0;
				explosionStarted = false;
			}
		}
	}
	
	public void RepairTank(){
		repairTank.particleEmitter.emit = true;
		// Each call schedules its own stop. A second repair within 3 s therefore keeps emitting
		// only until the first call's stop fires.
		Invoke("StopRepairTank", repairTankDuration);
	}
	
	private void StopRepairTank(){
		repairTank.particleEmitter.emit = false;
	}
	
	/// <summary>
	/// Turns on the emitter and trail and arms the Update timer. Calling again while a boost runs
	/// only replaces the duration; the elapsed time is left in place.
	/// </summary>
	public void StartSpeedBoost(float _duration){
		speedBoostStarted = true;
		speedBoostDuration = _duration;
		speedBoost.particleEmitter.emit = true;
		TrailRenderer boostTrail = speedBoost.GetComponent<TrailRenderer>();
		boostTrail.enabled = true;
	}
	
	public void StopSpeedBoost(){
		speedBoostStarted = false;
		speedBoostStartedTime = 0;
		speedBoost.particleEmitter.emit = false;
		TrailRenderer boostTrail = speedBoost.GetComponent<TrailRenderer>();
		boostTrail.enabled = false;
	}
	
	public void Explode(){
		explosionStarted = true;
		explosionInnerFire.particleEmitter.emit = true;
		explosionOuterFire.particleEmitter.emit = true;
		explosionSmoke.particleEmitter.emit = true;
		// Sparks are a single burst through Emit(), unlike the three continuous emitters that
		// Update later switches off.
		explosionSparks.particleEmitter.Emit();
		
		// Damage smoke and fire are switched off so a destroyed tank shows only the explosion.
		damageStatusSmoke.particleEmitter.emit = false;
		damageStatusFire.particleEmitter.emit = false;
	}

	public void setTankCondition(Constants.objectCondition _tankCondition){
		// Skips everything when either damage emitter was not found. Condition values other than
		// the three cases leave the emitters as they are.
		if(damageStatusFire != null && damageStatusSmoke != null){
			switch(_tankCondition){
			case Constants.objectCondition.good:
				damageStatusFire.particleEmitter.emit = false;
				damageStatusSmoke.particleEmitter.emit = false;
				break;
			case Constants.objectCondition.medium:
				damageStatusFire.particleEmitter.emit = false;
				damageStatusSmoke.particleEmitter.emit = true;
				break;
			// The bad condition shows fire alone; it turns smoke off rather than adding fire to
			// it.
			case Constants.objectCondition.bad:
				damageStatusFire.particleEmitter.emit = true;
				damageStatusSmoke.particleEmitter.emit = false;
				break;
			}

		}
	}
	
	public void EmitSpawn(){
		spawnTank.particleEmitter.Emit();
	}
	
	private void EmitSmoke(){
		fireShotSmoke.particleEmitter.Emit();
	}
	
	private void EmitTurretSmokeStart(){
		fireShotTurretSmoke.particleEmitter.emit = true;
	}
	
	private void EmitTurretSmokeStop(){
		fireShotTurretSmoke.particleEmitter.emit = false;
	}
	
	public void FireShot(){
		// Both muzzle flashes burst at once, and the smoke effects follow on the Invoke timers. If
		// a second shot comes before 2.5 s, the earlier shot's scheduled stop can cut the later
		// shot's turret smoke short.
		fireShotFireSmall.particleEmitter.Emit();
		fireShotFireBig.particleEmitter.Emit();
		
		Invoke("EmitSmoke", smokeDelay);
		Invoke("EmitTurretSmokeStart", startTurretSmokeDelay);
		Invoke("EmitTurretSmokeStop", stopTurretSmokeDelay);
	}
}
