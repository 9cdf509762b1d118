// Stand-in for the Unity engine: uGUI graphics (Graphic, Text, Image); they hold their state, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// This stub only copies the sprite rect's size. Unity's Image also divides that size by
        /// its pixels-per-unit ratio and sets anchorMax to anchorMin.
        /// </summary>
        public override void SetNativeSize()
        {
            RectTransform rt = rectTransform;
            if (sprite != null && rt != null)
            {
                rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }
}
