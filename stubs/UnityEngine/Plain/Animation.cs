// Stand-in for the Unity engine: Animator and its controller; nothing animates.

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

    // The game only sets parameters; a trigger is logged, as the one event a player would see.
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();

        public void SetFloat(string name, float value) { }
        public void SetBool(string name, bool value) { }
        public void SetTrigger(string name) { Debug.Log("Animator.SetTrigger: " + name); }
    }
}
