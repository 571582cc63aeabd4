// Stands in for UnityEngine.Animation and AnimationState. There are no clips here (the art isn't shipped), so an
// Animation has no states: Play of a named clip answers false, isPlaying stays false, and enumerating gives nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationState
    {
        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public bool enabled { get; set; }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

        public bool isPlaying { get { return states.Exists(s => s.enabled); } }

        public bool Play() { return states.Count > 0 && Play(states[0].name, PlayMode.StopSameLayer); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        public bool Play(string animation, PlayMode mode)
        {
            var state = this[animation];
            if (state == null) return false;
            foreach (var s in states) s.enabled = false;
            state.enabled = true;
            return true;
        }

        public void Rewind() { foreach (var s in states) s.time = 0f; }

        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
    }
}
