// Stand-in for the Unity engine (UnityEngine.ParticleSystem, Animator): nothing is simulated or animated;
// the components keep their state and the parameters the game sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>Length of one emission cycle in seconds.</summary>
        private float duration = 5f;

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get { return system.duration; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        /// <summary>No particles exist here, so starting and stopping change nothing.</summary>
        public void Play() { }
        public void Stop() { }
    }

    /// <summary>Keeps the animation parameters; a trigger stays set until a state would consume it.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly HashSet<string> triggers = new HashSet<string>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetTrigger(string name) { triggers.Add(name); }
    }
}
