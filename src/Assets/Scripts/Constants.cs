using UnityEngine;
using System.Collections;

/*
 * class that manages global constants. also manages misc objects
 */

public class Constants : MonoBehaviour {

    #region CONST
    // levels of the game
    public enum Levels
    {
        training_level,
        level01,
        level02,
        level03
    }

    // defines the indicator of an object:
    // good: green, medium: yellow, bad: red
    public enum objectCondition
    {
        good,
        medium,
        bad
    }

    // spawn points of a level
    public enum spawnPoints
    {
        standardSpawnPoints,
        freeSpawnPoint01,
        freeSpawnPoint02,
        freeSpawnPoint03,
        freeSpawnPoint04,
        freeSpawnPoint05,
        /// <summary>
        /// totalSpawnPoints is a count, not a spawn point: it equals 6, the number of entries
        /// before it.
        /// </summary>
        totalSpawnPoints
    }

    // teams a player can be in
    public enum teams
    {
        none,
        red,
        blue
    }

    // colors of the tanks, in the order they are given to players
    public enum tankColors
    {
        /// <summary>
        /// Indices match tankParts one to one, so both enums must keep the same order.
        /// </summary>
        red,
        blue,
        yellow,
        green
    }

    // material slots of a tank, one for each tank color
    public enum tankParts
    {
        tankred,
        tankblue,
        tankyellow,
        tankgreen
    }

    // connections a server takes and its port
    public enum connection
    {
        /// <summary>
        /// Four players, one for each tank colour.
        /// </summary>
        playerLimit = 4,
        playerLimit_servermode = 2,
        /// <summary>
        /// Enum members may reference a const, so defaultPort equals gamePort, 8080.
        /// </summary>
        defaultPort = gamePort
    }

    public const float tankBodyRotationSpeed = 10.0f;
    public const float firerate = 0.5f;
    public const float respawnrate = 5f;
    /// <summary>
    /// Each bounce adds this fraction of the starting velocity; at a speed of 12.5 that is 3.75 per
    /// bounce.
    /// </summary>
    public const float bounceSpeedFactor = 0.3f;

    public const float tank01_movementSpeed = 350.0f;
    /// <summary>
    /// Kept as float like the matching bullet fields, for example bulletBounces.
    /// </summary>
    public const float tank01_hitPoints = 3;

    /// <summary>
    /// The three tanks differ only in movement speed and hit points; their bullet values are
    /// identical.
    /// </summary>
    public const float tank01_bulletBounces = 2;
    public const float tank01_bulletSpeed = 12.5f;
    public const float tank01_bulletDamage = 1;
    public const float tank01_maxActiveShots = 2;

    public const float tank02_movementSpeed = 270.0f;
    public const float tank02_hitPoints = 4;

    public const float tank02_bulletBounces = 2;
    public const float tank02_bulletSpeed = 12.5f;
    public const float tank02_bulletDamage = 1;
    public const float tank02_maxActiveShots = 2;

    public const float tank03_movementSpeed = 550.0f;
    public const float tank03_hitPoints = 2;
    public const float tank03_bulletBounces = 2;
    public const float tank03_bulletSpeed = 12.5f;
    public const float tank03_bulletDamage = 1;
    public const float tank03_maxActiveShots = 2;

    public const int gamePort = 8080;

    // kills a player needs to win
    public const int killsToWin = 10;

    // kills a team needs to win
    public const int killsToWinTeam = 20;

    public const float MusicVolumeFactor = 0.1f;

    public const float bulletActivationTime = 0.05f;
    public const float maxBulletBounces = 6;
    /// <summary>
    /// 17.5 is the shared starting bullet speed of 12.5 plus two steps of bulletSpeedIncreaseFactor
    /// (2.5).
    /// </summary>
    public const float maxBulletSpeed = 17.5f;
    public const float bulletSpeedIncreaseFactor = 2.5f;
    public const float maxMaxActiveShots = 6;

    public const float tankRepairAmount = 2;

    public const float speedBoostMultiplicator = 2;
    public const float speedBoostDuration = 3;

    public const float rocketSpeedMultiplicator = 2;
    public const float rocketDamage = 2;

    public const float guidedMissileSpeedMultiplicator = 0.4f;
    public const float guidedMissileDamage = 2;
    public const float guidedMissileRotationFactor = 5;
    public const float guidedMissileDuration = 5;

    public const float mineDamage = 1;

    /// <summary>
    /// An interval of 0.01 s allows up to 100 updates per second.
    /// </summary>
    public const float moveUpdateInterval = 0.01f;
    public const float towerRotUpdateInterval = 0.01f;

    // script and gameobject names
    public const string tankControllerScriptName = "TankController";
    public const string playerSpawnpointScriptName = "PlayerSpawnpoint";
    public const string playerSpawningScriptName = "PlayerSpawning";
    public const string turretName = "Tank_Turret";
    public const string baseName = "Tank_Base";
    public const string shootLocatorName = "L_Shoot";
    public const string damageStatusLocatorName = "L_Smoke";
    public const string explosionLocatorName = "L_Explosion";
    public const string level_training_prefabName = "p_level_training";
    public const string level_01_prefabName = "p_level_01";
    public const string level_02_prefabName = "p_level_02";
    public const string level_03_prefabName = "p_level_03";
    public const string tank01_prefabName = "p_Tank_01";
    public const string tank02_prefabName = "p_Tank_02";
    public const string tank03_prefabName = "p_Tank_03";
    public const string mouseCollisionPlane_prefabName = "p_MouseCollisionPlane";
    public const string fireShotParticleSystem_prefabName = "p_particle_FireShot";
    public const string pickup_BulletBounces_prefabName = "p_pickup_PBulletBounce";
    public const string pickup_BulletSpeed_prefabName = "p_pickup_PBulletSpeed";
    public const string pickup_MaxActiveShots_prefabName = "p_pickup_PActiveShots";
    public const string pickup_AShield_prefabName = "p_pickup_AShield";
    public const string pickup_ASwitchWalls_prefabName = "p_pickup_ASwitchWalls";
    public const string pickup_ARepair_prefabName = "p_pickup_ARepair";
    public const string pickup_ASpeed_prefabName = "p_pickup_ASpeed";
    public const string pickup_AGuidedMissile_prefabName = "p_pickup_AGuidedMissile";
    public const string pickup_AMine_prefabName = "p_pickup_AMine";
    public const string pickup_ARocket_prefabName = "p_pickup_ARocket";
    /// <summary>
    /// Unity names an instantiated copy after its prefab plus "(Clone)". BulletController compares
    /// gameObject.name with this string, so it must match exactly, suffix included.
    /// </summary>
    public const string p_item_AShield_prefabName = "p_item_AShield(Clone)";
    public const string p_item_ShieldStart_prefabName = "p_item_ShieldStart(Clone)";
    public const string p_item_AMine_prefabName = "p_item_AMine(Clone)";
    public const string p_item_AClusterShot_prefabName = "p_item_AClusterShot(Clone)";
    public const string p_item_ARocket_prefabName = "p_item_ARocket(Clone)";
    public const string p_item_AGuidedMissile_prefabName = "p_item_AGuidedMissile(Clone)";

    // RPC-calls
    public const string RPC_setPlayer = "nSetPlayer"; // set a player for all other players
    /// <summary>
    /// Unity networking finds an RPC target by method name, so each of these strings must equal its
    /// [RPC] method name exactly.
    /// </summary>
    public const string RPC_spawnTank = "nSpawnTank"; // spawn a tank for a player
    public const string RPC_spawnPlayer = "nSpawnPlayer"; // spawn a player
    public const string RPC_respawnTank = "nRespawnTank"; // respawn a tank if its been destroyed
    public const string RPC_spawnBullet = "nSpawnBullet"; // spawn a bullet
    public const string RPC_spawnItem = "nSpawnItem";
    public const string RPC_useItemWithViewID = "nUseitemWithViewID";
    public const string RPC_useItemWithoutViewID = "nUseitemWithoutViewID";
    public const string RPC_moveTank = "nMoveTank"; // movement of a tank
    public const string RPC_damageTank = "nDamageTank"; // tank takes damage, display according effects and react
    public const string RPC_moveGuidedMissile = "nMoveGuidedMissile";
    public const string RPC_rotateTurret = "nRotateTurret"; // turret rotations of a tank
    public const string RPC_fireShot = "nFireShot"; // a tank fires a shot
    public const string RPC_initializeLevel = "nInitializeLevel"; // initialize a specific level
    public const string RPC_switchWalls = "nSwitchWalls"; // switch the walls
    public const string RPC_cleanUpAfterPlayer = "nCleanUpAfterPlayer"; // clean the game object after a player id disconnected
    public const string RPC_playAnimation = "nPlayAnimation"; // play an animation

    // Animation strings
    public const string anim_tankIdle = "idle";
    /// <summary>
    /// Animation.Play looks clips up by name, so these strings must equal the clip names.
    /// </summary>
    public const string anim_tankIdleLong = "idleLong";
    public const string anim_tankMove = "move";
    public const string anim_tankShoot = "shoot";
    public const string anim_tankCheer = "cheer";

    /// <summary>
    /// Same name as the tank idle clip; each is played on its own object's animation component.
    /// </summary>
    public const string anim_dummyIdle = "idle";
    public const string anim_dummyRise = "rise";
    public const string anim_dummyFall = "fall";

    #endregion

    // object references
    public Transform tank01_prefab;
    public Transform tank02_prefab;
    public Transform tank03_prefab;
    public Transform bullet_prefab;
    public GameObject itemShieldStart_prefab;
    public GameObject itemShield_prefab;
    public GameObject itemMine_prefab;
    public GameObject itemRocket_prefab;
    public GameObject itemGuidedMissile_prefab;

    // references to pickup objects
    public GameObject pickup_BulletBounces_prefab;
    public GameObject pickup_BulletSpeed_prefab;
    public GameObject pickup_MaxActiveShots_prefab;
    public GameObject pickup_AShield_prefab;
    public GameObject pickup_ASwitchWalls_prefab;
    public GameObject pickup_ARepair_prefab;
    public GameObject pickup_ASpeed_prefab;
    public GameObject pickup_AGuidedMissile_prefab;
    public GameObject pickup_AMine_prefab;
    public GameObject pickup_ARocket_prefab;

    // arraylists for useful scripts
    public static ArrayList tankControllerScripts = new ArrayList();
    /// <summary>
    /// Static, so one list is shared by every instance and kept across scene loads.
    /// BulletController removes itself in Explode.
    /// </summary>
    public static ArrayList bulletControllerScripts = new ArrayList();
}
