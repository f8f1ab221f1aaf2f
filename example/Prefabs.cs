/*
 * Builds every prefab once, through Engine.CreatePrefab, and keeps them in static fields for
 * scripts and scenes to read. Build must run before Fill and before any scene that uses the
 * fields, since until then they are null; Game.Boot calls it before loading the menu. Fill copies
 * the references into a level's Constants component. Each builder sets up the root's scripts,
 * sounds, physics and network view, then nests meshes, locator objects and particle emitters under
 * it using Parts.
 */
using UnityEngine;

namespace Example
{
    // Every prefab the scripts instantiate or reference, built once and kept out of the scene.
    public static class Prefabs
    {
        /// <summary>
        /// The tanks and the bullet are kept as Transforms because Constants takes them that way;
        /// the rest are GameObjects.
        /// </summary>
        public static Transform Tank01, Tank02, Tank03, Bullet;
        public static GameObject ShieldStart, Shield, Mine, Rocket, GuidedMissile;
        public static GameObject PBulletBounce, PBulletSpeed, PActiveShots;
        public static GameObject AShield, ASwitchWalls, ARepair, ASpeed, AGuidedMissile, AMine, ARocket;
        public static GameObject FloatingTexturePlane, OptionsPrefab;

        /// <summary>
        /// Set before building starts, so a second Build returns at once and keeps the first set of
        /// prefabs instead of making duplicates.
        /// </summary>
        static bool built;

        public static void Build()
        {
            if (built)
            {
                return;
            }
            built = true;
            Tank01 = Tank("p_Tank_01").transform;
            Tank02 = Tank("p_Tank_02").transform;
            Tank03 = Tank("p_Tank_03").transform;
            Bullet = BulletPrefab().transform;
            ShieldStart = ShieldPrefab("p_item_ShieldStart");
            Shield = ShieldPrefab("p_item_AShield");
            Mine = MinePrefab();
            Rocket = Missile("p_item_ARocket", "Rocket", "p_particle_Rocket");
            GuidedMissile = Missile("p_item_AGuidedMissile", "guided_missile", "p_particle_GuidedMissile");
            PBulletBounce = Pickup("p_pickup_PBulletBounce");
            PBulletSpeed = Pickup("p_pickup_PBulletSpeed");
            PActiveShots = Pickup("p_pickup_PActiveShots");
            AShield = Pickup("p_pickup_AShield");
            ASwitchWalls = Pickup("p_pickup_ASwitchWalls");
            ARepair = Pickup("p_pickup_ARepair");
            ASpeed = Pickup("p_pickup_ASpeed");
            AGuidedMissile = Pickup("p_pickup_AGuidedMissile");
            AMine = Pickup("p_pickup_AMine");
            ARocket = Pickup("p_pickup_ARocket");
            FloatingTexturePlane = FloatingTexturePrefab();
            OptionsPrefab = OptionsObject();
        }

        // The prefab references that a level's Constants holds.
        public static void Fill(Constants c)
        {
            // Assigns nineteen references one by one, so a prefab added to Build also needs a line
            // here to reach a level. FloatingTexturePlane and OptionsPrefab are not copied; Scenes
            // hands those out directly.
            c.tank01_prefab = Tank01;
            c.tank02_prefab = Tank02;
            c.tank03_prefab = Tank03;
            c.bullet_prefab = Bullet;
            c.itemShieldStart_prefab = ShieldStart;
            c.itemShield_prefab = Shield;
            c.itemMine_prefab = Mine;
            c.itemRocket_prefab = Rocket;
            c.itemGuidedMissile_prefab = GuidedMissile;
            c.pickup_BulletBounces_prefab = PBulletBounce;
            c.pickup_BulletSpeed_prefab = PBulletSpeed;
            c.pickup_MaxActiveShots_prefab = PActiveShots;
            c.pickup_AShield_prefab = AShield;
            c.pickup_ASwitchWalls_prefab = ASwitchWalls;
            c.pickup_ARepair_prefab = ARepair;
            c.pickup_ASpeed_prefab = ASpeed;
            c.pickup_AGuidedMissile_prefab = AGuidedMissile;
            c.pickup_AMine_prefab = AMine;
            c.pickup_ARocket_prefab = ARocket;
        }

        /// <summary>
        /// The three tanks are built the same way and differ only in their prefab names.
        /// </summary>
        static GameObject Tank(string name)
        {
            GameObject root = Engine.CreatePrefab(name);
            // Both the root and the hull collider child carry the Tank tag.
            root.tag = "Tank";
            TankController tank = root.AddComponent<TankController>();
            tank.sUseItemRepair = Parts.Clip("use_repair");
            tank.sUseItemBoost = Parts.Clip("use_boost");
            tank.sDropItem = Parts.Clip("drop_item");
            tank.sVictory = Parts.Clip("victory");
            tank.sLose = Parts.Clip("lose");
            tank.sCheer = Parts.Clip("cheer");
            tank.sExplode = Parts.Clip("explode_tank");
            tank.sDamageTank = Parts.Clip("damage_tank");
            tank.sRespawnPlayer = Parts.Clip("respawn_player");
            root.AddComponent<Rigidbody>();
            root.AddComponent<ConfigurableJoint>();
            root.AddComponent<NetworkView>();
            // An audio source with no clip, so it stays silent until a sound is played on it.
            Parts.Audio(root);
            // idle and move loop; idleLong, cheer and shoot play once.
            Parts.Anim(root, new string[] { "idle", "move" }, "idleLong", "cheer", "shoot");

            // the model: turret (with the painted shell) and base, with their locators
            GameObject mesh = Parts.Obj("Tank", root);
            GameObject turret = Parts.Obj("Tank_Turret", mesh);
            // The shoot locator sits half a unit along the turret's negative z, so it turns with
            // the turret.
            Parts.Obj("L_Shoot", turret, 0, 0, -0.5f);
            GameObject turretMesh = Parts.Obj("Tank_Turret1", turret);
            Parts.Mesh(turretMesh, Parts.Mat("tank_turret", 0.5f, 0.5f, 0.5f));
            // A chain of four plain objects under the turret mesh; the painted shell's renderer
            // sits on the innermost one, joint5.
            GameObject joint = Parts.Obj("joint5", Parts.Obj("transform1", Parts.Obj("Skeleton_Char", Parts.Obj("Tank_Char", turretMesh))));
            MeshRenderer shell = joint.AddComponent<MeshRenderer>();
            // Five materials in this order: red, blue, yellow, green, then a white paint entry.
            shell.materials = new Material[]
            {
                Parts.Mat("tank_red", 1, 0, 0),
                Parts.Mat("tank_blue", 0, 0, 1),
                Parts.Mat("tank_yellow", 1, 1, 0),
                Parts.Mat("tank_green", 0, 1, 0),
                Parts.Mat("tank_paint", 1, 1, 1),
            };
            GameObject body = Parts.Obj("Tank_Base", mesh);
            Parts.Mesh(body, Parts.Mat("tank_base", 0.4f, 0.4f, 0.3f));
            // The smoke locator follows the base, while the explosion locator hangs on the model
            // root, half a unit up.
            Parts.Obj("L_Smoke", body, 0, 0.5f, 0);
            Parts.Obj("L_Explosion", mesh, 0, 0.5f, 0);

            // effects
            GameObject fx = Parts.Obj("p_particle_Tank", root);
            fx.AddComponent<ParticleControllerTank>();
            GameObject damage = Parts.Obj("DamageStatus", fx);
            Parts.Emitter(damage, "Smoke");
            Parts.Emitter(damage, "Fire");
            GameObject explosion = Parts.Obj("TankExplosion", fx);
            Parts.Emitter(explosion, "InnerCore");
            Parts.Emitter(explosion, "OuterCore");
            Parts.Emitter(explosion, "Smoke");
            Parts.Emitter(explosion, "Sparks");
            FireShot(fx);
            Parts.Emitter(fx, "RepairTank");
            GameObject boost = Parts.Emitter(fx, "SpeedBoost");
            // The speed-boost trail exists but starts disabled.
            boost.AddComponent<TrailRenderer>().enabled = false;
            Parts.Emitter(fx, "SpawnTank");

            GameObject team = Parts.Obj("TeamPlane", root, 0, -0.45f, 0);
            // The team marker sits just below the tank's origin, with its renderer hidden from the
            // start.
            Parts.Mesh(team, Parts.Mat("team_plane", 1, 1, 1), false);

            // The hull collider is a child offset 0.1 up, 1.5 by 0.8 by 1.5, solid rather than a
            // trigger.
            GameObject hull = Parts.Obj("TankCollider", root, 0, 0.1f, 0, "Tank");
            Parts.Box(hull, 1.5f, 0.8f, 1.5f);
            return root;
        }

        /// <summary>
        /// Public because the training turret in Scenes reuses the same muzzle effects: four
        /// emitters, all starting off.
        /// </summary>
        public static void FireShot(GameObject parent)
        {
            GameObject shot = Parts.Obj("FireShot", parent);
            Parts.Emitter(shot, "fireSmall");
            Parts.Emitter(shot, "fireBig");
            Parts.Emitter(shot, "smoke");
            Parts.Emitter(shot, "turretSmoke");
        }

        /// <summary>
        /// Shared by the bullet, the mine and both missiles: three idle emitters under an object
        /// named Explode.
        /// </summary>
        static void Explode(GameObject parent)
        {
            GameObject explode = Parts.Obj("Explode", parent);
            Parts.Emitter(explode, "InnerCore");
            Parts.Emitter(explode, "OuterCore");
            Parts.Emitter(explode, "smoke");
        }

        static GameObject BulletPrefab()
        {
            GameObject root = Engine.CreatePrefab("p_Bullet");
            root.tag = "Bullet";
            BulletController bullet = root.AddComponent<BulletController>();
            bullet.sShootBullet = Parts.Clip("shoot_bullet");
            bullet.sExplodeBullet = Parts.Clip("explode_bullet");
            bullet.sBounceBullet = Parts.Clip("bounce_bullet");
            root.AddComponent<Rigidbody>();
            // A solid sphere of radius 0.2 sits on the root itself, next to its Rigidbody.
            Parts.Ball(root, 0.2f);
            root.AddComponent<NetworkView>();
            Parts.Audio(root);
            Parts.Mesh(Parts.Obj("bullet", root), Parts.Mat("bullet", 0.2f, 0.2f, 0.2f));

            GameObject fx = Parts.Obj("p_particle_Bullet", root);
            // Eight materials: a smoke colour and a trail colour for each of red, blue, yellow and
            // green.
            ParticleControllerBullet particles = fx.AddComponent<ParticleControllerBullet>();
            particles.trailSmokeRed = Parts.Mat("trail_smoke_red", 1, 0, 0);
            particles.trailSmokeBlue = Parts.Mat("trail_smoke_blue", 0, 0, 1);
            particles.trailSmokeYellow = Parts.Mat("trail_smoke_yellow", 1, 1, 0);
            particles.trailSmokeGreen = Parts.Mat("trail_smoke_green", 0, 1, 0);
            particles.trailrendererRed = Parts.Mat("trail_red", 1, 0, 0);
            particles.trailrendererBlue = Parts.Mat("trail_blue", 0, 0, 1);
            particles.trailrendererYellow = Parts.Mat("trail_yellow", 1, 1, 0);
            particles.trailrendererGreen = Parts.Mat("trail_green", 0, 1, 0);
            Explode(fx);
            // The smoke trail emits from the start and carries an enabled trail renderer, unlike
            // the tank's boost trail.
            Parts.Emitter(fx, "SmokeTrail", true).AddComponent<TrailRenderer>();
            Parts.Emitter(fx, "Bounce");
            return root;
        }

        /// <summary>
        /// ShieldStart and Shield come from this one builder and differ only in name.
        /// </summary>
        static GameObject ShieldPrefab(string name)
        {
            GameObject root = Engine.CreatePrefab(name);
            ItemActive_Shield shield = root.AddComponent<ItemActive_Shield>();
            shield.shieldRed = Parts.Mat("shield_red", 1, 0, 0, 0.5f);
            shield.shieldBlue = Parts.Mat("shield_blue", 0, 0, 1, 0.5f);
            shield.shieldYellow = Parts.Mat("shield_yellow", 1, 1, 0, 0.5f);
            shield.shieldGreen = Parts.Mat("shield_green", 0, 1, 0, 0.5f);
            Parts.Mesh(root, Parts.Mat("shield", 1, 1, 1, 0.5f));
            ShieldUvAnimation uv = root.AddComponent<ShieldUvAnimation>();
            // The UV animation's target is the shield root itself.
            uv.iShield = root;
            uv.iSpeed = 0.5f;
            // A trigger sphere of radius 1.3, so the shield reports overlaps but does not block
            // anything.
            Parts.Ball(root, 1.3f, true);
            root.AddComponent<NetworkView>();
            return root;
        }

        static GameObject MinePrefab()
        {
            // The mine's only collider is a trigger box 1.2 by 1 by 1.2, and it has no Rigidbody.
            GameObject root = Engine.CreatePrefab("p_item_AMine");
            root.AddComponent<ItemActive_Mine>().sMineActivated = Parts.Clip("mine_activated");
            Parts.Box(root, 1.2f, 1, 1.2f, true);
            root.AddComponent<NetworkView>();
            Parts.Audio(root);
            Parts.Mesh(Parts.Obj("mine", root), Parts.Mat("mine", 0.3f, 0.3f, 0.3f));
            Parts.Mesh(Parts.Obj("schadow_plane", root), Parts.Mat("shadow", 0, 0, 0, 0.5f));
            GameObject fx = Parts.Obj("particleMine", root);
            fx.AddComponent<ParticleControllerMine>();
            Explode(fx);
            return root;
        }

        // The rocket and the guided missile: a trigger until they leave the firing tank.
        static GameObject Missile(string name, string meshName, string particleName)
        {
            GameObject root = Engine.CreatePrefab(name);
            // Only the exact name p_item_ARocket gets the rocket script; any other name gets the
            // guided-missile one. The same test picks the particle controller further down.
            if (name == "p_item_ARocket")
            {
                root.AddComponent<ItemActive_Rocket>();
            }
            else
            {
                root.AddComponent<ItemActive_GuidedMissile>();
            }
            root.AddComponent<Rigidbody>();
            // A trigger sphere of radius 0.35, alongside the Rigidbody added just before.
            Parts.Ball(root, 0.35f, true);
            root.AddComponent<NetworkView>();
            // The flight clip is named from meshName, for example Rocket_flight, and loops. Having
            // a clip also makes it play on awake, so the sound starts with the missile.
            Parts.Audio(root, Parts.Clip(meshName + "_flight"), true);
            Parts.Mesh(Parts.Obj(meshName, root), Parts.Mat(meshName, 0.6f, 0.6f, 0.6f));
            GameObject fx = Parts.Obj(particleName, root);
            if (name == "p_item_ARocket")
            {
                fx.AddComponent<ParticleControllerRocket>();
            }
            else
            {
                fx.AddComponent<ParticleControllerGuidedMissile>();
            }
            Explode(fx);
            // The missile smoke trail emits from the start but gets no trail renderer.
            Parts.Emitter(fx, "SmokeTrail", true);
            return root;
        }

        /// <summary>
        /// All ten pickups share this layout and differ only in their name, which also names their
        /// material.
        /// </summary>
        static GameObject Pickup(string name)
        {
            GameObject root = Engine.CreatePrefab(name);
            // Tagged Item, with a trigger cube of side 1 on the root.
            root.tag = "Item";
            root.AddComponent<ItemPickup>().sPickupSound = Parts.Clip("pickup");
            Parts.Box(root, 1, 1, 1, true);
            Parts.Mesh(root, Parts.Mat(name, 1, 1, 1));
            root.AddComponent<NetworkView>();
            Parts.Audio(root);
            // The pickup emitter starts off.
            Parts.Emitter(root, "pickup_item");
            return root;
        }

        static GameObject FloatingTexturePrefab()
        {
            GameObject root = Engine.CreatePrefab("p_FloatingTexture");
            FloatingTexture floating = root.AddComponent<FloatingTexture>();
            floating.fadeOutTimeFactor = 1f;
            floating.moveUpFactor = 1f;
            Parts.Mesh(root, Parts.Mat("floating_texture", 1, 1, 1));
            return root;
        }

        static GameObject OptionsObject()
        {
            GameObject root = Engine.CreatePrefab("Options");
            Options options = root.AddComponent<Options>();
            // Music and sound effects both start on.
            options.isMusicOn = true;
            options.isSoundFXOn = true;
            root.AddComponent<KongregateAPI>();
            root.AddComponent<NetworkView>();
            return root;
        }
    }
}
