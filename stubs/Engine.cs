// Stands in for Unity's engine, which can't run here: the player loop that calls the scripts'
// Awake, Start, Update and FixedUpdate by name, and a plain 2D physics step (forces into velocity
// and position, mass 1, no drag, no track; distance joints), for the example and the tests to drive.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        internal Vector3 force;

        public void AddForce(Vector2 added) { force = force + added; }
    }

    // keeps its connected body at the distance it had when it was joined
    public class DistanceJoint2D : Behaviour
    {
        Rigidbody2D body;
        internal float distance;

        public Rigidbody2D connectedBody
        {
            get => body;
            set
            {
                body = value;
                if (value != null)
                {
                    distance = Vector3.Distance(value.transform.position, transform.position);
                }
            }
        }
    }

    public static class Engine
    {
        public const float FIXED_STEP = 0.02f;
        internal static List<GameObject> scene = new List<GameObject>();
        static double time;

        // a new, empty scene at time 0
        public static void NewScene()
        {
            scene.Clear();
            time = 0.0;
            Time.time = 0f;
            Time.timeScale = 1f;
        }

        // every Awake, then every Start
        public static void Play()
        {
            List<Component> all = Components();
            foreach (Component c in all)
            {
                Call(c, "Awake");
            }
            foreach (Component c in all)
            {
                Call(c, "Start");
            }
        }

        // one frame, FIXED_STEP long; a click at a world point holds the mouse button down for it
        public static void Frame(Vector3? click = null)
        {
            Input.mouseDown = click.HasValue;
            Input.mousePosition = click ?? Input.mousePosition;
            if (Time.timeScale > 0f)
            {
                time += FIXED_STEP * Time.timeScale;
                Time.time = (float)time;
                foreach (Component c in Components())
                {
                    Call(c, "FixedUpdate");
                }
                Step();
            }
            foreach (Component c in Components())
            {
                Call(c, "Update");
            }
            Input.mouseDown = false;
        }

        static List<Component> Components()
        {
            List<Component> all = new List<Component>();
            foreach (GameObject go in scene)
            {
                all.AddRange(go.components);
            }
            return all;
        }

        static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();

        internal static void Call(Component c, string name)
        {
            if (!(c is MonoBehaviour))
            {
                return;
            }
            if (!methods.TryGetValue((c.GetType(), name), out MethodInfo method))
            {
                method = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(c.GetType(), name)] = method;
            }
            method?.Invoke(c, null);
        }

        static void Step()
        {
            List<DistanceJoint2D> joints = new List<DistanceJoint2D>();
            foreach (Component c in Components())
            {
                if (c is Rigidbody2D body)
                {
                    if (!body.isKinematic)
                    {
                        body.velocity = (Vector3)body.velocity + body.force * FIXED_STEP;
                        body.transform.position = body.transform.position + (Vector3)body.velocity * FIXED_STEP;
                    }
                    body.force = new Vector3(0f, 0f, 0f);
                }
                if (c is DistanceJoint2D joint && joint.enabled && joint.connectedBody != null)
                {
                    joints.Add(joint);
                }
            }
            // a few passes, so that a chain of joints settles
            for (int pass = 0; pass < 10; pass++)
            {
                foreach (DistanceJoint2D joint in joints)
                {
                    Hold(joint.GetComponent<Rigidbody2D>(), joint.connectedBody, joint.distance);
                }
            }
        }

        // both bodies back to the distance, and to one speed along it; a kinematic body doesn't move
        static void Hold(Rigidbody2D a, Rigidbody2D b, float distance)
        {
            float wa = a.isKinematic ? 0f : 1f;
            float wb = b.isKinematic ? 0f : 1f;
            Vector3 d = b.transform.position - a.transform.position;
            float length = Vector3.Distance(d, new Vector3(0f, 0f, 0f));
            if (wa + wb == 0f || length == 0f)
            {
                return;
            }
            Vector3 along = d * (1f / length);
            Vector3 fix = along * ((length - distance) / (wa + wb));
            a.transform.position = a.transform.position + fix * wa;
            b.transform.position = b.transform.position - fix * wb;
            float closing = Vector3.Dot((Vector3)b.velocity - a.velocity, along) / (wa + wb);
            a.velocity = (Vector3)a.velocity + along * (closing * wa);
            b.velocity = (Vector3)b.velocity - along * (closing * wb);
        }
    }
}
