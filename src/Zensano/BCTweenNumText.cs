using System;
using UnityEngine.UI;

namespace Zensano
{
    // Counts the Text on this object from the shown number to a target, written through
    // value2String (plain digits when unset).
    public class BCTweenNumText : BCUITweener
    {
        public long to;
        public Func<long, string> value2String;

        private long from;
        private long value;
        private Text text;

        // Counts from the number shown now to target.
        public void PlayForward(int target)
        {
            from = value;
            to = target;
            PlayForwardForce();
        }

        protected override void OnUpdate(float factor)
        {
            value = from + (long)Math.Round((to - from) * (double)factor);
            if (null == text)
            {
                text = GetComponent<Text>();
                if (null == text)
                {
                    text = gameObject.AddComponent<Text>();
                }
            }
            text.text = null != value2String ? value2String(value) : value.ToString();
        }
    }
}
