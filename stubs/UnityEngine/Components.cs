// Stand-in for UnityEngine (Unity 4.6 engine API): renderers, colliders, camera, audio, text and animator components as data holders.
using System.Collections.Generic;

namespace UnityEngine
{
    static class WorldBounds
    {
        // World-space box around a local box carried through the transform.
        public static Bounds Of(Transform t, Bounds local)
        {
            Matrix4x4 m = t.localToWorldMatrix;
            Vector3 lo = local.min, hi = local.max;
            Bounds b = new Bounds(m.MultiplyPoint3x4(lo), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
            return b;
        }
    }

    public class Renderer : Component
    {
        [System.NonSerialized] Material mInstance;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }

        // The first read makes a copy of the shared material that belongs to this renderer alone.
        public Material material
        {
            get
            {
                if (sharedMaterial != null && !ReferenceEquals(sharedMaterial, mInstance))
                {
                    mInstance = new Material(sharedMaterial);
                    mInstance.name = sharedMaterial.name + " (Instance)";
                    sharedMaterial = mInstance;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public Bounds bounds
        {
            get
            {
                Bounds local;
                return LocalBounds(out local) ? WorldBounds.Of(transform, local) : new Bounds(transform.position, Vector3.zero);
            }
        }

        internal virtual bool LocalBounds(out Bounds local)
        {
            local = new Bounds();
            return false;
        }
    }

    public class MeshRenderer : Renderer
    {
        // The mesh of the MeshFilter, or the estimated extent of a TextMesh's text.
        internal override bool LocalBounds(out Bounds local)
        {
            local = new Bounds();
            MeshFilter mf = GetComponent<MeshFilter>();
            if (mf != null && mf.sharedMesh != null)
            {
                local = mf.sharedMesh.bounds;
                return true;
            }
            TextMesh tm = GetComponent<TextMesh>();
            if (tm != null)
            {
                local = tm.LocalBounds();
                return true;
            }
            return false;
        }
    }

    public class SpriteRenderer : Renderer
    {
        // Like Unity, a new sprite renderer draws with the default sprite material.
        public SpriteRenderer() { sharedMaterial = new Material(Shader.Find("Sprites/Default")); }

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override bool LocalBounds(out Bounds local)
        {
            local = sprite != null ? sprite.bounds : new Bounds();
            return sprite != null;
        }
    }

    public class MeshFilter : Component
    {
        [System.NonSerialized] Mesh mInstance;

        public Mesh sharedMesh { get; set; }

        // Like Renderer.material: the first read copies the shared mesh for this filter alone.
        public Mesh mesh
        {
            get
            {
                if (sharedMesh != null && !ReferenceEquals(sharedMesh, mInstance))
                {
                    mInstance = sharedMesh.Copy();
                    sharedMesh = mInstance;
                }
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Bounds bounds { get { return WorldBounds.Of(transform, LocalBounds()); } }

        internal virtual Bounds LocalBounds() { return new Bounds(); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBounds() { return new Bounds(center, size); }
    }

    // Projection follows the camera's position and rotation (looking along its +z), orthographic or perspective.
    public class Camera : Behaviour
    {
        // Set only while a camera renders, which never happens here.
        public static Camera current { get { return null; } }

        public static Camera main
        {
            get
            {
                Camera[] all = allCameras;
                foreach (Camera c in all)
                    if (c.gameObject.tag == "MainCamera")
                        return c;
                // When no active camera carries the MainCamera tag, this stub falls back to the
                // first enabled camera it finds, or null if there is none. Unity returns null
                // whenever no camera is tagged MainCamera.
                return all.Length > 0 ? all[0] : null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.gameObject.activeInHierarchy)
                        list.Add(c);
                }
                return list.ToArray();
            }
        }

        float mAspect = -1f;

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// This stub has no viewport rect, so the pixel size is always the whole target texture or
        /// screen. In Unity, it is only the part of that area that the camera's rect covers.
        /// </summary>
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public float aspect
        {
            get { return mAspect > 0f ? mAspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { mAspect = value; }
        }

        // Nothing is drawn.
        public void Render() { }

        float HalfHeight(float z) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            float hh = HalfHeight(p.z);
            Vector3 local = new Vector3((p.x * 2f - 1f) * hh * aspect, (p.y * 2f - 1f) * hh, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float hh = HalfHeight(local.z);
            if (hh == 0f)
                return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / (hh * aspect) * 0.5f + 0.5f, local.y / hh * 0.5f + 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }

        // The ray starts on the near plane.
        public Ray ViewportPointToRay(Vector3 p)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
            return new Ray(origin, dir);
        }

        public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
    }

    // isPlaying holds from Play until Stop, or until the clip's length of simulated time has passed.
    public class AudioSource : Behaviour
    {
        [System.NonSerialized] bool mPlaying;
        [System.NonSerialized] float mStart;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            get { return mPlaying && clip != null && (loop || Time.time - mStart < clip.length); }
        }

        public void Play()
        {
            mPlaying = clip != null;
            mStart = Time.time;
        }

        public void Stop() { mPlaying = false; }

        // A temporary "One shot audio" object plays the clip and goes when it ends.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            // The object is removed after the clip's length alone, and a null clip removes it at
            // once. Unity scales that delay by Time.timeScale.
            Destroy(go, clip != null ? clip.length : 0f);
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public Font font { get; set; }

        // An estimate of the drawn text, anchored at its upper left: a line is fontSize / 10 units
        // (16 when fontSize is 0) times characterSize high, and a character half as wide.
        internal Bounds LocalBounds()
        {
            string[] lines = (text ?? "").Split('\n');
            int longest = 0;
            foreach (string l in lines)
                longest = Mathf.Max(longest, l.Length);
            float lineHeight = (fontSize > 0 ? fontSize : 16) * 0.1f * characterSize;
            Bounds b = new Bounds();
            b.SetMinMax(new Vector3(0f, -lineHeight * lines.Length, 0f), new Vector3(longest * lineHeight * 0.5f, 0f, 0f));
            return b;
        }
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Any name can be set and read here: an unknown name reads as false, and SetBool stores
        /// it. Unity warns that the parameter does not exist and keeps no value for it.
        /// </summary>
        readonly Dictionary<string, bool> mBools = new Dictionary<string, bool>();

        public bool GetBool(string name)
        {
            bool v;
            return mBools.TryGetValue(name, out v) && v;
        }

        public void SetBool(string name, bool value) { mBools[name] = value; }
    }

    // Only this machine answers: a loopback address is done at once, any other never.
    public class Ping
    {
        public Ping(string address)
        {
            ip = address;
            System.Net.IPAddress a;
            isDone = address == "localhost" || (System.Net.IPAddress.TryParse(address, out a) && System.Net.IPAddress.IsLoopback(a));
        }

        public string ip { get; private set; }
        public bool isDone { get; private set; }
        public int time { get { return isDone ? 0 : -1; } }
    }
}
