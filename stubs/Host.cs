// Stand-in for the Unity player's host: the one class that the example and the tests drive the game with.
// It advances frames, delivers pointer events and device input, finds objects and resets the world.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;
        public static readonly List<string> Log = new List<string>();
        public static bool Quit;
        public static string SavePath = Path.Combine(Path.GetTempPath(), "brain-teaser-prefs.json");

        static readonly List<Pointer> s_Pointers = new List<Pointer>();
        static readonly List<GameObject> s_Hovered = new List<GameObject>();

        // A new start of the player: the world, the game's static state and the devices are reset;
        // the saved PlayerPrefs are read back unless keepSaves is false.
        public static void Reset(bool keepSaves = false)
        {
            Engine.Clear();
            if (!keepSaves && File.Exists(SavePath)) File.Delete(SavePath);
            PlayerPrefs.Load();
            Resources.Clear();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                if (asm.GetName().Name == "Assembly-CSharp") ResetStatics(asm);
            Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0;
            Time.timeScale = 1;
            Input.EndFrame();
            Input.mousePosition = Vector3.zero;
            Input.touchCount = 0;
            Input.s_Held = new bool[3];
            Input.acceleration = new Vector3(0, -1, 0);
            Input.deviceOrientation = DeviceOrientation.Portrait;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.systemLanguage = SystemLanguage.English;
            SystemInfo.batteryStatus = BatteryStatus.Discharging;
            Microphone.Reset();
            android.provider.Settings.System.s_Values.Clear();
            com.valribex.sports.AresAdInterface.Reset();
            Log.Clear();
            Quit = false;
            s_Pointers.Clear();
            s_Hovered.Clear();
        }

        static readonly Dictionary<FieldInfo, object> s_Initial = new Dictionary<FieldInfo, object>();

        // The game's static fields go back to the values their initializers first gave them; an object
        // is made anew from its type.
        static void ResetStatics(Assembly asm)
        {
            foreach (var type in asm.GetTypes())
            {
                if (type.IsGenericTypeDefinition) continue;
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsLiteral || f.IsInitOnly) continue;
                    if (!s_Initial.TryGetValue(f, out var v)) s_Initial[f] = v = f.GetValue(null);
                    if (v != null && !(v is string) && !v.GetType().IsValueType && !(v is Delegate))
                        v = Activator.CreateInstance(v.GetType(), true);
                    f.SetValue(null, v);
                }
            }
        }

        // Runs one frame of dt seconds of game time.
        public static void Step(float dt = FrameTime)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += dt;
            Microphone.Record(dt);
            Engine.Frame();
            Input.EndFrame();
        }

        public static void Wait(float seconds)
        {
            for (int i = 0, n = Mathf.RoundToInt(seconds / FrameTime); i < n && !Quit; i++) Step();
        }

        // The object at PATH under the canvas (or a root object's path); "name[N]" is the N-th child of that name.
        public static GameObject Find(string path)
        {
            foreach (var go in Engine.s_Objects.ToArray())
            {
                if (!go.IsAlive || go.transform.parent != null) continue;
                var t = go.GetComponent<Canvas>() != null ? Walk(go.transform, path) : null;
                if (t == null && (path == go.name || path.StartsWith(go.name + "/")))
                    t = path == go.name ? go.transform : Walk(go.transform, path.Substring(go.name.Length + 1));
                if (t != null) return t.gameObject;
            }
            return null;
        }

        static Transform Walk(Transform t, string path)
        {
            foreach (var part in path.Split('/'))
            {
                int open = part.IndexOf('['), n = open < 0 ? 0 : int.Parse(part.Substring(open + 1, part.Length - open - 2));
                var name = open < 0 ? part : part.Substring(0, open);
                Transform next = null;
                for (int i = 0; i < t.childCount && next == null; i++)
                    if (t.GetChild(i).name == name && t.GetChild(i).IsAlive && n-- == 0) next = t.GetChild(i);
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        static GameObject Need(string path)
        {
            var go = Find(path);
            if (go == null) throw new ArgumentException("no object at " + path);
            return go;
        }

        // A finger on the screen: the object it pressed, the one it drags and where it is.
        class Pointer { public GameObject pressed, dragged; public Vector2 last; }

        static PointerEventData Event(Pointer ptr, GameObject target, Vector2 position, Vector2 delta)
        {
            return new PointerEventData(null)
            {
                position = position, delta = delta,
                pointerCurrentRaycast = new RaycastResult { gameObject = target },
                pointerPress = ptr.pressed, pointerDrag = ptr.dragged, dragging = ptr.dragged != null
            };
        }

        // The finger that pressed PATH (or a new one), as the object it names.
        static Pointer Finger(GameObject go)
        {
            foreach (var ptr in s_Pointers)
                if (go.transform.IsChildOf(ptr.pressed.transform) || ptr.pressed.transform.IsChildOf(go.transform)) return ptr;
            var finger = new Pointer { pressed = go, last = Centre(go) };
            s_Pointers.Add(finger);
            Input.touchCount = s_Pointers.Count;
            return finger;
        }

        static Vector2 Centre(GameObject go) { return go.transform.position; }

        // The topmost raycast target under a screen point, as the event system's raycaster finds it.
        static GameObject Raycast(Vector2 p)
        {
            GameObject hit = null;
            foreach (var root in Engine.s_Objects.ToArray())
            {
                if (!root.IsAlive || root.transform.parent != null || root.GetComponent<Canvas>() == null) continue;
                foreach (var t in Engine.Walk(root.transform))
                {
                    var g = t.GetComponent<UI.Graphic>();
                    if (g != null && g.raycastTarget && g.isActiveAndEnabled && RectTransformUtility.RectangleContainsScreenPoint((RectTransform)t, p))
                        hit = t.gameObject;
                }
            }
            return hit;
        }

        // The pointer at p: exit events for the objects it left, enter events for those it entered.
        static void Hover(Pointer ptr, Vector2 p)
        {
            var now = new List<GameObject>();
            for (var t = Raycast(p)?.transform; t != null; t = t.parent) now.Add(t.gameObject);
            foreach (var go in s_Hovered)
                if (!now.Contains(go) && go != null)
                    foreach (var h in go.m_Components.OfType<IPointerExitHandler>().ToArray()) h.OnPointerExit(Event(ptr, go, p, Vector2.zero));
            foreach (var go in now)
                if (!s_Hovered.Contains(go))
                    foreach (var h in go.m_Components.OfType<IPointerEnterHandler>().ToArray()) h.OnPointerEnter(Event(ptr, go, p, Vector2.zero));
            s_Hovered.Clear();
            s_Hovered.AddRange(now);
        }

        // A finger can only press what is on the screen.
        static GameObject Shown(string path)
        {
            var go = Need(path);
            if (!go.activeInHierarchy) throw new ArgumentException("not on the screen: " + path);
            return go;
        }

        public static void Down(string path)
        {
            var go = Shown(path);
            var ptr = Finger(go);
            Input.mousePosition = ptr.last;
            Input.s_Held[0] = Input.s_Down[0] = true;
            Hover(ptr, ptr.last);
            ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, Event(ptr, go, ptr.last, Vector2.zero), (h, d) => h.OnPointerDown((PointerEventData)d));
            Step();
        }

        // Moves the finger on PATH through screen points: begin-drag on the first, a drag event each.
        public static void Move(string path, params Vector2[] points)
        {
            var go = Shown(path);
            var ptr = Finger(go);
            foreach (var p in points)
            {
                var delta = p - ptr.last;
                ptr.last = p;
                Input.mousePosition = p;
                Hover(ptr, p);
                if (ptr.dragged == null)
                {
                    ptr.dragged = ExecuteEvents.GetEventHandler<IDragHandler>(go) ?? go;
                    ExecuteEvents.ExecuteHierarchy<IBeginDragHandler>(go, Event(ptr, go, p, delta), (h, d) => h.OnBeginDrag((PointerEventData)d));
                }
                ExecuteEvents.ExecuteHierarchy<IDragHandler>(ptr.dragged, Event(ptr, go, p, delta), (h, d) => h.OnDrag((PointerEventData)d));
                Step();
            }
        }

        // Lifts the finger on PATH: end-drag if dragged, pointer up, and a click only if not dragged.
        public static void Up(string path)
        {
            var go = Need(path);
            var ptr = Finger(go);
            var data = Event(ptr, go, ptr.last, Vector2.zero);
            if (ptr.dragged != null)
                ExecuteEvents.ExecuteHierarchy<IEndDragHandler>(ptr.dragged, data, (h, d) => h.OnEndDrag((PointerEventData)d));
            ExecuteEvents.ExecuteHierarchy<IPointerUpHandler>(ptr.pressed, data, (h, d) => h.OnPointerUp((PointerEventData)d));
            if (ptr.dragged == null)
                ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(ptr.pressed, data, (h, d) => h.OnPointerClick((PointerEventData)d));
            s_Pointers.Remove(ptr);
            Input.touchCount = s_Pointers.Count;
            Input.s_Held[0] = s_Pointers.Count > 0;
            Input.s_Up[0] = true;
            Step();
        }

        public static void Click(string path) { Down(path); Up(path); }

        public static void Drag(string path, params Vector2[] points) { Down(path); Move(path, points); Up(path); }

        // The mouse button held through the points, a frame each, then released.
        public static void Mouse(params Vector2[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                Input.mousePosition = points[i];
                Input.s_Held[0] = true;
                Input.s_Down[0] = i == 0;
                Step();
            }
            Input.s_Held[0] = false;
            Input.s_Up[0] = true;
            Step();
        }

        public static void Tilt(float x, float y, float z) { Input.acceleration = new Vector3(x, y, z); Step(); }

        public static void Turn(DeviceOrientation orientation) { Input.deviceOrientation = orientation; Step(); }

        public static void Mic(float level) { Microphone.s_Level = level; Step(); }

        public static void Battery(BatteryStatus status) { SystemInfo.batteryStatus = status; Step(); }

        public static void Brightness(int value) { android.provider.Settings.System.s_Values["screen_brightness"] = value; Step(); }

        public static void Network(NetworkReachability reachability) { Application.internetReachability = reachability; }

        public static void Language(SystemLanguage language) { Application.systemLanguage = language; }

        public static void Key(KeyCode key) { Input.s_KeysUp.Add(key); Step(); }

        static void Pause(bool pause)
        {
            foreach (var go in Engine.s_Objects.ToArray())
                foreach (var c in go.m_Components.ToArray()) Engine.Send(c, "OnApplicationPause", new object[] { pause });
        }

        // The player leaves the game for some seconds of real time and comes back.
        public static void Leave(float seconds)
        {
            Pause(true);
            Time.realtimeSinceStartup += seconds;
            Pause(false);
            Step();
        }
    }
}
