/*
 * Drives a projectile's particle effects. Awake finds the explosion, smoke-trail and bounce
 * children, Bounce and Explode fire them, and SetTrailColor gives the trail the materials for a
 * tank color.
 */
using UnityEngine;

public class ParticleControllerBullet : MonoBehaviour
{
	Transform explosionInnerCore;
	Transform explosionOuterCore;
	Transform explosionSmoke;
	Transform smokeTrail;
	Transform bounce;
	
	public Material trailSmokeRed;
	public Material trailSmokeBlue;
	public Material trailSmokeYellow;
	public Material trailSmokeGreen;
	
	public Material trailrendererRed;
	public Material trailrendererBlue;
	public Material trailrendererYellow;
	public Material trailrendererGreen;
	
	// Use this for initialization
	void Awake()
	{
		// These are looked up in Awake, which runs before any Start, so the methods below work
		// right after the bullet is created; each named child must exist.
		explosionInnerCore = transform.Find("Explode").Find("InnerCore");
		explosionOuterCore = transform.Find("Explode").Find("OuterCore");
		explosionSmoke = transform.Find("Explode").Find("smoke");
		smokeTrail = transform.Find("SmokeTrail");
		bounce = transform.Find("Bounce");
	}
	
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
	
	public void Bounce()
	{
		// One burst per bounce; Emit() with no count emits the emitter's configured amount.
		bounce.particleEmitter.Emit();
	}
	
	public void Explode()
	{
		explosionInnerCore.particleEmitter.Emit();
		explosionOuterCore.particleEmitter.Emit();
		explosionSmoke.particleEmitter.Emit();

		// The explosion is a one-shot burst, while the trail emits continuously; switching
		// emission off stops new trail particles.
		smokeTrail.particleEmitter.emit =  false;
	}
	
	public void SetTrailColor(int _color)
	{
		TrailRenderer _trailrenderer = smokeTrail.GetComponent<TrailRenderer>();
		ParticleRenderer _smokeparticlerenderer = smokeTrail.GetComponent<ParticleRenderer>();
		
		// The trail renderer and the smoke particles both get the matching pair of materials; a
		// code that matches none of the four cases leaves the current materials in place.
		switch(_color)
		{
			case (int)Constants.tankParts.tankred:
				_trailrenderer.material = trailrendererRed;
				_smokeparticlerenderer.material = trailSmokeRed;
			break;
			
			case (int)Constants.tankParts.tankblue:
				_trailrenderer.material = trailrendererBlue;
				_smokeparticlerenderer.material = trailSmokeBlue;
			break;
			
			case (int)Constants.tankParts.tankyellow:
				_trailrenderer.material = trailrendererYellow;
				_smokeparticlerenderer.material = trailSmokeYellow;
			break;
			
			case (int)Constants.tankParts.tankgreen:
				_trailrenderer.material = trailrendererGreen;
				_smokeparticlerenderer.material = trailSmokeGreen;
			break;
		}
	}
}
