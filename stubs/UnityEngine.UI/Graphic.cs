// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic (colour and cross-fade tint; nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        // The renderer's tint that CrossFadeColor/CrossFadeAlpha set; it multiplies color on screen.
        private Color m_CrossFadeColor = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void SetNativeSize() { }

        // Cross-fades finish at once: the tint takes the target value straight away.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha)
                return;

            Color current = m_CrossFadeColor;
            m_CrossFadeColor = new Color(
                useRGB ? targetColor.r : current.r,
                useRGB ? targetColor.g : current.g,
                useRGB ? targetColor.b : current.b,
                useAlpha ? targetColor.a : current.a);
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
