// Stand-in for the Unity player loop (no Unity API of its own): the host builds scenes and prefabs in code,
// sets one frame's input and runs frames of a fixed time step; what a player would see or hear is printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 0.05f;

        // Scenes are built by functions registered by name; prefabs are registered under their Resources path.
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        public static readonly string PrefsFile = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        public static bool Quitting;

        // The input of the next frame.
        public static bool Click;
        public static KeyCode Key;
        public static Vector3 Pointer;

        internal static float Now;
        internal static float LevelLoadTime;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<string> Loaded = new List<string>();
        internal static string Active;
        internal static readonly List<AsyncOperation> Operations = new List<AsyncOperation>();

        private static int _Frame;
        private static bool _Building;
        private static string _BuildScene;
        private static string _PendingLoad;
        private static readonly List<Coroutine> _Routines = new List<Coroutine>();
        private static readonly List<(float Due, MonoBehaviour Target, string Method)> _Invokes = new List<(float, MonoBehaviour, string)>();
        private static readonly List<Object> _DestroyQueue = new List<Object>();

        internal static string NewObjectScene => _Building ? _BuildScene : Active;

        public static void Reset()
        {
            foreach (GameObject go in Objects.ToList())
                DestroyNow(go);
            Scenes.Clear();
            Prefabs.Clear();
            Loaded.Clear();
            Operations.Clear();
            _Routines.Clear();
            _Invokes.Clear();
            _DestroyQueue.Clear();
            Active = _PendingLoad = null;
            Now = LevelLoadTime = 0;
            Quitting = Click = false;
            Key = KeyCode.None;
            Pointer = new Vector3(0, 0, 0);
        }

        // Objects made inside build belong to scene (none: a prefab, which gets no lifecycle); they wake when it returns.
        public static void Build(string scene, Action build)
        {
            var (wasBuilding, oldScene) = (_Building, _BuildScene);
            (_Building, _BuildScene) = (true, scene);
            int first = Objects.Count;
            try
            {
                build();
            }
            finally
            {
                (_Building, _BuildScene) = (wasBuilding, oldScene);
            }
            for (int i = first; i < Objects.Count; i++)
                WakeTree(Objects[i]);
        }

        public static void Frame(Action first = null)
        {
            first?.Invoke();
            List<MonoBehaviour> behaviours = Objects.SelectMany(go => go.Components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => Runs(b) && !b.Started))
            {
                b.Started = true;
                Message(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => Runs(b) && b.Started))
                Message(b, "Update");
            foreach (var call in _Invokes.Where(i => Now + 1e-4f >= i.Due).ToList())
            {
                _Invokes.Remove(call);
                if (!call.Target.Destroyed)
                    Method(call.Target.GetType(), call.Method).Invoke(call.Target, null);
            }
            foreach (Coroutine c in _Routines.ToList())
            {
                if (c.Owner.Destroyed || !c.Owner.gameObject.activeInHierarchy)
                    _Routines.Remove(c);
                else if (_Frame > c.After && Now + 1e-4f >= c.Due && (c.Operation == null || c.Operation.isDone))
                    Advance(c);
            }
            EndOfFrame();
            Now += Step;
            _Frame++;
            Click = false;
            Key = KeyCode.None;
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f && !Quitting; t += Step)
                Frame();
        }

        private static bool Runs(MonoBehaviour b) => !b.Destroyed && b.enabled && b.gameObject.Scene != null && b.gameObject.activeInHierarchy;

        private static MethodInfo Method(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                MethodInfo m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                    return m;
            }
            return null;
        }

        /// <summary>
        /// This loop sends only Awake, Start and Update; Unity's OnEnable, OnDisable and OnDestroy
        /// messages are not sent by it.
        /// </summary>
        private static void Message(MonoBehaviour b, string name) => Method(b.GetType(), name)?.Invoke(b, null);

        internal static void WakeTree(GameObject go)
        {
            if (_Building || go.Scene == null || !go.activeInHierarchy)
                return;
            foreach (MonoBehaviour b in go.Components.OfType<MonoBehaviour>().Where(b => !b.Awoken).ToList())
            {
                b.Awoken = true;
                Message(b, "Awake");
            }
            foreach (Transform child in go.transform.Children.ToList())
                WakeTree(child.gameObject);
        }

        internal static void Show(Object o, string what)
        {
            GameObject go = o is Component c ? c.gameObject : o as GameObject;
            if (!_Building && !o.Destroyed && (go == null || go.Scene != null))
                Console.WriteLine(o.name + ": " + what);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // Starts even when the owner is inactive and runs to its first yield, where Unity
            // refuses with an error; the next frame then drops it.
            var c = new Coroutine { Owner = owner, Routine = routine };
            _Routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c) => _Routines.Remove(c);

        private static void Advance(Coroutine c)
        {
            if (!c.Routine.MoveNext())
            {
                _Routines.Remove(c);
                return;
            }
            c.After = _Frame;
            c.Due = c.Routine.Current is WaitForSeconds wait ? Now + wait.Seconds : 0;
            c.Operation = c.Routine.Current as AsyncOperation;
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay) => _Invokes.Add((Now + delay, target, method));

        internal static void Destroy(Object obj) => _DestroyQueue.Add(obj);

        private static void DestroyNow(Object obj)
        {
            if (obj is Component component)
            {
                component.Destroyed = true;
                component.gameObject.Components.Remove(component);
                return;
            }
            var go = (GameObject)obj;
            foreach (Transform child in go.transform.Children.ToList())
                DestroyNow(child.gameObject);
            go.transform.Attach(null);
            go.Destroyed = true;
            go.Components.ForEach(c => c.Destroyed = true);
            Objects.Remove(go);
        }

        internal static void LoadScene(string name) => _PendingLoad = name;

        private static void EndOfFrame()
        {
            foreach (Object obj in _DestroyQueue.Where(o => !o.Destroyed).ToList())
            {
                Show(obj, "hidden");
                DestroyNow(obj);
            }
            _DestroyQueue.Clear();
            if (_PendingLoad != null)
            {
                // Every root object goes, with none kept across loads, and the new scene is built
                // at once at the end of this same frame.
                foreach (GameObject go in Objects.Where(go => go.transform.parent == null).ToList())
                    DestroyNow(go);
                Loaded.Clear();
                Active = _PendingLoad;
                LevelLoadTime = Now;
                _PendingLoad = null;
                BuildScene(Active);
            }
            foreach (AsyncOperation op in Operations.ToList())
            {
                if (op.Unload != null)
                {
                    foreach (GameObject go in Objects.Where(go => go.Scene == op.Unload && go.transform.parent == null).ToList())
                        DestroyNow(go);
                    Loaded.Remove(op.Unload);
                    if (Active == op.Unload)
                        Active = Loaded.FirstOrDefault();
                }
                else if (op.allowSceneActivation)
                {
                    BuildScene(op.Load);
                }
                else
                {
                    continue;
                }
                op.isDone = true;
                op.progress = 1;
                Operations.Remove(op);
            }
        }

        private static void BuildScene(string name)
        {
            Loaded.Add(name);
            Build(name, Scenes[name]);
        }

        // Copies the whole hierarchy and its serialized fields; references inside it point at the copies.
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = original as GameObject ?? ((Component)(Object)original).gameObject;
            Build(parent == null ? Active : parent.gameObject.Scene, () =>
            {
                CopyTree(root, parent, map);
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
            });
            return (T)map[original];
        }

        private static void CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // Copies keep the original name, where Unity would add "(Clone)".
            var copy = new GameObject(source.name, source.transform.GetType()) { tag = source.tag, activeSelf = source.activeSelf };
            copy.transform.Attach(parent);
            copy.transform.localPosition = source.transform.localPosition;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.Components.Where(c => !(c is Transform)))
                map[c] = copy.AddRaw(c.GetType());
            foreach (Transform child in source.transform.Children)
                CopyTree(child.gameObject, copy.transform, map);
        }

        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
                        f.SetValue(copy, Remap(f.GetValue(source), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case Delegate d:
                    return Delegate.Combine(d.GetInvocationList().Select(x => x.Target is Object t && map.ContainsKey(t)
                        ? Delegate.CreateDelegate(x.GetType(), map[t], x.Method) : x).ToArray());
                case IList list when value.GetType().IsGenericType:
                    var copies = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        copies.Add(Remap(item, map));
                    return copies;
                default:
                    // Other reference values, such as event or plain class instances, are shared
                    // with the original instead of being copied as Unity would copy them.
                    return value;
            }
        }
    }
}
