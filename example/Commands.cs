/*
 * Turns one typed line into an action. Run takes the first word as the command and the text after
 * its first space as the rest. It then drives the mouse, the GUI, buttons, axes, frames, scene
 * loading or messages to named objects. Numbers checks and parses coordinates and seconds, Send
 * splits a message line, and ShowScreen prints what can be seen and clicked. Run returns false
 * only for `quit`, which tells the caller to stop, and RealTime decides whether `wait` paces its
 * frames.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Example
{
    // The typed commands: the player's mouse and keyboard, and the web page's messages.
    public static class Commands
    {
        /// <summary>
        /// Also printed after an unknown command, so it lists the same words that Run's switch
        /// matches.
        /// </summary>
        public const string Help = "screen, click X Y, mouse X Y, type TEXT, key Fire1|Fire2|Fire3, axis Horizontal|Vertical V, wait S, load SCENE, send OBJECT METHOD ARG, quit";

        // true in the program: `wait` runs its frames in real time
        public static bool RealTime;

        /// <summary>
        /// Returns true to keep going and false only for `quit`; bad arguments print a usage line
        /// and still return true.
        /// </summary>
        public static bool Run(string line)
        {
            // Only line-end characters are cut from the end, so for `type` any trailing spaces
            // stay in the typed text.
            line = line.TrimEnd('\r', '\n');
            string trimmed = line.TrimStart();
            int space = trimmed.IndexOf(' ');
            string word = space < 0 ? trimmed : trimmed.Substring(0, space);
            // rest is everything after the first space, kept as is: `type  hi` gives " hi" with
            // its extra space. args drops empty pieces and is used wherever arguments are counted.
            string rest = space < 0 ? string.Empty : trimmed.Substring(space + 1);
            string[] args = rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            float x, y;
            switch (word)
            {
                // A blank or all-space line trims to an empty word and does nothing.
                case "":
                    break;
                case "screen":
                    ShowScreen();
                    break;
                case "click":
                    if (Numbers(args, 2, out x, out y))
                    {
                        // Command coordinates count down from the top of the screen, as Unity's
                        // GUI does, while the mouse position counts up from the bottom, so y is
                        // flipped: on a 600-pixel-high screen, `click 100 50` puts the mouse at
                        // 100, 550.
                        Input.SetMousePosition(x, Screen.height - y);
                        // The GUI click gets the unflipped, top-down coordinates.
                        GUI.Click(x, y);
                    }
                    break;
                case "mouse":
                    if (Numbers(args, 2, out x, out y))
                    {
                        Input.SetMousePosition(x, Screen.height - y);
                    }
                    break;
                case "type":
                    // Gets the raw rest, not args, so spaces inside the text survive.
                    GUI.Type(rest);
                    break;
                case "key":
                    if (args.Length == 1)
                    {
                        Input.PressButton(args[0]);
                    }
                    else
                    {
                        Console.WriteLine("usage: key Fire1");
                    }
                    break;
                case "axis":
                    if (args.Length == 2 && float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
                    {
                        Input.SetAxis(args[0], x);
                    }
                    else
                    {
                        Console.WriteLine("usage: axis Horizontal 1");
                    }
                    break;
                case "wait":
                    if (Numbers(args, 1, out x, out y))
                    {
                        // Seconds become a whole number of engine steps, rounded to nearest. With
                        // a 0.02 s step, `wait 1.5` runs 75 frames, while `wait 0.01` gives 0.5,
                        // which Mathf rounds to even, so it runs none. A zero or negative time
                        // also runs no frames.
                        int frames = Mathf.RoundToInt(x / Engine.FixedStep);
                        for (int i = 0; i < frames; i++)
                        {
                            // Each frame is paced to wall time only when RealTime is set;
                            // otherwise the frames run back to back.
                            Game.Frame(RealTime);
                        }
                    }
                    break;
                case "load":
                    if (args.Length == 1)
                    {
                        Application.LoadLevel(args[0]);
                    }
                    else
                    {
                        Console.WriteLine("usage: load SCENE");
                    }
                    break;
                case "send":
                    // Gets the raw rest because the message argument may contain spaces.
                    Send(rest);
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + word + " (commands: " + Help + ")");
                    break;
            }
            return true;
        }

        /// <summary>
        /// Parses exactly count invariant-culture numbers, so `1.5` reads the same in every locale
        /// and `click 1 2 3` is refused; y stays 0 when count is 1. The usage text is picked by
        /// count alone, which suits wait (one number) and click/mouse (two).
        /// </summary>
        static bool Numbers(string[] args, int count, out float x, out float y)
        {
            x = 0;
            y = 0;
            bool ok = args.Length == count
                && float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && (count < 2 || float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y));
            if (!ok)
            {
                Console.WriteLine(count == 1 ? "usage: wait SECONDS" : "usage: click X Y / mouse X Y");
            }
            return ok;
        }

        // The web page's SendMessage(object, method, argument).
        static void Send(string rest)
        {
            // Splits into at most three parts: object name, method name, and all that follows as
            // one argument. So `send Menu SetName Big Tank` calls SetName with "Big Tank".
            string[] parts = rest.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
            {
                Console.WriteLine("usage: send OBJECT METHOD ARG");
                return;
            }
            // GameObject.Find looks the object up by name, so the first word must match an
            // object's name, not its tag.
            GameObject target = GameObject.Find(parts[0]);
            if (target == null)
            {
                Console.WriteLine("no object " + parts[0]);
            }
            else if (parts.Length == 3)
            {
                // The argument always goes as a string; nothing here converts it to a number.
                target.SendMessage(parts[1], parts[2]);
            }
            else
            {
                // With two parts the method is called without an argument.
                target.SendMessage(parts[1]);
            }
        }

        // The last frame's GUI controls, then the live tagged objects and where the camera sees them.
        static void ShowScreen()
        {
            // Lists the controls the GUI recorded in the last frame, one line each, in their own
            // ToString format.
            foreach (var control in GUI.Controls)
            {
                Console.WriteLine(control.ToString());
            }
            Camera camera = Camera.main;
            foreach (GameObject go in Engine.LiveObjects())
            {
                string tag = go.tag;
                // Objects without a tag or tagged Untagged are left out, so only specially tagged
                // objects are listed.
                if (string.IsNullOrEmpty(tag) || tag == "Untagged")
                {
                    continue;
                }
                Vector3 p = go.transform.position;
                // Positions print with at most two decimals and a dot, whatever the locale.
                string line = string.Format(CultureInfo.InvariantCulture, "object {0} {1} at {2:0.##} {3:0.##} {4:0.##}", tag, go.name, p.x, p.y, p.z);
                if (camera != null)
                {
                    Vector3 s = camera.WorldToScreenPoint(p);
                    // Screen y is flipped to count from the top, the same coordinates `click`
                    // takes: with Screen.height 600 and a point at screen y 100, it prints 500.
                    // This part is skipped when there is no main camera.
                    line += string.Format(CultureInfo.InvariantCulture, " screen {0:0} {1:0}", s.x, Screen.height - s.y);
                }
                Console.WriteLine(line);
            }
        }
    }
}
