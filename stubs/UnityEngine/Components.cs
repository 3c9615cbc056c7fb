// Stand-in for the Unity engine's built-in components and assets (Animation, Animator, AudioSource,
// Camera, GUI, SpriteRenderer, 2D colliders, Rigidbody2D, ParticleSystem, textures and clips).
// Not Unity: only the members the game scripts call; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }
    public sealed class Texture2D : Texture { }
    public sealed class Sprite : Object { }
    public sealed class TextAsset : Object { public string text { get; set; } }

    /// <summary>A blank clip: it plays for its length, one second unless the host says otherwise.</summary>
    public sealed class AudioClip : Object { public float length { get; set; } = 1f; }

    public sealed class AsyncOperation : YieldInstruction { public bool isDone { get; internal set; } }

    public enum TextAnchor { MiddleLeft, MiddleCenter }
    public enum ScaleMode { StretchToFill }
    public enum RigidbodySleepMode2D { NeverSleep, StartAwake, StartAsleep }

    public sealed class AudioSource : Behaviour
    {
        private float m_Time;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; m_Time = 0f; }
        public void Stop() { isPlaying = false; }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying || loop || clip == null) return;
            // Playing time ignores pitch here, unlike Unity, where pitch changes the playback rate
            // and so how long a clip that does not loop keeps playing.
            m_Time += deltaTime;
            if (m_Time >= clip.length) isPlaying = false;
        }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        /// <summary>The aspect follows the screen and the rect; nothing is rendered, so nothing is kept.</summary>
        public void ResetAspect() { }
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;

        /// <summary>The colour of the last texture drawn, for the host to read.</summary>
        public static Color LastDrawnColor;

        /// <summary>
        /// Nothing is drawn: only GUI.color is recorded.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { LastDrawnColor = color; }
    }

    public sealed class SpriteRenderer : Component
    {
        public bool enabled { get; set; } = true;
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = new Vector2(1, 1);
        public Sprite sprite { get; set; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal abstract void GetBounds(out Vector2 min, out Vector2 max);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        internal override void GetBounds(out Vector2 min, out Vector2 max)
        {
            // Bounds use only the position and offset and ignore the Transform's rotation and
            // scale, which Unity applies to the collider's shape.
            Vector2 center = (Vector2)transform.position + offset;
            min = center - size / 2f;
            max = center + size / 2f;
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, 0.5f) };

        internal override void GetBounds(out Vector2 min, out Vector2 max)
        {
            Vector2 origin = (Vector2)transform.position + offset;
            // Overlap tests use the axis-aligned box around the points, not the polygon itself as
            // in Unity; with the two default points that box is a one-unit square.
            min = origin + new Vector2(points.Min(p => p.x), points.Min(p => p.y));
            max = origin + new Vector2(points.Max(p => p.x), points.Max(p => p.y));
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public RigidbodySleepMode2D sleepMode { get; set; } = RigidbodySleepMode2D.StartAwake;
    }

    public sealed class ParticleSystem : Component
    {
        private float m_StartSizeMultiplier = 1f;
        private Vector3 m_ShapeRotation;

        public bool isPlaying { get; private set; }
        public MainModule main { get { return new MainModule { m_System = this }; } }
        public ShapeModule shape { get { return new ShapeModule { m_System = this }; } }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public struct MainModule
        {
            internal ParticleSystem m_System;
            public float startSizeMultiplier { get { return m_System.m_StartSizeMultiplier; } set { m_System.m_StartSizeMultiplier = value; } }
        }

        public struct ShapeModule
        {
            internal ParticleSystem m_System;
            public Vector3 rotation { get { return m_System.m_ShapeRotation; } set { m_System.m_ShapeRotation = value; } }
        }
    }

    /// <summary>Only states: SetTrigger makes the state of that name current and applies the keys of its clip, if it has one.</summary>
    public sealed class Animator : Behaviour
    {
        private string m_State = string.Empty;
        private List<AnimationClip> m_Clips = new List<AnimationClip>();

        /// <summary>The host's controller: a state named after the clip, which plays when it becomes current.</summary>
        public void AddState(AnimationClip clip) { m_Clips.Add(clip); }

        public void SetTrigger(string name)
        {
            m_State = name;
            // The trigger switches state and fires every key and event of the clip at once,
            // whatever their times, unlike Unity, where a transition consumes the trigger during
            // the animator's update and the clip then plays over time.
            foreach (var evt in m_Clips.Where(c => c.name == name).SelectMany(c => c.m_Events)) evt.Fire(gameObject);
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Name = m_State }; }
        public bool IsInTransition(int layerIndex) { return false; }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        public bool IsName(string name) { return m_Name == name; }
    }

    public sealed class AnimationClip : Object
    {
        internal List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public float length { get; set; }
        public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }

        /// <summary>
        /// The editor's curve, reduced to one key: at the time, the property of the component of that
        /// type on the child at the path takes the value (GameObject "active" sets the child active).
        /// </summary>
        public void AddKey(string relativePath, Type type, string propertyName, float time, object value)
        {
            m_Events.Add(new AnimationEvent { time = time, m_Key = Tuple.Create(relativePath, type, propertyName, value) });
        }
    }

    public sealed class AnimationEvent
    {
        internal Tuple<string, Type, string, object> m_Key;

        public float time;
        public string functionName;

        internal void Fire(GameObject go)
        {
            if (m_Key == null) { go.SendMessage(functionName); return; }
            var t = go.transform;
            foreach (var name in m_Key.Item1.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) t = t.m_Children.First(c => c.name == name);
            if (m_Key.Item2 == typeof(GameObject)) { t.gameObject.SetActive((bool)m_Key.Item4); return; }
            var component = t.gameObject.m_Components.First(m_Key.Item2.IsInstanceOfType);
            component.GetType().GetProperty(m_Key.Item3).SetValue(component, m_Key.Item4);
        }
    }

    [Serializable]
    public sealed class AnimationState
    {
        internal AnimationClip m_Clip;
        internal bool m_Playing;
        internal int m_Generation;

        public string name;
        public float speed = 1f;
        public int layer;
        public float time;
    }

    /// <summary>Plays clips by name; each event calls its method on this GameObject when its time passes.</summary>
    public sealed class Animation : Behaviour
    {
        private List<AnimationState> m_States = new List<AnimationState>();

        public AnimationState this[string name] { get { return m_States.FirstOrDefault(s => s.name == name); } }
        public bool isPlaying { get { return m_States.Any(s => s.m_Playing); } }

        public void AddClip(AnimationClip clip, string newName) { m_States.Add(new AnimationState { name = newName, m_Clip = clip }); }

        public bool Play(string name)
        {
            var state = this[name];
            if (state == null) return false;
            foreach (var s in m_States.Where(s => s.layer == state.layer)) s.m_Playing = false;
            state.time = 0f;
            state.m_Playing = true;
            state.m_Generation++;
            return true;
        }

        public void Stop()
        {
            foreach (var s in m_States) { s.m_Playing = false; s.time = 0f; }
        }

        internal void Advance(float deltaTime)
        {
            foreach (var state in m_States.Where(s => s.m_Playing).ToArray())
            {
                int generation = state.m_Generation;
                float previous = state.time;
                state.time += deltaTime * state.speed;
                bool interrupted = false;
                foreach (var evt in state.m_Clip.m_Events.OrderBy(e => e.time))
                {
                    if ((evt.time > previous || previous == 0f && evt.time == 0f) && evt.time <= state.time)
                    {
                        evt.Fire(gameObject);
                        interrupted = !state.m_Playing || state.m_Generation != generation || !IsAlive;
                        if (interrupted) break;
                    }
                }
                if (!interrupted && state.time >= state.m_Clip.length) state.m_Playing = false;
            }
        }
    }
}
