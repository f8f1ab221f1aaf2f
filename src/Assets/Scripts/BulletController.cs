using UnityEngine;
using System.Collections.Generic;

/*
 * class for bullet scripts
 */

public class BulletController : CartoonTanksBaseClass
{
    // reference to the players netowrk player
    NetworkPlayer owner;

    // reference to the tank that fired the bullet
    TankController originTankController;
    // reference to bullet particle effect
    ParticleControllerBullet emitterController;

    // audio clips
    public AudioClip sShootBullet;
    public AudioClip sExplodeBullet;
    public AudioClip sBounceBullet;

    private float bulletSpeed;
    private float bulletBounces;
    private float bulletDamage;

    // used to determine the bullets speed and direction
    private Vector3 velocity;
    // used for BounceBack to calculate the max bullet speed
    private Vector3 originVelocity;

    // helper for lifetime
    private float destroyTimer = 0;

    // lifetime of the bullet
    private float timeToLive = 20f;

    public NetworkPlayer Owner
    {
        get { return owner; }
        set { owner = value; }
    }
    public TankController OriginTankController
    {
        get { return originTankController; }
        set { originTankController = value; }
    }
    public float BulletBounces
    {
        get { return bulletBounces; }
        set { bulletBounces = value; }
    }
    public float BulletDamage
    {
        get { return bulletDamage; }
        set { bulletDamage = value; }
    }

    public float BulletSpeed
    {
        get { return bulletSpeed; }
        set { bulletSpeed = value; }
    }

    /// <summary>
    /// Start reads bulletSpeed, so InitializeBullet must set it first or velocity stays zero. The
    /// bullet starts as a trigger and only turns solid in OnTriggerExit, after leaving a Tank or
    /// Level collider.
    /// </summary>
    void Start()
    {
        emitterController = this.transform.Find("p_particle_Bullet").GetComponent<ParticleControllerBullet>();

        // calculate bullets velocity in forward direction
        velocity = this.transform.forward * bulletSpeed;
        // dont bounce off the x-y-plane
        velocity.y = 0;
        // save velocity for BounceBack
        originVelocity = velocity;
        // dont destroy the bullets trigger
        collider.isTrigger = true;

        // if needed play shoot sound
        if (sShootBullet != null && options.isSoundFXOn)
        {
            audio.PlayOneShot(sShootBullet);
        }
    }

    /// <summary>
    /// The order of checks decides the outcome. A Bullet or DummyTarget hit always explodes, tanks
    /// and switch walls bounce or damage, and anything else reflects off the first contact.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        #region BulletCollision
        // if bullet has collided with anoter bullet, explode one
        if (collision.collider.tag.Equals("Bullet") || collision.collider.tag.Equals("DummyTarget"))
        {
            Explode();
        }
        // if one of the tanks has been hit...
        else if (collision.collider.tag.Equals("Tank"))
        {
            TankController tmpTankController = collision.gameObject.GetComponent<TankController>();

            // if the tank has a shiel...
            if (tmpTankController.IsShielded)
            {
                // just make the bullet bounce back
                bulletBounces++;
                // The increment cancels the decrement inside BounceBack, so a shielded tank
                // returns the bullet without using up a bounce, even when none are left.
                BounceBack();
            }
            // ... else damage it
            else
            {
                
                // send RPC to the one that got hit
                if (Network.isServer)
                {
                    // Only the server sends the damage, to every peer, so each hit is sent once
                    // rather than by every peer that sees the collision.
                    networking.networkView.RPC(Constants.RPC_damageTank, RPCMode.All, tmpTankController.networkView.viewID, bulletDamage);
                }

                // let the other tank know that another tank killed him
                if (tmpTankController.HitPoints <= 0 && originTankController != null)
                {
                    // Kill credit needs the firing tank; a bullet spawned without one gives none.
                    originTankController.KilledEnemy(tmpTankController.Owner);
                }

                // destroy bullet
                Explode();
            }

            // Counted only on the peer that owns the firing tank, for shielded tanks as well as
            // damaged ones.
            if (originTankController != null && Network.player == originTankController.Owner)
            {
                Statistics.shotsHit++;
                KongregateAPI.SubmitStatistic("shotsHit", 1u);
            }
        }
        else if (collision.collider.CompareTag("SwitchWalls"))
        {
            // As with a shielded tank, switch walls send the bullet back without costing a bounce.
            bulletBounces++;
            BounceBack();

        }
        // hit a shield that was fired by me..
        else if (collision.collider.gameObject.name.Equals(Constants.p_item_AShield_prefabName))
        {
            // Unlike a shielded tank, a shield item does cost a bounce, and at zero bounces the
            // bullet explodes.
            ItemActive_Shield tmpItemAShield = collision.collider.gameObject.GetComponent<ItemActive_Shield>();
            Debug.Log(tmpItemAShield.Owner + " bulletowner: " + owner);
            // make the bullet bounce back...
                BounceBack();
        }
        else
        {
            BounceOff(collision.contacts[0]);
        }
        #endregion
    }

    void OnTriggerExit(Collider _collider)
    {
        if (_collider.collider.tag.Equals("Tank") || _collider.collider.tag.Equals("Level"))
        {
            this.collider.isTrigger = false;
        }
    }

    /// <summary>
    /// At zero or fewer bounces left the bullet explodes. Either way the count drops by one, so it
    /// goes below zero after an explosion.
    /// </summary>
    public void BounceOff(ContactPoint _contact)
    {
        if (bulletBounces <= 0)
        {
            Explode();
        }
        else
        {
            emitterController.Bounce();
            // reflect velocity
            velocity = Vector3.Reflect(velocity, _contact.normal);
            // dont bounce off the x-y-plane
            velocity.y = 0;
            // also reflect origin velocity vor IncreaseBulletSpeed
            originVelocity = Vector3.Reflect(originVelocity, _contact.normal);
            // dont bounce off the x-y-plane
            originVelocity.y = 0;
            // adjust orientation to reflected velocity
            Quaternion rotation = Quaternion.identity;
            rotation.SetLookRotation(velocity);
            this.transform.rotation = rotation;
            IncreaseBulletSpeed();

            // if needed play bounce sound
            if (sBounceBullet != null && options.isSoundFXOn)
            {
                audio.PlayOneShot(sBounceBullet);
            }

        }
        bulletBounces--;
    }
    // used for shields
    public void BounceBack()
    {
        if (bulletBounces <= 0)
        {
            Explode();
        }
        else
        {
            emitterController.Bounce();

            // just reverse the direction...
            velocity = velocity * -1;
            // also reflect origin velocity vor IncreaseBulletSpeed
            originVelocity = originVelocity * -1;

            // dont bounce off the x-y-plane
            velocity.y = 0;

            // adjust orientation to reflected velocity
            Quaternion rotation = Quaternion.identity;
            rotation.SetLookRotation(velocity);
            this.transform.rotation = rotation;
            IncreaseBulletSpeed();

            // if needed play bounce sound
            if (sBounceBullet != null && options.isSoundFXOn)
            {
                audio.PlayOneShot(sBounceBullet);
            }

        }
        bulletBounces--;
    }
    // checks if bullets speed can be increased and does this if needed
    private void IncreaseBulletSpeed()
    {
        // Each bounce adds 30% of the starting velocity until speed reaches twice the start.
        // Starting at 12.5 with both vectors aligned: 16.25, 20, 23.75, 27.5, then no more, so the
        // final speed can pass twice the start by up to one step.
        if (velocity.magnitude < 2 * originVelocity.magnitude)
        {
            velocity = velocity + originVelocity * Constants.bounceSpeedFactor;
        }
    }

    /// <summary>
    /// Runs every physics step while touching and reflects once per contact point. originVelocity
    /// is not reflected here, so afterwards it can point another way than velocity.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        foreach (ContactPoint contact in collision.contacts)
        {
            // reflect velocity
            velocity = Vector3.Reflect(velocity, contact.normal);
            // dont bounce off the x-y-plane
            velocity.y = 0;
            // adjust orientation to reflected velocity
            Quaternion rotation = Quaternion.identity;
            rotation.SetLookRotation(velocity);
            this.transform.rotation = rotation;
        }
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed timestep. The position moves by minus
    /// velocity.
    /// </summary>
    void FixedUpdate()
    {
        // apply bullet velocity to the bullets position
        this.transform.position -= velocity * Time.deltaTime;

        // count towards lifetime and check if time has passed
        destroyTimer += Time.deltaTime;
        // After timeToLive (20 s) the bullet explodes even with bounces left.
        if (destroyTimer > timeToLive)
        {
            Explode();
        }
    }

    public void InitializeBullet(float _bulletSpeed, float _bulletBounces, float _bulletDamage, 
                                    NetworkPlayer _player, NetworkViewID _allocatedViewID, bool _isAssignedToTank)
    {
        bulletSpeed = _bulletSpeed;
        bulletBounces = _bulletBounces;
        bulletDamage = _bulletDamage;

        owner = _player;
        this.networkView.viewID = _allocatedViewID;

        // if bullet should have a tank assigned, do so...
        if (_isAssignedToTank)
        {
            GameObject[] tankObjects = GameObject.FindGameObjectsWithTag("Tank"); //find all possibilities
            foreach (var tankObject in tankObjects)
            {
                if (tankObject.transform.parent == null) //needed for deactivated playing field of levels
                {
                    TankController tmpTankController = tankObject.transform.GetComponent<TankController>();
                    // Every root tank with this owner matches, and each match raises its
                    // ActiveShots; the loop does not stop at the first.
                    if (tmpTankController.Owner == owner)
                    {
                        originTankController = tmpTankController;
                        tmpTankController.ActiveShots++;

                        // Looked up here as well as in Start, so the trail colour can be set
                        // before Start has run.
                        emitterController = this.transform.Find("p_particle_Bullet").GetComponent<ParticleControllerBullet>();
                        emitterController.SetTrailColor(originTankController.TankColor);
                    }
                }
            }
        }

        // add Bullet to the buffer so its available to all future players
        if (Network.isServer)
        {
            // Paired with RemoveFromBuffer in Explode; both happen on the server only.
            networkBuffer.AddToBuffer(owner, this.networkView.viewID);
        }
    }

    void Explode()
    {
        // let the bullet explode
        emitterController.Explode();

        // Hide the arrow mesh
        Transform arrowMesh = this.transform.Find("bullet");
        MeshRenderer arrowMeshRenderer = arrowMesh.GetComponent<MeshRenderer>();
        arrowMeshRenderer.enabled = false;

        // Disabling stops FixedUpdate, so the bullet stops moving and the lifetime check cannot
        // explode it again. Turning off collisions keeps further hits from calling Explode.
        this.enabled = false;
        this.rigidbody.detectCollisions = false;
        Constants.bulletControllerScripts.Remove(this);
        if (Network.isServer)
        {
            networkBuffer.RemoveFromBuffer(owner, this.networkView.viewID);
        }
        // The object is kept for five seconds so the explosion effect and sound can play out.
        Destroy(this.gameObject, 5);

        if (originTankController != null)
        {
            // Balances the ActiveShots increment made in InitializeBullet.
            originTankController.ActiveShots--;
        }

        // if needed play explode sound
        if (sExplodeBullet != null && options.isSoundFXOn)
        {
            audio.PlayOneShot(sExplodeBullet);
        }
    }
}
