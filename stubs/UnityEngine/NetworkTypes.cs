// Plain stand-in for the Unity engine (UnityEngine): the value types of the legacy networking (NetworkPlayer, NetworkViewID, RPCMode, NetworkPeerType, ConnectionTesterStatus, NetworkConnectionError, NetworkDisconnection, NetworkMessageInfo, BitStream, HostData, RPCAttribute).
using System;

namespace UnityEngine
{
    // A peer of the game: the server is player 0, clients are numbered 1, 2, ... as they arrive.
    public struct NetworkPlayer
    {
        internal int index;

        internal NetworkPlayer(int index)
        {
            this.index = index;
        }

        public string ipAddress
        {
            get { return Network.AddressOf(index).ip; }
        }

        public int port
        {
            get { return Network.AddressOf(index).port; }
        }

        public static bool operator ==(NetworkPlayer a, NetworkPlayer b)
        {
            return a.index == b.index;
        }

        public static bool operator !=(NetworkPlayer a, NetworkPlayer b)
        {
            return a.index != b.index;
        }

        public override bool Equals(object other)
        {
            return other is NetworkPlayer && ((NetworkPlayer)other).index == index;
        }

        public override int GetHashCode()
        {
            return index;
        }

        public override string ToString()
        {
            return index.ToString();
        }
    }

    // A view's network identity: a scene ID (owner -1, the same on every peer) or an ID allocated
    // by one peer (owner = that peer's player number, id = its own counter). id 0 is unassigned.
    public struct NetworkViewID
    {
        internal int owner;
        internal int id;

        internal NetworkViewID(int owner, int id)
        {
            this.owner = owner;
            this.id = id;
        }

        public static NetworkViewID unassigned
        {
            get { return new NetworkViewID(0, 0); }
        }

        internal bool isScene
        {
            get { return owner == -1 && id != 0; }
        }

        public static bool operator ==(NetworkViewID a, NetworkViewID b)
        {
            return a.owner == b.owner && a.id == b.id;
        }

        public static bool operator !=(NetworkViewID a, NetworkViewID b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is NetworkViewID && (NetworkViewID)other == this;
        }

        public override int GetHashCode()
        {
            return owner * 1000003 + id;
        }

        public override string ToString()
        {
            if (id == 0)
            {
                return "Unassigned";
            }
            if (owner == -1)
            {
                return "SceneID: " + id;
            }
            return "AllocatedID: " + id + " (player " + owner + ")";
        }
    }

    public enum RPCMode
    {
        Server,
        Others,
        All,
        OthersBuffered,
        AllBuffered
    }

    public enum NetworkPeerType
    {
        Disconnected,
        Server,
        Client,
        Connecting
    }

    public enum ConnectionTesterStatus
    {
        Error = -2,
        Undetermined = -1,
        PublicIPIsConnectable = 2,
        PublicIPPortBlocked = 3,
        PublicIPNoServerStarted = 4,
        LimitedNATPunchthroughPortRestricted = 5,
        LimitedNATPunchthroughSymmetric = 6,
        NATpunchthroughFullCone = 7,
        NATpunchthroughAddressRestrictedCone = 8
    }

    public enum NetworkConnectionError
    {
        CreateSocketOrThreadFailure = -2,
        AlreadyConnectedToAnotherServer = -1,
        NoError = 0,
        ConnectionFailed = 15,
        TooManyConnectedPlayers = 18
    }

    public enum NetworkDisconnection
    {
        LostConnection = 11,
        Disconnected = 19
    }

    public struct NetworkMessageInfo
    {
        public NetworkPlayer sender;
    }

    // Named by Connection.OnSerializeNetworkView; no view here synchronizes state, so nothing is written to it.
    public class BitStream
    {
    }

    // One game in the master server's list.
    public class HostData
    {
        public string gameName;
        public string comment;
        public int connectedPlayers;
        public int playerLimit;
        public string[] ip;
        public int port;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RPCAttribute : Attribute
    {
    }
}
