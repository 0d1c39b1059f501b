// Stand-in for the Unity engine: renderers and materials, colliders, raycasts, the camera, the
// character controller, audio, the animator, gizmos and the log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color;
    }

    public class MaterialPropertyBlock
    {
        public Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// In this stub the material is a plain shared field. Unlike Unity, reading it never makes
        /// a per-renderer copy, so a colour change shows on every renderer that uses the material.
        /// </summary>
        public Material material;
        public Dictionary<string, Color> block = new Dictionary<string, Color>();

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.colors = new Dictionary<string, Color>(block);
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block = new Dictionary<string, Color>(properties.colors);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// The box of its object's world position and scale.
    /// </summary>
    public class Collider : Component
    {
        public bool isTrigger;

        /// <summary>
        /// Overlap compares axis-aligned boxes built from position and lossyScale, ignoring
        /// rotation and shape, unlike Unity colliders.
        /// </summary>
        internal bool Overlaps(Collider other)
        {
            Vector3 d = transform.position - other.transform.position;
            Vector3 s = Size() + other.Size();
            return Math.Abs(d.x) * 2 < s.x && Math.Abs(d.y) * 2 < s.y && Math.Abs(d.z) * 2 < s.z;
        }

        internal Vector3 Size()
        {
            Vector3 s = transform.lossyScale;
            return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }
    }

    public class CharacterController : Component
    {
        public void Move(Vector3 motion)
        {
            // The motion is added as given, with no collision or sliding, unlike Unity's
            // CharacterController.Move.
            transform.position = transform.position + motion;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest collider box that the ray enters.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            foreach (Collider c in PlayerLoop.Live().OfType<Collider>())
            {
                Vector3 p = c.transform.position;
                Vector3 s = c.Size() / 2;
                float[] lo = { p.x - s.x, p.y - s.y, p.z - s.z };
                float[] hi = { p.x + s.x, p.y + s.y, p.z + s.z };
                float tIn = float.MinValue;
                float tOut = float.MaxValue;
                int axis = -1;
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(d[i]) < 1e-8f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i])
                        {
                            tIn = float.MaxValue;
                        }
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i];
                    float t2 = (hi[i] - o[i]) / d[i];
                    if (Math.Min(t1, t2) > tIn)
                    {
                        tIn = Math.Min(t1, t2);
                        axis = i;
                    }
                    tOut = Math.Min(tOut, Math.Max(t1, t2));
                }
                if (axis >= 0 && tIn >= 0 && tIn <= tOut && tIn < best)
                {
                    best = tIn;
                    float[] n = new float[3];
                    n[axis] = d[axis] > 0 ? -1 : 1;
                    hitInfo.point = ray.origin + ray.direction * tIn;
                    hitInfo.normal = new Vector3(n[0], n[1], n[2]);
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }
    }

    /// <summary>
    /// A plain pinhole camera looking along its forward axis.
    /// </summary>
    public class Camera : Component
    {
        public float fieldOfView = 60;
        public int pixelWidth = 800;
        public int pixelHeight = 600;

        public static Camera main
        {
            get { return PlayerLoop.Live().OfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float half = pixelHeight / 2f;
            float t = (float)Math.Tan(fieldOfView * Math.PI / 360);
            Vector3 d = new Vector3((pos.x - pixelWidth / 2f) / half * t, (pos.y - half) / half * t, 1);
            return new Ray(transform.position, transform.rotation * d);
        }
    }

    public class AudioSource : Component
    {
        public int plays;

        public void Play()
        {
            // Play only counts calls, which Show reports; unlike Unity, no sound is played.
            plays++;
        }
    }

    public class Animator : Component
    {
        Dictionary<string, int> integers = new Dictionary<string, int>();

        public int GetInteger(string name)
        {
            return integers.TryGetValue(name, out int value) ? value : 0;
        }

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
        }
    }

    public static class Gizmos
    {
        public static Color color;

        /// <summary>
        /// Draws nothing, unlike Unity, which draws the ray in the editor's scene view.
        /// </summary>
        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message ?? "Null");
        }
    }
}
