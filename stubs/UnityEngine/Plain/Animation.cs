// Stand-in for the Unity engine: Animator and its controller; parameters are stored, nothing animates.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController()
        {
        }

        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();

        public void SetFloat(string name, float value) { _floats[name] = value; }
        public void SetBool(string name, bool value) { _bools[name] = value; }
        public void SetTrigger(string name) { _bools[name] = true; }

        public float GetFloat(string name)
        {
            float v;
            return _floats.TryGetValue(name, out v) ? v : 0f;
        }

        public bool GetBool(string name)
        {
            bool v;
            return _bools.TryGetValue(name, out v) && v;
        }
    }
}
