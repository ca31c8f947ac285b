// A stand-in for the Unity engine: cameras, renderers, meshes, textures, animation, audio and particles as plain data.
// Nothing is drawn and nothing is heard; times and counts advance as the game expects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, orthographicSize = 5, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
        public bool orthographic;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.Components<Camera>()) if (c.tag == "MainCamera") return c;
                return null;
            }
        }

        /// <summary>A perspective projection from this camera's transform onto the whole screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            // Always projects in perspective, even when orthographic is set, which Unity honours
            // with an orthographic projection.
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float f = (Screen.height / 2f) / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (Mathf.Abs(l.z) < 1e-5f) l.z = 1e-5f;
            return new Vector3(Screen.width / 2f + l.x / l.z * f, Screen.height / 2f + l.y / l.z * f, l.z);
        }

        internal bool Sees(Vector3 p)
        {
            Vector3 s = WorldToScreenPoint(p);
            return s.z > nearClipPlane && s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        /// <summary>
        /// Coordinates off the texture give clear here; Unity clamps or repeats them by the
        /// texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return x < 0 || y < 0 || x >= width || y >= height ? Color.clear : pixels[y * width + x]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        internal override Object CopyAsset() { Texture2D t = (Texture2D)base.CopyAsset(); t.pixels = (Color[])pixels.Clone(); return t; }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureScale = Vector2.one;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0) return new Bounds();
                Vector3 min = vertices[0], max = vertices[0];
                foreach (Vector3 v in vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
        internal override Object CopyAsset()
        {
            Mesh m = (Mesh)base.CopyAsset();
            m.vertices = (Vector3[])vertices.Clone(); m.uv = (Vector2[])uv.Clone();
            return m;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Gives the shared mesh itself, so edits reach every filter using it; Unity's mesh getter
        /// hands each filter its own copy on first use.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool isVisible { get; internal set; }
        public Material[] sharedMaterials = new Material[] { new Material() };
        public Material sharedMaterial { get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; } set { sharedMaterials = new Material[] { value }; } }
        /// <summary>
        /// The same object as sharedMaterial, so changes reach every renderer sharing it, unlike
        /// Unity, which makes a copy for this renderer on first access.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
        /// <summary>
        /// A box of the transform's position and world scale, not the mesh's world extent that
        /// Unity gives.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        internal override Component CloneFor(GameObject owner)
        {
            Renderer r = (Renderer)base.CloneFor(owner);
            r.isVisible = false;
            return r;
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time = 1;
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        /// <summary>How many particles were asked for.</summary>
        public int emitted;
        public void Emit(int count) { emitted += count; }
        public void Play() { }
        public void Stop() { }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length = 1;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public float time, speed = 1, weight = 1;
        public int layer;
        public bool enabled;
        public WrapMode wrapMode;
        public float length { get { return clip.length; } }
        public void AddMixingTransform(Transform mix) { }
        public void AddMixingTransform(Transform mix, bool recursive) { }
    }

    public class Animation : Behaviour
    {
        internal List<AnimationState> states = new List<AnimationState>();
        public WrapMode wrapMode;
        public AnimationClip clip;

        public void AddClip(AnimationClip c, string name)
        {
            RemoveClip(name);
            states.Add(new AnimationState { clip = c, name = name, wrapMode = c.wrapMode });
        }
        public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }
        public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
        public bool isPlaying { get { return states.Exists(s => s.enabled); } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

        /// <summary>Playing a state stops the others of its layer and starts it from the beginning unless it already plays.</summary>
        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            foreach (AnimationState o in states) if (o != s && o.layer == s.layer) o.enabled = false;
            if (!s.enabled) { s.enabled = true; s.time = 0; }
            return true;
        }
        /// <summary>
        /// Plays the first state added, whereas Unity plays the default clip.
        /// </summary>
        public bool Play() { return states.Count > 0 && Play(states[0].name); }
        /// <summary>
        /// Both overloads switch at once and ignore any fade length; Unity blends over the fade.
        /// </summary>
        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fadeLength) { Play(name); }
        public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; } }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }

        internal void Advance(float dt)
        {
            foreach (AnimationState s in states)
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                WrapMode w = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
                if (s.time >= s.length && s.length > 0)
                {
                    // Ping-pong wraps to the start like Loop here instead of running back as in
                    // Unity.
                    if (w == WrapMode.Loop || w == WrapMode.PingPong) s.time %= s.length;
                    else if (w != WrapMode.ClampForever) { s.enabled = false; s.time = 0; }
                }
            }
        }

        internal override Component CloneFor(GameObject owner)
        {
            Animation a = (Animation)base.CloneFor(owner);
            a.states = new List<AnimationState>();
            foreach (AnimationState s in states)
                a.states.Add(new AnimationState { clip = s.clip, name = s.name, speed = s.speed, layer = s.layer, wrapMode = s.wrapMode, weight = s.weight });
            return a;
        }
    }

    public class AudioClip : Object
    {
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, spatialBlend, minDistance = 1, maxDistance = 500, time;
        public bool playOnAwake = true, loop, mute, bypassEffects, bypassListenerEffects;
        public bool isPlaying { get; private set; }
        /// <summary>How often Play was called.</summary>
        public int plays;
        public void Play() { plays++; time = 0; isPlaying = clip != null; }
        public void Stop() { isPlaying = false; time = 0; }
        internal void Advance(float dt)
        {
            if (!isPlaying) return;
            time += dt * pitch;
            if (time >= clip.length) { if (loop) time %= clip.length; else { isPlaying = false; time = 0; } }
        }
    }

    public class TextAsset : Object
    {
        public string text;
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
    }
}
