// Plain stand-in for the Unity engine (UnityEngine): MasterServer, the client of the master server stand-in (stubs/MasterServer): host registration and host lists.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using static UnityEngine.MasterServerLines;

namespace UnityEngine
{
    // Text lines, fields separated by tabs (escaped): to the master server "REGISTER type name comment limit
    // connected port" (the connection stays open while registered), "UPDATE connected", "LIST type";
    // from it one "HOST type name comment connected limit ip port" line per game, then "END".
    public static class MasterServer
    {
        const int TimeoutMs = 3000;

        /// <summary>
        /// Defaults to this machine, while Unity's default points at Unity's own hosted master
        /// server.
        /// </summary>
        public static string ipAddress = "127.0.0.1";
        public static int port = 23466;

        static HostData[] hostList = new HostData[0];
        static ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();
        static BlockingCollection<string> registration;

        public static void RegisterHost(string gameTypeName, string gameName, string comment)
        {
            if (!Network.isServer)
            {
                Debug.LogError("MasterServer.RegisterHost: the game is not running a server");
                return;
            }
            Unregister();
            BlockingCollection<string> lines = new BlockingCollection<string>();
            lines.Add(Line("REGISTER", gameTypeName, gameName, comment, Network.PlayerLimit.ToString(),
                (Network.connections.Length + 1).ToString(), Network.ListenPort.ToString()));
            registration = lines;
            string ip = ipAddress;
            int masterPort = port;
            StartThread(() => KeepRegistered(ip, masterPort, lines));
        }

        public static void RequestHostList(string gameTypeName)
        {
            string ip = ipAddress;
            int masterPort = port;
            StartThread(() => FetchHostList(ip, masterPort, gameTypeName));
        }

        public static HostData[] PollHostList()
        {
            return hostList;
        }

        public static void ClearHostList()
        {
            hostList = new HostData[0];
        }

        // Called by Network.Poll on the main thread.
        internal static void Poll()
        {
            Action action;
            while (events.TryDequeue(out action))
            {
                action();
            }
        }

        internal static void UpdateConnectedPlayers(int connected)
        {
            if (registration != null)
            {
                try
                {
                    registration.Add(Line("UPDATE", connected.ToString()));
                }
                catch (InvalidOperationException)
                {
                    // The registration is over.
                }
            }
        }

        internal static void Unregister()
        {
            if (registration != null)
            {
                registration.CompleteAdding();
                registration = null;
            }
        }

        static void KeepRegistered(string ip, int masterPort, BlockingCollection<string> lines)
        {
            // No OnMasterServerEvent with RegistrationSucceeded is broadcast once the registration
            // connects, unlike Unity; only a failure to connect is reported.
            TcpClient client = Open(ip, masterPort);
            if (client == null)
            {
                lines.CompleteAdding();
                return;
            }
            try
            {
                StreamWriter writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
                foreach (string line in lines.GetConsumingEnumerable())
                {
                    writer.Write(line + "\n");
                    writer.Flush();
                }
            }
            catch (Exception)
            {
                // The master server went away: the registration is over.
                lines.CompleteAdding();
            }
            client.Close();
        }

        static void FetchHostList(string ip, int masterPort, string gameTypeName)
        {
            TcpClient client = Open(ip, masterPort);
            if (client == null)
            {
                return;
            }
            try
            {
                client.ReceiveTimeout = TimeoutMs;
                NetworkStream stream = client.GetStream();
                StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false));
                writer.Write(Line("LIST", gameTypeName) + "\n");
                writer.Flush();
                StreamReader reader = new StreamReader(stream, new UTF8Encoding(false));
                List<HostData> hosts = new List<HostData>();
                string line;
                while ((line = reader.ReadLine()) != null && line != "END")
                {
                    string[] f = Fields(line);
                    if (f.Length == 8 && f[0] == "HOST")
                    {
                        hosts.Add(new HostData
                        {
                            gameName = f[2],
                            comment = f[3],
                            connectedPlayers = int.Parse(f[4]),
                            playerLimit = int.Parse(f[5]),
                            ip = new string[] { f[6] },
                            port = int.Parse(f[7])
                        });
                    }
                }
                if (line == "END")
                {
                    HostData[] list = hosts.ToArray();
                    // The new list only shows up through PollHostList; unlike Unity, no
                    // OnMasterServerEvent with HostListReceived is sent.
                    events.Enqueue(() => hostList = list);
                }
                else
                {
                    Failed();
                }
            }
            catch (Exception)
            {
                Failed();
            }
            client.Close();
        }

        static TcpClient Open(string ip, int masterPort)
        {
            TcpClient client = new TcpClient(AddressFamily.InterNetwork);
            try
            {
                if (client.ConnectAsync(ip, masterPort).Wait(TimeoutMs))
                {
                    return client;
                }
            }
            catch (Exception)
            {
                // Refused.
            }
            client.Close();
            Failed();
            return null;
        }

        static void Failed()
        {
            events.Enqueue(() => Engine.Broadcast("OnFailedToConnectToMasterServer", NetworkConnectionError.ConnectionFailed));
        }

        static void StartThread(ThreadStart work)
        {
            Thread thread = new Thread(work);
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
