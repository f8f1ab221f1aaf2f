using System;
using System.Threading;
using UnityEngine;

namespace Example
{
    // What the Unity player does: build the prefabs, register the scenes, load the menu, run frames.
    public static class Game
    {
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        static double nextFrame;

        // --master-ip A and --master-port N (or CT_MASTER_IP / CT_MASTER_PORT): where the master server is.
        public static void Configure(string[] args)
        {
            string ip = Environment.GetEnvironmentVariable("CT_MASTER_IP");
            string port = Environment.GetEnvironmentVariable("CT_MASTER_PORT");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--master-ip")
                {
                    ip = args[i + 1];
                }
                else if (args[i] == "--master-port")
                {
                    port = args[i + 1];
                }
            }
            MasterServer.ipAddress = string.IsNullOrEmpty(ip) ? "127.0.0.1" : ip;
            if (!string.IsNullOrEmpty(port))
            {
                MasterServer.port = int.Parse(port);
            }
        }

        public static void Boot()
        {
            Prefabs.Build();
            Engine.SceneBuilder = Scenes.Build;
            Application.LoadLevel("menu");
            Engine.Step();
        }

        // One frame; paced, it takes 20 ms of wall time.
        public static void Frame(bool paced)
        {
            Engine.Step();
            if (!paced)
            {
                return;
            }
            double now = clock.Elapsed.TotalMilliseconds;
            nextFrame = Math.Max(nextFrame + Engine.FixedStep * 1000, now - 100);
            if (nextFrame > now)
            {
                Thread.Sleep(TimeSpan.FromMilliseconds(nextFrame - now));
            }
        }

        public static void Quit()
        {
            Network.Disconnect(200);
        }
    }
}
