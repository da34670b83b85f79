// Stand-in for the Unity engine's player loop and physics contacts, driven by the host (the
// example or a test): it runs frames at a fixed 0.02 s step. No renderer, no real physics.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float step = 0.02f;
        internal static List<GameObject> live = new List<GameObject>();
        internal static int frameCount;
        internal static double time;
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // Forgets the whole scene, the prefabs, the clock and the held keys.
        public static void Clear()
        {
            foreach (var go in live.ToList()) go.DestroyTree();
            live.Clear();
            touching.Clear();
            Input.held.Clear();
            Resources.prefabs.Clear();
            frameCount = 0;
            time = 0;
        }

        public static void Run(float seconds)
        {
            Frames(Mathf.RoundToInt(seconds / step));
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            live.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()).Where(b => !b.destroyed);

        static void Each(string message)
        {
            foreach (var b in Behaviours().Where(b => b.started)) b.Send(message);
        }

        static void Frame()
        {
            foreach (var b in Behaviours()) Awake(b);
            foreach (var b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            // FixedUpdate runs exactly once per frame here; Unity may run it zero or several times
            // in a frame.
            Each("FixedUpdate");
            Contacts();
            Each("Update");
            foreach (var b in Behaviours())
            {
                foreach (var c in b.coroutines.ToList())
                    if (!b.destroyed && !c.done && c.Due) c.Step();
                b.coroutines.RemoveAll(c => c.done);
            }
            Each("LateUpdate");
            frameCount++;
            time = frameCount * (double)step;
        }

        static void Awake(MonoBehaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            b.Send("Awake");
        }

        // Awake for an object that has just become active or been instantiated.
        internal static void AwakeTree(GameObject root)
        {
            foreach (var go in root.Tree().Where(g => g.activeInHierarchy).ToList())
                foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) Awake(b);
        }

        // Two overlapping colliders of different bodies meet: OnTriggerStay when either is a
        // trigger, OnCollisionEnter when both are solid and start to touch.
        static void Contacts()
        {
            var all = live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).ToList();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.destroyed || b.destroyed || a.attachedRigidbody == b.attachedRigidbody) continue;
                    if (!a.Overlaps(b))
                    {
                        touching.Remove((a, b));
                        continue;
                    }
                    if (a.isTrigger || b.isTrigger)
                    {
                        // This is sent every frame of overlap; OnTriggerEnter and OnTriggerExit
                        // are never sent, as Unity would send them.
                        Deliver(a, "OnTriggerStay", b);
                        Deliver(b, "OnTriggerStay", a);
                    }
                    else if (touching.Add((a, b)))
                    {
                        Deliver(a, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                        Deliver(b, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                    }
                }
        }

        static void Deliver(Collider c, string message, object arg)
        {
            var targets = new List<GameObject> { c.gameObject };
            var body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject) targets.Add(body.gameObject);
            foreach (var b in targets.SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()))
                if (!b.destroyed) b.Send(message, arg);
        }
    }
}
