/*
 * Drives an Animator's attack, dead and runSpeed parameters. The run clip length is looked up once
 * in Awake and then scales the runSpeed value.
 */
using UnityEngine;
using JalneRen;
using Zensano;

public class AnimManager : MonoBehaviour 
{
	public Animator animator;
    protected float runLenght;
    
	public AnimManager ()
	{
	}
    
	void Awake()
	{
        if (null == animator)
        {
            animator = transform.Find("Object").GetComponent<Animator>();
        }
        runLenght = GetLengthByName("@Run");
        Debug.Log("AnimManager.Awake runLenght = " + runLenght);
    }
    
    /// <summary>
    /// Returns the length of the first clip whose name ends with the given suffix, or 0 if no clip
    /// matches.
    /// </summary>
    public float GetLengthByName(string name)
    {
        AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
        foreach (AnimationClip clip in clips)
        {
            if (clip.name.EndsWith(name))
            {
                return clip.length;
            }
        }
        return 0;
    }
    
    public void SetAttack(bool attack)
    {
        animator.SetBool("attack", attack);
    }
    
    public void SetDead(bool dead)
    {
        animator.SetBool("dead", dead);
    }
    
    public void SetSpeedByDistance(float runSpeed, float sumLenght)
    {
        // frame is the number of run-clip lengths in sumLenght. With runSpeed 6, sumLenght 3 and
        // runLenght 1.5, frame is 2 and runSpeed is set to 3. If no @Run clip was found, runLenght
        // is 0, frame becomes infinite and the parameter becomes 0.
        float frame = sumLenght / runLenght;
        animator.SetFloat("runSpeed", runSpeed / frame);
    }
}
