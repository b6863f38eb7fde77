// Stand-in for Unity's Animator and its controller asset, and the renderers (SpriteRenderer, LineRenderer: no art,
// they only keep their values). A state is a clip with a length, looping or not, on a layer, with events (time, method
// name, argument) that call that method on the object's scripts as the clip's time passes. A clip that ends goes to
// its `next` state, or leaves its layer empty. A bool parameter may switch a state to another (transitions).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public float floatParameter;
        public int intParameter;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        public float length = 1;
        public bool isLooping;
        public AnimationEvent[] events = new AnimationEvent[0];
        // the controller's state settings, carried by the clip here
        public int layer;
        public string next;
    }

    [Serializable]
    public class AnimatorTransition
    {
        public string from;
        public string parameter;
        public bool value;
        public string to;
    }

    public class Animator : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        public List<AnimatorTransition> transitions = new List<AnimatorTransition>();
        public string defaultState;
        public float speed = 1;
        class Layer { public AnimationClip clip; public float time; }
        Dictionary<int, Layer> layers = new Dictionary<int, Layer>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        void OnEnable()
        {
            layers.Clear();
            if (!string.IsNullOrEmpty(defaultState)) Play(defaultState);
        }

        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        // the state playing on a layer, for the host's printout
        public string CurrentState(int layer = 0) => layers.TryGetValue(layer, out var l) && l.clip != null ? l.clip.name : null;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var clip = clips.FirstOrDefault(c => c.name == stateName);
            if (clip == null) return;
            if (layer < 0) layer = clip.layer;
            if (!layers.TryGetValue(layer, out var l)) layers[layer] = l = new Layer();
            if (l.clip == clip && float.IsNegativeInfinity(normalizedTime)) return;
            l.clip = clip;
            l.time = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime * clip.length;
            Fire(l, clip, l.time - 1e-6f, l.time);
        }

        internal override void EngineTick(float dt)
        {
            foreach (var pair in layers.ToList())
            {
                var l = pair.Value;
                var clip = l.clip;
                if (clip == null) continue;
                float from = l.time;
                l.time += dt * speed;
                while (l.clip == clip && l.time >= clip.length && clip.length > 0)
                {
                    if (!Fire(l, clip, from, clip.length)) break;
                    if (!clip.isLooping)
                    {
                        if (l.clip != clip) break;
                        l.clip = null;
                        if (!string.IsNullOrEmpty(clip.next)) Play(clip.next, pair.Key, 0);
                        break;
                    }
                    l.time -= clip.length;
                    from = -1e-6f;
                }
                if (l.clip == clip) Fire(l, clip, from, l.time);
                if (l.clip == null) continue;
                var tr = transitions.FirstOrDefault(t => (string.IsNullOrEmpty(t.from) || t.from == l.clip.name) && t.to != l.clip.name && GetBool(t.parameter) == t.value);
                if (tr != null) Play(tr.to, pair.Key, 0);
            }
        }

        // calls the events in (from, to]; false when an event switched the layer to another state
        bool Fire(Layer l, AnimationClip clip, float from, float to)
        {
            foreach (var e in clip.events.Where(e => e.time > from && e.time <= to).OrderBy(e => e.time).ToList())
            {
                foreach (var script in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    var mi = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == e.functionName && m.GetParameters().Length <= 1);
                    if (mi == null) continue;
                    var ps = mi.GetParameters();
                    object arg = ps.Length == 0 ? null : ps[0].ParameterType == typeof(float) ? e.floatParameter
                        : ps[0].ParameterType == typeof(int) ? e.intParameter
                        : ps[0].ParameterType == typeof(bool) ? e.intParameter != 0 : (object)e.stringParameter;
                    EngineHost.Guard(() => mi.Invoke(script, ps.Length == 0 ? null : new[] { arg }));
                }
                if (l.clip != clip) return false;
            }
            return true;
        }
    }

    public class Sprite : Object { }

    public class Renderer : Behaviour { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }
}
