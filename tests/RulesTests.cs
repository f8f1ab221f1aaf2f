/*
 * Each test makes a fresh Play, which captures console output, resets the static game state and
 * boots the game, then hosts a game through the menu. It then drives the controllers directly and
 * advances time with "wait" commands so frames run before the assertions. Statics such as
 * GameStats, Statistics and LevelController outlive a test, which is why Play resets them and the
 * assembly turns off parallel test runs. Other players exist only as stats made by number through
 * Play.Player, not as connections.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on, in a game hosted from the menu.
public class RulesTests
{
    [Fact]
    public void PlayerStatsGiveTheFirstFreeColourKeepKillsAtZeroAndSumTeams()
    {
        using (Play play = new Play())
        {
            play.Host("rules");
            PlayerController players = play.Global<PlayerController>();
            // The host is the first player, so it takes colour 0, and the tank Play.Tank finds
            // must be the one the controller reports as active.
            Assert.Equal(0, players.GetPlayerColor(Network.player));
            Assert.Same(play.Tank, players.GetPlayerActiveTank(Network.player));

            players.CreatePlayerStats(Play.Player(1), 0, "p_Tank_01", "one");
            players.CreatePlayerStats(Play.Player(2), 0, "p_Tank_01", "two");
            Assert.Equal(1, players.GetPlayerColor(Play.Player(1)));
            Assert.Equal(2, players.GetPlayerColor(Play.Player(2)));
            // Removing player 1 frees colour 1, so player 3 is expected to get 1 rather than 3:
            // the lowest free colour is reused.
            players.RemovePlayerStats(Play.Player(1));
            players.CreatePlayerStats(Play.Player(3), 0, "p_Tank_01", "three");
            Assert.Equal(1, players.GetPlayerColor(Play.Player(3)));

            // Player 2 has no kills yet, so the decrement must stop at 0 instead of going to -1.
            players.DecPlayerKills(Play.Player(2));
            Assert.Equal(0, players.GetPlayerKills(Play.Player(2)));
            players.IncPlayerKills(Play.Player(2));
            players.IncPlayerKills(Play.Player(3));
            // Players 2 and 3 each have one kill and both join red, so red sums to 2 and blue
            // stays 0; the short wait runs frames before the sums are read.
            players.SetPlayerTeam(Play.Player(2), (int)Constants.teams.red);
            players.SetPlayerTeam(Play.Player(3), (int)Constants.teams.red);
            play.Do("wait 0.04");
            Assert.Equal(2, players.redTeamKills);
            Assert.Equal(0, players.blueTeamKills);
            // A player number with no stats gives null rather than throwing.
            Assert.Null(players.GetPlayerActiveTank(Play.Player(7)));

            // the network event of a player leaving before its tank spawned
            play.Global<Networking>().gameObject.SendMessage("OnPlayerDisconnected", Play.Player(3));
            // Player 3 never spawned a tank, so the disconnect must drop its stats without a
            // NullReferenceException, which would show up in the captured console log.
            Assert.False(players.playerStats.Contains(Play.Player(3)));
            Assert.DoesNotContain("NullReferenceException", play.Log);
        }
    }

    [Fact]
    public void ASpawnPointStaysBlockedUntilTheLastTankLeavesIt()
    {
        using (Play play = new Play())
        {
            play.Host("rules");
            PlayerController players = play.Global<PlayerController>();
            PlayerSpawnpoint point = players.playerSpawnArray[4].GetComponent<PlayerSpawnpoint>();
            Vector3 spot = point.transform.position;
            // Both tanks stand on the point, the other 0.5 further along z, so moving only one of
            // them away must leave it blocked.
            play.Tank.transform.position = new Vector3(spot.x, 0.5f, spot.z);
            TankController other = play.Other(spot.x, spot.z + 0.5f);
            play.Do("wait 0.1");
            other.transform.position = new Vector3(-10, 0.5f, -7);
            play.Do("wait 0.1");
            Assert.True(point.isBlocked);
            // With the host's tank gone too, no tank is left on the point and it must clear.
            play.Tank.transform.position = new Vector3(10, 0.5f, -7);
            play.Do("wait 0.1");
            Assert.False(point.isBlocked);
        }
    }

    [Fact]
    public void TenKillsOpenTheVictoryScreenWithTheBestFirstAndTheServerResetsTenSecondsLater()
    {
        using (Play play = new Play())
        {
            play.Host("rules");
            PlayerController players = play.Global<PlayerController>();
            // The runner-up gets 4 kills, the host 10 and "last" none, so the expected ranking is
            // 10, 4, 0.
            players.CreatePlayerStats(Play.Player(1), 0, "p_Tank_01", "runnerup");
            players.CreatePlayerStats(Play.Player(2), 0, "p_Tank_01", "last");
            for (int i = 0; i < 4; i++)
            {
                players.IncPlayerKills(Play.Player(1));
            }
            for (int i = 0; i < 10; i++)
            {
                players.IncPlayerKills(Network.player);
            }
            // The counter is read before the wait so the victory check's single increment can be
            // compared.
            uint won = Statistics.totalGamesWon;
            play.Do("wait 0.1");

            Assert.True(UserInterface.isVictoryScreenOpen);
            Assert.True(play.Shows("Victory"));
            Assert.Equal(1, GameObject.Find("GlobalScripts").audio.playedNames.Count(n => n == "victory"));
            Assert.Equal(won + 1, Statistics.totalGamesWon);
            // Names are collected in drawing order and only the last three matches are compared,
            // so the ranking is checked whatever earlier controls show the same names.
            string[] names = GUI.Controls.Select(c => c.text).Where(t => t == "newplayer" || t == "runnerup" || t == "last").ToArray();
            Assert.Equal(new[] { "newplayer", "runnerup", "last" }, names.Skip(names.Length - 3));

            // The tank is kept before the reset, because after it Play.Tank may return another
            // tank; the old one must be dead and every kill count back at 0 just after ten
            // seconds.
            TankController tank = play.Tank;
            play.Do("wait 10.1");
            Assert.False(UserInterface.isVictoryScreenOpen);
            Assert.All(players.playerStats.Values.Cast<PlayerStats>(), p => Assert.Equal(0, p.Kills));
            Assert.False(tank.isAlive);
        }
    }

    [Fact]
    public void WithTeamsTheVictoryScreenNamesTheWinnersToTheLosersToo()
    {
        using (Play play = new Play())
        {
            play.Host("rules");
            // Teams are switched on after hosting and the host joins blue, so a red win of 20
            // kills must count as a loss for the host, with the lose sound played once.
            GameStats.isTeamsOn = true;
            play.Global<PlayerController>().SetPlayerTeam(Network.player, (int)Constants.teams.blue);
            uint lost = Statistics.totalGamesLost;
            GameStats.redTeamKills = 20;
            play.Do("wait 0.1");

            Assert.True(play.Shows("Red Team wins"));
            Assert.Equal(1, GameObject.Find("GlobalScripts").audio.playedNames.Count(n => n == "lose"));
            Assert.Equal(lost + 1, Statistics.totalGamesLost);
        }
    }

    [Fact]
    public void StatisticsRateKillsPerDeathAndHitsPerShot()
    {
        // No Play is made because these properties only read the counters set here; 3 kills over 2
        // deaths gives 150.
        Statistics.totalKills = 3;
        Statistics.totalDeaths = 2;
        Assert.Equal(150u, Statistics.KillToDeathRate);
        Statistics.totalDeaths = 0;
        // Zero deaths counts as one, so 3 kills give 300 instead of dividing by zero.
        Assert.Equal(300u, Statistics.KillToDeathRate);
        Statistics.shotsFired = 0;
        Statistics.shotsHit = 0;
        // With no shots fired accuracy is 0; one hit in four shots gives 25.
        Assert.Equal(0u, Statistics.Accuracy);
        Statistics.shotsFired = 4;
        Statistics.shotsHit = 1;
        Assert.Equal(25u, Statistics.Accuracy);
    }

    [Fact]
    public void SwitchedWallsSinkAndAnUnknownWallStateIsRefused()
    {
        using (Play play = new Play())
        {
            play.Host("rules");
            // The level object is found by its LevelController component, and the mesh height is
            // taken before switching to measure the sink.
            Transform level = Engine.LiveObjects().First(go => go.GetComponent<LevelController>() != null).transform;
            Transform upMesh = level.Find("MESH_switch-wall_up");
            float top = upMesh.position.y;

            // The state flips at once, but the mesh moves over time, so after one second it must
            // be more than 0.5 lower, its collider a trigger and the down wall's collider solid.
            LevelController.SwitchWalls();
            Assert.Equal(LevelController.WallState.down, LevelController.wallState);
            play.Do("wait 1");
            Assert.True(upMesh.position.y < top - 0.5f);
            Assert.True(level.Find("collider_switch-wall_up").collider.isTrigger);
            Assert.False(level.Find("collider_switch-wall_down").collider.isTrigger);

            LevelController.setCurrentLevel("level02", "up");
            Assert.Equal(LevelController.WallState.up, LevelController.wallState);
            // "sideways" is not a wall state, so the state stays up and the refusal is logged.
            LevelController.setCurrentLevel("level03", "sideways");
            Assert.Equal(LevelController.WallState.up, LevelController.wallState);
            Assert.Contains("No valid Wallstate", play.Log);
        }
    }

    [Fact]
    public void SpawnersChooseByTheirRatesAndRefuseUnsetRates()
    {
        using (Play play = new Play())
        {
            play.Host("rules");
            ItemSpawner[] spawners = Engine.LiveObjects().Select(go => go.GetComponent<ItemSpawner>()).Where(s => s != null).ToArray();
            foreach (ItemSpawner spawner in spawners)
            {
                // Every rate is zeroed, then one spawner alone gets a bullet speed rate of 1.
                spawner.sr_Mine = spawner.sr_Rocket = spawner.sr_GuidedMissile = spawner.sr_Speed = spawner.sr_Shield = 0;
                spawner.sr_Repair = spawner.sr_SwitchWall = spawner.sr_ActiveShots = spawner.sr_BulletBounces = spawner.sr_BulletSpeed = 0;
            }
            spawners[0].sr_BulletSpeed = 1;
            // After 12.1 seconds each spawner must hold one item, the rated one a bullet speed
            // pickup, while the unset rates are logged; a second wait must not add items.
            play.Do("wait 12.1");

            string[] items = GameObject.FindGameObjectsWithTag("Item").Select(go => go.name).ToArray();
            Assert.Contains("p_pickup_PBulletSpeed(Clone)", items);
            Assert.Equal(spawners.Length, items.Length);
            Assert.Contains("Itemspawner has unset spawnrates", play.Log);
            play.Do("wait 12.1");
            Assert.Equal(spawners.Length, GameObject.FindGameObjectsWithTag("Item").Length);
        }
    }

    [Fact]
    public void HitPointsSetTheTankConditionAndZeroExplodesIt()
    {
        using (Play play = new Play())
        {
            play.Host("rules");
            // The test waits 3.1 seconds and then expects no shield, so each damage call takes a
            // hit point.
            play.Do("wait 3.1");
            TankController tank = play.Tank;
            Transform damage = tank.transform.Find("p_particle_Tank/DamageStatus");
            Assert.False(tank.IsShielded);

            // Three hit points: at 2 the tank smokes, at 1 it burns, at 0 it dies, disables itself
            // and hides its turret.
            tank.DamageTank(1);
            Assert.True(damage.Find("Smoke").particleEmitter.emit);
            tank.DamageTank(1);
            Assert.True(damage.Find("Fire").particleEmitter.emit);
            Assert.True(tank.isAlive);
            tank.DamageTank(1);
            Assert.False(tank.isAlive);
            Assert.False(tank.enabled);
            Assert.All(tank.Turret.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));

            // After 5.1 seconds a new live tank replaces the dead one with full hit points.
            play.Do("wait 5.1");
            Assert.NotSame(tank, play.Tank);
            Assert.True(play.Tank.isAlive);
            Assert.Equal(3f, play.Tank.HitPoints);
        }
    }

    [Fact]
    public void UpgradesAndRepairStopAtTheirCaps()
    {
        using (Play play = new Play())
        {
            play.Host("rules");
            TankController tank = play.Tank;
            for (int i = 0; i < 10; i++)
            {
                tank.IncreaseBulletBounces();
                tank.IncreaseBulletSpeed();
                tank.IncreaseMaxActiveShots();
            }
            // Ten of each upgrade must stop at the caps: 6 bounces, speed 17.5 and 6 shots.
            Assert.Equal(6f, tank.BulletBounces);
            Assert.Equal(17.5f, tank.BulletSpeed);
            Assert.Equal(6f, tank.MaxActiveShots);

            play.Do("wait 3.1");
            tank.DamageTank(1);
            // Repair from 2 or from 1 hit point ends at 3, so it never passes the cap of 3.
            tank.RepairTank();
            Assert.Equal(3f, tank.HitPoints);
            tank.DamageTank(2);
            tank.RepairTank();
            Assert.Equal(3f, tank.HitPoints);
        }
    }
}
