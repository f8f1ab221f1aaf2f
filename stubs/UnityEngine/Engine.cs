// Plain stand-in for the Unity engine (UnityEngine): the frame loop, the object registry and message dispatch by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FixedStep = 0.02f;
        public static Action<string> SceneBuilder;
        public static bool IsBuildingScene { get; internal set; }
        // never goes back, not even on Reset: other parts tell level loads apart by it
        public static int LevelLoadCount { get; internal set; }

        // tolerance for comparing due times against the summed-up simulated time
        const double Epsilon = 1e-5;

        internal static double s_Now;
        internal static int s_Frame;

        // every GameObject created and not destroyed (prefabs too), in creation order
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Component> s_PendingAwake = new List<Component>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<Routine> s_Routines = new List<Routine>();
        static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly object[] s_NoArgs = new object[0];

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public double due;
        }

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public double due;
        }

        class PendingDestroy
        {
            public Object target;
            public double due;
        }

        public static List<GameObject> LiveObjects()
        {
            s_Objects.RemoveAll(g => g.m_Destroyed);
            List<GameObject> live = new List<GameObject>();
            foreach (GameObject go in s_Objects)
            {
                if (IsLive(go))
                {
                    live.Add(go);
                }
            }
            return live;
        }

        public static GameObject CreatePrefab(string name)
        {
            GameObject prefab = new GameObject(name);
            prefab.m_InScene = false;
            return prefab;
        }

        /// <summary>
        /// Each step runs exactly one FixedUpdate before Update, while Unity may run none or
        /// several per frame, depending on the time that has passed.
        /// </summary>
        public static void Step()
        {
            Guard(Network.Poll);

            // behaviours made by a Start start in the same frame, before any Update
            for (bool started = true; started; )
            {
                started = false;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (!mb.m_Started && mb.m_Awoken && mb.enabled && IsLive(mb))
                    {
                        started = mb.m_Started = true;
                        CallMethod(mb, "Start", s_NoArgs);
                    }
                }
            }

            RunBehaviours("FixedUpdate");
            Guard(() => Physics.Simulate(Time.fixedDeltaTime));
            RunBehaviours("Update");
            AdvanceAnimations();
            RunInvokes();
            RunRoutines();

            Guard(GUI.BeginFrame);
            RunBehaviours("OnGUI");
            Guard(GUI.EndFrame);
            Guard(Input.EndFrame);

            RunDestroys();
            s_Now += FixedStep;
            s_Frame++;
        }

        public static void Broadcast(string method, params object[] args)
        {
            foreach (GameObject go in LiveObjects())
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (IsLive(c))
                    {
                        CallMethod(c, method, args);
                    }
                }
            }
        }

        public static bool Call(Component target, string method, params object[] args)
        {
            return CallMethod(target, method, args);
        }

        public static void Reset()
        {
            foreach (GameObject go in LiveObjects())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            s_Objects.Clear();
            s_PendingAwake.Clear();
            s_Invokes.Clear();
            s_Routines.Clear();
            s_Destroys.Clear();
            s_Now = 0;
            s_Frame = 0;
            IsBuildingScene = false;
            Application.ResetLevels();
            Debug.ResetRepeat();
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static bool Alive(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.m_Destroyed;
        }

        // live: not destroyed and its root is in the scene (not a prefab)
        internal static bool IsLive(GameObject go)
        {
            if (!Alive(go))
            {
                return false;
            }
            Transform t = go.transform;
            while (t.m_Parent != null)
            {
                t = t.m_Parent;
            }
            return t.gameObject.m_InScene;
        }

        internal static bool IsLive(Component c)
        {
            return Alive(c) && IsLive(c.m_GameObject);
        }

        // Awake for components that just became part of the scene; held while the scene builder runs
        internal static void AwakenNew(IEnumerable<Component> components)
        {
            foreach (Component c in components)
            {
                if (IsBuildingScene)
                {
                    s_PendingAwake.Add(c);
                }
                else
                {
                    Awaken(c);
                }
            }
        }

        static void Awaken(Component c)
        {
            if (c.m_Awoken || !IsLive(c))
            {
                return;
            }
            c.m_Awoken = true;
            CallMethod(c, "Awake", s_NoArgs);
        }

        internal static void FinishBuild()
        {
            IsBuildingScene = false;
            List<Component> pending = new List<Component>(s_PendingAwake);
            s_PendingAwake.Clear();
            pending.RemoveAll(c => !IsLive(c));
            // Awake order here is fixed by the object's instance ID and then the component's index
            // on it, while Unity guarantees no order between objects.
            pending.Sort((a, b) =>
            {
                int byObject = a.m_GameObject.m_InstanceID.CompareTo(b.m_GameObject.m_InstanceID);
                return byObject != 0 ? byObject : a.m_GameObject.m_Components.IndexOf(a).CompareTo(b.m_GameObject.m_Components.IndexOf(b));
            });
            foreach (Component c in pending)
            {
                Awaken(c);
            }
        }

        internal static void DestroyLater(Object obj, float delay)
        {
            s_Destroys.Add(new PendingDestroy { target = obj, due = s_Now + delay });
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Alive(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyTree(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            }
            else if (obj is Component c)
            {
                if (c.m_Awoken)
                {
                    CallMethod(c, "OnDestroy", s_NoArgs);
                }
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            if (go.m_Destroying)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree)
            {
                g.m_Destroying = true;
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c.m_Awoken && !c.m_Destroyed)
                    {
                        CallMethod(c, "OnDestroy", s_NoArgs);
                    }
                }
            }
            Transform parent = go.transform.m_Parent;
            if (parent != null)
            {
                parent.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
            }
            foreach (GameObject g in tree)
            {
                g.m_Destroyed = true;
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.m_Children)
            {
                if (!child.m_Destroyed)
                {
                    Collect(child.gameObject, into);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            s_Invokes.Add(new Invocation { target = target, method = method, due = s_Now + delay });
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            if (Resume(r))
            {
                s_Routines.Add(r);
            }
        }

        // runs the routine to its next yield; false when it has finished
        static bool Resume(Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                ReportException(e);
                return false;
            }
            r.frame = s_Frame + 1;
            // Any yielded value other than WaitForSeconds, including a nested coroutine, waits
            // only one frame here, while Unity waits for a yielded coroutine to finish.
            r.due = r.body.Current is WaitForSeconds wait ? s_Now + wait.m_Seconds : 0;
            return true;
        }

        static void RunInvokes()
        {
            List<Invocation> due = s_Invokes.FindAll(i => i.due <= s_Now + Epsilon);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (Invocation i in due)
            {
                s_Invokes.Remove(i);
                if (IsLive(i.target) && !CallMethod(i.target, i.method, s_NoArgs))
                {
                    Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                }
            }
        }

        static void RunRoutines()
        {
            foreach (Routine r in s_Routines.ToArray())
            {
                if (!IsLive(r.owner))
                {
                    s_Routines.Remove(r);
                }
                else if (s_Frame >= r.frame && r.due <= s_Now + Epsilon && !Resume(r))
                {
                    s_Routines.Remove(r);
                }
            }
        }

        static void RunDestroys()
        {
            List<PendingDestroy> due = s_Destroys.FindAll(d => d.due <= s_Now + Epsilon);
            foreach (PendingDestroy d in due)
            {
                s_Destroys.Remove(d);
                DestroyNow(d.target);
            }
        }

        static void RunBehaviours(string method)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.m_Started && mb.enabled && IsLive(mb))
                {
                    CallMethod(mb, method, s_NoArgs);
                }
            }
        }

        static void AdvanceAnimations()
        {
            foreach (GameObject go in LiveObjects())
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is Animation a && a.enabled && IsLive(a))
                    {
                        a.Advance(FixedStep);
                    }
                }
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in LiveObjects())
            {
                foreach (Component c in go.m_Components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                ReportException(e);
            }
        }

        internal static bool CallMethod(Component target, string name, object[] args)
        {
            if (!Alive(target))
            {
                return false;
            }
            if (args == null)
            {
                args = s_NoArgs;
            }
            MethodInfo method = FindMethod(target.GetType(), name, args.Length);
            if (method == null)
            {
                return false;
            }
            ParameterInfo[] parameters = method.GetParameters();
            try
            {
                method.Invoke(target, parameters.Length == 0 ? null : Fit(args, parameters));
            }
            catch (Exception e)
            {
                ReportException(e);
            }
            return true;
        }

        // the most derived declaration of the name with that many parameters (or none), whatever its access
        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            (Type, string, int) key = (type, name, argc);
            if (s_Methods.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo withoutArgs = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int count = m.GetParameters().Length;
                    if (count == argc)
                    {
                        found = m;
                        break;
                    }
                    if (count == 0)
                    {
                        withoutArgs = m;
                    }
                }
                if (found == null)
                {
                    found = withoutArgs;
                }
            }
            s_Methods[key] = found;
            return found;
        }

        // numbers and enums are converted to the parameter's type (an int sent to a float parameter)
        static object[] Fit(object[] args, ParameterInfo[] parameters)
        {
            object[] fitted = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                object a = args[i];
                Type type = parameters[i].ParameterType;
                if (a != null && !type.IsInstanceOfType(a))
                {
                    if (type.IsEnum && a is IConvertible)
                    {
                        a = Enum.ToObject(type, a);
                    }
                    else if (type.IsPrimitive && a is IConvertible)
                    {
                        a = Convert.ChangeType(a, type, CultureInfo.InvariantCulture);
                    }
                }
                fitted[i] = a;
            }
            return fitted;
        }

        internal static void ReportException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            string where = string.Empty;
            if (e.StackTrace != null)
            {
                string[] frames = e.StackTrace.Split('\n');
                where = " " + frames[0].Trim();
            }
            // Only the first stack frame is logged here, while Unity's console shows the whole
            // trace.
            Debug.LogError(e.GetType().Name + ": " + e.Message + where);
        }
    }
}
