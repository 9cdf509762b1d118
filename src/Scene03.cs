/*
 * A scene prefab with a mushroom character. OnLoad registers for "Ball_Split" to play the happy
 * animation and subscribes to the mushroom's target changes to flip its direction. OnRemove undoes
 * both, so repeated load and remove cycles do not stack handlers.
 */
using UnityEngine;
using Zensano;
using JalneRen;

public class Scene03 : SceneBase
{
    public AutoRunning mushroomAutoRunning;
    public Animator mushroomAnimator;

    protected void OnBallSplit(object obj)
    {
        mushroomAnimator.SetTrigger("happy");
    }

    protected void OnChangeTarget(int curTarget)
    {
        // Target 0 makes the mushroom move at speed -1 and face direction -1. Any other target
        // sets both to 1.
        if (0 == curTarget)
        {
            mushroomAutoRunning.speed = -1;
            mushroomAnimator.SetFloat("direction", -1);
        }
        else
        {
            mushroomAutoRunning.speed = 1;
            mushroomAnimator.SetFloat("direction", 1);
        }
    }

    public override void OnLoad()
    {
        base.OnLoad();

        UserEventManager.RegisterEvent("Ball_Split", OnBallSplit);

        mushroomAutoRunning.onChangeTarget += OnChangeTarget;
    }

    public override void OnRemove()
    {
        base.OnRemove();

        // Unregisters by event name only, with no handler passed.
        UserEventManager.UnRegisterEvent("Ball_Split");

        mushroomAutoRunning.onChangeTarget -= OnChangeTarget;
    }
}
