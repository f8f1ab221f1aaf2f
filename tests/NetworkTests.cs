/*
 * Runs a master server and several games as separate processes through Peer and checks what each
 * shows. Hosting registers with the master server, joiners find games in its list, and tanks,
 * items, options, kills and departures are expected to reach every process. Each check reads a
 * fresh screen dump, and waits run in real time with timeouts. The master server is created first
 * in every using block and so disposed last; one test stops it early.
 */
using System.Globalization;
using System.Linq;
using Xunit;

// Games in their own processes meeting through the master server on this machine.
public class NetworkTests
{
    /// <summary>
    /// Counts medium-tank lines; remaining wrecks count too, as the three tanks in the last test
    /// show.
    /// </summary>
    static int Tanks(Peer game)
    {
        return game.Screen().Count(l => l.StartsWith("object Tank p_Tank_01(Clone)"));
    }

    static string[] Items(Peer game)
    {
        // Each item line is cut before " screen" so differing screen positions between processes
        // don't matter, then sorted so lists compare in any order.
        return game.Screen().Where(l => l.StartsWith("object Item ")).Select(l => l.Substring(0, l.IndexOf(" screen"))).OrderBy(l => l).ToArray();
    }

    static string TankAt(Peer game, int index)
    {
        return game.Screen().Where(l => l.StartsWith("object Tank p_Tank_01(Clone)")).ElementAt(index);
    }

    [Fact]
    public void AJoinerGetsTheLevelOptionsStatsItemsAndBothTanksAndItsMovesReachTheHost()
    {
        using (Peer master = Peer.MasterServer())
        using (Peer a = Peer.Game())
        using (Peer b = Peer.Game())
        {
            a.Host("alpha", true);
            a.WaitFor("Creating Player");
            master.WaitFor("registered");
            // The second level has four item spawners; items get 20 s to appear.
            a.WaitUntil(() => Items(a).Length == 4, "an item at every spawner", 20);

            b.List("alpha - Jungle Bungle");
            // The list shows one of four players before joining.
            Assert.True(b.Shows("\"1 / 4\""));
            b.Click("connect");
            b.WaitFor("This CLIENT has connected to a server");
            b.WaitUntil(() => Tanks(b) == 2, "both tanks on the joiner");
            a.WaitUntil(() => Tanks(a) == 2, "both tanks on the host");
            Assert.True(b.Shows("portrait_ring_red") && b.Shows("portrait_ring_blue"));
            Assert.Equal(Items(a), Items(b));
            b.Click("back");
            b.Click("options");
            Assert.True(b.Shows("\"Gamename: alpha\""));
            b.Click("back");

            // Index 1 is taken as the joiner's tank on the host; a one-second drive must change
            // its line there.
            string before = TankAt(a, 1);
            b.Do("axis Horizontal 1", "wait 1", "axis Horizontal 0", "wait 0.2");
            a.WaitUntil(() => TankAt(a, 1) != before, "the joiner's move on the host");
            // No stack trace line from UserInterface may appear in the joiner's output.
            Assert.DoesNotContain("at UserInterface.", b.Output);
        }
    }

    [Fact]
    public void TakenNamesGoneHostsAndAStoppedMasterServerOpenTheErrorWindow()
    {
        using (Peer master = Peer.MasterServer())
        using (Peer a = Peer.Game())
        using (Peer b = Peer.Game())
        using (Peer c = Peer.Game())
        {
            a.Host("alpha");
            master.WaitFor("registered");
            // A second host under a registered name is refused.
            c.Host("alpha");
            c.WaitUntil(() => c.Shows("Gamename already taken, please pick another one"), "the taken name");

            b.List("alpha - Jungle Trouble");
            // The listed host quits and unregisters, so connecting from the stale list fails; once
            // the master server stops, refreshing fails too.
            a.Do("quit");
            Assert.True(a.HasExited);
            master.WaitFor("unregistered");
            b.Click("connect");
            b.WaitUntil(() => b.Shows("Could not connect to server either the server or you are behind a firewall"), "the failed connection");
            b.Click("OK");

            master.Dispose();
            b.Click("Refresh");
            b.WaitUntil(() => b.Shows("Could not connect to masterserver, make sure port 23466 is open"), "the master server's absence");
        }
    }

    [Fact]
    public void ALeaverFreesItsColourAndTheHostLeavingSendsClientsToTheMenu()
    {
        using (Peer master = Peer.MasterServer())
        using (Peer a = Peer.Game())
        using (Peer b = Peer.Game())
        using (Peer c = Peer.Game())
        {
            a.Host("alpha");
            master.WaitFor("registered");
            b.Join("alpha - Jungle Trouble");
            a.WaitUntil(() => Tanks(a) == 2, "the joiner's tank on the host");

            // When the joiner quits, its tank and blue ring leave the host; a new joiner then gets
            // blue.
            b.Do("quit");
            Assert.True(b.HasExited);
            a.WaitUntil(() => Tanks(a) == 1, "the leaver's tank gone");
            Assert.False(a.Shows("portrait_ring_blue"));

            c.Join("alpha - Jungle Trouble");
            c.WaitUntil(() => Tanks(c) == 2, "both tanks on the new joiner");
            Assert.True(c.Shows("portrait_ring_blue"));

            a.Do("quit");
            c.WaitFor("Resetting the scene the easy way.");
            c.WaitUntil(() => c.Shows("style=btn_join"), "the menu");
        }
    }

    // x, z and the screen point of every tank a game shows
    static float[][] TankPositions(Peer game)
    {
        // Words 4, 6, 8 and 9 of each tank line are parsed with the invariant culture.
        return game.Screen().Where(l => l.StartsWith("object Tank p_Tank_01(Clone)"))
            .Select(l => l.Split(' ')).Select(w => new[] { w[4], w[6], w[8], w[9] }.Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray()).ToArray();
    }

    static void Drive(Peer game, string axis, float distance)
    {
        // Assumes 7 units a second: -3.5 gives "axis Vertical -1", "wait 0.5", then release and
        // 0.1 s to settle.
        game.Do("axis " + axis + (distance < 0 ? " -1" : " 1"), "wait " + (System.Math.Abs(distance) / 7).ToString(CultureInfo.InvariantCulture), "axis " + axis + " 0", "wait 0.1");
    }

    [Fact]
    public void AJoinerShootsTheHostsTankToPiecesAndScoresAndTheTankComesBack()
    {
        using (Peer master = Peer.MasterServer())
        using (Peer a = Peer.Game())
        using (Peer b = Peer.Game())
        {
            a.Host("alpha");
            master.WaitFor("registered");
            b.Join("alpha - Jungle Trouble");
            b.WaitUntil(() => Tanks(b) == 2, "both tanks on the joiner");
            b.Click("back");
            b.Do("wait 3.5");

            float[][] before = TankPositions(b);
            // One unit down if any tank is above z 5, else up, only to learn which tank is the
            // joiner's: the one whose z changed.
            Drive(b, "Vertical", before.Max(t => t[1]) > 5 ? -1 : 1);
            float[][] after = TankPositions(b);
            int own = after[0][1] != before[0][1] ? 0 : 1;
            float[] target = after[1 - own];
            // spawn points stand in columns and rows clear of the level's blocks: down to z -6.5, across, then
            // 3 units short of the host's tank in its column
            Drive(b, "Vertical", -6.5f - after[own][1]);
            Drive(b, "Horizontal", target[0] - after[own][0]);
            Drive(b, "Vertical", (target[1] > 0 ? target[1] - 3 : target[1] + 3) + 6.5f);
            // Aims at the host's tank through its screen point before the three shots.
            b.Do(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", target[2], target[3]));
            b.Do("key Fire1", "wait 0.6", "key Fire1", "wait 0.6", "key Fire1", "wait 0.6");

            a.WaitFor("Player0 killed enemy: 0");
            a.WaitUntil(() => a.Shows("points_one"), "the joiner's kill on the host");
            b.WaitUntil(() => b.Shows("points_one"), "the joiner's kill on the joiner");
            // The host gets 15 s to show its new tank beside the wreck.
            a.WaitUntil(() => Tanks(a) == 3, "the host's new tank beside the wreck", 15);
        }
    }
}
