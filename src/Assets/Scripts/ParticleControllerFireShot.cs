/*
 * Plays a muzzle effect: StartEmission bursts the small and big fire children at once, then uses
 * Invoke to schedule a smoke puff and a timed stretch of turret smoke. Start finds the children by
 * name.
 */
using UnityEngine;

public class ParticleControllerFireShot : MonoBehaviour
{
	Transform fireSmall;
	Transform fireBig;
	Transform smoke;
	Transform turretSmoke;
	
	/// <summary>
	/// Delays in seconds, counted from StartEmission; with the defaults the turret smoke lasts 2 s,
	/// from 0.5 s to 2.5 s.
	/// </summary>
	public float smokeDelay = 0.1f;
	public float startTurretSmokeDelay = 0.5f;
	public float stopTurretSmokeDelay = 2.5f;

	// Use this for initialization
	void Start()
	{
		// get main components
		fireSmall = this.transform.Find("fireSmall");		
		fireBig = this.transform.Find("fireBig");
		smoke = this.transform.Find("smoke");
		turretSmoke = this.transform.Find("turretSmoke");

	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
	
	private void EmitSmoke()
	{
		smoke.particleEmitter.Emit();
	}
	
	private void EmitTurretSmokeStart()
	{
		turretSmoke.particleEmitter.emit = true;
	}
	
	private void EmitTurretSmokeStop()
	{
		turretSmoke.particleEmitter.emit = false;
	}
	
	public void StartEmission()
	{
		fireSmall.particleEmitter.Emit();
		fireBig.particleEmitter.Emit();
			
		// These strings must match the private method names. A second call within 2.5 s queues
		// another set, and the earlier stop can then cut the later smoke short.
		Invoke("EmitSmoke", smokeDelay);
		Invoke("EmitTurretSmokeStart", startTurretSmokeDelay);
		Invoke("EmitTurretSmokeStop", stopTurretSmokeDelay);
	}
}
