// Stand-in for the Unity engine: the frame loop, input, camera, screen and the small services the
// scripts call. The host (example/) sets the mouse and runs the frames, 60 to a simulated second.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<GameObject, List<GameObject>> touching = new Dictionary<GameObject, List<GameObject>>();
        private static int frame;

        public static void Reset()
        {
            scene.Clear();
            doomed.Clear();
            coroutines.Clear();
            touching.Clear();
            frame = 0;
            Input.mousePosition = new Vector3(0, 0, 0);
            Input.held = false;
            Input.wasHeld = false;
            Application.quitRequested = false;
        }

        public static void Frame()
        {
            foreach (MonoBehaviour behaviour in Behaviours(scene).Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Behaviours(scene).Where(b => scene.Contains(b.gameObject)))
            {
                Send(behaviour, "Update");
            }
            // Trigger messages come after all Updates here, while Unity sends them in its physics
            // step before Update; there is also no OnTriggerEnter2D, so a new overlap is first
            // reported by OnTriggerStay2D.
            Triggers();
            foreach (Coroutine coroutine in coroutines.Where(c => c.resumeFrame <= frame).ToList())
            {
                if (!coroutines.Contains(coroutine))
                {
                    continue;
                }
                bool going = false;
                try
                {
                    going = coroutine.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
                if (!going)
                {
                    coroutines.Remove(coroutine);
                }
                else
                {
                    float seconds = coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0;
                    // Waits are whole frames at a fixed 60 a second, at least one:
                    // WaitForSeconds(0.5) gives ceil(29.999) = 30; Unity measures scaled game
                    // time.
                    coroutine.resumeFrame = frame + Math.Max(1, (int)Math.Ceiling(seconds * 60 - 0.001));
                }
            }
            foreach (GameObject obj in doomed.ToList())
            {
                Object.DestroyImmediate(obj);
            }
            doomed.Clear();
            Input.wasHeld = Input.held;
            frame++;
        }

        internal static void Remove(GameObject obj)
        {
            scene.Remove(obj);
            foreach (Transform child in obj.transform)
            {
                Remove(child.gameObject);
            }
        }

        private static IEnumerable<MonoBehaviour> Behaviours(IEnumerable<GameObject> objects) =>
            objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        private static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            try
            {
                Method(behaviour, message)?.Invoke(behaviour, arguments);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        private static MethodInfo Method(MonoBehaviour behaviour, string name) =>
            behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        // Each behaviour that listens for triggers gets OnTriggerStay2D for every object whose
        // collider overlaps its own, and OnTriggerExit2D once for each that stopped overlapping.
        private static void Triggers()
        {
            foreach (GameObject obj in scene.ToList())
            {
                // Neither isTrigger nor a Rigidbody2D is needed here for messages to be sent,
                // unlike Unity.
                List<MonoBehaviour> listeners = Behaviours(new[] { obj })
                    .Where(b => Method(b, "OnTriggerStay2D") != null || Method(b, "OnTriggerExit2D") != null).ToList();
                if (listeners.Count == 0 || obj.GetComponent<Collider2D>() == null)
                {
                    continue;
                }
                List<GameObject> now = scene.Where(other => other != obj && Overlap(obj, other)).ToList();
                touching.TryGetValue(obj, out List<GameObject> before);
                foreach (MonoBehaviour listener in listeners)
                {
                    foreach (GameObject gone in (before ?? new List<GameObject>()).Except(now))
                    {
                        Send(listener, "OnTriggerExit2D", gone.GetComponent<Collider2D>());
                    }
                    foreach (GameObject other in now)
                    {
                        Send(listener, "OnTriggerStay2D", other.GetComponent<Collider2D>());
                    }
                }
                touching[obj] = now;
            }
        }

        private static bool Overlap(GameObject obj, GameObject other)
        {
            foreach (CircleCollider2D circle in obj.components.OfType<CircleCollider2D>())
            {
                if (other.components.OfType<Collider2D>().Any(c => c.Touches(circle.centre, circle.radius)))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal int resumeFrame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool held;
        internal static bool wasHeld;

        /// <summary>
        /// Only the left button (0) is simulated; the others always read as up.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080; Unity reports the actual window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Engine.scene.Find(g => g.tag == "MainCamera")?.GetComponent<Camera>();

        // An orthographic camera: a world unit is Screen.height / (2 * orthographicSize) pixels.
        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            float pixels = Screen.height / (2 * orthographicSize);
            return new Vector3(
                transform.position.x + (point.x - Screen.width / 2f) / pixels,
                transform.position.y + (point.y - Screen.height / 2f) / pixels,
                transform.position.z + point.z);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static bool quitRequested;

        /// <summary>
        /// Only sets the flag that Program.Run checks between commands; Unity closes the player.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
        }
    }
}
