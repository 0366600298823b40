// Stand-ins for Unity's cameras, renderers, materials, textures, particles, immediate-mode GUI,
// audio and the Animator. They keep the values the game sets and draw or play nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public static Camera main
        {
            get
            {
                return Engine.Live().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        private float Focal { get { return Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }

        /// <summary>
        /// This is always a perspective projection over the whole screen, sized from Screen. rect,
        /// orthographicSize and targetTexture are ignored, while Unity projects into the camera's
        /// pixel rect.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Mathf.Abs(p.z) < 1e-6f ? 1e-6f : p.z;
            return new Vector3(p.x / z * Focal + Screen.width / 2f, p.y / z * Focal + Screen.height / 2f, p.z);
        }

        /// <summary>
        /// The ray starts at the camera position, whereas Unity starts it on the near clip plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            var local = new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, Focal);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Texture : Object { }

    public class RenderTexture : Texture { }

    public class Sprite : Object { }

    public class Shader : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Shader shader;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = { new Material() };
        [NonSerialized] private bool ownMaterial;

        // The first read gives this renderer its own copy, as in Unity; a copied object copies again.
        public Material material
        {
            get
            {
                // The copy carries only color, mainTexture and shader, while Unity's instance
                // copies the whole material.
                if (!ownMaterial && materials.Length > 0 && materials[0] != null)
                    materials[0] = new Material { color = materials[0].color, mainTexture = materials[0].mainTexture, shader = materials[0].shader };
                ownMaterial = true;
                return materials.Length > 0 ? materials[0] : null;
            }
            set
            {
                materials = new[] { value };
                ownMaterial = false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Dictionary<int, float> blendShapes = new Dictionary<int, float>();

        public void SetBlendShapeWeight(int index, float value) { blendShapes[index] = value; }
    }

    // The legacy particle emitter: emit switches continuous emission, Emit() one burst.
    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public int bursts;

        /// <summary>
        /// This only counts calls and emits no particles, while Unity's Emit() spawns particles.
        /// </summary>
        public void Emit() { bursts++; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }

    public enum EventType { Repaint, Layout }

    public class Event
    {
        public EventType type;

        public static Event current;
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }

    public static class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture texture) { }

        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }

        public void Stop() { isPlaying = false; }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    // Keeps parameters, the state last played and the IK goals; sends the state's clip events.
    public class Animator : Behaviour
    {
        public bool applyRootMotion;
        public string state = "";
        public Dictionary<string, object> parameters = new Dictionary<string, object>();
        public Dictionary<AvatarIKGoal, Vector3> ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
        public Dictionary<AvatarIKGoal, float> ikPositionWeights = new Dictionary<AvatarIKGoal, float>();
        // Host's, as the clip assets hold them: each state's events (time, function, argument), and
        // the state that an enabled Animator starts in.
        public (string state, float time, string function, string argument)[] clipEvents = { };
        public string defaultState;
        private float clock;

        public void Play(string stateName) { state = stateName; clock = 0f; }

        public void Play(string stateName, int layer) { Play(stateName); }

        internal void Rewind()
        {
            if (!string.IsNullOrEmpty(defaultState)) Play(defaultState);
        }

        // The state's clock runs on scaled time; an event is sent to this object as its time passes.
        internal void Advance(float dt)
        {
            float from = clock;
            clock += dt;
            string playing = state;
            foreach (var e in clipEvents)
                if (e.state == playing && e.time >= from && e.time < clock && enabled)
                    gameObject.SendMessage(e.function, e.argument);
        }

        /// <summary>
        /// This is always false because the stub has no transitions, while Unity reports true
        /// during a crossfade.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }

        public void SetFloat(string name, float value) { parameters[name] = value; }

        public void SetBool(string name, bool value) { parameters[name] = value; }

        public void SetInteger(string name, int value) { parameters[name] = value; }

        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }

        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { ikPositions[goal] = goalPosition; }

        /// <summary>
        /// The goal is ignored here, unlike Unity, which sets the IK rotation goal.
        /// </summary>
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { ikPositionWeights[goal] = value; }

        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
    }
}
