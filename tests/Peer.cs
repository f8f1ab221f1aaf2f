/*
 * Starts a program from the test output directory with dotnet and gathers its standard output and
 * error lines into one list. Commands are written to its standard input. Screen, Shows and Click
 * build on a screen dump whose end is found by a unique marker command. WaitFor and WaitUntil poll
 * in real time and fail the test with the whole output when time runs out. Host, List and Join
 * chain clicks for the menu flows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// A program of this project in its own process (a game as the example starts it, or the master server),
// typed at through its standard input; what it prints is kept. Disposing ends it.
public class Peer : IDisposable
{
    /// <summary>
    /// Groups: 1 control kind, 2 and 3 position, 4 and 5 size, 6 quoted text, 7 style, 8 texture, 9
    /// the clipped flag.
    /// </summary>
    static readonly Regex ControlLine = new Regex("^(\\w+) (-?[\\d.]+),(-?[\\d.]+) ([\\d.]+)x([\\d.]+)(?: \"(.*?)\")?.*?(?: style=(\\S+))?(?: texture=(\\S+))?( clipped)?$");
    readonly Process process;
    /// <summary>
    /// Both streams append here under a lock, since their handlers run on other threads.
    /// </summary>
    readonly List<string> lines = new List<string>();
    /// <summary>
    /// Counts Screen calls so each gets its own end marker.
    /// </summary>
    int marks;
    bool disposed;

    public Peer(string program, params string[] args)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet");
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, program + ".dll"));
        foreach (string arg in args)
        {
            start.ArgumentList.Add(arg);
        }
        start.RedirectStandardInput = start.RedirectStandardOutput = start.RedirectStandardError = true;
        process = Process.Start(start);
        // A null Data marks the end of a stream and is skipped.
        process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
        process.ErrorDataReceived += (sender, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
    }

    public static Peer MasterServer()
    {
        // Each factory returns only after the program prints its ready line, so no command is sent
        // early.
        Peer master = new Peer("MasterServer");
        master.WaitFor("listening");
        return master;
    }

    public static Peer Game()
    {
        Peer game = new Peer("Example");
        game.WaitFor("started at the menu");
        return game;
    }

    public string Output
    {
        get { lock (lines) return string.Join("\n", lines); }
    }

    public void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            process.StandardInput.WriteLine(command);
        }
        // Flushing hands the commands over at once.
        process.StandardInput.Flush();
    }

    // waits (in real time: the other games run on their own) until the output holds the text
    public void WaitFor(string text, int seconds = 30)
    {
        // Searches everything printed since start, so earlier text counts as found; polls every 50
        // ms.
        for (DateTime end = DateTime.Now.AddSeconds(seconds); !Output.Contains(text); Thread.Sleep(50))
        {
            Assert.True(DateTime.Now < end, "no \"" + text + "\" in:\n" + Output);
        }
    }

    // the lines `screen` prints now
    public string[] Screen()
    {
        // Sends "screen" then a fresh mark word that the program rejects as unknown; that
        // rejection ends the dump, and the lines from the saved count up to it are returned.
        int from;
        lock (lines) from = lines.Count;
        string mark = "mark" + (++marks);
        Do("screen", mark);
        WaitFor("unknown command: " + mark);
        lock (lines) return lines.Skip(from).TakeWhile(l => !l.Contains("unknown command: " + mark)).ToArray();
    }

    public bool Shows(string text)
    {
        return Screen().Any(l => l.Contains(text));
    }

    // clicks the control showing this text, style or texture
    public void Click(string what)
    {
        string[] screen = Screen();
        // The last matching line wins; the click lands at its rectangle's centre, so 10,20 100x30
        // gives "click 60 35", followed by 0.1 s.
        Match found = screen.Select(l => ControlLine.Match(l)).LastOrDefault(m => m.Success
            && (m.Groups[6].Value == what || m.Groups[7].Value == what || m.Groups[8].Value == what));
        Assert.True(found != null, what + " is not on the screen:\n" + string.Join("\n", screen));
        float x = float.Parse(found.Groups[2].Value, CultureInfo.InvariantCulture) + float.Parse(found.Groups[4].Value, CultureInfo.InvariantCulture) / 2;
        float y = float.Parse(found.Groups[3].Value, CultureInfo.InvariantCulture) + float.Parse(found.Groups[5].Value, CultureInfo.InvariantCulture) / 2;
        Do(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", x, y), "wait 0.1");
    }

    public void Host(string gameName, bool secondLevel = false)
    {
        Click("btn_host");
        Click("newGame");
        Do("type " + gameName, "wait 0.1");
        if (secondLevel)
        {
            Click(">");
        }
        // Allows up to 40 s for the Create button to appear.
        WaitUntil(() => Screen().Any(l => l.StartsWith("Button") && l.Contains("style=btn_create")), "the Create button", 40);
        Click("btn_create");
    }

    // opens the join window and waits until it lists this game ("alpha - Jungle Trouble")
    public void List(string listed)
    {
        Click("btn_join");
        WaitUntil(() => Shows("\"" + listed + "\""), listed + " in the list");
    }

    public void Join(string listed)
    {
        List(listed);
        Click("connect");
    }

    public void WaitUntil(Func<bool> condition, string what, int seconds = 30)
    {
        // Polls every 200 ms.
        for (DateTime end = DateTime.Now.AddSeconds(seconds); !condition(); Thread.Sleep(200))
        {
            Assert.True(DateTime.Now < end, "no " + what + " in:\n" + Output);
        }
    }

    public void Dispose()
    {
        // Kills the whole process tree once; later calls do nothing.
        if (!disposed && !process.HasExited)
        {
            process.Kill(true);
            process.WaitForExit();
        }
        disposed = true;
    }

    public bool HasExited
    {
        // Waits up to 10 s for the exit, so it is false for a process still running then.
        get { return process.WaitForExit(10000); }
    }
}
