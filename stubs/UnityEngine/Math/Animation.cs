// Stand-in for UnityEngine.Animator: it keeps the parameters and the state the game sets and plays nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int hash;

        // Nothing plays, so a state counts as already finished.
        public float normalizedTime { get { return 1f; } }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly HashSet<string> triggers = new HashSet<string>();
        int stateHash;


        /// <summary>
        /// Here the hash is string.GetHashCode, which .NET does not promise to keep the same
        /// between runs, unlike Unity's hash, which is fixed for a name.
        /// </summary>
        public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

        public void Play(string stateName) { Play(stateName, -1); }
        public void Play(string stateName, int layer) { stateHash = StringToHash(stateName); }
        public void Play(int stateNameHash) { if (stateNameHash != 0) stateHash = stateNameHash; }

        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { hash = stateHash }; }
        public bool IsInTransition(int layerIndex) { return false; }
    }
}
