using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using JalneRen;

namespace Zensano
{
    public static class Function
    {
        // Shows the sprite at a Resources path; autoSize resizes the image to the sprite.
        public static void SetImage(Image image, string path, bool autoSize = true)
        {
            if (null == image)
            {
                return;
            }
            image.sprite = Resources.Load<Sprite>(path);
            if (autoSize)
            {
                image.SetNativeSize();
            }
        }

        // "0,10,-50" gives 0, 10, -50; an empty text gives an empty list.
        public static List<float> String2ListFloat(string text)
        {
            List<float> list = new List<float>();
            if (string.IsNullOrEmpty(text))
            {
                return list;
            }
            foreach (string part in text.Split(','))
            {
                if (part.Trim().Length > 0)
                {
                    list.Add(float.Parse(part.Trim(), CultureInfo.InvariantCulture));
                }
            }
            return list;
        }

        // 0-255 channels, r g b and an optional a (opaque when missing).
        public static Color List2552Color(List<float> values)
        {
            float a = values.Count > 3 ? values[3] / 255f : 1f;
            return new Color(values[0] / 255f, values[1] / 255f, values[2] / 255f, a);
        }

        // Seconds as minutes:seconds, e.g. 125 gives "02:05"; negative counts as 0.
        public static string Time2MMSS(int seconds)
        {
            seconds = Mathf.Max(0, seconds);
            return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
        }

        public static Vector3 Deg2Rad(Vector3 degrees)
        {
            return degrees * Mathf.Deg2Rad;
        }

        // The free chest pays one hour of the current offline income: 175 coins at the start, 10%
        // more per offline upgrade.
        public static int GetChestReward()
        {
            float speed = Core.initialOfflineCoinsPerHour + Stats.instance.offlineUpgradesBought * Core.additionalOfflineCoinsPerUpgrade;
            return Mathf.RoundToInt(Stats.instance.baseCoinsPerHour * speed);
        }
    }
}
