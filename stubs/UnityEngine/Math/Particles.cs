// Stand-in for UnityEngine.ParticleSystem: it keeps its play state and the settings the game writes,
// and emits nothing.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing;
        bool paused;
        internal Color startColorValue = Color.white;
        internal float startLifetimeMultiplierValue = 1f;
        internal bool loopValue = true;

        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing && !paused; } }
        public MainModule main { get { return new MainModule(this); } }

        // withChildren: the particle systems below this one follow it, as in Unity.
        public void Play() { Play(true); }
        public void Play(bool withChildren) { ForEach(withChildren, p => { p.playing = true; p.paused = false; }); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { ForEach(withChildren, p => { p.playing = false; p.paused = false; }); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { ForEach(withChildren, p => { if (p.playing) { p.playing = false; p.paused = true; } }); }

        void ForEach(bool withChildren, Action<ParticleSystem> act)
        {
            if (!withChildren) { act(this); return; }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) act(p);
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color) { this.color = color; }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        // A view on the system, as in Unity: writing through a copy changes the system.
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient startColor { get { return system.startColorValue; } set { system.startColorValue = value.color; } }
            public float startLifetimeMultiplier { get { return system.startLifetimeMultiplierValue; } set { system.startLifetimeMultiplierValue = value; } }
            public bool loop { get { return system.loopValue; } set { system.loopValue = value; } }
        }
    }
}
