/*
 * Plays the game in-process through Play. Most tests host a game from the menu with Hosted and put
 * the host's tank at a chosen point. They then advance play time with Play.Do commands (axes,
 * keys, waits) and assert on positions, hit points, animations, particle bursts and static score
 * state. Emitted reads how many particles a named child emitter has sent, the usual sign that an
 * effect fired. Each test owns its Play inside a using block.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Driving, shooting, scoring, items and the training level in a game hosted from the menu.
public class GameplayTests
{
    /// <summary>
    /// Hosts "arena" through the menu, clicks "back" to close the tank-choice window that hosting
    /// opens, and lets 3.1 seconds of play time pass. Only then does it move the host's tank, so
    /// the spawn point picked at hosting doesn't matter.
    /// </summary>
    static Play Hosted(float x, float z)
    {
        Play play = new Play();
        play.Host("arena");
        play.Click("back");
        play.Do("wait 3.1");
        play.Tank.transform.position = new Vector3(x, 0.5f, z);
        return play;
    }

    /// <summary>
    /// Follows the path under the owner and returns the emitter's emitted count, 1 after a single
    /// burst; a wrong path makes Find return null and the call throw.
    /// </summary>
    static int Emitted(Component owner, string path)
    {
        return owner.transform.Find(path).particleEmitter.emitted;
    }

    [Fact]
    public void AxesDriveTheTankUpToTheWallsAndTurnItsBodyWhileTheTurretFollowsTheMouse()
    {
        using (Play play = Hosted(-10, -7))
        {
            TankController tank = play.Tank;
            // Both direction checks below expect forward vectors opposite to the inputs: driving
            // toward +x leaves the body near -x, and aiming toward +z leaves the turret near -z.
            play.Aim(new Vector3(-6.5f, 0, 8));
            play.Do("axis Horizontal 1", "wait 0.5");
            // Distance is time × 350 × FixedStep, the tank's MovementSpeed scaled by the step;
            // with a 0.02 step that is 7 units a second, ending at -6.5.
            Assert.Equal(-10 + 0.5f * 350 * Engine.FixedStep, tank.transform.position.x, 1);
            Assert.True(tank.Body.forward.x < -0.9f);
            Assert.True(tank.animation.IsPlaying("move"));
            Assert.True(tank.Turret.forward.z < -0.9f);

            // After release, 0.1 s settles the tank; the next 0.2 s must show no drift at all and
            // the idle animation.
            play.Do("axis Horizontal 0", "wait 0.1");
            float stopped = tank.transform.position.x;
            play.Do("wait 0.2");
            Assert.Equal(stopped, tank.transform.position.x);
            Assert.True(tank.animation.IsPlaying("idle"));

            // Pushing toward -x for 2 s must leave the tank at -14.25, 0.75 inside x -15, checked
            // to two decimals.
            play.Do("axis Horizontal -1", "wait 2");
            Assert.Equal(-15 + 0.75f, tank.transform.position.x, 2);
        }
    }

    [Fact]
    public void AShotFlashesBouncesOffWallsSpeedsUpAndExplodesWhenItsBouncesAreSpent()
    {
        using (Play play = Hosted(-10, -7))
        {
            TankController tank = play.Tank;
            // shotsFired is static, so it is compared with its value before this shot rather than
            // with 1.
            uint fired = Statistics.shotsFired;
            // From (-10, -7) the aim point (-14, -3) lies on the diagonal toward the -x wall, so
            // the shot meets walls and bounces.
            play.Aim(new Vector3(-14, 0, -3));
            play.Do("key Fire1", "wait 0.04");
            Assert.Equal(1, Emitted(tank, "p_particle_Tank/FireShot/fireSmall"));
            Assert.Contains("shoot", tank.animation.history);
            Assert.Equal(fired + 1, Statistics.shotsFired);

            BulletController bullet = GameObject.FindGameObjectsWithTag("Bullet").Single().GetComponent<BulletController>();
            List<float> speeds = new List<float>();
            // Samples the bullet every 0.02 s until it disables itself; each distance divided by
            // FixedStep is a speed, and the 500-sample cap fails the test instead of looping
            // forever.
            for (Vector3 last = bullet.transform.position; bullet.enabled; last = bullet.transform.position)
            {
                play.Do("wait 0.02");
                speeds.Add((bullet.transform.position - last).magnitude / Engine.FixedStep);
                Assert.True(speeds.Count < 500);
            }
            // The launch speed is 12.5 and the fastest sample 20, so speed grows with bounces. The
            // bullet then shows two bounce bursts, one explosion and a bounce counter left at -1,
            // with no shots left active on the tank.
            Assert.Equal(12.5f, speeds.First(), 1);
            Assert.Equal(20f, speeds.Max(), 1);
            Assert.Equal(2, Emitted(bullet, "p_particle_Bullet/Bounce"));
            Assert.Equal(1, Emitted(bullet, "p_particle_Bullet/Explode/InnerCore"));
            Assert.Equal(-1f, bullet.BulletBounces);
            Assert.Equal(0f, tank.ActiveShots);
            // Unity's overloaded == reports the object destroyed five seconds after it exploded,
            // though the reference remains.
            play.Do("wait 5.1");
            Assert.True(bullet == null);
        }
    }

    [Fact]
    public void AShieldSendsABulletBackAndLeavesTheTankWhole()
    {
        using (Play play = Hosted(-10, -7))
        {
            TankController other = play.Other(-5, -7);
            // Broadcasts the item-use RPC as player 1 with a fresh view ID, naming the other
            // tank's view ID and the shield pickup, so that tank raises a shield.
            play.Global<Networking>().networkView.RPC("nUseitemWithViewID", RPCMode.All, Play.Player(1), Network.AllocateViewID(),
                other.networkView.viewID, "p_pickup_AShield");
            play.Aim(other.transform.position);
            play.Do("key Fire1", "wait 0.5");
            BulletController bullet = GameObject.FindGameObjectsWithTag("Bullet").Single().GetComponent<BulletController>();
            // The bullet has bounced once off the shield and is travelling back toward -x past -6,
            // and the other tank keeps its 3 hit points.
            Assert.Equal(3f, other.HitPoints);
            Assert.Equal(1, Emitted(bullet, "p_particle_Bullet/Bounce"));
            Assert.True(bullet.transform.position.x < -6);
        }
    }

    [Fact]
    public void AShotWithoutATankOfItsOwnExplodesOnTheTankItKills()
    {
        using (Play play = Hosted(-10, -7))
        {
            TankController other = play.Other(-6, -7);
            other.HitPoints = 1;
            // set up as TurretController sets up its shots, leaving the host's tank toward the other
            Transform shot = Object.Instantiate(play.Global<Constants>().bullet_prefab, new Vector3(-10, 0.5f, -7), Quaternion.LookRotation(new Vector3(-1, 0, 0))) as Transform;
            // Speed 12.5 matches a fired shot; the shot starts inside the host's tank, yet it is
            // expected to reach and kill the one-hit-point tank at -6.
            BulletController bullet = shot.GetComponent<BulletController>();
            bullet.InitializeBullet(12.5f, 1, 1f, Network.player, Network.AllocateViewID(), false);
            play.Do("wait 0.5");
            Assert.False(other.isAlive);
            Assert.False(bullet.enabled);
            Assert.Equal(1, Emitted(bullet, "p_particle_Bullet/Explode/InnerCore"));
        }
    }

    [Fact]
    public void KillsScoreForTheKillerAndTeamAndAnOwnKillCostsOne()
    {
        using (Play play = Hosted(-10, -7))
        {
            // Teams must be on before the kills for team totals to count.
            GameStats.isTeamsOn = true;
            PlayerController players = play.Global<PlayerController>();
            TankController tank = play.Tank;
            TankController other = play.Other(-6, -7);
            players.SetPlayerTeam(Network.player, (int)Constants.teams.red);
            players.SetPlayerTeam(Play.Player(1), (int)Constants.teams.blue);
            play.Aim(other.transform.position);
            // Three shots 0.6 s apart take the other tank from 3 hit points to none.
            play.Do("key Fire1", "wait 0.6", "key Fire1", "wait 0.6", "key Fire1", "wait 0.6");

            Assert.False(other.isAlive);
            Assert.Equal(1, players.GetPlayerKills(Network.player));
            Assert.Equal(1, GameStats.redTeamKills);
            Assert.Contains("cheer", tank.animation.history);
            // The +1 texture is found by clone name and carries the killer's team colour; it rises
            // and fades within 0.5 s and is gone by 1.1 s.
            GameObject floating = GameObject.Find("p_FloatingTexture(Clone)");
            Assert.Equal("plusKill_red (Instance)", floating.renderer.material.name);
            float y = floating.transform.position.y;
            play.Do("wait 0.5");
            Assert.True(floating.transform.position.y > y);
            Assert.True(floating.renderer.material.color.a < 1);
            play.Do("wait 0.6");
            Assert.True(floating == null);

            // At one hit point, the host's own shot comes back from the -x wall and kills it; the
            // own kill takes the kill count from 1 to 0 and shows the red minus texture.
            tank.HitPoints = 1;
            play.Aim(new Vector3(-15, 0, -7));
            play.Do("key Fire1", "wait 1");
            Assert.False(tank.isAlive);
            Assert.Equal(0, players.GetPlayerKills(Network.player));
            Assert.Equal("minusKill_red (Instance)", GameObject.Find("p_FloatingTexture(Clone)").renderer.material.name);

            // KilledEnemy on the other tank, naming player 1, whom the test put on blue, is an own
            // kill: blue drops from 1 to 0 and red stays 1.
            GameStats.redTeamKills = GameStats.blueTeamKills = 1;
            other.KilledEnemy(Play.Player(1));
            Assert.Equal(1, GameStats.redTeamKills);
            Assert.Equal(0, GameStats.blueTeamKills);
        }
    }

    [Fact]
    public void PickupsUpgradeOrFillAnEmptySlotAndVanishWithTheirEffect()
    {
        using (Play play = Hosted(-10, -7))
        {
            TankController tank = play.Tank;
            Networking networking = play.Global<Networking>();
            // All three pickups are spawned under the first live ItemSpawner's view ID: the
            // upgrade on the tank at x -10, the rocket and mine 3 and 6 units along +x.
            ItemSpawner spawner = Engine.LiveObjects().Select(go => go.GetComponent<ItemSpawner>()).First(s => s != null);
            networking.nSpawnItem(Network.AllocateViewID(), spawner.networkView.viewID, "p_pickup_PBulletBounce", new Vector3(-10, 0.5f, -7));
            networking.nSpawnItem(Network.AllocateViewID(), spawner.networkView.viewID, "p_pickup_ARocket", new Vector3(-7, 0.5f, -7));
            networking.nSpawnItem(Network.AllocateViewID(), spawner.networkView.viewID, "p_pickup_AMine", new Vector3(-4, 0.5f, -7));
            // Marked busy by hand so the pickup can be seen to free it.
            spawner.HasItemActive = true;
            play.Do("wait 0.1");
            // The upgrade is taken at once: bounces read 3, and the model is hidden, not
            // destroyed, while its burst plays.
            Assert.Equal(3f, tank.BulletBounces);
            GameObject upgrade = GameObject.Find("p_pickup_PBulletBounce(Clone)");
            Assert.False(upgrade.renderer.enabled);
            Assert.Equal(1, Emitted(upgrade.transform, "pickup_item"));
            Assert.False(spawner.HasItemActive);

            // The rocket fills the empty slot; the mine met next stays visible in place because
            // the slot is already full.
            tank.transform.position = new Vector3(-7, 0.5f, -7);
            play.Do("wait 0.1");
            tank.transform.position = new Vector3(-4, 0.5f, -7);
            play.Do("wait 0.1");
            Assert.Equal("p_pickup_ARocket", tank.CurrentStoredItem);
            Assert.True(GameObject.Find("p_pickup_AMine(Clone)").renderer.enabled);
            Assert.True(play.Shows("item_rocket"));
            // Ten seconds later the hidden upgrade object has been destroyed.
            play.Do("wait 10");
            Assert.Null(GameObject.Find("p_pickup_PBulletBounce(Clone)"));
        }
    }

    [Fact]
    public void RocketsMinesAndGuidedMissilesHitTheirTargets()
    {
        using (Play play = Hosted(-10, -7))
        {
            TankController tank = play.Tank;
            TankController other = play.Other(-4, -7);
            play.Aim(other.transform.position);
            // Items are stored by pickup name; using one empties the slot to the string "null",
            // not a null reference.
            tank.CurrentStoredItem = "p_pickup_ARocket";
            play.Do("key Fire2", "wait 0.5");
            // The rocket costs the other tank 2 of its 3 hit points.
            Assert.Equal(1f, other.HitPoints);
            Assert.Equal(1, Emitted(GameObject.Find("p_item_ARocket(Clone)").transform, "p_particle_Rocket/Explode/InnerCore"));
            Assert.Equal("null", tank.CurrentStoredItem);

            tank.CurrentStoredItem = "p_pickup_AMine";
            // The mine lies at y 0 under the host's tank; after 3.1 s the other tank is moved onto
            // it and its last hit point goes, credited to the host.
            play.Do("key Fire2", "wait 0.1");
            GameObject mine = GameObject.Find("p_item_AMine(Clone)");
            Assert.Equal(0f, mine.transform.position.y);
            play.Do("wait 3.1");
            other.transform.position = new Vector3(-10, 0.5f, -7);
            play.Do("wait 0.1");
            Assert.False(other.isAlive);
            Assert.False(mine.transform.Find("mine").renderer.enabled);
            Assert.Equal(1, play.Global<PlayerController>().GetPlayerKills(Network.player));

            tank.CurrentStoredItem = "p_pickup_AGuidedMissile";
            // While the missile flies toward +z the host is stunned; after five more seconds the
            // missile is disabled and the stun lifted.
            play.Aim(new Vector3(-10, 0, 5));
            play.Do("key Fire2", "wait 1");
            GameObject missile = GameObject.Find("p_item_AGuidedMissile(Clone)");
            Assert.True(tank.isStunned);
            Assert.True(missile.transform.position.z > -6);
            play.Do("wait 5");
            Assert.False(missile.GetComponent<ItemActive_GuidedMissile>().enabled);
            Assert.False(tank.isStunned);
        }
    }

    [Fact]
    public void ShieldRepairBoostSwitchWallsAndDropWorkOnTheTank()
    {
        using (Play play = Hosted(-10, -7))
        {
            TankController tank = play.Tank;
            tank.CurrentStoredItem = "p_pickup_AShield";
            // While the shield is up its material's _Offset is above zero; it is gone 3.5 s after
            // use.
            play.Do("key Fire2", "wait 0.5");
            Assert.True(tank.IsShielded);
            Assert.True(GameObject.Find("p_item_AShield(Clone)").renderer.material.GetFloat("_Offset") > 0);
            play.Do("wait 3");
            Assert.False(tank.IsShielded);

            // Two damage leave 1 hit point; repair restores 3 and leaves the repair emitter
            // emitting.
            tank.DamageTank(2);
            tank.CurrentStoredItem = "p_pickup_ARepair";
            play.Do("key Fire2", "wait 0.1");
            Assert.Equal(3f, tank.HitPoints);
            Assert.True(tank.transform.Find("p_particle_Tank/RepairTank").particleEmitter.emit);

            tank.CurrentStoredItem = "p_pickup_ASpeed";
            // Speed doubles MovementSpeed from 350 to 700 and wears off within 3 s.
            play.Do("wait 0.5", "key Fire2", "wait 0.1");
            Assert.Equal(700f, tank.MovementSpeed);
            play.Do("wait 3");
            Assert.Equal(350f, tank.MovementSpeed);

            // The tank is moved near the middle first; 2 s after use both switch-wall meshes sit
            // below -0.9 and the state is down.
            tank.transform.position = new Vector3(0, 0.5f, -4.5f);
            tank.CurrentStoredItem = "p_pickup_ASwitchWalls";
            play.Do("wait 0.5", "key Fire2", "wait 2");
            Assert.Equal(LevelController.WallState.down, LevelController.wallState);
            Transform level = GameObject.Find("p_level_01").transform;
            Assert.True(level.Find("MESH_switch-wall_down").position.y < -0.9f);
            Assert.True(level.Find("MESH_switch-wall_up").position.y < -0.9f);

            tank.CurrentStoredItem = "p_pickup_AMine";
            // Fire3 drops the stored mine: the slot becomes "null", the drop sound plays, and no
            // mine object appears.
            play.Do("key Fire3", "wait 0.1");
            Assert.Equal("null", tank.CurrentStoredItem);
            Assert.Contains("drop_item", tank.audio.playedNames);
            Assert.Null(GameObject.Find("p_item_AMine(Clone)"));
        }
    }

    [Fact]
    public void TrainingDummyFallsWhenHitAndRisesAndTheTurretIsHitByItsOwnReturningShot()
    {
        // Loads the training level by command instead of hosting, so there is no host tank.
        using (Play play = new Play())
        {
            play.Do("load training_level", "wait 2.1");
            // At 2.1 s the turret has one shot out, and the damage particle sits exactly on
            // DamageStatusLocator.
            Assert.Single(GameObject.FindGameObjectsWithTag("Bullet"));
            GameObject dummy = GameObject.Find("DummyTarget");
            GameObject turret = GameObject.Find("Turret");
            Transform damage = turret.transform.Find("p_particle_DestroyableObject/DamageStatus");
            Assert.Equal(turret.GetComponent<TurretController>().DamageStatusLocator.position, damage.position);
            // The falling dummy's collider becomes a trigger; once it rises, the collider is solid
            // again, and the turret, hit by its returning shot, is disabled with one fire burst.
            play.Do("wait 0.6");
            Assert.Contains("fall", dummy.animation.history);
            Assert.True(dummy.collider.isTrigger);

            play.Do("wait 2");
            Assert.Equal(2, GameObject.FindGameObjectsWithTag("Bullet").Length);
            play.Do("wait 1.1");
            Assert.Contains("rise", dummy.animation.history);
            Assert.False(dummy.collider.isTrigger);
            Assert.False(turret.GetComponent<TurretController>().enabled);
            Assert.Equal(1, Emitted(turret.transform, "p_particle_DestroyableObject/Explosion/InnerFire"));
        }
    }
}
