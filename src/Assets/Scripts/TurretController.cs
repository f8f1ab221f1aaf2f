/*
 * A stationary turret that fires a bullet from its shoot locator every 2 seconds, along the
 * turret's rotation. On its first collision with an object tagged Bullet it explodes: particles
 * play, the script stops, the collider becomes a trigger, the meshes are hidden, and the object is
 * destroyed 10 seconds later. Start finds the child transforms that Update and Explode use.
 */
using UnityEngine;

public class TurretController : CartoonTanksBaseClass {
	private Transform mesh;
	private Transform turret;
	private Transform body;
	private Transform shootLocator;
	private Transform damageStatusLocator;
	private Transform explosionLocator;
	private ParticleControllerDestroyableObject particleControllerTurret;
	
	private float timeSinceLastShot;
	private float shotCooldown = 2;
	
	public float bulletBounces = 1.0f;
	
	public Transform DamageStatusLocator{
		get{return damageStatusLocator;}
		set{damageStatusLocator = value;}
	}
	
	public Transform ExplosionLocator{
		get{return explosionLocator;}
		set{explosionLocator = value;}
	}
	
	public ParticleControllerDestroyableObject ParticleControllerTurret{
		get{return particleControllerTurret;}
		set{particleControllerTurret = value;}
	}
	
	public Transform ShootLocator{
		get{return shootLocator;}
		set{shootLocator = value;}
	}
	public Transform Turret{
		get{return turret;}
		set{turret = value;}
	}
	
	private bool canCollide = true;
	
	void OnCollisionEnter(Collision _collision){
		if(_collision.gameObject.CompareTag("Bullet") && canCollide){
			Explode();
			// canCollide stops later bullet hits from exploding it again during the 10 seconds
			// before destruction.
			canCollide = false;
		}
	}

	void Start () {
		mesh = transform.Find("turret");
		
		turret = mesh.transform.Find("turret").transform;
		
		shootLocator = turret.Find("L_Shoot");
		damageStatusLocator = turret.transform.Find("L_Smoke");
		explosionLocator = mesh.transform.Find("L_Explosion");
		
		particleControllerTurret = transform.Find("p_particle_DestroyableObject").GetComponent<ParticleControllerDestroyableObject>();
	}
	
	void Update () {
		timeSinceLastShot += Time.deltaTime;
		
		// Each firing instantiates the bullet on this machine only. The bullet gets fixed values,
		// the turret's bounce count, the local player and a newly allocated view ID.
		if(timeSinceLastShot > shotCooldown){
			Transform shot = Instantiate(constants.bullet_prefab, shootLocator.position, turret.transform.rotation) as Transform;
			BulletController bullet = shot.GetComponent<BulletController>();
			
			NetworkViewID uniqueShotID = Network.AllocateViewID();
			bullet.InitializeBullet(12.5f, bulletBounces, 1f, Network.player, uniqueShotID, false);
			
			timeSinceLastShot = 0;
		}
	}
	
	private void Explode(){
		particleControllerTurret.Explode();
		
		enabled = false;
		// As a trigger, the hidden turret no longer physically blocks other objects.
		collider.isTrigger = true;
		
		Renderer[] turretRenders = mesh.GetComponentsInChildren<Renderer>();
		foreach(Renderer turretRender in turretRenders){
			turretRender.enabled = false;
		}
		
		Destroy(this.gameObject, 10);
	}
}
