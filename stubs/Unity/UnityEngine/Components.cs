// Stand-in for the Unity engine's 2D, camera, audio, particle and animation components. They keep
// their state (sprite, colour, bounds, what plays) and draw or sound nothing.
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { DXT1 }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
    }

    public class Sprite : Object
    {
        internal Rect rect;
        internal Vector2 pivot;

        // pivot is a fraction of the rect; a sprite has 100 pixels a unit.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The texture is not kept, whereas a Unity sprite keeps it as its texture; only rect
            // and pivot are used, for bounds.
            return new Sprite { rect = rect, pivot = pivot };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;

        public Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                float w = sprite.rect.width / 100, h = sprite.rect.height / 100;
                return Box(transform, new Vector3(-sprite.pivot.x * w, -sprite.pivot.y * h), new Vector3((1 - sprite.pivot.x) * w, (1 - sprite.pivot.y) * h));
            }
        }

        // The world box around a local rectangle from lo to hi.
        internal static Bounds Box(Transform t, Vector3 lo, Vector3 hi)
        {
            return Bounds.Around(t.TransformPoint(lo), t.TransformPoint(hi), t.TransformPoint(new Vector3(lo.x, hi.y)), t.TransformPoint(new Vector3(hi.x, lo.y)));
        }
    }

    // A 2D collider without its own size takes its sprite's, as Unity sizes it when it is added.
    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds
        {
            get
            {
                SpriteRenderer sr = GetComponent<SpriteRenderer>();
                return sr != null ? sr.bounds : new Bounds(transform.position, Vector3.zero);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;

        public override Bounds bounds
        {
            get
            {
                if (size.x == 0 && size.y == 0) return base.bounds;
                return SpriteRenderer.Box(transform, new Vector3(-size.x / 2, -size.y / 2), new Vector3(size.x / 2, size.y / 2));
            }
        }
    }

    public class CircleCollider2D : Collider2D { }

    public class PolygonCollider2D : Collider2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        // Hits the active collider under the origin.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction is ignored, while Unity casts the ray along it. Of the colliders under
            // the point, the first in object order wins rather than Unity's nearest hit.
            Collider2D hit = Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>())
                .FirstOrDefault(c => c.enabled && c.bounds.min.x <= origin.x && origin.x <= c.bounds.max.x && c.bounds.min.y <= origin.y && origin.y <= c.bounds.max.y);
            return new RaycastHit2D { collider = hit };
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is always 1920 by 1080 here, where Unity reports the size of the device's
        /// screen or window.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get { return Host.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        // Orthographic: the result keeps the camera's z plus the screen point's z.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize * 2, w = h * Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * w, c.y + (p.y / Screen.height - 0.5f) * h, c.z + p.z);
        }

        internal Vector3 WorldToScreenPoint(Vector3 p)
        {
            float h = orthographicSize * 2, w = h * Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / w + 0.5f) * Screen.width, ((p.y - c.y) / h + 0.5f) * Screen.height, 0);
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName) { Host.Write($"Animator {name}: {stateName}"); }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Host.Write($"AudioSource {name}: plays {clip?.name}{(loop ? " (loop)" : "")}");
        }

        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot) { Host.Write($"AudioSource {name}: one shot {oneShot?.name}"); }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
