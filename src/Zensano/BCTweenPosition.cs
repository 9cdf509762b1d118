using UnityEngine;

namespace Zensano
{
    // Moves the local position from from (factor 0) to to (factor 1).
    public class BCTweenPosition : BCUITweener
    {
        public Vector3 from;
        public Vector3 to;

        protected override void OnUpdate(float factor)
        {
            transform.localPosition = Vector3.Lerp(from, to, factor);
        }
    }
}
