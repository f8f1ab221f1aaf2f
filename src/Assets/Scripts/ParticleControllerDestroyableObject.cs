/*
 * Runs a turret's particle effects for damage state, destruction and firing. Start caches the
 * DamageStatus, Explosion and FireShot child groups and the parent's TurretController, and Update
 * moves each group onto the turret's locators every frame. setTurretCondition switches the damage
 * smoke and fire on or off. Explode bursts the explosion and stops the damage effects. FireShot
 * bursts the muzzle fire, then schedules the smoke with Invoke.
 */
using UnityEngine;

public class ParticleControllerDestroyableObject : MonoBehaviour
{
	TurretController turretController;
	
	Transform explosion;
	Transform damageStatus;
	Transform fireShot;

	Transform explosionInnerFire;
	Transform explosionOuterFire;
	Transform explosionSmoke;
	
	Transform damageStatusSmoke;
	Transform damageStatusFire;
	
	Transform fireShotFireSmall;
	Transform fireShotFireBig;
	Transform fireShotSmoke;
	Transform fireShotTurretSmoke;
	
	/// <summary>
	/// Seconds after FireShot before a single puff of muzzle smoke. The two values below start and
	/// stop the lingering turret smoke; if the stop delay were smaller than the start delay, the
	/// smoke would be left on.
	/// </summary>
	public float smokeDelay = 0.1f;
	public float startTurretSmokeDelay = 0.5f;
	public float stopTurretSmokeDelay = 2.5f;
	
	void Start()
	{
		// get particle systems within this turret
		damageStatus = transform.Find("DamageStatus");
		damageStatusSmoke = damageStatus.transform.Find("Smoke");
		damageStatusFire = damageStatus.Find("Fire");
		
		explosion = transform.Find("Explosion");
		explosionInnerFire = explosion.Find("InnerFire");
		explosionOuterFire = explosion.Find("OuterFire");
		explosionSmoke = explosion.Find("Smoke"); 

		fireShot = transform.Find("FireShot");			
		fireShotFireSmall = fireShot.Find("fireSmall");
		fireShotFireBig = fireShot.Find("fireBig");
		fireShotSmoke = fireShot.Find("smoke");
		fireShotTurretSmoke = fireShot.Find("turretSmoke");

		// This object needs a parent carrying a TurretController, because Update reads that
		// controller's locators every frame.
		turretController = transform.parent.GetComponent<TurretController>();	
	}

	void Update()
	{
		// make sure particle systems are at locators (which are on assembled turret)
		damageStatus.transform.position = turretController.DamageStatusLocator.position;
		explosion.transform.position = turretController.ExplosionLocator.position;
		fireShot.transform.position = turretController.ShootLocator.position;	
	}
	
	public void Explode()
	{
		explosionInnerFire.particleEmitter.Emit();
		explosionOuterFire.particleEmitter.Emit();
		explosionSmoke.particleEmitter.Emit();
		
		// Damage smoke and fire are switched off so a destroyed turret stops showing its damage
		// state.
		damageStatusSmoke.particleEmitter.emit = false;
		damageStatusFire.particleEmitter.emit = false;
	}
	
	public void setTurretCondition(Constants.objectCondition _turretCondition)
	{
		// Does nothing until Start has found the damage emitters. Good turns both off, medium
		// shows smoke only, and bad shows smoke and fire.
		if(damageStatusFire != null && damageStatusSmoke != null)
		{
			switch (_turretCondition)
			{
				case (Constants.objectCondition.good):
					damageStatusFire.particleEmitter.emit = false;
					damageStatusSmoke.particleEmitter.emit = false;
				break;
				case (Constants.objectCondition.medium):
					damageStatusFire.particleEmitter.emit = false;
					damageStatusSmoke.particleEmitter.emit = true;
				break;
				case (Constants.objectCondition.bad):
					damageStatusFire.particleEmitter.emit = true;
					damageStatusSmoke.particleEmitter.emit = true;
				break;
			}
		}
	}
	
	private void EmitSmoke()
	{
		fireShotSmoke.particleEmitter.Emit();
	}
	
	private void EmitTurretSmokeStart()
	{
		fireShotTurretSmoke.particleEmitter.emit = true;
	}
	
	private void EmitTurretSmokeStop()
	{
		fireShotTurretSmoke.particleEmitter.emit = false;
	}
	
	public void FireShot()
	{
		fireShotFireSmall.particleEmitter.Emit();
		fireShotFireBig.particleEmitter.Emit();
		
		// Invoke reaches these private methods only by name, so renaming them breaks the effect.
		// With the default delays, smoke puffs at 0.1 s and turret smoke runs from 0.5 s to 2.5 s.
		Invoke("EmitSmoke", smokeDelay);
		Invoke("EmitTurretSmokeStart", startTurretSmokeDelay);
		Invoke("EmitTurretSmokeStop", stopTurretSmokeDelay);
	}
}
