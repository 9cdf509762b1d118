using UnityEngine;
using UnityEngine.Events;

namespace Zensano
{
    // A tween driven by the engine loop: factor runs from 0 (start) to 1 (end) over duration
    // seconds after delay. Play goes on from the current factor; the Force forms restart from the
    // far end. onFinished is raised when the end of the played direction is reached.
    public class BCUITweener : MonoBehaviour
    {
        public float duration = 0.3f;
        public float delay;
        public UnityEvent onFinished = new UnityEvent();

        protected float factor;
        private int direction;
        private float delayLeft;

        public void PlayForward()
        {
            Play(1, false);
        }

        public void PlayReverse()
        {
            Play(-1, false);
        }

        public void PlayForwardForce()
        {
            Play(1, true);
        }

        public void PlayReverseForce()
        {
            Play(-1, true);
        }

        public void Stop()
        {
            direction = 0;
        }

        private void Play(int dir, bool force)
        {
            if (force)
            {
                factor = dir > 0 ? 0f : 1f;
                OnUpdate(factor);
            }
            direction = dir;
            delayLeft = delay;
        }

        private void Update()
        {
            if (direction == 0)
            {
                return;
            }
            if (delayLeft > 0f)
            {
                delayLeft -= Time.deltaTime;
                return;
            }
            factor = Mathf.Clamp01(factor + (duration > 0f ? direction * Time.deltaTime / duration : direction));
            OnUpdate(factor);
            if ((direction > 0 && factor >= 1f) || (direction < 0 && factor <= 0f))
            {
                direction = 0;
                onFinished.Invoke();
            }
        }

        protected virtual void OnUpdate(float factor)
        {
        }
    }
}
