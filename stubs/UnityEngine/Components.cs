// Stand-in for the engine's components (UnityEngine): renderers, text, particles, sound, physics
// bodies and colliders, the camera and raycasts. Each holds its values; nothing is simulated.
using System;

namespace UnityEngine
{
    public class Texture : Object { }

    public class AudioClip : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public int renderQueue;
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();

        internal override void OnCloned() => material = (Material)material?.Copy();
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class ParticleEmitter : Component
    {
        public bool emit;
        public bool useWorldSpace;
        public float minEmission;
        public float maxEmission;
    }

    /// <summary>Each sound played goes to the engine log by its clip's name.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Engine.Log("sound: " + clip.name);
    }

    public class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public float drag;
        public bool useConeFriction;

        public void MovePosition(Vector3 position) => transform.position = position;
    }

    /// <summary>Its box is the object's position ± scale / 2. Each collider has its own material.</summary>
    public class Collider : Component
    {
        public PhysicMaterial material = new PhysicMaterial();

        internal override void OnCloned() => material = (PhysicMaterial)material?.Copy();
    }

    public class BoxCollider : Collider { }

    public class Collision
    {
        public GameObject gameObject { get; set; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    /// <summary>
    /// Orthographic: the view is a rectangle around the camera, x across and y up, orthographicSize
    /// high on each side of it. Rays start on that rectangle and run along the forward axis, +z
    /// tilted down by the camera's euler x.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main =>
            (Camera)Engine.objects.Find(o => !o.destroyed && !o.prefab && o.GetComponent(typeof(Camera)))?.GetComponent(typeof(Camera));

        float halfWidth => orthographicSize * Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 c = transform.position;
            var origin = new Vector3(c.x + (position.x / Screen.width - 0.5f) * 2 * halfWidth,
                                     c.y + (position.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z);
            double tilt = transform.eulerAngles.x * Math.PI / 180;
            return new Ray(origin, new Vector3(0, (float)-Math.Sin(tilt), (float)Math.Cos(tilt)));
        }

        /// <summary>x and y run from 0 to 1 across the view rectangle.</summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * halfWidth) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }
    }

    public static class Physics
    {
        /// <summary>The nearest collider on an active object whose box the ray crosses within the distance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            hit = new RaycastHit();
            float best = float.MaxValue;
            foreach (var gameObject in Engine.objects)
            {
                if (gameObject.destroyed || gameObject.prefab || !gameObject.active)
                    continue;
                var collider = (Collider)gameObject.GetComponent(typeof(Collider));
                if (!collider)
                    continue;
                Vector3 p = gameObject.transform.position, s = gameObject.transform.localScale;
                float enter = Entry(ray.origin.x, ray.direction.x, p.x, s.x, Entry(ray.origin.y, ray.direction.y, p.y, s.y,
                              Entry(ray.origin.z, ray.direction.z, p.z, s.z, (0f, float.MaxValue)))).Item1;
                if (enter <= distance && enter < best)
                {
                    best = enter;
                    hit.point = ray.GetPoint(enter);
                    hit.collider = collider;
                }
            }
            return best < float.MaxValue;
        }

        // Narrows the ray's interval (enter, leave) to one slab of the box; an empty interval enters at MaxValue.
        static (float, float) Entry(float origin, float direction, float centre, float size, (float enter, float leave) span)
        {
            float min = centre - Math.Abs(size) / 2, max = centre + Math.Abs(size) / 2;
            if (Math.Abs(direction) < 1e-9f)
                return origin < min || origin > max ? (float.MaxValue, 0) : span;
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            float enter = Math.Max(span.enter, Math.Min(t1, t2)), leave = Math.Min(span.leave, Math.Max(t1, t2));
            return enter > leave ? (float.MaxValue, 0) : (enter, leave);
        }
    }
}
