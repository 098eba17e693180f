// Stand-in for the Unity engine's player loop: scenes, frames, messages, Invoke, coroutines and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Pending { public MonoBehaviour owner; public string method; public float at; }
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Pending> invokes = new List<Pending>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Object> toDestroy = new List<Object>();
        static List<Behaviour> building;
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static string sceneToLoad;
        internal static string activeScene = "";
        internal static string guiTap;
        internal static List<string> guiButtons = new List<string>(), guiLabels = new List<string>();
        static List<string> drawnButtons = new List<string>(), drawnLabels = new List<string>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static event Action OnFrame;

        public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
        internal static string SceneName(int index) { return scenes[index].Key; }
        internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }
        internal static void RequestLoad(string name) { sceneToLoad = name; }

        internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed && !g.asset).ToList(); }
        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform) foreach (var g in Tree(child.gameObject)) yield return g;
        }

        /// <summary>Loads a scene now: the old scene's objects not kept go, the builder makes the new ones, then Awake and OnEnable run.</summary>
        public static void LoadScene(string name)
        {
            sceneToLoad = null;
            int index = SceneIndex(name);
            if (index < 0) { Debug.LogError("Scene '" + name + "' is not in the build"); return; }
            foreach (var g in Live().Where(g => g.transform.parent == null && !g.kept)) DestroyNow(g);
            objects.RemoveAll(g => g.asset);
            activeScene = name;
            building = new List<Behaviour>();
            scenes[index].Value();
            var made = building;
            building = null;
            foreach (var b in made) if (!b.destroyed && b.gameObject.activeInHierarchy && !b.gameObject.asset) Wake(b);
        }

        /// <summary>Marks an object made by a scene builder as a prefab: it stays out of the scene and gets no messages.</summary>
        public static T Prefab<T>(T obj) where T : Component
        {
            foreach (var g in Tree(obj.gameObject)) g.asset = true;
            return obj;
        }

        internal static void Added(Component c)
        {
            var b = c as Behaviour;
            if (b == null) return;
            if (building != null) building.Add(b);
            else if (c.gameObject.activeInHierarchy && !c.gameObject.asset) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.destroyed) Send(b, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (go.asset) return;
            foreach (var g in Tree(go).Where(g => g.activeInHierarchy).ToList())
                foreach (var b in g.components.OfType<Behaviour>().ToList()) Wake(b);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var g in Tree(go).Where(g => g.activeSelf).ToList())
                foreach (var b in g.components.OfType<Behaviour>().Where(b => b.awoken && b.enabled).ToList()) Send(b, "OnDisable");
            coroutines.RemoveAll(c => c.owner.gameObject != null && !c.owner.gameObject.activeInHierarchy);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(All | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
                methods[(type, name)] = m;
            }
            return m;
        }

        internal static void Send(Object target, string message)
        {
            var m = Method(target.GetType(), message);
            if (m == null) return;
            try
            {
                var r = m.Invoke(target, null);
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var g in Tree(go).Reverse().ToList())
                {
                    // Only OnDestroy is sent: enabled behaviours get no OnDisable first, unlike
                    // Unity, which calls OnDisable before OnDestroy.
                    foreach (var b in g.components.OfType<Behaviour>().ToList()) if (b.awoken) Send(b, "OnDestroy");
                    foreach (var c in g.components) c.destroyed = true;
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.SetParent(null);
            }
            else if (obj is Component c)
            {
                // Here too no OnDisable comes before OnDestroy.
                if (c is Behaviour b && b.awoken) Send(b, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
            invokes.RemoveAll(i => i.owner.destroyed);
            coroutines.RemoveAll(c => c.owner.destroyed);
        }

        /// <summary>One frame of 1/30 s: Start, Update, Invoke, coroutines, tweens, OnGUI, then destroys and scene loads.</summary>
        public static void Frame()
        {
            // Time advances by a fixed 1/30 s each frame, whereas Unity's Time.deltaTime is the
            // real time the last frame took.
            Time.deltaTime = 1f / 30f;
            Time.time += Time.deltaTime;
            var live = Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>().ToList();
            foreach (var b in live.Where(b => !b.started && b.awoken && b.enabled && !b.destroyed)) { b.started = true; Send(b, "Start"); }
            foreach (var b in live.Where(b => b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)) Send(b, "Update");
            foreach (var i in invokes.Where(i => Due(i.at)).OrderBy(i => i.at).ToList())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed) Send(i.owner, i.method);
            }
            foreach (var c in coroutines.ToList()) if (!c.done && Ready(c)) Step(c);
            coroutines.RemoveAll(c => c.done);
            if (OnFrame != null)
                foreach (Action a in OnFrame.GetInvocationList())
                    try { a(); } catch (Exception e) { Debug.LogException(e); }
            drawnButtons = new List<string>();
            drawnLabels = new List<string>();
            // OnGUI runs once per frame, whereas Unity calls it several times per frame, once for
            // each GUI event such as layout, repaint and input.
            foreach (var b in Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.started && b.enabled).ToList()) Send(b, "OnGUI");
            guiTap = null;
            guiButtons = drawnButtons;
            guiLabels = drawnLabels;
            EndOfFrame();
        }

        internal static bool GuiButton(string label) { drawnButtons.Add(label); return guiTap == label && drawnButtons.Count(l => l == label) == 1; }
        internal static void GuiLabel(string text) { drawnLabels.Add(text); }

        static void EndOfFrame()
        {
            while (toDestroy.Count > 0)
            {
                var list = toDestroy.ToList();
                toDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            if (sceneToLoad != null) LoadScene(sceneToLoad);
        }

        static bool Due(float at) { return Time.time >= at - 0.0001f; }

        static bool Ready(Coroutine c)
        {
            switch (c.waitFor)
            {
                case float at: return Due(at);
                case WWW www: return www.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        internal static void Step(Coroutine c)
        {
            c.waitFor = null;
            while (c.stack.Count > 0)
            {
                var e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.done = true; return; }
                if (!more) { c.stack.Pop(); continue; }
                var y = e.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) c.waitFor = Time.time + w.seconds;
                else if (y is WWW || y is Coroutine) c.waitFor = y;
                else c.waitFor = null;
                return;
            }
            c.done = true;
        }

        /// <summary>Copies an object tree with its components' fields; references inside the tree point at the copies.</summary>
        internal static Object Clone(Object original)
        {
            GameObject root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var saved = building;
            building = new List<Behaviour>();
            foreach (var g in Tree(root).ToList())
            {
                var copy = g.transform is RectTransform ? new GameObject(g.name, typeof(RectTransform)) : new GameObject(g.name);
                copy.tag = g.tag;
                copy.activeSelfField = g.activeSelfField;
                copy.covers = g.covers;
                map[g] = copy;
                map[g.transform] = copy.transform;
                copy.transform.CopyFrom(g.transform);
                if (g != root) copy.transform.SetParent((Transform)map[g.transform.parent]);
                foreach (var c in g.components.Where(c => !(c is Transform)))
                {
                    var cc = copy.AddComponent(c.GetType());
                    map[c] = cc;
                    pairs.Add(new KeyValuePair<Component, Component>(c, cc));
                }
            }
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            var made = building;
            building = saved;
            foreach (var b in made) if (b.gameObject.activeInHierarchy) Wake(b);
            return (Object)map[original];
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // Copies every field not marked NonSerialized and not readonly, private ones included,
            // whereas Unity's Instantiate copies only serialized fields, that is public ones or
            // those marked SerializeField.
            for (var t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(All | BindingFlags.DeclaredOnly).Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly))
                {
                    // Unity object references inside the tree are remapped to the copies and
                    // generic lists are rebuilt, but arrays and instances of other classes stay
                    // shared with the original, whereas Unity's Instantiate gives the copy its own
                    // arrays and serializable class objects.
                    var v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out var m)) v = m;
                    else if (v is Events.UnityEventBase ev) v = ev.Copy();
                    else if (v is IList list && !(v is Array) && list.GetType().IsGenericType)
                    {
                        var copy = (IList)Activator.CreateInstance(list.GetType());
                        foreach (var item in list) copy.Add(item is Object io && map.TryGetValue(io, out var im) ? im : item);
                        v = copy;
                    }
                    f.SetValue(to, v);
                }
        }

        /// <summary>Marks a panel made by a scene builder as covering the screen: while it is shown, what is drawn before it and not inside it cannot be tapped.</summary>
        public static GameObject Cover(GameObject panel)
        {
            panel.covers = true;
            return panel;
        }

        /// <summary>What a tap can reach: the objects shown, in drawing order (each root as made, then its children), from the last covering panel shown on.</summary>
        static List<GameObject> Reachable()
        {
            var drawn = Live().Where(g => g.transform.parent == null).SelectMany(Tree).Where(g => g.activeInHierarchy && Shown(g)).ToList();
            return drawn.Skip(Math.Max(0, drawn.FindLastIndex(g => g.covers))).ToList();
        }

        /// <summary>Taps the n-th reachable, interactable button, toggle or GUI button with that name.</summary>
        public static bool Tap(string name, int n = 1)
        {
            var targets = Reachable().Where(g => g.name == name && Interactable(g)).SelectMany(g => g.components).Where(Tappable).ToList();
            if (n <= targets.Count)
            {
                try
                {
                    if (targets[n - 1] is Button b) b.onClick.Invoke();
                    else ((Toggle)targets[n - 1]).isOn = !((Toggle)targets[n - 1]).isOn;
                }
                catch (Exception e) { Debug.LogException(e); }
                return true;
            }
            if (n == 1 && guiButtons.Contains(name)) { guiTap = name; return true; }
            return false;
        }

        static bool Tappable(Component c) { return (c is Button || c is Toggle) && ((Selectable)c).interactable && ((Behaviour)c).enabled; }

        static bool Interactable(GameObject g)
        {
            for (var t = g.transform; t != null; t = t.parent)
                if (t.gameObject.components.OfType<CanvasGroup>().Any(cg => !cg.interactable)) return false;
            return true;
        }

        static bool Shown(GameObject g)
        {
            for (var t = g.transform; t != null; t = t.parent)
                if (t.localScale.x == 0 || t.gameObject.components.OfType<CanvasGroup>().Any(cg => cg.alpha <= 0)) return false;
            return true;
        }

        /// <summary>What the screen shows: the scene, each text, the OnGUI labels, and what can be tapped.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder("== " + activeScene + " ==\n");
            var live = Live().Where(g => g.activeInHierarchy && Shown(g)).ToList();
            foreach (var g in live)
                foreach (var c in g.components.Where(c => !c.destroyed))
                {
                    string text = c is Text t && t.enabled ? t.text : c is TextMesh tm ? tm.text : c is GUIText gt && gt.enabled ? gt.text
                        : c is Image im && im.enabled && im.sprite != null ? "[picture " + im.sprite.name + "]" : null;
                    if (!string.IsNullOrEmpty(text)) sb.Append("  " + g.name + ": " + text.Replace("\n", "\n    ") + "\n");
                }
            foreach (var l in guiLabels) sb.Append("  gui: " + l.Replace("\n", "\n    ") + "\n");
            var taps = Reachable().Where(g => Interactable(g) && g.components.Any(Tappable))
                .Select(g => g.components.OfType<Toggle>().Any() ? g.name + (g.GetComponent<Toggle>().isOn ? " [x]" : " [ ]") : g.name).Concat(guiButtons)
                .GroupBy(x => x).Select(x => x.Count() > 1 ? x.Key + " (x" + x.Count() + ")" : x.Key);
            sb.Append("  tap: " + string.Join(" | ", taps) + "\n");
            return sb.ToString();
        }

        /// <summary>Destroys every object, as when the app quits.</summary>
        public static void Quit()
        {
            // No OnApplicationQuit or OnDisable is sent, only the OnDestroy that DestroyNow sends,
            // unlike a Unity quit, which calls OnApplicationQuit first.
            foreach (var g in Live().Where(g => g.transform.parent == null)) DestroyNow(g);
        }
    }
}
