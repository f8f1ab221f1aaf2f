// Plain stand-in for the Unity engine (UnityEngine): Network, the legacy networking over TCP on this machine (server, clients, RPC routing, buffered RPCs, events).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine
{
    // Wire format: every message is an int32 length and a payload whose first byte is its kind:
    // Welcome(player) | Refuse(error) | Rpc(view, method, mode, target, sender, args) | Destroy(view) | Bye.
    public static class Network
    {
        const byte Welcome = 1, Refuse = 2, Rpc = 3, DestroyView = 4, Bye = 5;
        const int ToPlayer = -1;
        const int GamePort = 8080;
        const int ConnectTimeoutMs = 3000;
        const int RetryFrames = 250;

        enum EventKind { Accepted, Connected, ConnectFailed, Data, Closed }

        class NetEvent
        {
            public EventKind kind;
            public int session;
            public Peer peer;
            public byte[] data;
        }

        class Deferred
        {
            public int session;
            public NetworkViewID view;
            public string method;
            public object[] args;
            public int frames;
        }

        class Buffered
        {
            public NetworkViewID view;
            public byte[] message;
        }

        static NetworkPeerType state = NetworkPeerType.Disconnected;
        static int session;
        static int myPlayer;
        static int lastPlayer;
        static int maxConnections;
        static int listenPort;
        static int allocated;
        static TcpListener listener;
        static Peer server;
        static List<Peer> clients = new List<Peer>();
        static List<Buffered> buffer = new List<Buffered>();
        static List<Deferred> deferred = new List<Deferred>();
        static ConcurrentQueue<NetEvent> incoming = new ConcurrentQueue<NetEvent>();
        static Dictionary<int, (string ip, int port)> addresses = new Dictionary<int, (string ip, int port)>();

        public static bool isMessageQueueRunning = true;

        public static NetworkPeerType peerType
        {
            get { return state; }
        }

        public static bool isServer
        {
            get { return state == NetworkPeerType.Server; }
        }

        public static bool isClient
        {
            get { return state == NetworkPeerType.Client; }
        }

        public static NetworkPlayer player
        {
            get { return new NetworkPlayer(myPlayer); }
        }

        public static NetworkPlayer[] connections
        {
            get
            {
                if (state == NetworkPeerType.Client)
                {
                    return new NetworkPlayer[] { new NetworkPlayer(0) };
                }
                List<NetworkPlayer> players = new List<NetworkPlayer>();
                foreach (Peer peer in clients)
                {
                    players.Add(new NetworkPlayer(peer.player));
                }
                return players.ToArray();
            }
        }

        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            if (state != NetworkPeerType.Disconnected)
            {
                Debug.LogError("Network.InitializeServer: already " + state);
                return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            }
            // Listens on the loopback address only, so only this machine can join, and useNat is
            // ignored; Unity's server listens on the network and can use NAT punchthrough.
            TcpListener newListener = new TcpListener(IPAddress.Loopback, listenPort);
            try
            {
                newListener.Start();
            }
            catch (SocketException e)
            {
                Debug.LogError("Network.InitializeServer: cannot listen on 127.0.0.1:" + listenPort + ": " + e.Message);
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            NewSession();
            addresses.Clear();
            listener = newListener;
            Network.listenPort = listenPort;
            maxConnections = connections;
            myPlayer = 0;
            lastPlayer = 0;
            addresses[0] = ("127.0.0.1", listenPort);
            state = NetworkPeerType.Server;
            int acceptSession = session;
            StartThread(() => AcceptLoop(newListener, acceptSession));
            Engine.Broadcast("OnServerInitialized");
            return NetworkConnectionError.NoError;
        }

        public static NetworkConnectionError Connect(HostData host)
        {
            if (state != NetworkPeerType.Disconnected)
            {
                Debug.LogError("Network.Connect: already " + state);
                return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            }
            NewSession();
            addresses.Clear();
            string ip = host.ip[0];
            int port = host.port;
            myPlayer = 0;
            addresses[0] = (ip, port);
            state = NetworkPeerType.Connecting;
            int connectSession = session;
            StartThread(() => ConnectTo(ip, port, connectSession));
            return NetworkConnectionError.NoError;
        }

        /// <summary>
        /// The timeout is ignored here: the bye goes into each peer's queue and the writer thread
        /// sends it, while in Unity the timeout bounds how long the notices may take.
        /// </summary>
        public static void Disconnect(int timeout = 200)
        {
            NetworkPeerType was = state;
            if (was == NetworkPeerType.Disconnected)
            {
                return;
            }
            byte[] bye = Message(Bye);
            if (server != null)
            {
                server.Send(bye);
                server.Close();
            }
            foreach (Peer peer in clients)
            {
                peer.Send(bye);
                peer.Close();
            }
            if (listener != null)
            {
                listener.Stop();
            }
            if (was == NetworkPeerType.Server)
            {
                MasterServer.Unregister();
            }
            NewSession();
            state = NetworkPeerType.Disconnected;
            if (was != NetworkPeerType.Connecting)
            {
                Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
            }
        }

        public static NetworkViewID AllocateViewID()
        {
            allocated++;
            return new NetworkViewID(myPlayer, allocated);
        }

        public static void Destroy(GameObject gameObject)
        {
            if (gameObject == null)
            {
                return;
            }
            NetworkView view = gameObject.GetComponent<NetworkView>();
            if (view != null && view.viewID != NetworkViewID.unassigned)
            {
                byte[] message = DestroyMessage(view.viewID);
                if (state == NetworkPeerType.Server)
                {
                    SendToClients(message, -1);
                }
                else if (state == NetworkPeerType.Client)
                {
                    server.Send(message);
                }
            }
            Object.Destroy(gameObject);
        }

        public static void RemoveRPCs(NetworkViewID viewID)
        {
            buffer.RemoveAll(b => b.view == viewID);
        }

        // Unity holds a group's messages and tags them with the level prefix while a level loads at the end of
        // the frame; here Application.LoadLevel loads at once, so the joiner's RPCs sent from OnLevelWasLoaded
        // must go out, and there is no message of an older level to tell apart.
        public static void SetSendingEnabled(int group, bool enabled)
        {
        }

        public static void SetLevelPrefix(int prefix)
        {
        }

        // Whether this machine can listen on the game port.
        public static ConnectionTesterStatus TestConnection()
        {
            // Answers at once from a local bind, while Unity returns Undetermined until its test
            // against a connection tester server finishes.
            if (state == NetworkPeerType.Server)
            {
                return ConnectionTesterStatus.PublicIPIsConnectable;
            }
            TcpListener test = new TcpListener(IPAddress.Loopback, GamePort);
            try
            {
                test.Start();
                test.Stop();
                return ConnectionTesterStatus.PublicIPIsConnectable;
            }
            catch (SocketException)
            {
                return ConnectionTesterStatus.PublicIPPortBlocked;
            }
        }

        public static ConnectionTesterStatus TestConnectionNAT()
        {
            // No NAT test is done here; Unity tests whether NAT punchthrough works.
            return TestConnection();
        }

        // Called by the engine at the start of every frame: delivers received messages and network events.
        public static void Poll()
        {
            MasterServer.Poll();
            if (!isMessageQueueRunning)
            {
                return;
            }
            RetryDeferred();
            NetEvent e;
            while (isMessageQueueRunning && incoming.TryDequeue(out e))
            {
                if (e.session == session)
                {
                    Handle(e);
                }
                else if (e.kind == EventKind.Accepted || e.kind == EventKind.Connected)
                {
                    e.peer.Close();
                }
            }
        }

        internal static (string ip, int port) AddressOf(int player)
        {
            (string ip, int port) address;
            if (addresses.TryGetValue(player, out address))
            {
                return address;
            }
            return (string.Empty, 0);
        }

        internal static int PlayerLimit
        {
            get { return maxConnections + 1; }
        }

        internal static int ListenPort
        {
            get { return listenPort; }
        }

        // NetworkView.RPC: runs it here when the mode includes this peer, sends it on as the mode says.
        internal static void SendRPC(NetworkView view, string method, RPCMode mode, int target, object[] args)
        {
            bool toPlayer = target >= 0;
            byte[] message = RpcMessage(view.viewID, method, toPlayer ? ToPlayer : (int)mode, target, myPlayer, args);
            bool runHere;
            if (toPlayer)
            {
                runHere = target == myPlayer;
            }
            else
            {
                runHere = mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && state == NetworkPeerType.Server);
            }
            bool sendOn = (state == NetworkPeerType.Server || state == NetworkPeerType.Client) && !(toPlayer && target == myPlayer)
                && !(mode == RPCMode.Server && state == NetworkPeerType.Server && !toPlayer);
            if (sendOn)
            {
                if (view.viewID == NetworkViewID.unassigned)
                {
                    Debug.LogError("RPC '" + method + "' not sent: the NetworkView of '" + view.gameObject.name + "' has no view ID");
                }
                else if (state == NetworkPeerType.Client)
                {
                    server.Send(message);
                }
                else if (toPlayer)
                {
                    SendToPlayer(message, target);
                }
                else
                {
                    if (mode == RPCMode.OthersBuffered || mode == RPCMode.AllBuffered)
                    {
                        buffer.Add(new Buffered { view = view.viewID, message = message });
                    }
                    SendToClients(message, -1);
                }
            }
            if (runHere)
            {
                view.Run(method, args);
            }
        }

        static void NewSession()
        {
            session++;
            server = null;
            clients.Clear();
            buffer.Clear();
            deferred.Clear();
            listener = null;
            NetEvent stale;
            while (incoming.TryDequeue(out stale))
            {
                if (stale.kind == EventKind.Accepted || stale.kind == EventKind.Connected)
                {
                    stale.peer.Close();
                }
            }
        }

        static void Handle(NetEvent e)
        {
            switch (e.kind)
            {
                case EventKind.Accepted:
                    Accept(e.peer);
                    break;
                case EventKind.Connected:
                    server = e.peer;
                    break;
                case EventKind.ConnectFailed:
                    state = NetworkPeerType.Disconnected;
                    Engine.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
                    break;
                case EventKind.Closed:
                    Closed(e.peer, false);
                    break;
                case EventKind.Data:
                    Receive(e.peer, e.data);
                    break;
            }
        }

        static void Accept(Peer peer)
        {
            if (clients.Count >= maxConnections)
            {
                peer.Send(Message(Refuse, w => w.Write((int)NetworkConnectionError.TooManyConnectedPlayers)));
                peer.Close();
                return;
            }
            lastPlayer++;
            peer.player = lastPlayer;
            addresses[peer.player] = (peer.remoteIp, peer.remotePort);
            peer.Send(Message(Welcome, w => w.Write(peer.player)));
            foreach (Buffered b in buffer)
            {
                peer.Send(b.message);
            }
            clients.Add(peer);
            Engine.Broadcast("OnPlayerConnected", new NetworkPlayer(peer.player));
            MasterServer.UpdateConnectedPlayers(clients.Count + 1);
        }

        static void Closed(Peer peer, bool bye)
        {
            peer.Close();
            if (state == NetworkPeerType.Server)
            {
                if (clients.Remove(peer))
                {
                    Engine.Broadcast("OnPlayerDisconnected", new NetworkPlayer(peer.player));
                    MasterServer.UpdateConnectedPlayers(clients.Count + 1);
                }
            }
            else if (peer == server)
            {
                NetworkPeerType was = state;
                NewSession();
                state = NetworkPeerType.Disconnected;
                if (was == NetworkPeerType.Connecting)
                {
                    Engine.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
                }
                else
                {
                    Engine.Broadcast("OnDisconnectedFromServer", bye ? NetworkDisconnection.Disconnected : NetworkDisconnection.LostConnection);
                }
            }
        }

        static void Receive(Peer peer, byte[] data)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(data));
            byte kind = r.ReadByte();
            switch (kind)
            {
                case Welcome:
                    myPlayer = r.ReadInt32();
                    addresses[myPlayer] = (peer.localIp, peer.localPort);
                    state = NetworkPeerType.Client;
                    Engine.Broadcast("OnConnectedToServer");
                    break;
                case Refuse:
                    NetworkConnectionError error = (NetworkConnectionError)r.ReadInt32();
                    NewSession();
                    peer.Close();
                    state = NetworkPeerType.Disconnected;
                    Engine.Broadcast("OnFailedToConnect", error);
                    break;
                case Bye:
                    Closed(peer, true);
                    break;
                case DestroyView:
                    NetworkViewID destroyed = ReadViewID(r);
                    if (state == NetworkPeerType.Server)
                    {
                        SendToClients(data, peer.player);
                    }
                    NetworkView gone = NetworkView.Find(destroyed);
                    if (gone != null)
                    {
                        Object.Destroy(gone.gameObject);
                    }
                    break;
                case Rpc:
                    ReceiveRPC(peer, data, r);
                    break;
            }
        }

        // A client's RPC reaches the server, which relays it as its mode says; every RPC is run here when meant for this peer.
        static void ReceiveRPC(Peer peer, byte[] data, BinaryReader r)
        {
            NetworkViewID view = ReadViewID(r);
            string method = r.ReadString();
            int mode = r.ReadInt32();
            int target = r.ReadInt32();
            r.ReadInt32();
            object[] args = new object[r.ReadByte()];
            for (int i = 0; i < args.Length; i++)
            {
                args[i] = ReadArg(r);
            }
            bool runHere = true;
            if (state == NetworkPeerType.Server)
            {
                if (mode == ToPlayer)
                {
                    runHere = target == 0;
                    if (!runHere)
                    {
                        SendToPlayer(data, target);
                    }
                }
                else if (mode != (int)RPCMode.Server)
                {
                    if (mode == (int)RPCMode.OthersBuffered || mode == (int)RPCMode.AllBuffered)
                    {
                        buffer.Add(new Buffered { view = view, message = data });
                    }
                    SendToClients(data, peer.player);
                }
            }
            if (runHere)
            {
                RunOrDefer(new Deferred { session = session, view = view, method = method, args = args });
            }
        }

        static void RunOrDefer(Deferred rpc)
        {
            NetworkView target = NetworkView.Find(rpc.view);
            if (target != null)
            {
                target.Run(rpc.method, rpc.args);
            }
            else
            {
                // Unity drops an RPC whose view ID is not found and logs that the view was not
                // found during lookup; here it is held and retried by RetryDeferred for up to
                // RetryFrames frames.
                deferred.Add(rpc);
            }
        }

        // RPCs for views this peer does not have yet are retried each frame for a few seconds of frames.
        static void RetryDeferred()
        {
            List<Deferred> waiting = new List<Deferred>(deferred);
            deferred.Clear();
            for (int i = 0; i < waiting.Count; i++)
            {
                Deferred rpc = waiting[i];
                if (rpc.session != session)
                {
                    continue;
                }
                if (!isMessageQueueRunning)
                {
                    deferred.InsertRange(0, waiting.GetRange(i, waiting.Count - i));
                    return;
                }
                NetworkView target = NetworkView.Find(rpc.view);
                if (target != null)
                {
                    target.Run(rpc.method, rpc.args);
                }
                else if (++rpc.frames < RetryFrames)
                {
                    deferred.Add(rpc);
                }
                else
                {
                    Debug.LogWarning("RPC '" + rpc.method + "' dropped: no NetworkView with " + rpc.view);
                }
            }
        }

        static void SendToClients(byte[] message, int except)
        {
            foreach (Peer peer in clients)
            {
                if (peer.player != except)
                {
                    peer.Send(message);
                }
            }
        }

        static void SendToPlayer(byte[] message, int target)
        {
            foreach (Peer peer in clients)
            {
                if (peer.player == target)
                {
                    peer.Send(message);
                }
            }
        }

        static void AcceptLoop(TcpListener from, int acceptSession)
        {
            try
            {
                while (true)
                {
                    TcpClient client = from.AcceptTcpClient();
                    Peer peer = new Peer(client);
                    incoming.Enqueue(new NetEvent { kind = EventKind.Accepted, session = acceptSession, peer = peer });
                    peer.Start(acceptSession);
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        static void ConnectTo(string ip, int port, int connectSession)
        {
            TcpClient client = new TcpClient(AddressFamily.InterNetwork);
            try
            {
                if (!client.ConnectAsync(ip, port).Wait(ConnectTimeoutMs))
                {
                    throw new TimeoutException();
                }
            }
            catch (Exception)
            {
                client.Close();
                incoming.Enqueue(new NetEvent { kind = EventKind.ConnectFailed, session = connectSession });
                return;
            }
            Peer peer = new Peer(client);
            incoming.Enqueue(new NetEvent { kind = EventKind.Connected, session = connectSession, peer = peer });
            peer.Start(connectSession);
        }

        static void StartThread(ThreadStart work)
        {
            Thread thread = new Thread(work);
            thread.IsBackground = true;
            thread.Start();
        }

        static byte[] Message(byte kind, Action<BinaryWriter> body = null)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            w.Write(kind);
            if (body != null)
            {
                body(w);
            }
            w.Flush();
            return stream.ToArray();
        }

        static byte[] DestroyMessage(NetworkViewID view)
        {
            return Message(DestroyView, w => WriteViewID(w, view));
        }

        static byte[] RpcMessage(NetworkViewID view, string method, int mode, int target, int sender, object[] args)
        {
            if (args.Length > 255)
            {
                throw new ArgumentException("RPC '" + method + "': too many arguments");
            }
            return Message(Rpc, w =>
            {
                WriteViewID(w, view);
                w.Write(method);
                w.Write(mode);
                w.Write(target);
                w.Write(sender);
                w.Write((byte)args.Length);
                foreach (object arg in args)
                {
                    WriteArg(w, method, arg);
                }
            });
        }

        static void WriteViewID(BinaryWriter w, NetworkViewID view)
        {
            w.Write(view.owner);
            w.Write(view.id);
        }

        static NetworkViewID ReadViewID(BinaryReader r)
        {
            int owner = r.ReadInt32();
            return new NetworkViewID(owner, r.ReadInt32());
        }

        // Argument kinds: 0 null, 1 int, 2 float, 3 bool, 4 string, 5 Vector3, 6 Quaternion, 7 NetworkPlayer, 8 NetworkViewID, 9 uint.
        static void WriteArg(BinaryWriter w, string method, object arg)
        {
            if (arg == null)
            {
                w.Write((byte)0);
            }
            else if (arg is int)
            {
                w.Write((byte)1);
                w.Write((int)arg);
            }
            else if (arg is float)
            {
                w.Write((byte)2);
                w.Write((float)arg);
            }
            else if (arg is bool)
            {
                w.Write((byte)3);
                w.Write((bool)arg);
            }
            else if (arg is string)
            {
                w.Write((byte)4);
                w.Write((string)arg);
            }
            else if (arg is Vector3)
            {
                Vector3 v = (Vector3)arg;
                w.Write((byte)5);
                w.Write(v.x);
                w.Write(v.y);
                w.Write(v.z);
            }
            else if (arg is Quaternion)
            {
                Quaternion q = (Quaternion)arg;
                w.Write((byte)6);
                w.Write(q.x);
                w.Write(q.y);
                w.Write(q.z);
                w.Write(q.w);
            }
            else if (arg is NetworkPlayer)
            {
                w.Write((byte)7);
                w.Write(((NetworkPlayer)arg).index);
            }
            else if (arg is NetworkViewID)
            {
                w.Write((byte)8);
                WriteViewID(w, (NetworkViewID)arg);
            }
            else if (arg is uint)
            {
                w.Write((byte)9);
                w.Write((uint)arg);
            }
            else
            {
                throw new ArgumentException("RPC '" + method + "': an argument of type " + arg.GetType().Name + " cannot be sent");
            }
        }

        static object ReadArg(BinaryReader r)
        {
            switch (r.ReadByte())
            {
                case 1:
                    return r.ReadInt32();
                case 2:
                    return r.ReadSingle();
                case 3:
                    return r.ReadBoolean();
                case 4:
                    return r.ReadString();
                case 5:
                    return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                case 6:
                    return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                case 7:
                    return new NetworkPlayer(r.ReadInt32());
                case 8:
                    return ReadViewID(r);
                case 9:
                    return r.ReadUInt32();
                default:
                    return null;
            }
        }

        // One TCP connection: a reader thread queues what arrives, a writer thread sends what is queued.
        class Peer
        {
            public int player;
            public string remoteIp;
            public int remotePort;
            public string localIp;
            public int localPort;
            TcpClient client;
            NetworkStream stream;
            BlockingCollection<byte[]> outgoing = new BlockingCollection<byte[]>();
            ManualResetEventSlim readDone = new ManualResetEventSlim();

            public Peer(TcpClient client)
            {
                this.client = client;
                client.NoDelay = true;
                stream = client.GetStream();
                IPEndPoint remote = (IPEndPoint)client.Client.RemoteEndPoint;
                IPEndPoint local = (IPEndPoint)client.Client.LocalEndPoint;
                remoteIp = remote.Address.ToString();
                remotePort = remote.Port;
                localIp = local.Address.ToString();
                localPort = local.Port;
            }

            public void Start(int peerSession)
            {
                StartThread(() => ReadLoop(peerSession));
                StartThread(WriteLoop);
            }

            public void Send(byte[] message)
            {
                try
                {
                    outgoing.Add(message);
                }
                catch (InvalidOperationException)
                {
                    // Closed: nothing more goes out.
                }
            }

            // Sends what is queued, then closes.
            public void Close()
            {
                outgoing.CompleteAdding();
            }

            void ReadLoop(int peerSession)
            {
                try
                {
                    BinaryReader r = new BinaryReader(stream);
                    while (true)
                    {
                        int length = r.ReadInt32();
                        byte[] data = r.ReadBytes(length);
                        if (data.Length < length)
                        {
                            break;
                        }
                        incoming.Enqueue(new NetEvent { kind = EventKind.Data, session = peerSession, peer = this, data = data });
                    }
                }
                catch (Exception)
                {
                    // The connection ended.
                }
                readDone.Set();
                incoming.Enqueue(new NetEvent { kind = EventKind.Closed, session = peerSession, peer = this });
            }

            void WriteLoop()
            {
                try
                {
                    foreach (byte[] message in outgoing.GetConsumingEnumerable())
                    {
                        stream.Write(BitConverter.GetBytes(message.Length), 0, 4);
                        stream.Write(message, 0, message.Length);
                    }
                    // Let the other side read all and close first, so that nothing sent is lost to a reset.
                    client.Client.Shutdown(SocketShutdown.Send);
                    readDone.Wait(2000);
                }
                catch (Exception)
                {
                    // The connection ended.
                }
                client.Close();
            }
        }
    }
}
