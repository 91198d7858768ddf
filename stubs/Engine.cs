// Stand-in for the Unity engine's player loop, written for this project: the host (example/ and
// tests) calls Step to run one frame: Start, Update, coroutines, plain box physics, delayed destroys,
// then a pending scene load. Log shows scene loads, animations, sounds, ads and analytics as they
// happen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<string> Log = Console.WriteLine;
        // The host's builder for each scene name.
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> Objects = new List<GameObject>();

        internal static double time;
        internal static string activeScene = "", pendingScene;
        internal static readonly List<(GameObject obj, double due)> destroys = new List<(GameObject, double)>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double wake;
        }

        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        const float Touching = 0.01f;

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;

            List<MonoBehaviour> behaviours = Objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && Live(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && Live(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }

            routines.RemoveAll(r => r.owner.destroyed);
            foreach (Routine routine in routines.ToList())
            {
                if (time >= routine.wake - 1e-6)
                {
                    Advance(routine);
                }
            }

            // Physics runs here with the frame's own delta, after Update and coroutines. Unity
            // steps 2D physics at a fixed interval before Update.
            Physics(deltaTime);

            foreach (var destroy in destroys.ToList())
            {
                if (destroy.due <= time + 1e-6)
                {
                    destroys.Remove(destroy);
                    Remove(destroy.obj);
                }
            }

            Input.mouseUp = false;
            Input.keysDown.Clear();

            if (pendingScene != null)
            {
                foreach (GameObject obj in Objects.ToList())
                {
                    Remove(obj);
                }
                routines.Clear();
                destroys.Clear();
                contacts.Clear();
                activeScene = pendingScene;
                pendingScene = null;
                Log("scene " + activeScene);
                if (Scenes.TryGetValue(activeScene, out Action build))
                {
                    build();
                }
            }
        }

        // Runs the routine at once up to its first yield.
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Advance(routine);
        }

        static void Advance(Routine routine)
        {
            if (routine.body.MoveNext())
            {
                routine.wake = time + ((routine.body.Current as WaitForSeconds)?.seconds ?? 0);
            }
            else
            {
                routines.Remove(routine);
            }
        }

        // The components of type T on active objects.
        internal static IEnumerable<T> Active<T>()
        {
            return Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>();
        }

        static bool Live(Component component)
        {
            return !component.destroyed && component.gameObject.activeInHierarchy;
        }

        // Calls a script's message method by name, public or private, as Unity does.
        static void Send(Component target, string method, params object[] args)
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        static void Remove(GameObject obj)
        {
            obj.destroyed = true;
            obj.components.ForEach(c => c.destroyed = true);
            obj.transform.destroyed = true;
            obj.transform.children.ToList().ForEach(child => Remove(child.gameObject));
            Objects.Remove(obj);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position;
            return Math.Abs(pa.x - pb.x) < (a.size.x + b.size.x) / 2 + Touching
                && Math.Abs(pa.y - pb.y) < (a.size.y + b.size.y) / 2 + Touching;
        }

        static void Physics(float deltaTime)
        {
            List<Collider2D> colliders = Active<Collider2D>().ToList();
            List<Collider2D> solids = colliders.Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null).ToList();

            foreach (Rigidbody2D body in Active<Rigidbody2D>())
            {
                body.velocity.y -= 9.81f * body.gravityScale * deltaTime;
                Vector3 before = body.transform.position;
                body.transform.position = before + (Vector3)(body.velocity * deltaTime);

                // A body that was above a solid without a Rigidbody2D comes to rest on it.
                Collider2D own = body.GetComponent<Collider2D>();
                if (own == null || own.isTrigger || body.velocity.y > 0)
                {
                    continue;
                }
                // Only a falling body reaching the top of a static solid is stopped. Bodies pass
                // through solids from the side or below, and through each other, where Unity's
                // solver would keep them apart.
                foreach (Collider2D solid in solids)
                {
                    float top = solid.transform.position.y + solid.size.y / 2;
                    if (Overlap(own, solid) && before.y - own.size.y / 2 >= top - Touching)
                    {
                        body.transform.position = new Vector3(body.transform.position.x, top + own.size.y / 2);
                        body.velocity = new Vector2(0, 0);
                    }
                }
            }

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    // Any overlapping pair gets messages here, even two colliders without a
                    // Rigidbody2D, which Unity never reports.
                    if (Overlap(colliders[i], colliders[j]))
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach (var pair in now.Where(p => !contacts.Contains(p)).ToList())
            {
                Contact(pair.Item1, pair.Item2, "Enter");
            }
            foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList())
            {
                Contact(pair.Item1, pair.Item2, "Exit");
            }
            contacts = now;
        }

        static void Contact(Collider2D a, Collider2D b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            // Leaving a trigger sends nothing, unlike Unity, which calls OnTriggerExit2D. Neither
            // kind of Stay message is sent.
            if (trigger && phase == "Exit")
            {
                return;
            }
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!behaviour.destroyed)
                    {
                        if (trigger)
                        {
                            Send(behaviour, "OnTriggerEnter2D", other);
                        }
                        else
                        {
                            Send(behaviour, "OnCollision" + phase + "2D", new Collision2D { collider = other });
                        }
                    }
                }
            }
        }
    }
}
