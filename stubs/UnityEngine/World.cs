// Stand-in for the engine's physics, camera, terrain, input, time and media (not the engine):
// axis-aligned box colliders, a pinhole camera on a 1280 x 720 screen, a flat terrain, input set
// by the host, and plain state for what renderers, audio and particles would show or play.
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Collider : Component
    {
        internal virtual bool Overlaps(Vector3 center, float radius) => false;

        internal virtual float? Hit(Ray ray) => null;
    }

    /// <summary>An axis-aligned box: center and size scaled by the object's localScale.</summary>
    public sealed class BoxCollider : Collider
    {
        public Vector3 center;

        public Vector3 size = new Vector3(1, 1, 1);

        private Vector3 Min => this.Middle - this.Half;

        private Vector3 Max => this.Middle + this.Half;

        /// <summary>
        /// The object's rotation is ignored, so the box stays axis-aligned where Unity's box turns
        /// with its object.
        /// </summary>
        private Vector3 Middle => this.transform.position + Scale(this.center, this.transform.localScale);

        private Vector3 Half => Scale(this.size, this.transform.localScale) / 2f;

        private static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(Math.Abs(a.x * b.x), Math.Abs(a.y * b.y), Math.Abs(a.z * b.z));

        internal override bool Overlaps(Vector3 point, float radius)
        {
            Vector3 min = this.Min, max = this.Max;
            var nearest = new Vector3(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y), Mathf.Clamp(point.z, min.z, max.z));
            return Vector3.Distance(nearest, point) <= radius;
        }

        /// <summary>The distance along the ray to the box, or null; a ray that starts inside misses it.</summary>
        internal override float? Hit(Ray ray)
        {
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            Vector3 minV = this.Min, maxV = this.Max;
            float[] min = { minV.x, minV.y, minV.z }, max = { maxV.x, maxV.y, maxV.z };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                    {
                        return null;
                    }

                    continue;
                }

                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }

            return near <= far && near >= 0 ? near : (float?)null;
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

        public float distance;

        public Collider collider;
    }

    public static class Physics
    {
        private static IEnumerable<Collider> Colliders => EngineHost.Active.SelectMany(go => go.components.OfType<Collider>());

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders.Where(c => c.Overlaps(position, radius)).ToArray();

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            var ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (var collider in Colliders)
            {
                var distance = collider.Hit(ray);
                if (distance != null && distance.Value <= maxDistance)
                {
                    hits.Add(new RaycastHit { point = ray.origin + ray.direction * distance.Value, distance = distance.Value, collider = collider });
                }
            }

            return hits.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            var hits = RaycastAll(ray.origin, ray.direction).OrderBy(h => h.distance).ToList();
            hitInfo = hits.FirstOrDefault();
            return hits.Count > 0;
        }
    }

    /// <summary>A pinhole camera at its transform, fieldOfView 60 degrees high, on a 1280 x 720 screen.</summary>
    public sealed class Camera : Behaviour
    {
        private const float Width = 1280, Height = 720;

        public float fieldOfView = 60;

        /// <summary>
        /// The first enabled camera on an active object, whereas Unity picks the one tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => EngineHost.Active.SelectMany(go => go.components.OfType<Camera>()).FirstOrDefault(c => c.enabled);

        private float Focal => Height / 2 / (float)Math.Tan(this.fieldOfView * Math.PI / 360);

        public Ray ScreenPointToRay(Vector3 pos) =>
            new Ray(this.transform.position, this.transform.rotation * new Vector3((pos.x - Width / 2) / this.Focal, (pos.y - Height / 2) / this.Focal, 1));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(this.transform.rotation) * (position - this.transform.position);
            return new Vector3(Width / 2 + local.x / local.z * this.Focal, Height / 2 + local.y / local.z * this.Focal, local.z);
        }
    }

    /// <summary>Flat: its height everywhere is the terrain object's height.</summary>
    public sealed class Terrain : Behaviour
    {
        /// <summary>
        /// Returns the terrain's world y, while Unity's SampleHeight gives height relative to the
        /// terrain's own position. The two agree only for a terrain at y 0.
        /// </summary>
        public float SampleHeight(Vector3 worldPosition) => this.transform.position.y;
    }

    public static class Time
    {
        public static float deltaTime => EngineHost.FrameTime;

        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        Mouse0 = 323
    }

    /// <summary>The host sets what is held; Down and Up are true in the first frame after a change.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();

        private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        private static HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
            {
                Held.Add(key);
            }
            else
            {
                Held.Remove(key);
            }
        }

        /// <summary>"Mouse ScrollWheel" is one scroll: it goes back to 0 after the next frame.</summary>
        public static void SetAxis(string axisName, float value) => Axes[axisName] = value;

        /// <summary>
        /// A name never set gives 0; Unity throws an ArgumentException for an axis missing from its
        /// input settings.
        /// </summary>
        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out var value) ? value : 0f;

        public static bool GetKey(KeyCode key) => Held.Contains(key);

        public static bool GetKeyUp(KeyCode key) => !Held.Contains(key) && heldLastFrame.Contains(key);

        /// <summary>
        /// Only "Jump" is known, and any other name gives false, where Unity throws for an
        /// undefined button.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttonName == "Jump" && Down(KeyCode.Space);

        public static bool GetMouseButtonDown(int button) => Down(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        private static bool Down(KeyCode key) => Held.Contains(key) && !heldLastFrame.Contains(key);

        internal static void EndFrame()
        {
            heldLastFrame = new HashSet<KeyCode>(Held);
            Axes.Remove("Mouse ScrollWheel");
        }
    }

    public static class Application
    {
        public static bool isEditor => false;

        /// <summary>Set by Quit; the host stops when it sees it.</summary>
        public static bool quitRequested { get; internal set; }

        public static void Quit() => quitRequested = true;
    }

    public enum CursorMode
    {
        Auto
    }

    public static class Cursor
    {
        /// <summary>The texture last set; null is the system pointer.</summary>
        public static Texture2D current { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => current = texture;
    }

    public static class Debug
    {
        /// <summary>
        /// Empty: draws nothing, whereas Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }
    }

    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public sealed class TextAreaAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public class Texture : Object
    {
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }

        public int height { get; }
    }

    public sealed class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material()
        {
        }

        public Material(Material source)
        {
            this.name = source.name;
            this.floats = new Dictionary<string, float>(source.floats);
        }

        public void SetFloat(string propertyName, float value) => this.floats[propertyName] = value;

        public float GetFloat(string propertyName) => this.floats.TryGetValue(propertyName, out var value) ? value : 0f;
    }

    public class Renderer : Component
    {
    }

    public sealed class AudioClip : Object
    {
    }

    /// <summary>Plays nothing: keeps the clips played.</summary>
    public sealed class AudioSource : Behaviour
    {
        public List<AudioClip> played { get; } = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip, float volumeScale) => this.played.Add(clip);
    }

    /// <summary>Draws nothing: keeps whether it is playing.</summary>
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => this.isPlaying = true;

        public void Stop() => this.isPlaying = false;
    }
}
