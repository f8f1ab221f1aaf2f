// Plain stand-in for the Unity engine (UnityEngine): NetworkView, a GameObject's network identity, its RPCs and the live views by ID.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class NetworkView : Behaviour
    {
        // The live (awoken, not destroyed) views by ID.
        static Dictionary<NetworkViewID, NetworkView> views = new Dictionary<NetworkViewID, NetworkView>();
        // Views constructed while the current level was being built (its scene objects).
        static HashSet<NetworkView> builtViews = new HashSet<NetworkView>();
        static int sceneLoad = -1;
        static int sceneCounter;

        // Not copied by Instantiate: a copy starts unassigned, as a prefab's view.
        [NonSerialized] NetworkViewID id;
        [NonSerialized] bool awake;

        public NetworkView()
        {
            if (Engine.IsBuildingScene)
            {
                CheckLevelLoad();
                builtViews.Add(this);
            }
        }

        public NetworkViewID viewID
        {
            get { return id; }
            set
            {
                Unregister();
                id = value;
                Register();
            }
        }

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            Network.SendRPC(this, name, mode, -1, args);
        }

        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            Network.SendRPC(this, name, RPCMode.Server, target.index, args);
        }

        public static NetworkView Find(NetworkViewID viewID)
        {
            NetworkView view;
            if (views.TryGetValue(viewID, out view) && view != null)
            {
                return view;
            }
            return null;
        }

        // Scene objects get the next scene ID; so does a view that awakes outside scene building while
        // no live view holds a scene ID (Options(Clone), instantiated in the menu: scene ID 1 on every peer).
        void Awake()
        {
            if (id == NetworkViewID.unassigned && (Engine.IsBuildingScene || builtViews.Contains(this) || !AnySceneView()))
            {
                id = NextSceneID();
            }
            builtViews.Remove(this);
            awake = true;
            Register();
        }

        void OnDestroy()
        {
            Unregister();
            awake = false;
        }

        // Runs the RPC on every script of this GameObject that has the method.
        internal void Run(string name, object[] args)
        {
            bool found = false;
            foreach (Component script in gameObject.m_Components.ToArray())
            {
                if (script is MonoBehaviour && Engine.Call(script, name, args))
                {
                    found = true;
                }
            }
            if (!found)
            {
                Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + gameObject.name + "'");
            }
        }

        void Register()
        {
            if (awake && id != NetworkViewID.unassigned)
            {
                views[id] = this;
            }
        }

        void Unregister()
        {
            NetworkView view;
            if (views.TryGetValue(id, out view) && ReferenceEquals(view, this))
            {
                views.Remove(id);
            }
        }

        static void CheckLevelLoad()
        {
            if (sceneLoad != Engine.LevelLoadCount)
            {
                sceneLoad = Engine.LevelLoadCount;
                sceneCounter = 0;
                builtViews.Clear();
            }
        }

        // The scene ID counter restarts at every level load (and whenever no live view holds a scene ID)
        // and skips IDs held by live views (kept across loads).
        static NetworkViewID NextSceneID()
        {
            CheckLevelLoad();
            if (!AnySceneView())
            {
                sceneCounter = 0;
            }
            NetworkViewID next;
            do
            {
                sceneCounter++;
                next = new NetworkViewID(-1, sceneCounter);
            }
            while (Find(next) != null);
            return next;
        }

        static bool AnySceneView()
        {
            foreach (KeyValuePair<NetworkViewID, NetworkView> pair in views)
            {
                if (pair.Key.isScene && pair.Value != null)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
