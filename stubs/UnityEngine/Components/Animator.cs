// Stand-in for the Unity engine (UnityEngine.Animator): records the parameters and state it is given, animates nothing; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;
        private string state = "";
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, int> ints = new Dictionary<string, int>();
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private HashSet<string> triggers = new HashSet<string>();

        public void Play(string stateName) { state = stateName; }
        public void Play(string stateName, int layer) { state = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }

        // Collections are replaced, never changed in place: a clone made by Instantiate shares them at first.
        public void SetTrigger(string name) { triggers = new HashSet<string>(triggers) { name }; }
        public void SetBool(string name, bool value) { bools = new Dictionary<string, bool>(bools) { [name] = value }; }
        public void SetFloat(string name, float value) { floats = new Dictionary<string, float>(floats) { [name] = value }; }
        public void SetInteger(string name, int value) { ints = new Dictionary<string, int>(ints) { [name] = value }; }
    }
}
