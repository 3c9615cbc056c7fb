// Stand-in for the Unity engine's UI, events and timeline (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.Playables). Not Unity: only the members the game scripts call, plus the wiring the
// editor would do (persistent listeners, timeline tracks and markers).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A listener set in the editor: it is copied with its object, and points at the copy.</summary>
    [Serializable]
    public sealed class PersistentCall
    {
        public Object target;
        public string methodName;
        public Object argument;
    }

    [Serializable]
    public class UnityEvent
    {
        private List<PersistentCall> m_Calls = new List<PersistentCall>();
        [NonSerialized] private List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Listeners.Add(call); }

        /// <summary>As in Unity, listeners set in the editor stay.</summary>
        public void RemoveAllListeners() { m_Listeners.Clear(); }

        public void AddPersistentListener(Object target, string methodName, Object argument = null)
        {
            m_Calls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        public void Invoke()
        {
            foreach (var call in m_Calls.ToArray())
            {
                if (call.argument is null) Engine.Invoke(call.target, call.methodName); else Engine.Invoke(call.target, call.methodName, call.argument);
            }
            foreach (var listener in m_Listeners.ToArray()) listener();
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : Behaviour { public bool interactable { get; set; } = true; }

    public class Button : Selectable { public Events.UnityEvent onClick { get; set; } = new Events.UnityEvent(); }

    public class Graphic : Behaviour { public Color color { get; set; } = Color.white; }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
        public TextAnchor alignment { get; set; } = TextAnchor.MiddleCenter;
        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic { }

    public class Outline : Behaviour { public Color effectColor { get; set; } = Color.black; }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }
    public enum DirectorWrapMode { Hold, Loop, None }

    public struct PlayableBinding
    {
        public string streamName { get; internal set; }
        public Object sourceObject { get; internal set; }
    }

    /// <summary>A timeline: named tracks, and markers that call a method on a track's bound object at a time.</summary>
    public class PlayableAsset : Object
    {
        private List<PlayableBinding> m_Outputs = new List<PlayableBinding>();
        internal List<Tuple<float, Object, string>> m_Markers = new List<Tuple<float, Object, string>>();

        public double duration { get; set; }
        public IEnumerable<PlayableBinding> outputs { get { return m_Outputs; } }

        public void AddTrack(string trackName) { m_Outputs.Add(new PlayableBinding { streamName = trackName, sourceObject = new Object { name = trackName } }); }

        public void AddMarker(string trackName, float time, string methodName)
        {
            m_Markers.Add(Tuple.Create(time, m_Outputs.First(o => o.streamName == trackName).sourceObject, methodName));
        }
    }

    public sealed class PlayableDirector : Behaviour
    {
        private Dictionary<Object, Object> m_Bindings = new Dictionary<Object, Object>();

        public PlayableAsset playableAsset { get; set; }
        public DirectorWrapMode extrapolationMode { get; set; }
        public bool playOnAwake { get; set; } = true;
        public PlayState state { get; private set; }
        public double time { get; private set; }

        public void Play() { state = PlayState.Playing; time = 0; }
        public void SetGenericBinding(Object key, Object value) { m_Bindings[key] = value; }

        /// <summary>At the end, None stops the director (Paused); Hold keeps it Playing on the last frame.</summary>
        internal void Advance(float deltaTime)
        {
            if (state != PlayState.Playing || playableAsset == null) return;
            double previous = time;
            time = Math.Min(time + deltaTime, playableAsset.duration);
            foreach (var marker in playableAsset.m_Markers.OrderBy(m => m.Item1))
            {
                if ((marker.Item1 > previous || previous == 0 && marker.Item1 == 0) && marker.Item1 <= time && m_Bindings.TryGetValue(marker.Item2, out var bound))
                {
                    (bound as GameObject ?? ((Component)bound).gameObject).SendMessage(marker.Item3);
                }
            }
            if (time >= playableAsset.duration && extrapolationMode == DirectorWrapMode.None) { state = PlayState.Paused; time = 0; }
        }
    }
}
