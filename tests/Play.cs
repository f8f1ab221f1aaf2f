using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One game in this process, started as the example starts it and played with its typed commands.
public class Play : IDisposable
{
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    public Play()
    {
        // Output goes into Log until Dispose restores the console.
        Console.SetOut(log);
        // These statics outlive a test, so each one is reset before the boot. A fixed seed keeps
        // the random choices repeatable, and zeroed axes stop an earlier test's input from driving
        // the tank.
        Network.Disconnect(0);
        Engine.Reset();
        GameStats.isTeamsOn = false;
        GameStats.redTeamKills = GameStats.blueTeamKills = 0;
        GameStats.playersInRedTeam = GameStats.playersInBlueTeam = 0;
        Connection.doneTesting = false;
        UserInterface.isVictoryScreenOpen = false;
        LevelController.wallState = LevelController.WallState.up;
        LevelController.switchWallUpCanMoveUp = LevelController.switchWallDownCanMoveUp = true;
        UnityEngine.Random.seed = 1;
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
        Game.Boot();
    }

    public void Dispose()
    {
        Network.Disconnect(0);
        Console.SetOut(console);
    }

    public string Log
    {
        get { return log.ToString(); }
    }

    public void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            // Commands.Run returning false fails the test rather than skipping the line.
            Assert.True(Commands.Run(line));
        }
    }

    // the last frame's control showing this text, style or texture: the last drawn, or the nth (from 0)
    public GUIControl Control(string what, int nth = -1)
    {
        GUIControl[] found = GUI.Controls.Where(c => c.text == what || c.style == what || c.texture == what).ToArray();
        // A negative nth means the last drawn.
        return nth < 0 ? found.LastOrDefault() : found.ElementAtOrDefault(nth);
    }

    public void Click(string what, int nth = -1)
    {
        GUIControl control = Control(what, nth);
        Assert.True(control != null, what + " is not on the screen:\n" + string.Join("\n", GUI.Controls));
        Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}",
            control.rect.x + control.rect.width / 2, control.rect.y + control.rect.height / 2), "wait 0.06");
    }

    public bool Shows(string what)
    {
        return Control(what) != null;
    }

    // hosts a game from the menu as a player would
    public void Host(string gameName)
    {
        Click("btn_host");
        Click("newGame");
        Do("type " + gameName, "wait 0.06");
        Click("btn_create");
        Do("wait 0.1");
        // After creating a game the level must be level01; a failure shows the log and the
        // controls.
        Assert.True(Application.loadedLevelName == "level01", Log + string.Join("\n", GUI.Controls));
    }

    public T Global<T>() where T : Component
    {
        return GameObject.Find("GlobalScripts").GetComponent<T>();
    }

    public TankController Tank
    {
        // A respawn replaces the tank, so it is looked up on each use.
        get { return Global<PlayerController>().GetPlayerActiveTank(Network.player); }
    }

    // the mouse over this world point, as the top-down camera shows it
    public void Aim(Vector3 point)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(point);
        // WorldToScreenPoint counts y from the bottom, and the mouse command counts from the top.
        Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1}", screen.x, UnityEngine.Screen.height - screen.y));
    }

    // a second player's tank, spawned by the server as it spawns a joiner's, put at x,z
    public TankController Other(float x, float z)
    {
        PlayerController players = Global<PlayerController>();
        players.CreatePlayerStats(Player(1), 0, "p_Tank_01", "other");
        players.SpawnPlayer(Player(1));
        TankController other = players.GetPlayerActiveTank(Player(1));
        // Placed after spawning, so this spot replaces the spawn point's.
        other.transform.position = new Vector3(x, 0.5f, z);
        return other;
    }

    public static NetworkPlayer Player(int number)
    {
        return new NetworkPlayer(number);
    }
}
