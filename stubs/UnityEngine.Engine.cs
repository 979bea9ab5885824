// Stand-in for the Unity engine: the scene, the frame loop, the clock and the input device, which the host drives.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Scene
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine, float due)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();
        internal static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
        static int frameCount;

        public static void Clear()
        {
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            frameCount = 0;
            Time.time = 0;
            Input.axes.Clear();
            Input.held.Clear();
            Input.down.Clear();
        }

        // Takes a built object and its children out of the scene, to serve as a prefab.
        public static GameObject Prefab(GameObject root)
        {
            objects.Remove(root);
            foreach (Transform child in root.transform)
            {
                Prefab(child.gameObject);
            }
            return root;
        }

        // One frame: Start on what has not started, Update on what has, then the coroutines and destroys that are due.
        // What is made during a frame starts in the next.
        public static void Frame()
        {
            Time.time = ++frameCount * Time.deltaTime;
            List<GameObject> live = objects.ToList();
            foreach (MonoBehaviour script in Scripts(live).Where(s => !s.started).ToList())
            {
                script.started = true;
                script.Call("Start");
            }
            foreach (MonoBehaviour script in Scripts(live).Where(s => s.started))
            {
                script.Call("Update");
            }
            foreach (var due in coroutines.Where(c => c.due <= Time.time).ToList())
            {
                coroutines.Remove(due);
                if (due.owner)
                {
                    Resume(due.owner, due.routine);
                }
            }
            foreach (var due in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(due);
                Kill(due.target);
            }
            Input.down.Clear();
        }

        static IEnumerable<MonoBehaviour> Scripts(List<GameObject> live) =>
            live.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(s => s.enabled);

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                coroutines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
            }
        }

        // A GameObject leaves the scene with its children; a component leaves its GameObject.
        static void Kill(Object target)
        {
            target.destroyed = true;
            if (target is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            else if (target is GameObject obj)
            {
                objects.Remove(obj);
                obj.components.ForEach(c => c.destroyed = true);
                foreach (Transform child in obj.transform)
                {
                    Kill(child.gameObject);
                }
                obj.transform.Attach(null);
            }
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime = 0.02f;
    }

    // Fed by the host each frame: axis values, the buttons held, and those pressed on this frame.
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> held = new HashSet<string>();
        public static readonly HashSet<string> down = new HashSet<string>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetMouseButton(int button) => held.Contains("Mouse" + button);
        public static bool GetMouseButtonDown(int button) => down.Contains("Mouse" + button);
    }
}
