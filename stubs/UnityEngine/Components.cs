// Stand-in for the Unity engine and TextMeshPro, not the real ones: the built-in components the
// game's scripts call. Nothing is drawn or heard: renderers, sound, particles and UI keep a record
// of their state; 2D physics moves bodies by gravity and forces and overlaps colliders' bounds.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get { return Engine.SceneObjects().Where(go => go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        internal float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The screen's centre maps to the camera's x, y; its edges to ± size (× aspect across).</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
                c.y + (p.y / Screen.height * 2f - 1f) * orthographicSize, p.z);
        }

        internal Bounds view { get { return new Bounds(transform.position, new Vector3(2f * orthographicSize * aspect, 2f * orthographicSize, float.PositiveInfinity)); } }
    }

    public class Material
    {
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;
    }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled = true;
        public int sortingOrder;

        /// <summary>
        /// Bounds come from position and scale here, not from the drawn sprite or line as in Unity.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.localScale); } }
        public Material material { get { return _material ?? (_material = new Material()); } }

        public bool isVisible
        {
            get
            {
                Camera cam = Camera.main;
                return enabled && gameObject.activeInHierarchy && cam != null && bounds.Intersects(cam.view);
            }
        }
    }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Texture, rect and pivot are ignored and an empty sprite is returned, whereas Unity
        /// builds the sprite from them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> positions = new List<Vector3>();
        public float startWidth, endWidth;

        public int positionCount
        {
            get { return positions.Count; }
            set
            {
                while (positions.Count < value) positions.Add(Vector3.zero);
                if (positions.Count > value) positions.RemoveRange(value, positions.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }

        public Vector3 GetPosition(int index) { return positions[index]; }

        public void SetPositions(Vector3[] newPositions)
        {
            for (int i = 0; i < newPositions.Length && i < positions.Count; i++)
                positions[i] = newPositions[i];
        }
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        internal Vector2 pendingForce;
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;

        /// <summary>A force acts over the next physics step; an impulse changes the velocity at once.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
                velocity += force / mass;
            else
                pendingForce += force;
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
    }

    /// <summary>Bounds are axis-aligned around the transform, the shape's size times its scale.</summary>
    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Size is the transform's scale alone, with shape, offset, radius and rotation ignored,
        /// whereas Unity's bounds follow the collider's actual shape.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.localScale;
                return new Bounds(transform.position, new Vector3(s.x, s.y, 0));
            }
        }

        internal bool Overlaps(Collider2D other)
        {
            Bounds a = bounds, b = other.bounds;
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
        }
    }

    public class CircleCollider2D : Collider2D { }

    public class BoxCollider2D : Collider2D { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying turns true for any clip and stays true until Stop, whereas in Unity it turns
        /// false once a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        /// <summary>How many particles have been emitted in all.</summary>
        public int emitted { get; private set; }

        public void Emit(int count) { emitted += count; }
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played.</summary>
        public string state { get; private set; }

        public void Play(string stateName) { state = stateName; }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
